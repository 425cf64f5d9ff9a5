/*
 * Plays the slide animations that move the merge screen between three views: the base unit list,
 * the merge main panels and the material list. Callers pick a transition with Play and poll IsEnd.
 * Update drives a state machine that leaves Idle on a request, plays the outgoing group of
 * TweenPositions backward and waits for it to finish. It then plays the incoming group forward and
 * stops in End. Init takes the list and sort panel tweens from the caller and finds the other
 * panel tweens among child objects by name; scene input is off while a transition runs.
 */
using UnityEngine;
using System;

public class UnitMergeMover : BaseUnitMover
{

	//-------------------------------------------------
	// 型定義
	//-------------------------------------------------
	public enum AnimKind
	{
		/// <summary>
		/// Values are used as indexes into s_StateArr, so this order must match that table.
		/// </summary>
		None,                       // なし

		BaseToMain,                 // ベースユニットから始まる

		MainToBase,                 // ベースユニットで終わる
		MainToItem,                 // 素材ユニットで終わる

		ItemTOMain,                 // 素材ユニットから始まる
	};
	//-------------------------------------------------
	public class InitDesc
	{
		/// <summary>
		/// Tweens for the two selection lists and their sort panels, stored in the
		/// TweenKind.Select* slots.
		/// </summary>
		public TweenPosition tweenBaseScrollList;
		public TweenPosition tweenBaseSortPanel;
		public TweenPosition tweenItemScrollList;
		public TweenPosition tweenItemSortPanel;
	};



	//-------------------------------------------------
	// プライベートメンバ
	//-------------------------------------------------
	private const string ST_Idle = "idle";
	private const string ST_BaseToMain = "base2main";
	private const string ST_MainToBase = "main2base";
	private const string ST_MainToItem = "main2item";
	private const string ST_ItemToMain = "item2main";
	private const string ST_End = "end";

	/// <summary>
	/// The first ten values index s_TweenPosNameArr by position, so Lv is found under null_Lv and
	/// Arousal under null_arousal. The Select* values are filled from InitDesc instead, and Max
	/// sizes m_TweenArr to fourteen slots.
	/// </summary>
	private enum TweenKind
	{
		Lv = 0,
		Exp ,
		ParamBase,
		ParamOther,
		Skill,
		Character,
		Happiness,
		Other,
		HeroItemOther,
		Arousal,

		SelectBaseScrollList,       // ベースユニット
		SelectBaseSort,             // ベースユニット

		SelectItemScrollList,       // 素材ユニット
		SelectItemSort,             // 素材ユニット

		Max,
	}
	//-------------------------------------------------
	private static readonly string[] s_TweenPosNameArr = new string[]
	{
		"null_Lv",
		"null_exp",
		"null_ParamBase",
		"null_ParamOther",
		"null_Skill",
		"null_character",
		"null_Happiness",
		"null_other",
		"null_heroItemOther",
		"null_arousal",
	};
	//-------------------------------------------------
	// ユーザーメンバ
	//-------------------------------------------------
	TweenPosition[] m_TweenBaseListArr;
	/// <summary>
	/// Tween groups for the three views; each transition plays one group backward and then another
	/// forward.
	/// </summary>
	TweenPosition[] m_TweenMergeMainArr;
	TweenPosition[] m_TweenItemListArr;

	// ユーザーが編集するTweenPosition
	// 	中には現在未使用のTweenPositionもあるが、複数のAnimationClipで
	// 	使われる可能性を考え、TweenPositionはここに集約する
	TweenPosition[] m_TweenArr;

	/// <summary>
	/// Requested transition, recorded by Play and cleared by ResetFlg whenever any state is
	/// entered.
	/// </summary>
	AnimKind m_ePlayAnimKind;
	/// <summary>
	/// Step within a transition: 0 while the outgoing group plays backward, 1 while the incoming
	/// group plays forward.
	/// </summary>
	int m_iSubState;
	StateFuncs m_StateFuncs;

	/// <summary>
	/// Only records the request; the state change happens on a later Update while in Idle or End.
	/// </summary>
	public void Play(AnimKind e) { m_ePlayAnimKind = e; }
	public bool IsEnd()
	{
		// True from the end of a transition until the next Play starts another one.
		return (string.Equals(m_StateFuncs.GetCurrentStateName(), ST_End));
	}

