/*
 * Popup for the bonus from fighting alongside others for the first time. Create instantiates the
 * prefab; Start loads the character texture, then waits until the item icon reports its image set,
 * marks m_bSetTexture and plays the pop-in animation. SetFirstBattleBonus fills the name list,
 * item text and icon, while SetPopOut and IsPlaying drive and watch the exit animation.
 */
using UnityEngine;
using System.Collections;

public class FirstBattleBonusInfo : MonoBehaviour 
{
	#region 定数宣言
	const string kAnimBattleResultPopIn = "BattleResultPop_In";		// ポップインアニメ
	const string kAnimBattleResultPopOut = "BattleResultPop_Out";		// ポップアウトアニメ
	#endregion

	#region SerializeField宣言
	[SerializeField]
	UITexture	m_Texture;
	[SerializeField]
	UILabel		m_lblText;
	[SerializeField]
	UILabel		m_lblName;
	[SerializeField]
	ItemIconController itemIconController = null;
	#endregion

	#region 変数宣言
	/// <summary>
	/// Set by Start only after both the texture and the icon are ready.
	/// </summary>
	public bool m_bSetTexture;
	#endregion
	
#region メソッド
	/// <summary>
	/// ファーストバトルボーナス情報を生成.
	/// </summary>
	public static FirstBattleBonusInfo Create()
	{
		var res = WidgetUtil.Res.Instantiate("2D/BattleResult/Prefab/FirstBattleBonusInfo");
		var inst = res.GetComponent<FirstBattleBonusInfo>();		
		return inst;
	}
	
	/// <summary>
	/// データ読み込み
	/// </summary>
	public IEnumerator Start()
	{
		var resourceManagerInst = Singleton<ResourceManager>.GetInstance();
					
		//キャラ絵の取得
		var heroTextureResource = resourceManagerInst.LoadAssetbundle( CommonUtil.GetCharaTextureName( eCharactorType.Hermes )
										,null,eResourceTag.None,true);
		
		while( heroTextureResource.m_is_ready == false)
		{			
			yield return 0;
		}

		//キャラ絵の設定
		m_Texture.mainTexture = heroTextureResource.m_data as Texture;
		
		while (! itemIconController.IsImageSet()) 
		{
			yield return 0;
		}
		
		m_bSetTexture = true;

		this.GetComponent<Animation>().Play(kAnimBattleResultPopIn);
	}

	/// <summary>
	/// PopOut　
	/// </summary>
	public void SetPopOut(){
		this.GetComponent<Animation>().Play(kAnimBattleResultPopOut);
	}

	public bool IsPlaying(){
		return this.GetComponent<Animation>().isPlaying;
	}
	/// <summary>
	/// ファーストバトルボーナスの情報をセット.
	/// </summary>
	/// <param name="bonuslist">Bonuslist.</param>
	public void SetFirstBattleBonus(FirstBattleBonus[] bonuslist) {
		// 一つもなかった場合スルーする。
		if (bonuslist.Length <= 0) {
			// An empty list leaves every label as it was.
			return;
		}
		// とりあえずフレンド情報だけ表示
		m_lblName.text = string.Empty;
		// The count sums item.num over all entries, but the name, suffix and icon come from the
		// first entry's item only, e.g. nums 1 and 2 give 3 of the first item.
		int count = 0;
		foreach (FirstBattleBonus bonusInfo in bonuslist) {
			// Each name line ends with さん and a newline, ahead of the closing message.
			m_lblName.text += bonusInfo.name + "さん\n";
			count = count + bonusInfo.item.num;
		}
		m_lblName.text += "と初めて共闘したプレゼントだよ♪";

		// アイテムテキスト
		ItemInfo item = bonuslist[0].item;
		string itemname = DataManager.item.GetItemInfoName((eItemType)item.type, item.value);
		string itemnamenum = DataManager.item.GetItemInfoExtName((eItemType)item.type, item.value);
		m_lblText.text = string.Format ("{0}を[ffd000]{1}[-]{2}ゲット", itemname, count, itemnamenum);
		
		itemIconController.UpdateIcon(item);
	}
#endregion
}
