/*
 * Slides the evolution screen's UI groups in and out as two tween sequences, one for the
 * base-selection list and sort panel and one for the evolution main screen. Callers request a
 * transition with Play and poll IsEnd. Each Update runs a small state machine: idle waits for a
 * requested kind, and a transition state plays one group with the flag false until
 * IsTweenEndBackward, then the other with true until IsTweenEndForward, and returns to idle. Input
 * is enabled only while idle.
 */
using UnityEngine;
using System;

public class UnitEvoMover : BaseUnitMover
{
	public class InitDesc
	{
		public TweenPosition	tweenBaseScrollList;
		public TweenPosition	tweenBaseSortPanel;
	}

	public enum AnimKind
	{
		None	= 0,
		BaseToMain,
		MainToBase,
	}

	private const string	ST_Idle			= "idle";
	private const string	ST_Base2Main	= "base2main";
	private const string	ST_Main2Base	= "main2base";
	/// <summary>
	/// Indexed by (int)AnimKind, so the order must follow the enum: MainToBase = 2 maps to
	/// "main2base". Slot 0 stays null because State_Idle returns early on None.
	/// </summary>
	private static readonly string[]	s_StateArr = new string[]
	{
		null,
		ST_Base2Main,
		ST_Main2Base,
	};

	/// <summary>
	/// Play only stores the kind, so this still reports true after Play until the mover's next
	/// Update has switched out of idle.
	/// </summary>
	public bool	IsEnd()
	{
		return m_StateFuncs.GetCurrentStateName() == ST_Idle;
	}

	/// <summary>
	/// The kind is read only by State_Idle. Every transition Init and State_Idle_Init call
	/// ResetFlg, which clears it, so a request made while a transition runs is dropped once idle
	/// resumes.
	/// </summary>
	public void	Play( AnimKind e )
	{
		m_eMoveKind	= e;
	}

	/// <summary>
	/// Position i is stored in TweenKind slot i by Init, so this order must match Before, After,
	/// Character, Other.
	/// </summary>
	static readonly string[]	s_TweenPosNameArr = new string[]
	{
		"null_stripBefore",
		"null_stripAfter",

		"null_character",

		"null_other",
	};
	enum TweenKind
	{
		// 進化素材選択画面の下部ヘッダー
		Before	= 0,
		// OKボタンの枠
		After	= 1,

		// ALLの説明、差分
		Character	= 2,
		// 戻るボタン、ヒーロー＋
		Other	= 3,

		// ベース選択のベース選択＆ソート一覧
		SelectBaseList	= 4,
		SelectBaseSort	= 5,

		Max		= SelectBaseSort + 1,
	}

	private TweenPosition[]	m_TweenBaseListArr;
	private TweenPosition[]	m_TweenEvoMainArr;

	private TweenPosition[]	m_TweenArr;

	private AnimKind	m_eMoveKind;
	private int			m_iSubState;

	private StateFuncs					m_StateFuncs;

