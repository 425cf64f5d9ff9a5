/*
 * Plays a treasure-box opening for the single unit held in DataManager.boxOpenData. Awake turns
 * that unit into a one-element GachaDataClass array in GlobalGachaData and picks the box from
 * box_type. Start then loads and places the box model before setting the Animator's "main"
 * trigger. TreasureBoxAnimeStart plays the open clip. mainEnd and a screen click both destroy this
 * object and load GachaEvent2 additively, while skip destroys it and calls UpdateBoxOpenState
 * instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TreasureBoxEvent : MonoBehaviour
{
	/// <summary>
	/// Maps box type to an asset-bundle path. ModelLoad indexes it with TreasureBoxId cast to the
	/// enum, so an id with no entry throws KeyNotFoundException.
	/// </summary>
	private static readonly Dictionary<eTreasureBoxType, string> s_TreasureBoxNameArr;

	public int TreasureBoxId = 1;

	private Animator animator;

	public Transform treasureBoxSetObj;

	public GachaDataClass[] gachaData;

	public AnimationClip openAnime;

	private Animation treasureBoxAnime;

	[SerializeField]
	private EventBackGround[] m_bg;

	static TreasureBoxEvent()
	{
		Dictionary<eTreasureBoxType, string> dictionary = new Dictionary<eTreasureBoxType, string>();
		dictionary.Add(eTreasureBoxType.Bronze, "Event/TreasureBoxA");
		dictionary.Add(eTreasureBoxType.Silver, "Event/TreasureBoxB");
		dictionary.Add(eTreasureBoxType.Gold, "Event/TreasureBoxC");
		dictionary.Add(eTreasureBoxType.Happiness, "Event/TreasureBoxD");
		s_TreasureBoxNameArr = dictionary;
	}

	private void Awake()
	{
		ResourceManager instance = Singleton<ResourceManager>.GetInstance();
		ResourceData resourceData = instance.LoadAssetbundle(CommonUtil.GetBgTextureName(eBgType.EventTreasureBox), null, eResourceTag.None, true);
		foreach (EventBackGround eventBackGround in m_bg)
		{
			eventBackGround.SetEventBackGround();
		}
		// If boxOpenData is null, the array's only element stays null.
		GachaDataClass[] openedGachaData = new GachaDataClass[1];
		DataManager.stateBoxOpen = eStateBoxOpen.isPlaying;
		if (DataManager.boxOpenData != null)
		{
			ResultBonusItem boxOpenData = DataManager.boxOpenData;
			TreasureBoxId = boxOpenData.box_type;
			GachaDataClass gachaDataClass = new GachaDataClass();
			gachaDataClass.isNew = boxOpenData.is_new;
			UnitDataInfo unitDataByDataId = DataManager.user.GetUnitDataByDataId(boxOpenData.unit_player_data_id);
			if (unitDataByDataId != null)
			{
				// isPlus is set only when the user's data for the awarded unit is found.
				gachaDataClass.isPlus = unitDataByDataId.IsPlus();
			}
			PlayerMstUnit playerUnit = DataManager.unit.GetPlayerUnit(boxOpenData.item.value);
			gachaDataClass.rarity = (UnitRarity)playerUnit.rarity;
			gachaDataClass.mst_id = boxOpenData.item.value;
			gachaDataClass.isFever = false;
			// Units whose type is not 0 are marked as material.
			gachaDataClass.isMaterial = playerUnit.type != 0;
			openedGachaData[0] = gachaDataClass;
		}
		GlobalGachaData.gachaData = openedGachaData;
		GlobalGachaData.GachaIndex = 0;
		GlobalGachaData.isUp = true;
		animator = GetComponent<Animator>();
	}

	private IEnumerator Start()
	{
		yield return StartCoroutine(ModelLoad());
		// The trigger fires only after the model is placed, so treasureBoxAnime exists from then
		// on.
		animator.SetTrigger("main");
	}

	private IEnumerator ModelLoad()
	{
		ResourceData data = Singleton<ResourceManager>.GetInstance().LoadAssetbundle(s_TreasureBoxNameArr[(eTreasureBoxType)TreasureBoxId], null, eResourceTag.None, true);
		while (!data.m_is_ready)
		{
			yield return 0;
		}
		// The box is scaled by 200, turned 180° about Y and moved to the OverFront3D layer. The
		// open clip is added under the name that TreasureBoxAnimeStart plays.
		GameObject obj = Object.Instantiate(data.m_data) as GameObject;
		obj.transform.parent = treasureBoxSetObj;
		obj.transform.localScale = Vector3.one * 200f;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.eulerAngles = new Vector3(0f, 180f, 0f);
		WidgetUtil.Set.Layer(obj.transform, LayerMask.NameToLayer("OverFront3D"));
		treasureBoxAnime = obj.GetComponent<Animation>();
		treasureBoxAnime.GetComponent<Animation>().AddClip(openAnime, "treasurebox_open");
	}

	private void mainEnd()
	{
		Object.Destroy(base.gameObject);
		Application.LoadLevelAdditive("GachaEvent2");
	}

	private void OnClickScreen()
	{
		Object.Destroy(base.gameObject);
		Application.LoadLevelAdditive("GachaEvent2");
	}

	private void OnClickSkip()
	{
		Object.Destroy(base.gameObject);
		GachaSceneController.UpdateBoxOpenState();
	}

	public void TreasureBoxAnimeStart()
	{
		// Requires ModelLoad to have finished, since treasureBoxAnime is only assigned there.
		treasureBoxAnime.Play("treasurebox_open");
	}
}
