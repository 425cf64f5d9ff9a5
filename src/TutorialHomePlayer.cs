/*
 * Runs the home-screen tutorial for the steps in the table. For each step it plays a drama, builds
 * the party, shows a footer button and, once that button is clicked, changes to the step's next
 * scene. Update chooses between two step counters: a first-visit path for S001_Intro, and a
 * shorter path for every other step. Set must supply the HomeController before Update first runs,
 * because step 0 of both paths calls MakeParty on it.
 */
using System.Collections.Generic;
using UnityEngine;


public class TutorialHomePlayer : TutorialPlayer
{
	private class HomeTutorialParam
	{
		public int drama_mst_id;
		public TutorialFooterBtnController.FooterType footer_type;
		public string next_scene;
	}

	/// <summary>
	/// Only these four steps have entries; Create or Update with any other step throws on lookup.
	/// For example, S700_Gacha shows the Gacha footer slot and then loads "Gacha".
	/// </summary>
	private static Dictionary<TutorialManager.eStep, HomeTutorialParam> m_tutorial_param_list = new Dictionary<TutorialManager.eStep, HomeTutorialParam>
	{
		{ TutorialManager.eStep.S001_Intro,		new HomeTutorialParam() { drama_mst_id = 20, footer_type = TutorialFooterBtnController.FooterType.Battle, next_scene = "Battle" } },
		{ TutorialManager.eStep.S400_Hero,		new HomeTutorialParam() { drama_mst_id = 400, footer_type = TutorialFooterBtnController.FooterType.Hero, next_scene = "UnitMenu" } },
		{ TutorialManager.eStep.S600_Hermes2,	new HomeTutorialParam() { drama_mst_id = 600, footer_type = TutorialFooterBtnController.FooterType.Battle, next_scene = "FieldTop" } },
		{ TutorialManager.eStep.S700_Gacha,		new HomeTutorialParam() { drama_mst_id = 700, footer_type = TutorialFooterBtnController.FooterType.Gacha, next_scene = "Gacha" } },
	};

	public static TutorialPlayer Create(TutorialManager.eStep step)
	{
		var phase = new GameObject();
		var self = phase.AddComponent<TutorialHomePlayer>();
		self.m_tutorial_step = step;
		self.m_seq_no = 0;
		self.StartPlay(m_tutorial_param_list[step].drama_mst_id);

		return self;
	}

	public void Set(HomeController controller)
	{
		m_scene_controller = controller;
	}

	private void Update()
	{
		if (!m_is_playing)
		{
			return;
		}

		// Only the intro waits for a drama trigger before building the party; the other steps
		// build it right away.
		if (m_tutorial_step == TutorialManager.eStep.S001_Intro)
		{
			UpdateFirstHomeTutorial();
		}
		else
		{
			UpdateHomeTutorial();
		}
	}

	private void UpdateFirstHomeTutorial()
	{
		switch (m_seq_no)
		{
			case 0:
				if (m_drama_manager._IsWaitTrigger)
				{
					var trigger_id = DramaManager.instance._WaitTriggerID;
					DramaManager.instance.InvokeTrigger(trigger_id);

					m_scene_controller.MakeParty();
					++m_seq_no;
				}
				break;

			case 1:
				if (m_drama_manager._IsWaitTrigger)
				{
					TutorialFooterBtnController ctr = TutorialFooterBtnController.Create(TutorialFooterBtnController.Type.Footer);
					// A click moves the counter from 2 to 3. This path leaves the button in place,
					// while the other path destroys it.
					ctr.Init(0, (int id) =>
					{
						++m_seq_no;
					});
					ctr.Refresh(m_tutorial_param_list[m_tutorial_step].footer_type);

					++m_seq_no;
				}
				break;

			case 2:
				break;

			case 3:
				// The counter ends at 4, where the default case does nothing while the deferred
				// destruction from EndPlay completes.
				Singleton<SceneManager>.GetInstance().ChangeScene(m_tutorial_param_list[m_tutorial_step].next_scene);
				EndPlay();
				++m_seq_no;
				break;

			default:
				break;
		}
	}

	private void UpdateHomeTutorial()
	{
		switch (m_seq_no)
		{
			case 0:
				{
					m_scene_controller.MakeParty();
					++m_seq_no;
				}
				break;

			case 1:
				if (m_drama_manager._IsWaitTrigger)
				{
					var ctr = TutorialFooterBtnController.Create(TutorialFooterBtnController.Type.Footer);
					// Destroys the button on click and moves the counter from 2 to 3.
					ctr.Init(0, (int id) =>
					{
						GameObject.Destroy(ctr.gameObject);
						++m_seq_no;
					});
					ctr.Refresh(m_tutorial_param_list[m_tutorial_step].footer_type);

					++m_seq_no;
				}
				break;

			case 2:
				break;

			case 3:
				Singleton<SceneManager>.GetInstance().ChangeScene(m_tutorial_param_list[m_tutorial_step].next_scene);
				EndPlay();
				++m_seq_no;
				break;

			default:
				break;
		}
	}

	private HomeController m_scene_controller;
	private int m_seq_no = -1;
}
