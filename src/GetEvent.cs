/*
 * Sets up an acquisition effect for one unit from data already held in DataManager. Awake moves
 * the effect's layers onto the overlay layers, reads the unit's rarity, copies the event texture
 * into every UITexture and instantiates the event model once per character root. For each root,
 * setUnitModel calls setUnitMotion so the new instance gets the loaded clips and is handed to the
 * matching CharacterAnime. Start runs after Awake and plays a pickup sound chosen from the rarity
 * that Awake stored.
 */
using UnityEngine;

public class GetEvent : MonoBehaviour
{
	public GameObject m_Root;					//ルート
	public UITexture[] m_Texture;				//ユニット画像UV
	public Transform[] m_CharacterRoot;			//3Dモデルの子
	public CharacterAnime[] m_CharacterAnim;	//3Dモデルの制御
	public ChangeObjects m_ChangeRarityText;
	private GameObject m_Model;					//モデリングデータ保存
	private UnitRarity m_Rarity;

	//-----------------------------------------------
	//初期化
	//-----------------------------------------------
	void Awake()
	{
		//------------------------
		//レイヤー調整
		//------------------------
		//Go3Dカメラ
		WidgetUtil.Set.Layer(m_Root.transform, LayerMask.NameToLayer("Default"), LayerMask.NameToLayer("OverFront3D"));
		//GoOverカメラ
		WidgetUtil.Set.Layer(m_Root.transform, LayerMask.NameToLayer("GUI"), LayerMask.NameToLayer("OverFront2D"));


		//------------------------
		//演出用リソースに対する入出絵柄設定
		//------------------------
		//レアリティ
		//	レアリティ判定
		PlayerMstUnit unit = DataManager.unit.GetPlayerUnit(DataManager.EventGetUnitMstID);
		// When no unit matches EventGetUnitMstID, m_Rarity keeps the enum's default value and the
		// rarity image is left unchanged.
		if (unit != null)
		{
			m_Rarity = (UnitRarity)unit.rarity;

			//テキストの表示
			if (m_ChangeRarityText != null)
			{
				//レアリティから指定イメージに切り替え
				m_ChangeRarityText.objectNumber = GachaSceneUtil.getGetEventRarityText(m_Rarity);
			}
		}
		
		//ユニット
		if (m_Texture != null)
		{
			// Every slot gets the same texture; with EventUnitTexture null the slots keep whatever
			// texture they already had.
			for (int i = 0; i < m_Texture.Length; i++)
			{
				if (DataManager.EventUnitTexture != null)
				{
					m_Texture[i].mainTexture = DataManager.EventUnitTexture.m_data as Texture;
				}
			}
		}
		
		//ユニット３Dモデリング
		if (m_CharacterRoot != null)
		{
			for (int i = 0; i < m_CharacterRoot.Length; i++)
			{
				setUnitModel(i);
			}
		}
	}
	
	//-----------------------------------------------
	//開始処理用に使われる
	//-----------------------------------------------
	void Start()
	{
		//サウンド調整（レアリティによって入手音の切り替え）
		switch (m_Rarity)
		{
		// Rarities not listed here, such as GOD and LGOD, fall through the switch and play no
		// sound.
		case UnitRarity.N:		//N
		case UnitRarity.HN:		//HN
			Singleton<SoundManager>.GetInstance().PlaySE(eSound.GACHA_2);
			break;
		case UnitRarity.R:		//R
		case UnitRarity.HR:		//HR
			Singleton<SoundManager>.GetInstance().PlaySE(eSound.GACHA_3);
			break;
		case UnitRarity.SR:		//SR
		case UnitRarity.SSR:	//SSR
			Singleton<SoundManager>.GetInstance().PlaySE(eSound.GACHA_4);
			break;
		}
	}
	
	//-----------------------------------------------
	//ユニットデータ設定
	//-----------------------------------------------
	private void setUnitModel(int number)
	{
		// With no event model nothing is created, and the CharacterAnime at this index is never
		// assigned.
		if (DataManager.EventUnitModel != null)
		{
			// m_Model holds only the latest instance, so setUnitMotion must run before the next
			// setUnitModel call overwrites it.
			m_Model = Instantiate(DataManager.EventUnitModel.m_data) as GameObject;
			Transform model_trans = m_Model.transform;
			model_trans.parent = m_CharacterRoot[number];
			model_trans.localScale	  = new Vector3(1000, 1000, 1000);
			model_trans.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			model_trans.rotation	  = new Quaternion();

			//ライヤ変更
			{
				UnitSceneUtil.SetLayerRecursively(m_Model.transform, LayerMask.NameToLayer("OverFront3D"));
			}

			setUnitMotion(number);
		}
	}
	
	//ユニットモーション設定
	private void setUnitMotion(int number)
	{
		// EventUnitMotion and EventUnitMotionType are read as parallel lists: clip i is registered
		// under the name of type i, and entries that are not ready are skipped.
		Animation model_animation = m_Model.GetComponent<Animation>();
		for (int i = 0; i < DataManager.EventUnitMotion.Count; i++)
		{
			ResourceData data = DataManager.EventUnitMotion[i];
			
			if (data != null && data.m_is_ready)
			{
				AnimationClip animation_clip = data.m_data as AnimationClip;
				
				model_animation.cullingType = AnimationCullingType.AlwaysAnimate; //Invisible時のアニメーション対応
				model_animation.AddClip( animation_clip, DataManager.EventUnitMotionType[i].ToString() );
			}
		}
		// m_CharacterAnim needs an entry for every index of m_CharacterRoot.
		m_CharacterAnim[number].charaAnime = model_animation;
	}
}
