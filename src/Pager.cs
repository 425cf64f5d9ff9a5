/*
 * Pages a list in steps of _RowMax rows, 20 by default, using NGUI next and previous buttons.
 * Initialize records the target and row count and recomputes the last page index. The button
 * handlers move the LoopInteger index, send NextPage or PrevPage to the target by SendMessage, and
 * refresh the "current/total" label. getStartPage and getEndPage give the row range for the
 * current page.
 */
using UnityEngine;

/// <summary>
/// ペー?ー
/// </summary>
public class Pager : MonoBehaviour
{
  public const int ROW_MAX = 20;          // １ペー?の?イ?数

  public GameObject m_NextButton;
  public GameObject m_PrevButton;
  private GameObject m_Target;
  public UILabel m_PageText;

  private int m_MaxNum;             // 最大?数
  private int m_MaxPage = 1;          // ?コ?の最大ペー?
  private LoopInteger m_PageNum;        // ?コ?ペー?[0?       ]

  public int _RowMax
  {
    private get; set;
  }

  /* ペ?ジ番號 */
  public int _CurPageIdx
  {
    get
    {
      return m_PageNum.Current;
    }
  }

  private void Awake()
  {
    _RowMax = ROW_MAX;
    setEnable(false);

    m_PageText.gameObject.SetActive(false);
    m_PageNum = new LoopInteger(0, 0, m_MaxPage);
  }

  public void Initialize(GameObject target, int number)
  {
    m_Target = target;
    m_MaxNum = number;

    int iPageNum = m_PageNum.Current;
    // Zero-based last page index. With 45 rows at 20 per page, 44 / 20 = 2, which shows as three
    // pages; 20 rows gives 0, and 0 rows gives -1 / 20 = 0. The current index is kept across
    // calls.
    m_MaxPage = (number - 1) / _RowMax;
    m_PageNum = new LoopInteger(iPageNum, 0, m_MaxPage);

    // Steps the kept index back when a shorter list leaves it past the new last page.
    if (m_PageNum.Current > m_MaxPage)
    {
      m_PageNum.Decrease();
    }

    UpdateInfo();
  }

  public void Reset()
  {
    if (DLEF.Menu)
    {
      Debug.Log("Reset Pager");
    }
    // Does not refresh the label or arrows; the next Initialize or click does.
    m_PageNum = new LoopInteger(0, 0, m_MaxPage);
  }

  private void UpdateInfo()
  {
    // 矢印表示切り?え
    setEnable(m_MaxPage >= 1);

    // Arrows are enabled just above only when there is more than one page. The label turns the
    // zero-based indexes into 1-based ones, e.g. "3/3".
    int iCurPage = m_PageNum.Current + 1;
    int iMaxPage = m_MaxPage + 1;

    // テ??ト
    m_PageText.gameObject.SetActive(true);
    m_PageText.text = iCurPage.ToString() + "/" + iMaxPage.ToString();
  }

  private void OnClickNext()
  {
    SoundManager sm = Singleton<SoundManager>.GetInstance();
    sm.PlaySE(eSound.BUTTON_2);

    m_PageNum.Add();
    // The index has already moved when the target's NextPage runs, so it sees the new range.
    m_Target.SendMessage("NextPage");
    UpdateInfo();
  }

  private void OnClickPrev()
  {
    SoundManager sm = Singleton<SoundManager>.GetInstance();
    sm.PlaySE(eSound.BUTTON_2);

    m_PageNum.Decrease();
    m_Target.SendMessage("PrevPage");
    UpdateInfo();
  }

  public int getStartPage()
  {
    return _RowMax * m_PageNum.Current;
  }

  public int getEndPage()
  {
    int iEndPage = _RowMax * (m_PageNum.Current + 1);

    // Clamped to the row count; e.g. 45 rows on page index 2 turns 60 into 45.
    if (iEndPage > m_MaxNum)
    {
      iEndPage = m_MaxNum;
    }
    return iEndPage;
  }

  public int getMaxPerLine()
  {
    return _RowMax;
  }

  private void setEnable(bool bEnable)
  {
    var collider = m_PrevButton.GetComponent<BoxCollider>();
    collider.enabled = bEnable;

    var sprite = m_PrevButton.GetComponentInChildren<UISprite>();
    if (sprite)
    {
      sprite.spriteName = bEnable ? "common_pager_btn_on" : "common_pager_btn_off";
    }

    collider = m_NextButton.GetComponent<BoxCollider>();
    collider.enabled = bEnable;

    sprite = m_NextButton.GetComponentInChildren<UISprite>();
    if (sprite)
    {
      sprite.spriteName = bEnable ? "common_pager_btn_on" : "common_pager_btn_off";
    }
  }
}
