/*
 * Drives a tutorial step that waits for a button press from the drama system. Create builds a
 * standalone GameObject that carries this component, and Awake registers the named states on a
 * StateFuncs machine, starting in idle. StartDrama moves to the running state, where each Update
 * polls DramaManager until it reports a wait trigger and then switches to the waiting state, which
 * shows the stored button. A click only raises a flag, which the waiting state consumes on its
 * next Update by calling the stored callback. Resume fires the pending trigger and goes back to
 * the running state.
 */
using System;
using UnityEngine;

public class HeroTutorialSubState : MonoBehaviour 
{
  private const string ST_Idle = "idle";
  private const string ST_EventRun = "eventRun";
  private const string ST_WaitTrigger = "waitTrigger";
  private const string ST_WaitInvoke = "waitInvoke";
  
  /// <summary>
  /// Set by the button's Init callback and read in Update, so a click is acted on a frame later in
  /// State_WaitTrigger rather than inside the UI event.
  /// </summary>
  private bool m_bOnClickBtn = false;
  
  StateFuncs m_StateFuncs;
  
  private GameObject m_goButton;
  System.Action m_OnClickCallback;
  
  // ---------------------------------------------------------------------
  // Create
  // ---------------------------------------------------------------------
  public static HeroTutorialSubState Create()
  {
    GameObject goNull = new GameObject( "TutorialSubState" );
    // AddComponent runs Awake at once, so the state machine already exists when the caller goes on
    // to use StartDrama or SetButton.
    HeroTutorialSubState ctr = goNull.AddComponent<HeroTutorialSubState>();
    
    return ctr;
  }

  // ---------------------------------------------------------------------
  // アクセサ
  // ---------------------------------------------------------------------
  public bool _IsEnd
  {
    get
    {
      return( false );
    }
  }
  
  // Waitトリガー中かどうか
  public bool IsWaitTrigger()
  {
    string stName = m_StateFuncs.GetCurrentStateName();

    return( stName == ST_WaitTrigger );
  }

  // 演出開始
  public void StartDrama()
  {
    m_StateFuncs.SetState( ST_EventRun );
  }

  /**
   * ボタンを設定
   * 
   * @note	ヒーロー画面下にあるカスタムボタンを使ったチュートリアル用。
   * 			ここで設定したボタンがセリフの／クリックに渡される
   * */
  public void SetButton( UnitDeckIconController p, System.Action callback )
  {
    // Both overloads write the same callback, flag and button fields, so calling SetButton again
    // replaces the stored button and callback.
    m_OnClickCallback = callback;

    p.Init(
        0,
        ( int idx ) =>
        {
          m_bOnClickBtn = true;
        },
        null
        );

    m_goButton = p.gameObject;
    m_goButton.SetActive( false ); // 最初は見えなくしておくDramaManagerのトリガーで表示するように
  }
  
  public void SetButton( TutorialFooterBtnController p, System.Action callback )
  {
	  m_OnClickCallback = callback;
	  
	  p.Init( 0, (int idx) =>
	  {
		  m_bOnClickBtn = true;
	  } );
	  
	  m_goButton = p.gameObject;
	  m_goButton.SetActive( false ); // 最初は見えなくしておくDramaManagerのトリガーで表示するように
  }
  
  // ---------------------------------------------------------------------
  // public methods
  // ---------------------------------------------------------------------

  // 初期化１
  private void Awake()
  {
    m_StateFuncs = new StateFuncs();
    m_StateFuncs.Add( new StateFuncs.Elem( ST_Idle, null, null, null ) );
    m_StateFuncs.Add( new StateFuncs.Elem( ST_EventRun, State_EventRun, null, null ) );
    m_StateFuncs.Add( new StateFuncs.Elem( ST_WaitTrigger, State_WaitTrigger, State_WaitTrigger_Init ) );
    m_StateFuncs.Add( new StateFuncs.Elem( ST_WaitInvoke /*都度*/ ) );
    m_StateFuncs.SetState( ST_Idle );
  }
  
  // 更新
  private void Update()
  {
    m_StateFuncs.Update();
  }
  
  // ===================================================================
  // State
  // ===================================================================

  private void State_EventRun()
  {
    if( DramaManager.instance._IsWaitTrigger == true )
    {
      m_StateFuncs.SetState( ST_WaitTrigger );
    }
  }

  public void Resume()
  {
    // Reads the trigger ID that DramaManager is currently waiting on and invokes it, then puts
    // this machine back into polling for the next wait.
    int waitTriggerID = DramaManager.instance._WaitTriggerID;
    DramaManager.instance.InvokeTrigger( waitTriggerID );
    m_StateFuncs.SetState( ST_EventRun );
  }

  //--------------------------------------------------------------------
  private void State_WaitTrigger_Init()
  {
    // Clears any click made before the wait began, so only a press made while the button is shown
    // counts.
    m_bOnClickBtn = false;
    
    if( m_goButton != null )
    {
      m_goButton.SetActive( true ); // ボタンを表示する。
    }
    else
    {
      Debug.LogWarning( "押すボタンが無いけど問題ないですか？" );
    }
  }
  
  //--------------------------------------------------------------------
  private void State_WaitTrigger()
  {
    if( m_bOnClickBtn == true )
    {
      // Cleared before the callback, so one click invokes it once. The state does not change here;
      // Resume moves it on.
      m_bOnClickBtn = false;
      
      m_OnClickCallback();
    }
  }
}
