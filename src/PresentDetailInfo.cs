/*
 * Fills one row of the present box. CreateForPresent instantiates the row at zero scale so its
 * TweenScale can pop it in. SetPresentDetailInfo fills a present or history row, and
 * SetCatalogDetailInfo fills a collection-reward row and points its OK button at OnClickGet, which
 * reports the Init index. PresentSelectCallback runs the hero-limit check before passing the row's
 * id on.
 */
using UnityEngine;
using System;

public delegate void PresentSelectCallback(int present_data_id);

public class PresentDetailInfo : MonoBehaviour
{

	public static PresentDetailInfo CreateForPresent(GameObject parent) {
		GameObject go = Resources.Load("2D/Prefab/PresentPanel") as GameObject;
		if (parent != null) {
			go = NGUITools.AddChild(parent, go);
			WidgetUtil.Set.Layer(parent.transform, parent.layer);
		}
		// Zero scale keeps the row invisible until its TweenScale runs.
		go.transform.localScale = Vector3.zero;

		PresentDetailInfo obj = go.GetComponent<PresentDetailInfo>();
		return obj;
	}

	/// <summary>
	/// Set only by Init, so rows filled only through SetPresentDetailInfo keep 0.
	/// </summary>
	public int _Index { get; private set; }
	public int _PresentID { get; private set; }

	public ItemIconController m_ItemIconController;
	public UILabel m_item_name;
	public GameObject m_DateRoot;
	public UILabel m_date;
	public UILabel m_comment;
	public GameObject OKButton;
	public GameObject NotAchievedButton;
    public GameObject m_DialogRoot;


    // 呼び出し先からセット
	PresentSelectCallback m_callback;
	eItemType m_ItemType;
	Action<int> m_OnClickGet;

	int m_uid = -1;


	public void Start()
	{
	}

	public void Init(int idx, Action<int> callback)
	{
		_Index = idx;
		m_OnClickGet = callback;
	}

    public void SetDialogRoot(GameObject obj)
    {
        m_DialogRoot = obj;
    }

    // プレゼントボックス
	public void SetPresentDetailInfo(int index, PresentInfo present, bool is_history, PresentSelectCallback callback)
	{
		_PresentID = present.present_data_id;
		ItemInfo item = present.item_info;

		m_ItemIconController.UpdateIcon(item);

		string show_str = ItemUtil.GetItemUnitName(item);

		// 履歴は受け取り済み
		if (is_history)
		{
			OKButton.SetActive(false);
			m_DateRoot.SetActive(true);
			m_date.text = "受け取り日時 " + CommonUtil.GetDateString(present.date);
		}
		else
		{
			OKButton.SetActive(true);
			m_DateRoot.SetActive(false);
		}

		NotAchievedButton.SetActive(false);

		// Without a callback the row can't be claimed, so the OK button is hidden.
		if (null == callback)
		{
			OKButton.SetActive(false);
		}

		TweenScale ts = GetComponent<TweenScale>();
		// The delay is added to the prefab's own delay. Index 3 adds 0.15 seconds, which staggers
		// rows down the page.
		ts.delay += index * 0.05f;

		m_callback = callback;
		m_ItemType = (eItemType)item.type;
		m_item_name.text = show_str;
		m_comment.text = present.comment;
	}

    // カタログボックス
    public void SetCatalogDetailInfo(int catalog_data_id, int unit_num, int item_type, int item_value, int item_num, long recieve_date, bool is_history, PresentSelectCallback callback)
    {
        _PresentID = catalog_data_id;

        m_ItemIconController.UpdateIcon(item_type, item_value);
        ItemInfo item = new ItemInfo();
        item.type = item_type;
        item.value = item_value;
        item.num = item_num;
        string show_str = ItemUtil.GetItemUnitName(item);

        // 履歴は受け取り済み
        if (is_history)
        {
            OKButton.SetActive(false);
            NotAchievedButton.SetActive(false);

            m_DateRoot.SetActive(true);
            m_date.text = "受け取り日時 " + CommonUtil.GetDateString(recieve_date);
        }
        else
        {
            // Compares the required count unit_num with the number of collected entries. With
            // unit_num 50 and 42 collected, the not-achieved button shows instead of OK.
            int unitnum = DataManager.user.catalog_info.Length;
            //受け取れるか判断して受け取れないなら×ボタンにする
            if (unit_num <= unitnum)
            {
                OKButton.SetActive(true);
                NotAchievedButton.SetActive(false);
            }
            else
            {
                OKButton.SetActive(false);
                NotAchievedButton.SetActive(true);
            }

            m_DateRoot.SetActive(false);
        }

        TweenScale ts = GetComponent<TweenScale>();
        // Uses _Index from Init, so Init must be called before this for the stagger to apply.
        ts.delay += _Index * 0.05f;

        //OnClickGetにボタン処理をさせる
        UIButtonMessage bm = OKButton.GetComponent<UIButtonMessage>();
        // The OK press then goes to OnClickGet rather than to the claim callback.
        bm.functionName = "OnClickGet";

        m_callback = callback;
        m_item_name.text = unit_num.ToString()+"体収集報酬";
        m_comment.text = show_str;
    }

	/// <summary>
	/// The window animation check blocks claims while the box is opening or closing. The callback gets
	/// the row's present's id (_PresentID); m_ItemType is the row's present's type
	/// (SetPresentDetailInfo), so a hero into a full hero box shows the box's limit dialog.
	/// </summary>
	void PresentSelectCallback()
	{
		PresentController obj = GetComponentInParent<PresentController>();
		// ウィンドウアニメーション中
		if (obj && obj.windowAnime.IsPlaying())
			return;

		// A missing callback or a full hero box both lead to the limit dialog.
		if (m_callback != null && CheckUnitNum())
		{
			m_callback(_PresentID);
		}
		else
		{
            PresentHeroLimit.DispDialog(m_DialogRoot);
		}
	}

    void OnClickGet()
    {
        if (m_OnClickGet != null)
        {
            // Reports the row index set by Init, not the catalog id.
            m_OnClickGet(_Index);
        }
    }

	public GameObject getDialogRoot() { return m_DialogRoot; }

	// アイテムの上限チェック
	bool CheckUnitNum()
	{
		bool flg = PresentHeroLimit.IsOverUnit();
		// m_ItemType is set only by SetPresentDetailInfo.
		bool unit = (eItemType.Unit == m_ItemType);

		if (unit && flg)
			return false;

		return true;
	}
}
