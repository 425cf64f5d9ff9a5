/*
 * Runs the gacha tutorial as a step counter that Update advances, tied to a drama played from the
 * table. Each step waits on the drama trigger or on the scene state, then spawns a guide button,
 * invokes a trigger or moves the scene on. Steps 1, 5 and 9 do nothing; there the counter moves
 * only when the button callback set up in the step before fires. Set must supply the scene
 * controller before the drama first waits on a trigger, because step 0 parents its button under
 * that controller.
 */
using System.Collections.Generic;
using UnityEngine;


public class TutorialGachaPlayer : TutorialPlayer
{
	/// <summary>
	/// S700_Gacha is the only key, so Create with any other step throws on this lookup.
	/// </summary>
	private static Dictionary<TutorialManager.eStep, int> m_drama_id_list = new Dictionary<TutorialManager.eStep, int>
	{
		{ TutorialManager.eStep.S700_Gacha, 710 },
	};

	public static TutorialPlayer Create(TutorialManager.eStep step)
	{
		var phase = new GameObject();
		var self = phase.AddComponent<TutorialGachaPlayer>();
		self.m_tutorial_step = step;
		self.m_seq_no = 0;

		var info = GachaTutorial.GetTutorialGachaInfo();
		// Uses the first entry of the tutorial gacha info; an empty result makes this index throw.
		self.m_gacha_info = info[0];

		self.StartPlay(m_drama_id_list[step]);
		return self;
	}

	public void Set(GachaSceneController controller)
	{
		m_scene_controller = controller;
	}

	private void Start()
	{

	}

	private void Update()
	{
		if (!m_is_playing)
		{
			return;
		}

		switch (m_seq_no)
		{
			case 0:
				if (m_drama_manager._IsWaitTrigger)
				{
					var btnPrefab = WidgetUtil.Res.Instantiate("2D/Prefab/Tutorial/BtnGachaSingle");
					WidgetUtil.Set.Parent(btnPrefab, m_scene_controller.m_nullTutorial, new Vector3(-150.0f, -65.0f, 0.0f));
					DramaManager.instance.SetLayerAndZ(btnPrefab);

					TutorialFooterBtnController ctr = btnPrefab.GetComponent<TutorialFooterBtnController>();
					m_tmp_gameobj = btnPrefab;
					// A click moves the counter from 1 to 2, and step 2 then invokes the trigger
					// and destroys this button.
					ctr.Init(0, (int id) =>
					{
						++m_seq_no;
					});

					++m_seq_no;
				}
				break;

			case 1:
				break;

			case 2:
				if (m_drama_manager._IsWaitTrigger)
				{
					var trigger_id = m_drama_manager._WaitTriggerID;
					m_drama_manager.InvokeTrigger(trigger_id);

					GameObject.Destroy(m_tmp_gameobj);
					++m_seq_no;
				}
				break;

			// Invokes the trigger without checking _IsWaitTrigger, unlike the steps around it.
			case 3:
				{
					var trigger_id = m_drama_manager._WaitTriggerID;
					m_drama_manager.InvokeTrigger(trigger_id);

					int gacha_num = 1;
					var param = new MessageExDesc();
					param.param_1 = DataManager.user.crystal;
					param.param_3 = m_gacha_info.purchase_item.num * gacha_num;
					// Remaining crystals equal current crystals minus the cost: with 1000 crystals
					// and an item num of 50 for one pull, param_3 is 50 and param_2 is 950.
					param.param_2 = param.param_1 - param.param_3;
					param.param_4 = gacha_num;
					m_tmp_desc = MessageHandle.Handle(eMessageCode.GachaExecConfirm_1, null, param, m_scene_controller.m_Dialog);
					WidgetUtil.Set.Layer(m_scene_controller.m_Dialog.transform, "GUI");
					++m_seq_no;
				}
				break;

			case 4:
				if (m_drama_manager._IsWaitTrigger)
				{
					var btnPrefab = WidgetUtil.Res.Instantiate("2D/Prefab/Tutorial/BtnHeroConfirmYes");

					TutorialFooterBtnController ctr = btnPrefab.GetComponent<TutorialFooterBtnController>();
					WidgetUtil.Set.Parent(btnPrefab, m_scene_controller.m_nullTutorial, new Vector3(145.0f, -95.0f, 0.0f));
					DramaManager.instance.SetLayerAndZ(btnPrefab);

					var label = btnPrefab.GetComponentInChildren<UILabel>();
					if (label)
					{
						label.text = "はい";
					}

					// The click removes the button, closes the confirm dialog and moves the
					// counter from 5 to 6.
					ctr.Init(0, (int id) =>
					{
						GameObject.Destroy(ctr.gameObject);

						m_tmp_desc.ReqClose();
						++m_seq_no;
					});

					++m_seq_no;
				}
				break;

			case 5:
				break;

			case 6:
				GachaComm.DoGachaTutorial();
				m_scene_controller.State = GachaSceneController.eState.WaitGachaEvent;
				// The mask stays off while the gacha event plays; step 7 turns it back on once the
				// scene reaches Select.
				m_drama_manager._EnableMask = false;

				{
					var trigger_id = DramaManager.instance._WaitTriggerID;
					m_drama_manager.InvokeTrigger(trigger_id);
				}

				++m_seq_no;
				break;

			case 7:
				if (m_scene_controller.State == GachaSceneController.eState.Select)
				{
					m_drama_manager._EnableMask = true;

					var trigger_id = m_drama_manager._WaitTriggerID;
					m_drama_manager.InvokeTrigger(trigger_id);

					++m_seq_no;
				}
				break;

			case 8:
				if (m_drama_manager._IsWaitTrigger)
				{
					{
						var ctr = TutorialFooterBtnController.Create(TutorialFooterBtnController.Type.Footer);
						// The click moves the counter from 9 to 10, which changes the scene.
						ctr.Init(0, (int id) =>
						{
							GameObject.Destroy(ctr.gameObject);
							++m_seq_no;
						});
						ctr.Refresh(TutorialFooterBtnController.FooterType.Hero);
					}

					++m_seq_no;
				}
				break;

			case 9:
				break;

			case 10:
				Singleton<SceneManager>.GetInstance().ChangeScene("UnitMenu");
				EndPlay();
				// EndPlay destroys this object, but Unity defers that destruction, so this
				// increment still runs and leaves the counter at 11, where the default case does
				// nothing.
				++m_seq_no;
				break;

			default:
				break;
		}
	}

	private GachaSceneController m_scene_controller;
	private GachaInfo m_gacha_info;
	private GameObject m_tmp_gameobj;
	private DialogDesc m_tmp_desc;
	/// <summary>
	/// -1 keeps every step idle until Create sets it to 0.
	/// </summary>
	private int m_seq_no = -1;
}
