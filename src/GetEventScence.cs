/*
 * Shows one gacha result at a time, taking the entry at GlobalGachaData.GachaIndex. Start runs as
 * a coroutine in this order. Init fills the labels, the NEW and special marks and the rarity
 * badge. The scene then waits for pending ResourceManager requests, loads the background and
 * instantiates the model. Finally it plays a rarity sound, fires the Animator's main trigger and
 * places the unit picture. Both skip and tap leave through EndScene. A tap also advances
 * GachaIndex and, while results remain, additively loads GachaEvent2 first.
 */
using System.Collections;
using System.Collections.Generic;  // For dictionary
using UnityEngine;

public class GetEventScence : MonoBehaviour 
{
	#region Parameters
	// 初期化
    private Animator animator = null;

    public UILabel NameLabel = null;
    public UILabel NicknameLabel = null;
	public GameObject RareRoot = null;
    public GameObject NewOBJ = null;
    public GameObject SpecificOBJ = null;
    public Transform charaModelSetOBJ = null;
    public Transform m_UnitTexture = null;
    [SerializeField]
    private Transform m_BackGround = null;
   
    [SerializeField]
    private GameObject m_Mask = null;//ボックスから出す演出中も連続でボックスをタップできないように 

    public UITexture charaImage = null;
    private bool bDebugBG = false;
    private bool bDebugRare = false;

	public GameObject m_SkipObj = null;

	private GachaDataClass m_GachaData = null;

	private GameObject m_Model = null;//モデリングデータ保存
	private UnitRarity m_Rarity;//レアリティ
	private eSound m_SE = eSound.GACHA_2;
	private string m_CVname = null;

	private UIRotationCustom m_Rotation = null;
	#endregion
	#region DefineData
	public enum eBgType
	{
		Unit,
		UnitGOD,
		UnitLGOD,
		Material,
	};

	/// <summary>
	/// Maps each background kind to the asset bundle path that LoadBackGround requests.
	/// </summary>
	private static readonly Dictionary<eBgType, string> s_BgTypeName = new Dictionary<eBgType, string> {
		{ eBgType.Unit,				"Prefab/BG_Unit" },
		{ eBgType.UnitGOD,			"Prefab/BG_UnitGOD" },
		{ eBgType.UnitLGOD,			"Prefab/BG_UnitL_GOD" },
		{ eBgType.Material,			"Prefab/BG_Material" },
	};

	private static readonly string m_BgParticleName = "Prefab/Particle_BG";
	#endregion

	#region Init

	//特殊キャラのレア用
	//				 N  HN   R  HR  SR SSR GOD
	public static Vector3[] RarityObjPosition = { new Vector3(-145, 350, 0), new Vector3(-145, 350, 0), new Vector3(-113, 350, 0), new Vector3(-112, 350, 0), new Vector3(-112, 350, 0), new Vector3(-124, 328, 0),new Vector3(-118,355,0) };
	#endregion

	#region unity function
	void Awake()
	{
		// 100%確定排出アニメ強制回転
		m_Rotation = charaModelSetOBJ.GetComponent<UIRotationCustom>();
		// Keeps the model from rotating until ModelLoad starts it for a material result.
		if(m_Rotation)
		{
			m_Rotation.enabled = false;
		}

		// ユニット排出中連続でボタンを触れないようにする
		m_Mask.SetActive( true );
	}

	// シーンの初期化
	IEnumerator Start ()
	{
		Init();

		// 読み込み待ち
		while( Singleton<ResourceManager>.GetInstance().IsDataRequest() )
		{
			yield return 0;
		}

		// Init must already have set m_GachaData and m_Rarity, because LoadBackGround and
		// ModelLoad both read them.
		yield return StartCoroutine( LoadBackGround() );

		ModelLoad();

		//レアリティに応じて、サウンドを切り替える
		switch(m_Rarity)
		{
		// GOD and LGOD are not listed, so they keep the GACHA_2 default from the field.
		case UnitRarity.N:			//N
		case UnitRarity.HN:			//HN
			m_SE = eSound.GACHA_4;
			break;
		case UnitRarity.R:			//R
		case UnitRarity.HR:			//HR
			m_SE = eSound.GACHA_2;
			break;
		case UnitRarity.SR:			//SR
		case UnitRarity.SSR:		//SSR
			m_SE = eSound.GACHA_3;
			break;
		}

		Singleton<SoundManager>.GetInstance().PlaySE(m_SE);

		animator = GetComponent<Animator>();

		animator.SetTrigger("main");



		setUnitTexture();

		yield break;
	}

	int m_Count = 0;
	void Update(){
		// The skip object appears once Update has run more than 100 times, that is from the 101st
		// call onward.
		m_Count++;
		m_SkipObj.SetActive(m_Count>100);
	}
	#endregion

