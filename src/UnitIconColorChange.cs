/*
 * Tints every texture, sprite and label under this object to show an enabled or disabled state
 * while keeping each widget's own color. FindUIWidget collects the widgets and records their
 * current colors. setEnable and setDefaultEnable store a flag and call UpdateColor, which
 * multiplies a tint by each recorded color. A UnitIconColorSchema on a widget gives that widget
 * its own tints in place of the shared ones.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitIconColorChange : MonoBehaviour
{
	/// <summary>
	/// Filled by FindUIWidget; until then UpdateColor does nothing. m_ColorArr at the same index
	/// holds that widget's color as it was when collected.
	/// </summary>
	private UIWidget[]	m_WidgetArr;
	private Color[]		m_ColorArr;

	public Color m_DefaultColor     = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	public Color m_DisabledColor    = new Color(0.4f, 0.4f, 0.4f, 1.0f);

	public bool m_IsEnable          = true;
	public bool m_DefaultEnable     = true;

	//============================================================
    /// <summary>
    /// m_WidgetArrを取得する
    /// </summary>
	/// <param name="ignoreArr"> 検索対象から外すWidgetを設定 </param>
	public void FindUIWidget( UIWidget[] ignoreArr )
	{
		List<UIWidget> WidgetList = new List<UIWidget>(64);
						WidgetList.AddRange( GetComponentsInChildren<UITexture>(true) );
						WidgetList.AddRange( GetComponentsInChildren<UISprite> (true) );
						WidgetList.AddRange( GetComponentsInChildren<UILabel>  (true) );

		int widgetCount = WidgetList.Count;
		// The 64 is only a capacity hint, so exceeding it just logs a warning and the list keeps
		// growing.
		if (widgetCount >= 64)
		{
			Debug.LogWarning( string.Format("too many uiWidget={0}, name={1}", widgetCount, name) );
		}

		if (ignoreArr != null)
		{
			// 対象から除外して返す
			foreach (var pWidget in ignoreArr)
			{
				// Remove drops the first matching entry; a widget that is not under this object is
				// reported and skipped.
				if(WidgetList.Remove(pWidget) == false)
				{
					Debug.LogWarning( string.Format("widget[{0}] cant be found! name={1}", pWidget.name, name) );
				}
			}
		}

		m_WidgetArr = WidgetList.ToArray();

		// 色
		int maxSize = m_WidgetArr.Length;
		m_ColorArr = new Color[ maxSize ];
		for (int i=0; i<maxSize; ++i)
		{
			UIWidget spWidget = m_WidgetArr[i];
			m_ColorArr[i] = spWidget.color;
		}
	}

    /// <summary>
    /// 外部からの有効状態設定
    /// </summary>
    public void setEnable(bool enable)
    {
        m_IsEnable = enable;
        UpdateColor();
    }

    /// <summary>
    /// 外部からの基本の有効状態設定
    /// </summary>
    public void setDefaultEnable(bool enable)
    {
        m_DefaultEnable = enable;
        UpdateColor();
    }

    void UpdateColor()
    {
        // A false default forces m_IsEnable to false, and a later setDefaultEnable(true) does not
        // restore it; setEnable(true) is needed for that.
        if (!m_DefaultEnable)
        {
            m_IsEnable = false;
        }

        if(m_WidgetArr != null)
        {
            int imax = m_WidgetArr.Length;

            for (int lp = 0; lp < imax; ++lp)
            {
                UIWidget uiWidget = m_WidgetArr[lp];

				var customColor = uiWidget.GetComponent<UnitIconColorSchema>();

				Color color = Color.white;

				if (customColor == null)
				{
					color = m_IsEnable ? m_DefaultColor : m_DisabledColor;
				}
				else
				{
					color = m_IsEnable ? customColor.EnableColor : customColor.DisableColor;
				}

                if (uiWidget != null)
                {
                    // Multiplying by the recorded color rather than the current one keeps repeated
                    // calls from compounding, e.g. recorded (1, 0.5, 0.5, 1) times disabled (0.4,
                    // 0.4, 0.4, 1) gives (0.4, 0.2, 0.2, 1) on every call.
                    uiWidget.color = color * m_ColorArr[ lp ];
                }
            }
        }
    }
}
