/*
 * Plays the gacha machine animation and turns the server's draw result into GlobalGachaData for
 * the result screens. Start plays the machine sound, resets the Animator and runs Init. It then
 * loads the box and machine prefabs from asset bundles in that order, parents both under
 * gachaSetObj and fires the main trigger. When the animation calls mainEnd, or the screen is
 * tapped, the object is destroyed and GachaEvent2 is loaded additively; skipping only destroys it.
 */
using System;
using System.Collections;
using System.Collections.Generic;  // For dictionary
using UnityEngine;

public class LotGachaEventScence : MonoBehaviour 
{
    private Animator animator = null;
	public Transform gachaSetObj = null;
	public GameObject m_SkipObj = null;

	public eGachaCategoryType GachaMachineId = eGachaCategoryType.Invalid;

	/// <summary>
	/// Stays a ten-entry array of nulls when there is no gacha response, and that array is still
	/// published to GlobalGachaData.
	/// </summary>
	private GachaDataClass[] m_GachaData = new GachaDataClass[10];

	private int m_Count = 0;

    [SerializeField]
    private EventBackGround[] m_bg;
	
	void Awake()
	{
		foreach (var bg in m_bg)
		{
			bg.SetEventBackGround();
		}
	}
	// 機械が回る
    IEnumerator Start() 
	{
		Singleton<SoundManager>.GetInstance().PlaySE(eSound.GACHA_1);
		
		// 初期化
        animator = GetComponent<Animator>();
		animator.Rebind();
		
		Init();

		m_SkipObj.SetActive(false);

		// 箱
		ResourceData data_dummy = Singleton<ResourceManager>.GetInstance().LoadAssetbundle("Prefab/GachaDummy");
		while( !data_dummy.m_is_ready )
		{
			yield return 0;
		}
		GameObject dummy = Instantiate(data_dummy.m_data) as GameObject;
		dummy.transform.parent			= gachaSetObj;
		dummy.transform.localScale		= Vector3.one;
		dummy.transform.localPosition	= Vector3.zero;
		WidgetUtil.Set.Layer(dummy.transform, gachaSetObj.gameObject.layer);

		// 機械
		string machine_name = "Prefab/";
		// GachaMachineId is set by Init from the response's tab category; any category not listed
		// falls back to GachaA with a log line.
		switch( GachaMachineId )
		{
		case eGachaCategoryType.Kizuna:
		case eGachaCategoryType.Ticket:
		case eGachaCategoryType.Orb:
			machine_name += "GachaA";
			break;
			
		case eGachaCategoryType.Rare:
			machine_name += "GachaB";
			break;

		default:
			Debug.Log(new object[]{"該当なし"});
			machine_name += "GachaA";
			break;
		}

		ResourceData data_machine = Singleton<ResourceManager>.GetInstance().LoadAssetbundle(machine_name);
		while( !data_machine.m_is_ready )
		{
			yield return 0;
		}

		GameObject machine = Instantiate(data_machine.m_data) as GameObject;
		machine.transform.parent			= gachaSetObj;
		machine.transform.localScale		= Vector3.one * 100;
		machine.transform.localPosition		= Vector3.zero;
		WidgetUtil.Set.Layer(machine.transform, gachaSetObj.gameObject.layer);

		animator.SetTrigger("main");
		yield break;
	}


	void Update(){
		m_Count ++ ;
		m_SkipObj.SetActive( m_Count>100 );
	}

    #region animation event
	// 機械が回るのが終わった
	private void mainEnd()
	{
        // Destroy is deferred to the end of the frame, so the additive load below still runs.
        EndScene();
		Application.LoadLevelAdditive("GachaEvent2");
	}
	#endregion

	#region ScreenOnClick
	void OnClickScreen()
	{
		EndScene();
		Application.LoadLevelAdditive("GachaEvent2");
	}

	void OnClickSkip()
	{
		EndScene();
	}
	#endregion
	#region dnd
	void EndScene()
	{
		Singleton<SoundManager>.GetInstance().StopSE(eSound.GACHA_1);
		Destroy(this.gameObject);
	}
	#endregion

	#region InitFunc
	// 初期化
	void Init()
	{
		// globalgachadataに代入
		if(DataManager.gachaProcessResponse != null){
			ResultOrbInfo[] res = DataManager.gachaProcessResponse.result_orb_info;
			m_GachaData = new GachaDataClass[res.Length];
			for(int i = 0; i < res.Length; i++)
			{
				GachaDataClass data = new GachaDataClass();
				ResultOrbInfo result = res[i];

				//補正ガチャID順は順序通りに結果が帰ってこない
				//但し10個フルの結果であれば、順序の問題は解決する（4時頃に調査したとき、いつも同じ順序に見えたのが強い根拠）
				GachaMachineId = DataManager.gachaProcessResponse.tab_category_id;

				data.mst_id = result.unit_player_mst_id;
				//ガチャ初図鑑登録があったらNewを表示するようにする
				data.isNew = result.is_new;

				//ユーザーデータユニット(獲得情報)よりプラスの判定取得
				UnitDataInfo unit_data = DataManager.user.GetUnitDataByDataId(result.unit_player_data_id);
				if(unit_data != null){
					data.isPlus = unit_data.IsPlus();
				}

				PlayerMstUnit unit = DataManager.unit.GetPlayerUnit( result.unit_player_mst_id );
				data.rarity = (UnitRarity)unit.rarity;
				// Any type other than 0 counts as a material, and materials never get rankup or
				// fever effects.
				data.isMaterial = (unit.type == 0) ? false: true ;
				data.isFever = false;

				// rare以上なら獲得演出バリエーション決め
				if( !data.isMaterial && data.rarity >= UnitRarity.R )
				{
					// ランクアップパターンに割り振る
					int rand = UnityEngine.Random.Range(0, 1000);
					// Integer Random.Range excludes 1000, so rand is 0 to 999 and exactly half the
					// values are odd. Rankup therefore has a 1 in 2 chance; fever is drawn only
					// when rankup fails, so it ends up at 1 in 4 overall.
					data.isRankup = ((rand % 2) == 1);

					// ランクアップでなければフィーバーを抽選
					if( !data.isRankup )
					{
						rand = UnityEngine.Random.Range(0, 1000);
						data.isFever = ((rand % 2) == 1);
					}
				} 

				//利き手ランキャラ用のやり方、このフィールドが変わらずになので初期化する場所が必要
				data.isRankupPlus = false;
				
				m_GachaData[i] = data;
			}
		}
		// GachaIndex is reset to 0 so the result scene starts from the first entry.
		GlobalGachaData.gachaData = m_GachaData;
		GlobalGachaData.GachaIndex = 0;
		GlobalGachaData.isUp = false;//ピックアップユニットが出ているのか
	}
	#endregion
}
