/*
 * Shows and moves the tutorial pointer graphics, an arrow object and a finger object. Create
 * instantiates the prefab and hands back its controller, and the other calls then switch the two
 * objects on and off and place them. ShowArrow and ShowFinger both go through SetActiveImpl, so
 * after either one exactly one of the two objects is active. ShowFinger also sets the position
 * tween so the finger loops from the start point to the end point.
 */
using UnityEngine;

/**
 * @brief	デザイン用コントローラー( 吹き出し等を出す )
 */
public class DesignPatternController : MonoBehaviour
{
  public GameObject m_goArrow;
  public GameObject m_goFinger;
  public TweenPosition m_TweenPos4Finger;
  public Transform m_TransformArrow;

  /// <summary>
  /// Chooses which of the two objects SetActiveImpl leaves switched on.
  /// </summary>
  private enum Mode
  {
    Arrow = 0,
    Finger,
  }

  public static DesignPatternController Create()
  {
    // GetComponent returns null if the prefab carries no DesignPatternController, and that null is
    // handed back to the caller as is.
    GameObject go = WidgetUtil.Res.Instantiate("2D/Prefab/Drama/DesignPatternCtr");
    DesignPatternController ctr = go.GetComponent<DesignPatternController>();

    return ctr;
  }

  public void Hide()
  {
    m_goArrow.SetActive(false);
    m_goFinger.SetActive(false);
  }

  /**
   * @brief	指定したIDに応じた位置に矢印を表示
   */
  public void Show( int id )
  {
    // Unlike ShowArrow, this does not turn the finger off. An id other than 1, 18, 19 or 20 leaves
    // the arrow where it was last placed.
    m_goArrow.SetActive(true);

    // チュートリアルの状況に応じて座標を決定（デザインからレイヤーの調整だけだと、narrativeとレイヤーが被ってしまう）
    switch( id )
    {
      case 1: // ショップ
        m_TransformArrow.localPosition = new Vector3(-100.0f, -500.0f, 0);
        break;
      case 18: // ヒーローメニュー
        m_TransformArrow.localPosition = new Vector3(-100.0f, 0.0f, 0);
        break;
      case 19: // フィールド引き
        m_TransformArrow.localPosition = new Vector3(0, 200, 0);
        break;
      case 20: // バトルステージ
        m_TransformArrow.localPosition = new Vector3(0, 200, 0);
        break;
    }
  }

  /** 
   * @brief	指定座標に矢印表示
   */
  public void ShowArrow( int x , int y )
  {
    SetActiveImpl( Mode.Arrow );
    m_TransformArrow.localPosition = new Vector3( x , y , 0 );
  }
  
  /** 
   * @brief	指定座標に指表示
   */
  public void ShowFinger( int fromx , int fromy , int tox , int toy )
  {
    SetActiveImpl( Mode.Finger );
    m_TransformArrow.localPosition = new Vector3( fromx , fromy , 0 );
    m_TweenPos4Finger.from = new Vector3( fromx , fromy , 0 );
    m_TweenPos4Finger.to = new Vector3( tox , toy , 0 );
    // Loop style makes the tween jump back to from after each pass, so the finger keeps sliding
    // from the start point to the end point.
    m_TweenPos4Finger.style = UITweener.Style.Loop;
    m_TweenPos4Finger.method = UITweener.Method.EaseOut;
  }

  
  private void SetActiveImpl( Mode e )
  {
    // Both objects are switched off first, so whichever Mode is passed, only its own object ends
    // up active.
    m_goArrow.SetActive(false);
    m_goFinger.SetActive(false);

    switch( e )
    {
      case Mode.Arrow:
        m_goArrow.SetActive(true);
        break;
      
      case Mode.Finger:
        m_goFinger.SetActive(true);
        break;
    }
  }

  private void Awake()
	{
	}
}
