/*
 * Scrolls a message upward through a window until it has passed. ShowMessage fills the label,
 * places the text OFFSET_Y below the centre, sets the target height and switches to the scroll
 * state. Update hands each frame to the state table, and the scroll handler registered in Awake
 * moves the text up at SCROLL_SPEED units per second, ten times faster while the press flag is
 * set. Once the target is reached it switches to the end state, which _IsEnd reports. The button
 * handlers set the press and click flags.
 */
using UnityEngine;
using System.Text;

public class ScrollMessageWindowController : MonoBehaviour {
    const float OFFSET_Y = 500.0f;
    const float SCROLL_SPEED = 40.0f;
    const int MESSAGE_CAPACITY = 1024;

    const string ST_Idle = "idle";
    const string ST_Scroll = "scroll";
    const string ST_End = "end";

    public Transform m_TweenTransform;
    public UILabel m_label;

    bool m_bOnClick;
    bool m_bOnPress;

    StateFuncs m_StateFuncs;

    float m_DstY;

    float m_ScrollSpeedCoef = 1.0f;

    StringBuilder m_CurMessage = new StringBuilder(MESSAGE_CAPACITY);

    public static ScrollMessageWindowController Create()
    {
        GameObject obj = WidgetUtil.Res.Instantiate("2D/Prefab/Drama/DramaScrollMessageWindow");
        ScrollMessageWindowController ret = obj.GetComponent<ScrollMessageWindowController>();
        return ret;
    }

    public bool _IsEnd
    {
        get { return m_StateFuncs.GetCurrentStateName() == ST_End; }
    }

    public void Open()
    {
        gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    //-----
    public void ShowMessage(string szContent)
    {
        // Clears the buffer and reuses it; 1024 is only the starting capacity, so longer messages
        // still fit.
        m_CurMessage.Remove(0, m_CurMessage.Length);
        m_CurMessage.Append(szContent);
        MessageWindowController.ReplaceTag(m_CurMessage);
        m_label.text = m_CurMessage.ToString();
        // The height in local units is the label's relative height times its vertical scale.
        float msgHeight = m_label.relativeSize.y * m_label.cachedTransform.localScale.y;

        m_TweenTransform.localPosition = new Vector3(0.0f, -OFFSET_Y);
        // The text travels from -OFFSET_Y up to OFFSET_Y plus its own height; a height of 240
        // gives a target of 740, a 1240-unit trip that takes 31 s at 40 units/s or 3.1 s while
        // pressed.
        m_DstY = OFFSET_Y+msgHeight;

        m_StateFuncs.SetState(ST_Scroll);
    }

    private void Awake()
    {
        m_StateFuncs = new StateFuncs();
        m_StateFuncs.Add(new StateFuncs.Elem(ST_Idle, null, null, null));
        m_StateFuncs.Add(new StateFuncs.Elem(ST_Scroll, State_Scroll, State_Scroll_Init, State_Scroll_End));
        m_StateFuncs.Add(new StateFuncs.Elem(ST_End, null, null, null));

        m_StateFuncs.SetState(ST_Idle);
    }

	// Update is called once per frame
	void Update () 
    {
        m_StateFuncs.Update();
	}

    //-----
    void ResetFlg()
    {
        m_bOnClick = false;
        m_bOnPress = false;
    }

    //----
    void State_Scroll_Init()
    {
        gameObject.SetActive(true);
    }

    void State_Scroll()
    {
        if (m_bOnPress)
        {
            m_ScrollSpeedCoef = 10.0f;
        }
        else
        {
            m_ScrollSpeedCoef = 1.0f;
        }

        // The speed is set before this check, and once y reaches m_DstY the state changes and the
        // text does not move in that frame.
        if (m_TweenTransform.localPosition.y >= m_DstY)
        {
            m_StateFuncs.SetState(ST_End);
            return;
        }

        Vector3 vec = m_TweenTransform.localPosition;
        // Scaling by Time.deltaTime makes the speed per second, independent of the frame rate.
        vec.y +=SCROLL_SPEED*m_ScrollSpeedCoef*Time.deltaTime;
        m_TweenTransform.localPosition = vec;
    }

    void State_Scroll_End()
    {
        gameObject.SetActive(false);
    }

    //----
    void OnClickBtn()
    {
        m_bOnClick = true;
        m_bOnPress = false;
    }
    void OnPressBtn()
    {
        // Only OnClickBtn and ResetFlg clear this flag, so fast scrolling lasts until one of them
        // runs.
        m_bOnPress = true;
    }
}
