/*
 * Builds a column of deck slot icons that slide in from the right, and shows one deck's units in
 * them. initialize destroys any icons from an earlier call. It then creates, for each of
 * UnitDefine.HeroNumInDeck slots, a tween holder object with an icon under it, wiring taps and
 * holds to OnClickElem and OnHoldElem. RefreshDeckInfo fills the icons from one deck in user data
 * and records its happiness. The tap and hold handlers store the slot index and hero ID and
 * forward to the callbacks given to initialize, and RefreshSelectedIcon redraws the stored slot.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UnitDeckInfo : MonoBehaviour
{
	private TweenPosition[] m_TweenPosArr;

	public float MOVE_DURATION = 0.2f;
	/// <summary>
	/// Slot i starts after DELAY_ITERVAL * i, e.g. the third slot (i = 2) waits 0.3 s with the
	/// default values.
	/// </summary>
	public float DELAY_ITERVAL = 0.15f;

	private List<GameObject> m_DeckWindow = new List<GameObject>();

	private List<UnitDeckIconController> m_Icon = new List<UnitDeckIconController>();

    private System.Action m_OnClickCallback = null;
    private System.Action m_OnHoldCallback = null;

	public int _SelectedIndex { get; private set; }

    // -1 is invalid.
	public long _SelectedHeroID { get; private set; }

	public TweenPosition[] _TweenPosArr
	{
		get
		{
			return m_TweenPosArr;
		}
	}

	/// <summary>
	/// Happiness of the deck passed to the last RefreshDeckInfo call, computed by GetHappiness(-1).
	/// </summary>
	public int _deckHappinessValue { get; private set; }

	void Awake()
	{
		// Starts at -1 so the ID reads as invalid until a slot is tapped or held.
		_SelectedHeroID = -1;
	}


    public void initialize(GameObject topRoot, Transform partyRoot, System.Action callback, System.Action holdCallback)
    {
        m_OnClickCallback = callback;
        m_OnHoldCallback = holdCallback;

		// Old icons are destroyed first, so calling initialize again does not stack a second
		// column.
		foreach(UnitDeckIconController deckIcon in m_Icon){
			if(deckIcon != null){
				Destroy(deckIcon.gameObject);
			}
		}
		m_Icon.Clear();


		foreach(GameObject win in m_DeckWindow)
		{
			if(win != null)
			{
				Destroy(win);
			}
		}
		m_DeckWindow.Clear();

		GameObject goBase = gameObject;

		m_TweenPosArr = new TweenPosition[UnitDefine.HeroNumInDeck];

		for(int i = 0; i < UnitDefine.HeroNumInDeck ; ++i){


			GameObject goTween = new GameObject(string.Format("null_{0}", i));

			TweenPosition tp = goTween.AddComponent<TweenPosition>();
			tp.duration = MOVE_DURATION;
			tp.from = new Vector3(640, 0.0f, 0.0f);
			tp.to = Vector3.zero;
			tp.delay = DELAY_ITERVAL * i;
			tp.method = UITweener.Method.EaseOut;


			tp.Play(true);

			m_TweenPosArr[i] = tp;

			// The holder is placed at x = 640, the same as the tween's start, so it waits off to
			// the side until its delay ends.
			WidgetUtil.Set.Parent(goTween, goBase, new Vector3(640, 0.0f, 0.0f));



			UnitDeckIconController ctr = UnitDeckIconController.Create();
			GameObject goIcon = ctr.gameObject;
			// Icons are stacked 162 units apart from y = 316, e.g. slot 0 at 316, slot 1 at 154
			// and slot 2 at -8.
			WidgetUtil.Set.Parent(goIcon, goTween, new Vector3(0f, 316 - i * 162, 0.0f));
			goIcon.name = "-1";

			UnitDeckIconController csDeckIcon = goIcon.GetComponent<UnitDeckIconController>();
			// Each icon is given its slot index, which it passes back to OnClickElem and
			// OnHoldElem.
			csDeckIcon.Init(i, OnClickElem, OnHoldElem);
			csDeckIcon._EnableCallback = true;

            // Array.
			m_Icon.Add(csDeckIcon);
		}

	}


	/// <summary>
	/// deckNumber indexes deck_info directly and must be in range. The loop indexes m_Icon by slot,
	/// so initialize must have run with at least as many slots as the deck lists. Nothing happens
	/// when user data or deck_info is null.
	/// </summary>
	public void RefreshDeckInfo(int deckNumber)
	{
		DeckDataInfo deckInfo = null;

		if(DataManager.user != null && DataManager.user.deck_info != null){

			if(DLEF.Unit){
				Debug.Log("----- deck_no " + deckNumber.ToString() + " -----");
			}

			// 指定デッキを取得.
			deckInfo = DataManager.user.deck_info[deckNumber];

			// 各デッキスロットの設定.
			for(int i = 0; i < deckInfo.deck_unit_list.Length; ++i)
			{
                DeckUnitInfo elem = deckInfo.deck_unit_list[i];

                // The index is zero-padded, e.g. slot 3 gives "0003", so the icon names sort in
                // slot order.
                string strOrderIdx = string.Format("{0:D4}", i);

			    UnitDeckIconController ctrIcon = m_Icon[i];
                ctrIcon.name = strOrderIdx + "_" + elem.unit_player_data_id.ToString();

                UnitDataInfo csHero = DataManager.user.GetUnitDataByDataId(elem.unit_player_data_id);

                if (csHero != null) {

                    ctrIcon.UpdateIcon(csHero);

                    // ホールドコールバックを有効にする.
                    ctrIcon._EnableHoldCallback = true;

                }else{

                    // ユニットを持っていない場合. 
                    ctrIcon.RefreshNone();

                    // ホールドコールバックを無効にする.
                    ctrIcon._EnableHoldCallback = false;
                }

			}


			_deckHappinessValue = deckInfo.GetHappiness(-1);
		}
	}

    // 選択中アイコンを更新.
	public void RefreshSelectedIcon()
	{
		// Uses the slot from the last tap or hold (0 before any). If the hero is not found, the
		// icon is left as it was.
		UnitDeckIconController ctr = m_Icon[_SelectedIndex];
		if(null != ctr)
		{
            UnitDataInfo csHero = DataManager.user.GetUnitDataByDataId(_SelectedHeroID);

            if (csHero != null) {
			    ctr.UpdateIcon(csHero);

                // ホールドコールバックを有効にする.
                ctr._EnableHoldCallback = true;
            }

		}
	}

	// Function
	private void OnClickElem(int idx)
	{
		// The tapped icon's current hero ID is stored with its index before the callback runs, so
		// the callback can read both properties.
		_SelectedIndex = idx;
		_SelectedHeroID = m_Icon[idx]._HeroID;

		// チュートリアル用のコールバック
		if(m_OnClickCallback != null){
			m_OnClickCallback();
		}
	}

	private void OnHoldElem(int idx)
	{
		if(DLEF.Unit){
			Debug.Log("長押し idx=" + idx);
		}

		_SelectedIndex = idx;
		_SelectedHeroID = m_Icon[idx]._HeroID;

		// チュートリアル用のコールバック
		if(m_OnHoldCallback != null){
			m_OnHoldCallback();
		}
	}
}