    public void Init(InitDesc initDesc)
    {
		// ステートマシン定義
		m_StateFuncs = new StateFuncs();
		m_StateFuncs.Add(new StateFuncs.Elem(ST_Idle,
										   State_Idle,
										   State_Idle_Init,
										   State_Idle_End));
		m_StateFuncs.Add(new StateFuncs.Elem(ST_BaseToMain,
										   State_BaseToMain,
										   State_BaseToMain_Init,
										   null));
		m_StateFuncs.Add(new StateFuncs.Elem(ST_MainToBase,
										   State_Main2Base,
										   State_Main2Base_Init,
										   null));
		m_StateFuncs.Add(new StateFuncs.Elem(ST_MainToItem,
										   State_Main2Item,
										   State_Main2Item_Init,
										   null));
		m_StateFuncs.Add(new StateFuncs.Elem(ST_ItemToMain,
										   State_Item2Main,
										   State_Item2Main_Init,
										   null));
		// End reuses the Idle handlers, so it re-enables input and accepts a new Play; it differs
		// from Idle only in the name that IsEnd checks.
		m_StateFuncs.Add(new StateFuncs.Elem(ST_End,
										   State_Idle,
										   State_Idle_Init,
										   State_Idle_End));
		m_StateFuncs.SetState(ST_Idle);

		// 管理TweenPosition初期化
		TweenPosition[] allTweenPosArr = base.gameObject.GetComponentsInChildren<TweenPosition>(true);
		m_TweenArr = new TweenPosition[(int)TweenKind.Max];
		for (int i = 0; i < s_TweenPosNameArr.Length; i++)
		{
			string szGameObjName = s_TweenPosNameArr[i];
			TweenPosition pTweenPos = Array.Find(allTweenPosArr, p => (p.name == szGameObjName));
			if (pTweenPos != null)
			{
				// Found tweens are disabled so they stay still until a transition plays them; a
				// missing name leaves its slot null and logs a warning.
				pTweenPos.enabled = false;
				m_TweenArr[i] = pTweenPos;
			}
			else
			{
				Debug.LogWarning(string.Format("{0} TweenPosition can't be found", szGameObjName));
			}
		}
		// The selection list and sort tweens come from the caller rather than from the name
		// lookup.
		m_TweenArr[(int)TweenKind.SelectBaseScrollList] = initDesc.tweenBaseScrollList;
		m_TweenArr[(int)TweenKind.SelectBaseSort]       = initDesc.tweenBaseSortPanel;
		m_TweenArr[(int)TweenKind.SelectItemScrollList] = initDesc.tweenItemScrollList;
		m_TweenArr[(int)TweenKind.SelectItemSort]       = initDesc.tweenItemSortPanel;

		// 複数のState内から同じメンバを参照するのでTweenPositionを別配列にする
		TweenKind[] tweenBaseListKindArr = {
			TweenKind.SelectBaseScrollList,
			TweenKind.SelectBaseSort,
		};
		m_TweenBaseListArr = new TweenPosition[tweenBaseListKindArr.Length];
		for (int i = 0; i < tweenBaseListKindArr.Length; i++)
		{
			m_TweenBaseListArr[i] = GetTween(tweenBaseListKindArr[i]);
		}
		// HeroItemOther is left out of the main group and moves with the material list instead.
		TweenKind[] tweenMergeMainKindArr = {
			TweenKind.Lv,
			TweenKind.Exp,
			TweenKind.ParamBase,
			TweenKind.ParamOther,
			TweenKind.Skill,
			TweenKind.Character,
			TweenKind.Happiness,
			TweenKind.Other,
			TweenKind.Arousal
		};
		m_TweenMergeMainArr = new TweenPosition[tweenMergeMainKindArr.Length];
		for (int i = 0; i < tweenMergeMainKindArr.Length; i++)
		{
			m_TweenMergeMainArr[i] = GetTween(tweenMergeMainKindArr[i]);
		}
		TweenKind[] tweenItemListKindArr = {
			TweenKind.SelectItemScrollList,
			TweenKind.SelectItemSort,
			TweenKind.HeroItemOther,
		};
		m_TweenItemListArr = new TweenPosition[tweenItemListKindArr.Length];
		for (int i = 0; i < tweenItemListKindArr.Length; i++)
		{
			m_TweenItemListArr[i] = GetTween(tweenItemListKindArr[i]);
		}

		TweenPosition pos;

		pos = GetTween(TweenKind.SelectBaseScrollList);
		// The base list tween runs from kPosLeft to zero and its transform starts at kPosLeft, so
		// playing it backward moves the list back to the left.
		pos.from = kPosLeft;
		pos.to = Vector3.zero;
		pos.duration = kDefaultDurationSec;
		pos.cachedTransform.localPosition = kPosLeft;

		SetPresetSort(GetTween(TweenKind.SelectBaseSort));

		// The main panel tweens are configured through the base class helper, each with its own
		// float value and a left, right or bottom position constant.
		SetTweenPosition(GetTween(TweenKind.Lv), 0f, kPosLeft);
		SetTweenPosition(GetTween(TweenKind.Exp), 0.05f, kPosLeft);
		SetTweenPosition(GetTween(TweenKind.ParamBase), 0.1f, kPosLeft);
		SetTweenPosition(GetTween(TweenKind.ParamOther), kDefaultDurationSec, kPosLeft);
		SetTweenPosition(GetTween(TweenKind.Skill), kDefaultDurationSec, kPosLeft);
		SetTweenPosition(GetTween(TweenKind.Character), 0.1f, kPosRight);
		SetTweenPosition(GetTween(TweenKind.Happiness), 0f, kPosLeft);
		SetTweenPosition(GetTween(TweenKind.Other), 0.1f, kPosBtm);
		SetTweenPosition(GetTween(TweenKind.Arousal), 0f, kPosLeft);

		// The material list and its extra panel are set up the same way, using the right and
		// bottom constants.
		SetTweenPosition(GetTween(TweenKind.SelectItemScrollList), 0f, kPosRight);
		SetTweenPosition(GetTween(TweenKind.HeroItemOther), 0f, kPosBtm);

		SetPresetSort(GetTween(TweenKind.SelectItemSort));
	}