	//-----------------------------------------------
	//ユニットデータ設定
	//-----------------------------------------------
	//3Dモデルロード
	void ModelLoad()
	{
		// Nothing is created while the model is not ready, leaving m_Model null, and setUnitMotion
		// is not reached.
		if(DataManager.EventUnitModel.m_is_ready){
			m_Model = Instantiate(DataManager.EventUnitModel.m_data) as GameObject; ;
			Transform model_trans = m_Model.transform;
			model_trans.parent			= charaModelSetOBJ;
			model_trans.localScale		= Vector3.one;
			model_trans.localPosition	= Vector3.zero;
			model_trans.localEulerAngles = Vector3.zero;

			WidgetUtil.Set.Layer(m_Model.transform, LayerMask.NameToLayer("OverFront3D"));

			// A material gets a fixed outline width on each Custom/OutlineDiffuse material of the
			// first Renderer found in its children. It is then spun by UIRotationCustom instead of
			// playing motions.
			if( m_GachaData.isMaterial )
			{
				// 素材なので回転だけ
				Renderer render = m_Model.GetComponentInChildren<Renderer>();
				Material[] mats = render.materials;
				foreach( Material mat in mats )
				{
					if( mat.shader.name == "Custom/OutlineDiffuse" )
					{
						mat.SetFloat("_Outline", 0.01f);
					}
				}
				if(m_Rotation)
				{
					m_Rotation.Play(true);
				}
			} else{
				setUnitMotion();
			}
		}
	}

	private IEnumerator LoadBackGround()
	{
		ResourceData data_particle = Singleton<ResourceManager>.GetInstance().LoadAssetbundle( m_BgParticleName );
		// Each asset bundle load is polled once per frame until its data is ready. The particle is
		// created first and the background second, both under m_BackGround and on its layer.
		while( !data_particle.m_is_ready )
		{
			yield return 0;
		}
		
		GameObject particle = Instantiate(data_particle.m_data) as GameObject;
		particle.transform.parent			= m_BackGround;
		particle.transform.localScale		= Vector3.one;
		particle.transform.localPosition	= Vector3.zero;
		
		WidgetUtil.Set.Layer( particle.transform, m_BackGround.gameObject.layer );



		string bg_name = string.Empty;
		// Materials always use the material background and hide the 2D unit picture; units choose
		// the GOD, LGOD or normal background by rarity.
		if( m_GachaData.isMaterial )
		{
			bg_name = s_BgTypeName[ eBgType.Material ];
			charaImage.gameObject.SetActive(false);
		} else
		{
			switch( m_Rarity )
			{
			case UnitRarity.GOD:
				bg_name = s_BgTypeName[ eBgType.UnitGOD ];
				break;
			case UnitRarity.LGOD:
				bg_name = s_BgTypeName[ eBgType.UnitLGOD ];
				break;
			default:
				//通常
				bg_name = s_BgTypeName[ eBgType.Unit ];
				break;
			}

		}

		ResourceData data_bg = Singleton<ResourceManager>.GetInstance().LoadAssetbundle( bg_name );
		while( !data_bg.m_is_ready )
		{
			yield return 0;
		}
		GameObject bg = Instantiate(data_bg.m_data) as GameObject;
		bg.transform.parent				= m_BackGround;
		bg.transform.localPosition		= Vector3.zero;
		WidgetUtil.Set.Layer(bg.transform, m_BackGround.gameObject.layer);
	}

	#region onclick
	void OnClickSkip()
	{
		EndScene();
	}

	#endregion


	#region ScreenOnClick
	void OnClickScreen()
	{
		//そのボタンを次にアクティブにする
		GlobalGachaData.GachaIndex++;
		// Example with 10 results: the tap that moves GachaIndex from 8 to 9 loads the next scene,
		// and the tap that moves it to 10 only ends this one.
		if (GlobalGachaData.gachaData.Length > (GlobalGachaData.GachaIndex))
		{
			//LoadSceneが一瞬走って次のボタンが光る演出
			Application.LoadLevelAdditive("GachaEvent2");
			// Unity defers Destroy to the end of the frame, so ending right after starting the
			// additive load does not cut that load short.
			EndScene();
		}
		else
		{
			EndScene();
		}
	}
	#endregion
	#region dnd
	private void EndScene()
	{
		GachaSceneController.UpdateBoxOpenState();

		Singleton<SoundManager>.GetInstance().StopSE(m_SE);

		// A voice is started only when setUnitMotion set m_CVname, so it is stopped only in that
		// case.
		if(m_CVname != null)
		{
			Singleton<SoundManager>.GetInstance().StopCV();//ヘッダと被ることがあるので。
		}
		
		Destroy(this.gameObject);
		
		CommonUtil.CleanMemory();
	}
	#endregion
	
