/*
 * Adds one login bonus entry under a parent window. It writes a received item's unit name into the
 * label, wrapped in NGUI color tags with a fixed suffix.
 */
using UnityEngine;

public class LoginBonusInfo : MonoBehaviour
{
	public UILabel m_Text;
	public UISprite m_Icon;

	// 生成時に呼び出し、ウィンドウの中で初期化を行います
	public static LoginBonusInfo Create(GameObject parent)
	{
		GameObject go = Resources.Load("2D/Prefab/Home/LoginBonusDialogItem") as GameObject;
		go = NGUITools.AddChild(parent.gameObject, go);
		WidgetUtil.Set.Layer(parent.gameObject.transform, parent.gameObject.layer);

		var dialog = go.GetComponent<LoginBonusInfo>();

		return dialog;
	}

	public void SetLoginBonusItem(ItemInfo info)
	{
		m_Text.text = "[15B008]"+GetItemName(info)+"[FFFFFF]ゲット!";
	}

	string GetItemName(ItemInfo item)
	{
		return ItemUtil.GetItemUnitName(item);
	}
}
