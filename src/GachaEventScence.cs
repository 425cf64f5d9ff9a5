using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GachaEventScence : MonoBehaviour
{
	const string m_AnimTriggerDown = "down";
	const string m_AnimTriggerUp = "up";
	const string m_AnimTriggerWait = "wait";
	const string m_AnimTriggerFever = "fever";
	const string m_AnimTriggerResult = "result";
	const string m_SceneName = "GetEvent2";
	const string m_AnimTriggerRankup = "rankup";
	class OrbName
	{
		public string _before;
		public string _after;
		public OrbName(string before, string after)
		{
			_before = before;
			_after = after;
		}
	}

	static readonly Dictionary<UnitRarity, OrbName> s_OrbNameArr = new Dictionary<UnitRarity, OrbName>
	{
		{UnitRarity.N, new OrbName("Event/Gacha_TamaN", "Event/Gacha_TamaN")},
		{UnitRarity.HN, new OrbName("Event/Gacha_TamaN", "Event/Gacha_TamaN")},
		{UnitRarity.R, new OrbName("Event/Gacha_TamaN", "Event/Gacha_TamaR")},
		{UnitRarity.HR, new OrbName("Event/Gacha_TamaN", "Event/Gacha_TamaR")},
		{UnitRarity.SR, new OrbName("Event/Gacha_TamaR", "Event/Gacha_TamaSR")},
		{UnitRarity.SSR, new OrbName("Event/Gacha_TamaR", "Event/Gacha_TamaSR")},
		{UnitRarity.GOD, new OrbName("Event/Gacha_TamaSR", "Event/Gacha_TamaUR")},
		{UnitRarity.LGOD, new OrbName("Event/Gacha_TamaSR", "Event/Gacha_TamaUR")},
	};


	private Animator	animator;

	public Transform    orbSetObj;	// オーブモデル親オブジェクト
	public Transform    rankupOrbSetObj;	// オーブモデル親オブジェクト
	public GameObject	PlusObj;
	public GameObject	RunkupPlusObj;
	public GameObject	FeverObj;
	public GameObject	m_SkipObj;
	public Transform	m_charaModel;
	public Transform	m_orbDummy;		// オーブを出す親

	public UITexture	m_Bg;			// 背景

	GachaDataClass		m_GachaData;
	bool			m_bResourceLoad;
	int				m_Count;


	void Awake()
	{
		m_SkipObj.SetActive(false);
		m_bResourceLoad = false;
	}

	// Use this for initialization
	IEnumerator Start()
	{
		m_GachaData = GlobalGachaData.gachaData[GlobalGachaData.GachaIndex];

		ReqResource();

		while (m_bResourceLoad == false )
		{
			yield return 0;
		}

		OrbLoad(m_GachaData.isRankup);

		animator = GetComponent<Animator>();
	
		if ( GlobalGachaData.isUp )
		{
			animator.SetTrigger( m_AnimTriggerUp );
		}
		else
		{
			animator.SetTrigger( m_AnimTriggerDown );
		}

		Singleton<SoundManager>.GetInstance().PlaySE(eSound.GACHA_1B);
	}
	
	// Update is called once per frame
	void Update()
	{
		m_Count++;
		if (m_bResourceLoad && m_Count > 100)
		{
			m_SkipObj.SetActive(true);
		}

		if (m_Bg && m_Bg.material)
		{
			float speed = GlobalGachaData.isUp ? -5f : 5f;;
			float val = (Time.time * speed) % 1f;
			Material mat = m_Bg.material;
			mat.mainTextureOffset = new Vector2(0f, val);
		}
	}

	//--------------------------------------------------------------
	// View
	//--------------------------------------------------------------
	// 確定召喚表示
	public void PlusView()
	{
		PlusObj.SetActive( m_GachaData.isPlus );
	}

	// ランクアップ召喚表示
	public void RunkupPlusView()
	{
		RunkupPlusObj.SetActive( m_GachaData.isPlus );
	}

	// オーブ出す処理
	void OrbLoad( bool bRankUp )
	{
		if ( !bRankUp )
		{
			ResourceData RS = Singleton<ResourceManager>.GetInstance().LoadAssetbundle(s_OrbNameArr[m_GachaData.rarity]._after);
			GameObject obj = Instantiate(RS.m_data) as GameObject;
			obj.transform.parent = orbSetObj;
			obj.transform.localScale = Vector3.one * 100f;
			obj.transform.localPosition = Vector3.zero;
			WidgetUtil.Set.Layer(obj.transform, LayerMask.NameToLayer("OverFront3D"));
		}
		else
		{
			ResourceData before = Singleton<ResourceManager>.GetInstance().LoadAssetbundle(s_OrbNameArr[m_GachaData.rarity]._before);
			GameObject objBefore = Instantiate(before.m_data) as GameObject;
			objBefore.transform.parent = orbSetObj;
			objBefore.transform.localScale = Vector3.one * 100f;
			objBefore.transform.localPosition = Vector3.zero;
			WidgetUtil.Set.Layer(objBefore.transform, LayerMask.NameToLayer("OverFront3D"));

			ResourceData after = Singleton<ResourceManager>.GetInstance().LoadAssetbundle(s_OrbNameArr[m_GachaData.rarity]._after);
			GameObject objAfter = Instantiate(after.m_data) as GameObject;
			objAfter.transform.parent = rankupOrbSetObj;
			objAfter.transform.localScale = Vector3.one * 100f;
			objAfter.transform.localPosition = Vector3.zero;
			WidgetUtil.Set.Layer(objAfter.transform, LayerMask.NameToLayer("OverFront3D"));
		}
	}

	//--------------------------------------------------------------
	// アニメーション
	//--------------------------------------------------------------
	// 演出が始まって最初のイベントが発生
	public void introEnd()
	{
		if ( m_GachaData.isFever )
		{
			animator.SetTrigger( m_AnimTriggerWait );
			animator.SetTrigger( m_AnimTriggerFever );
			FeverObj.SetActive( true );
		}
		else
		{
			if ( m_GachaData.isRankup )
			{
				animator.SetTrigger( m_AnimTriggerRankup );
			}
			else
			{
				animator.SetTrigger( m_AnimTriggerResult );
			}
		}
	}

	public void feverEmd()
	{
		if ( m_GachaData.isRankup )
		{
			animator.SetTrigger( m_AnimTriggerRankup );
		}
		else
		{
			animator.SetTrigger( m_AnimTriggerResult );
		}
	}

	public void resultEnd()
	{
		EndScene();
		Application.LoadLevelAdditive( m_SceneName );
	}

	void OnClickSkip()
	{
		GachaSceneController.UpdateBoxOpenState();
		EndScene();
	}

	void OnClickScreen()
	{
		EndScene();
		Application.LoadLevelAdditive( m_SceneName );
	}

	void EndScene()
	{
		Singleton<SoundManager>.GetInstance().StopSE(eSound.GACHA_1B);

		Destroy( gameObject );
	}

	//--------------------------------------------------------------
	// リソース
	//--------------------------------------------------------------

	void ReqResource()
	{
	#if UNITY_EDITOR
	#else
		if (DLEF.Gacha) Debug.Log("GachaEventScene:ReqResource()");
	#endif

		PlayerMstUnit unitData = DataManager.unit.GetPlayerUnit(m_GachaData.mst_id);

		ResourceManager res = Singleton<ResourceManager>.GetInstance();
		DataManager.EventGetUnitMstID = unitData.unit_player_mst_id;
		if (unitData.type == 0)
		{
			DataManager.EventUnitTexture = res.LoadAssetbundle(unitData.GetImageAllName());
			DataManager.EventUnitModel = res.LoadAssetbundle(unitData.GetModelName());
			if(string.IsNullOrEmpty(unitData.GetVoiceIntroName()) == false)
			{
				res.ReqLoadAssetbundle(unitData.GetVoiceIntroName());
			}

			MotionInfo motionInfo = DataManager.unit.GetMotionInfo(unitData.unit_info.motion_mst_id);
			if (motionInfo != null)
			{
				DataManager.EventUnitMotion = new List<ResourceData>();
				DataManager.EventUnitMotionType = new List<eUnitMotion>();
				string motion_path = "Motion/" + motionInfo.bone_name + "_";

				if(motionInfo.ready != null)
				{
					DataManager.EventUnitMotion.Add(res.LoadAssetbundle(motion_path + motionInfo.ready));
					DataManager.EventUnitMotionType.Add(eUnitMotion.Ready);
				}

				if(motionInfo.atk_normal != null)
				{
					DataManager.EventUnitMotion.Add(res.LoadAssetbundle(motion_path + motionInfo.atk_normal));
					DataManager.EventUnitMotionType.Add(eUnitMotion.AttackNormal);
				}

				if(motionInfo.win != null)
				{
					DataManager.EventUnitMotion.Add(res.LoadAssetbundle(motion_path + motionInfo.win));
					DataManager.EventUnitMotionType.Add(eUnitMotion.Win);
				}

				if(motionInfo.wait_normal != null)
				{
					DataManager.EventUnitMotion.Add(res.LoadAssetbundle(motion_path + motionInfo.wait_normal));
					DataManager.EventUnitMotionType.Add(eUnitMotion.WaitNormal);
				}

				if(motionInfo.move != null)
				{
					DataManager.EventUnitMotion.Add(res.LoadAssetbundle(motion_path + motionInfo.move));
					DataManager.EventUnitMotionType.Add(eUnitMotion.Move);
				}
			}
		}
		else
		{
			DataManager.EventUnitModel = res.LoadAssetbundle(unitData.GetModelName());
		}
		StartCoroutine(LoadProcess());
	}

	IEnumerator LoadProcess()
	{
	#if UNITY_EDITOR
	#else
		if (DLEF.Gacha) Debug.Log("GachaEventScene:LoadProcess() start!");
	#endif
		float startTime = Time.time;

		ResourceManager res = Singleton<ResourceManager>.GetInstance();

		m_bResourceLoad = false;

		//-----------------------------------------------------
		// ロード開始
		//-----------------------------------------------------
		//共通

		ResourceData res_bg 
		= res.LoadAssetbundle(CommonUtil.GetBgTextureName(eBgType.EventGacha));

		while (res_bg.m_is_ready == false) {yield return 0;}
		m_Bg.mainTexture = res_bg.m_data as Texture;

		if (DataManager.EventUnitTexture != null){
			while (DataManager.EventUnitTexture.m_is_ready == false){yield return 0;}}
		if (DataManager.EventUnitModel != null){
			while (DataManager.EventUnitModel.m_is_ready == false){yield return 0;}}

		// オーブのモデル
		res.ReqLoadAssetbundle(s_OrbNameArr[m_GachaData.rarity]._after);

		if ( m_GachaData.isRankup )
		{
			// 最初のガチャ結果のオーブ更新用
			res.ReqLoadAssetbundle(s_OrbNameArr[m_GachaData.rarity]._before);
			res.ReqLoadAssetbundle(s_OrbNameArr[m_GachaData.rarity]._after);
		}
		else
		{
			// ガチャ結果のオーブ
			res.ReqLoadAssetbundle(s_OrbNameArr[m_GachaData.rarity]._after);
		}

		//-----------------------------------------------------
		// ロード終了
		//-----------------------------------------------------
		while(res.IsDataRequest())
		{
			yield return 0;
		}

		m_bResourceLoad = true;

		float time = Time.time - startTime;
	#if UNITY_EDITOR
	#else
		if (DLEF.Gacha) Debug.Log("GachaEventScene:LoadProcess() end!(" + time + ")");
	#endif
	}
}