	public void	Init( InitDesc initDesc )
	{
		// Only the idle element gets an end callback, which turns input off whenever a transition
		// state is entered.
		m_StateFuncs	= new StateFuncs();
		m_StateFuncs.Add( new StateFuncs.Elem( ST_Idle, State_Idle, State_Idle_Init, State_Idle_End ) );
		m_StateFuncs.Add( new StateFuncs.Elem( ST_Base2Main, State_Base2Main, State_Base2Main_Init ) );
		m_StateFuncs.Add( new StateFuncs.Elem( ST_Main2Base, State_Main2Base, State_Main2Base_Init ) );
		m_StateFuncs.SetState( ST_Idle );

		//─────────────────────────────

		TweenPosition[]	tweenArr	= gameObject.GetComponentsInChildren< TweenPosition >( true );
		m_TweenArr	= new TweenPosition[ (int)TweenKind.Max ];
		// Looks up each named child, including inactive ones. A found tween is disabled so it does
		// not play before PlayTween is called.
		for( int i = 0; i < s_TweenPosNameArr.Length; i++ )
		{
			string			szGameObjName	= s_TweenPosNameArr[ i ];
			TweenPosition	tweenPos
				= Array.Find( tweenArr, delegate( TweenPosition p ) { return p.name == szGameObjName; } );
			if( tweenPos != null )
			{
				tweenPos.enabled	= false;
				m_TweenArr[ i ]	= tweenPos;
			}
			else
			{
				// The slot stays null, and GetTween later returns null for that kind.
				Debug.LogWarning( string.Format( "{0} TweenPosition can't be found", szGameObjName ) );
			}
		}

		// ベース選択
		// ベース選択＆ソート一覧
		m_TweenArr[ (int)TweenKind.SelectBaseList ]	= initDesc.tweenBaseScrollList;
		m_TweenArr[ (int)TweenKind.SelectBaseSort ]	= initDesc.tweenBaseSortPanel;

		TweenKind[]	tweenKindSelectBaseArr	= new TweenKind[]
		{
			TweenKind.SelectBaseList,
			TweenKind.SelectBaseSort,
		};
		m_TweenBaseListArr	= new TweenPosition[ tweenKindSelectBaseArr.Length ];
		for( int i = 0; i < tweenKindSelectBaseArr.Length; i++ )
		{
			m_TweenBaseListArr[ i ]
				= GetTween( tweenKindSelectBaseArr[ i ] );
		}

		//─────────────────────────────

		TweenKind[]	tweenKindBeforeAfterArr	= new TweenKind[]
		{
			TweenKind.After,
			TweenKind.Before,
			TweenKind.Character,
			TweenKind.Other,
		};
		// Collects the main-screen group in the order After, Before, Character, Other; PlayTween
		// and the end checks work on this array.
		m_TweenEvoMainArr	= new TweenPosition[ tweenKindBeforeAfterArr.Length ];
		for( int i = 0; i < tweenKindBeforeAfterArr.Length; i++ )
		{
			m_TweenEvoMainArr[ i ]
				= GetTween( tweenKindBeforeAfterArr[ i ] );
		}

		// The base list starts parked at kPosLeft and moves to its own origin when played forward.
		TweenPosition	tween	= GetTween( TweenKind.SelectBaseList );
		tween.from	= kPosLeft;
		tween.to	= Vector3.zero;
		tween.duration	= kDefaultDurationSec;
		tween.cachedTransform.localPosition	= kPosLeft;

		SetPresetSort( GetTween( TweenKind.SelectBaseSort ) );

		// The footer and OK frame come from the left, the character block from the right and the
		// remaining controls from the bottom, each with its own second argument.
		SetTweenPosition( GetTween( TweenKind.Before ), 0f, kPosLeft );
		SetTweenPosition( GetTween( TweenKind.After  ), 0.1f, kPosLeft );

		SetTweenPosition( GetTween( TweenKind.Character ), kDefaultDurationSec, kPosRight );
		SetTweenPosition( GetTween( TweenKind.Other     ), 0.2f, kPosBtm );
	}

	void	Update()
	{
		if( m_StateFuncs != null )
		{
			m_StateFuncs.Update();
		}
	}

	TweenPosition	GetTween( TweenKind e )
	{
		return ( m_TweenArr[ (int)e ] );
	}

	void   ResetFlg()
	{
		m_iSubState		= 0;
		m_eMoveKind		= AnimKind.None;
	}

	/// <summary>
	/// Re-enables scene input whenever the mover settles, after ResetFlg has cleared any pending
	/// kind and sub-step.
	/// </summary>
	void	State_Idle_Init()
	{
		ResetFlg();

		// インプットつける
		SceneManager.GetInstance().EnableInput( true );
	}

	void	State_Idle()
	{
		if( m_eMoveKind == AnimKind.None )
		{
			return;
		}

		// Leaving idle triggers State_Idle_End, so input is off for the whole animation.
		string	szState	= s_StateArr[ (int)m_eMoveKind ];
		m_StateFuncs.SetState( szState );
	}

	void	State_Idle_End()
	{
		// インプット切る
		SceneManager.GetInstance().EnableInput( false );
	}

	//─────────────────────────────

	void	State_Base2Main_Init()
	{
		ResetFlg();

		PlayTween( m_TweenBaseListArr, false );
	}

	// アニメーション制御
	void	State_Base2Main()
	{
		if( m_iSubState == 0 )
		{
			if( IsTweenEndBackward( m_TweenBaseListArr ) )
			{
				m_iSubState++;

				PlayTween( m_TweenEvoMainArr, true );
			}
		}
		else
		if( m_iSubState == 1 )
		{
			if( IsTweenEndForward( m_TweenEvoMainArr ) )
			{
				m_iSubState++;

				m_StateFuncs.SetState( ST_Idle );
			}
		}
	}

	//────────────────────────

	void	State_Main2Base_Init()
	{
		ResetFlg();

		PlayTween( m_TweenEvoMainArr, false );
	}

	/// <summary>
	/// Mirror of State_Base2Main: the main group goes out first, then the base list and sort panel
	/// come back in.
	/// </summary>
	void	State_Main2Base()
	{
		if( m_iSubState == 0 )
		{
			if( IsTweenEndBackward( m_TweenEvoMainArr ) )
			{
				m_iSubState++;

				PlayTween( m_TweenBaseListArr, true );
			}
		}
		else
		if( m_iSubState == 1 )
		{
			if( IsTweenEndForward( m_TweenBaseListArr ) )
			{
				m_iSubState++;

				m_StateFuncs.SetState( ST_Idle );
			}
		}
	}
}