	//ユニットモーション設定
	private void setUnitMotion()
	{
        if(DataManager.EventUnitMotion!=null)
		{
			Animation model_animation = m_Model.GetComponent<Animation>();
			// Clips are set to play once and registered under the matching EventUnitMotionType
			// name; playing Win afterwards relies on one of those names being Win.
			for (int i = 0; i < DataManager.EventUnitMotion.Count; i++)
			{
				ResourceData data = DataManager.EventUnitMotion[i];
				
				if (data != null && data.m_is_ready)
				{
					AnimationClip animation_clip = data.m_data as AnimationClip;
					animation_clip.wrapMode = WrapMode.Once;
					
					model_animation.cullingType = AnimationCullingType.AlwaysAnimate; //Invisible時のアニメーション対応
					model_animation.AddClip( animation_clip, DataManager.EventUnitMotionType[i].ToString() );
				}
			}
			m_Model.GetComponent<Animation>().Play( eUnitMotion.Win.ToString() );
			
			PlayerMstUnit unit = DataManager.unit.GetPlayerUnit( m_GachaData.mst_id );
			//声つける（シナリオユニットの場合　--->シナリオじゃなくても声つけて問題なかった。以下のifは不要。けど、ssユニットの手前、決めてない声設定を引っ張ってくる可能性があるからif残しとこう。）
			if( unit.type == 0 ) 
			{
				// Only units of type 0 get an intro voice; storing its name lets EndScene stop it.
				m_CVname = unit.GetVoiceIntroName();
				Singleton<SoundManager>.GetInstance().PlayCV(m_CVname);
			}
		}
	}
	
	//-----------------------------------------------
	//ユニットのパネル表示制御
	//-----------------------------------------------
	//ユニットデータ設定
	private void setUnitTexture ()
	{
		if (DataManager.EventUnitTexture != null && charaImage!=null)
		{
			//ユニット絵
			charaImage.mainTexture = DataManager.EventUnitTexture.m_data as Texture;
			//位置調整（Unity上でできないので直接いじってる。はやくAssetbandleちゃんとしないと・・・）
			PlayerMstUnit unit = DataManager.unit.GetPlayerUnit( m_GachaData.mst_id );
			// Position comes straight from the unit's merg_pos values, while the scale is
			// multiplied, so merg_scale scales the prefab's existing scale rather than replacing
			// it.
			m_UnitTexture.localPosition = new Vector3(unit.merg_pos_x, unit.merg_pos_y, 0.0f);
			m_UnitTexture.localScale *= unit.merg_scale;
		}
	}

	// 初期化
	void Init()
	{
		// もうない場合は終了ボタンにする
		SetDispSkipBtn( IsEndScene() == false );
		// The skip object starts hidden and Update shows it later; SetDispSkipBtn above shows its
		// SkipButton child only when more results follow.
		m_SkipObj.SetActive(false);

		//演出の設定
		m_GachaData = GlobalGachaData.gachaData[GlobalGachaData.GachaIndex];
		NewOBJ.SetActive(m_GachaData.isNew);

		//特殊キャラじゃなかったら座標調整
		if(!m_GachaData.isSpecific){
			NewOBJ.transform.localPosition = new Vector3(194,-330,-100);
		}

		//カテゴリ
		SpecificOBJ.SetActive(m_GachaData.isSpecific);

        //ユニット情報
		PlayerMstUnit unit = DataManager.unit.GetPlayerUnit( m_GachaData.mst_id );
		UnitMstInfo unit_info = unit.unit_info;
		NameLabel.text = unit_info.name;
		NicknameLabel.text = unit_info.nickname;

        //レアリティの設定
		m_Rarity = (UnitRarity)unit.rarity;
		UnitRarity[] RarityTable = UnitSceneUtil.GetRarityTable();
		// The badge prefab is named after the rarity; its layer is set on the loaded prefab before
		// NGUITools.AddChild copies it under RareRoot.
		GameObject RarityButton = Resources.Load("Event/Prefabs/Rarity/" + m_Rarity.ToString()) as GameObject;
		WidgetUtil.Set.Layer(RarityButton.transform, RareRoot.layer);
		RarityButton = NGUITools.AddChild(RareRoot, RarityButton);
		
		int count = 0;
		// The badge position is chosen by the rarity's index in RarityTable, so RarityObjPosition
		// must follow the same order and have an entry for that index.
		foreach (UnitRarity rarity in RarityTable)
		{
			if (m_Rarity == rarity)
			{
				if (DLEF.Gacha) Debug.Log(new object[]{"GetEventScene:" + m_Rarity + ":" + count});
				RarityButton.transform.localPosition = RarityObjPosition[count];
			}
			
			count++;
		}
	}

	// シーンの終了か
	bool IsEndScene()
	{
		int next_idx = GlobalGachaData.GachaIndex + 1;
		// Example: with 10 results and GachaIndex 9, next_idx is 10 and this returns true, meaning
		// the current result is the last.
		return ( GlobalGachaData.gachaData.Length <= next_idx );
	}

	// スキップボタンの表示を設定 
	private void SetDispSkipBtn( bool bDisp )
	{
		GameObject obj = m_SkipObj.transform.FindChild("SkipButton").gameObject;
		if( obj )
		{
			obj.SetActive( bDisp );
		}
	}
}