	void Update()
	{
		if (m_StateFuncs != null)
		{
			m_StateFuncs.Update();
		}
	}

	// TweenPositionを受け取る
	TweenPosition GetTween(TweenKind e) { return m_TweenArr[(int)e]; }

	//--------------------------------------------------
	// 内部：フラグ初期化
	//--------------------------------------------------
	void ResetFlg()
	{
		m_iSubState = 0;
		m_ePlayAnimKind = AnimKind.None;
	}
	//--------------------------------------------------
	// 内部：ステートマシン
	//--------------------------------------------------
	static readonly string[] s_StateArr = new string[]
	{
		null,           // 実装しない Idle
		ST_BaseToMain,  // 初期位置:ベースユニット　ベースユニット→合成メインへ
		ST_MainToBase,  // 初期位置:合成メイン      合成メイン　→ベースユニットへ
		ST_MainToItem,  // 初期位置:合成メイン      合成メイン　→素材ユニットへ
		ST_ItemToMain,  // 初期位置:素材ユニット    素材ユニット→合成メインへ
	};

	private void State_Idle_Init()
	{
		ResetFlg();
		Singleton<SceneManager>.GetInstance().EnableInput(true);
	}
	private void State_Idle()
	{
		// s_StateArr maps the requested kind to a state; for example, MainToItem is 3 and selects
		// ST_MainToItem.
		if (m_ePlayAnimKind == AnimKind.None) { return; }

		string szNewState = s_StateArr[(int)m_ePlayAnimKind];
		m_StateFuncs.SetState(szNewState);
	}
	private void State_Idle_End()
	{
		// Leaving Idle or End disables scene input and entering either one enables it again, so
		// input is blocked for the whole transition.
		Singleton<SceneManager>.GetInstance().EnableInput(false);
	}

	void State_BaseToMain_Init()
	{
		ResetFlg();
		PlayTween(m_TweenBaseListArr, false);  // ベースユニットリストは逆再生
	}
	void State_BaseToMain()
	{
		if (m_iSubState == 0)
		{
			// Waits for the base list to finish playing backward before the main panels start
			// forward; End is set only after that second group finishes.
			if (IsTweenEndBackward(m_TweenBaseListArr))
			{
				++m_iSubState;
				PlayTween(m_TweenMergeMainArr, true);  // 順再生
			}
		}
		else if (m_iSubState == 1)
		{
			if (IsTweenEndForward(m_TweenMergeMainArr))
			{
				m_StateFuncs.SetState(ST_End);
			}
		}
	}

	void State_Main2Base_Init()
	{
		ResetFlg();
		// The main panels play backward first; the base list follows once they are done.
		PlayTween(m_TweenMergeMainArr, false);  // 逆再生
	}
	void State_Main2Base()
	{
		if (m_iSubState == 0)
		{
			if (IsTweenEndBackward(m_TweenMergeMainArr))
			{
				++m_iSubState;
				PlayTween(m_TweenBaseListArr, true);   // 順再生
			}
		}
		else if (m_iSubState == 1)
		{
			if (IsTweenEndForward(m_TweenBaseListArr))
			{
				++m_iSubState;
				m_StateFuncs.SetState(ST_End);
			}
		}
	}

	void State_Main2Item_Init()
	{
		ResetFlg();
		// Same as Main2Base, except that the material list group comes in after the main panels.
		PlayTween(m_TweenMergeMainArr, false); // 逆再生
	}
	void State_Main2Item()
	{
		if (m_iSubState == 0)
		{
			if (IsTweenEndBackward(m_TweenMergeMainArr))
			{
				++m_iSubState;
				PlayTween(m_TweenItemListArr, true);   // 順再生
			}
		}
		else if (m_iSubState == 1)
		{
			if (IsTweenEndForward(m_TweenItemListArr))
			{
				++m_iSubState;
				m_StateFuncs.SetState(ST_End);
			}
		}
	}

	void State_Item2Main_Init()
	{
		ResetFlg();
		// The material list group leaves first, then the main panels play forward.
		PlayTween(m_TweenItemListArr, false);  // 逆再生
	}
	void State_Item2Main()
	{
		if (m_iSubState == 0)
		{
			if (IsTweenEndBackward(m_TweenItemListArr))
			{
				++m_iSubState;
				PlayTween(m_TweenMergeMainArr, true);  // 順再生
			}
		}
		else if (m_iSubState == 1)
		{
			// The transition is complete only when every main panel has finished forward.
			if (IsTweenEndForward(m_TweenMergeMainArr))
			{
				++m_iSubState;
				m_StateFuncs.SetState(ST_End);
			}
		}
	}

}
