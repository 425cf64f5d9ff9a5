/*
 * Loading indicator placed under a given parent. A slider shows progress clamped to 0–1, and the
 * title label is redrawn every frame with a trail of dots whose count changes about every tenth of
 * a second.
 */
using UnityEngine;

public class DataLoading : MonoBehaviour {

	public UILabel m_title_lbl;
	public UISlider m_slider;
	public float m_loading_rate = 0;
    private float m_frame_cnt = 0;
	public string m_title = string.Empty;
	private LoopInteger m_counter = new LoopInteger(0, 0, 3);

	public void SetDisp(bool disp)
	{
		this.gameObject.SetActive(disp);
	}

	public static DataLoading Create(GameObject parent)
	{
        GameObject prefab = Resources.Load("2D/Prefab/DataLoading") as GameObject;
		GameObject obj = NGUITools.AddChild( parent, prefab);
		WidgetUtil.Set.Layer(obj.transform,parent.layer);
		// The indicator sits 370 units below the parent's origin on the parent's layer; showing it
		// and setting the title are left to the caller.
		obj.transform.localPosition = new Vector3(0.0f, -370.0f,0.0f);

		DataLoading obj_cs = obj.GetComponent<DataLoading>();

		return obj_cs;
	}

	public void SetTitle( string title )
	{
		m_title = title;
	}
    
	/// <summary>
	/// Out-of-range input is clamped rather than rejected: 1.3 shows a full bar and -0.2 an empty
	/// one.
	/// </summary>
	public void SetRate(float rate)
	{
		if (rate < 0)
		{
			rate = 0;
		}
		if (rate > 1.0f)
		{
			rate = 1.0f;
		}
		m_loading_rate = rate;
		m_slider.sliderValue = rate;
	}
    
	void Update()
	{
        m_frame_cnt += Time.deltaTime;
        if (m_frame_cnt > 0.1f)
        {
            // The accumulated time is reset to zero rather than reduced, so any overshoot past 0.1
            // s is dropped.
            m_frame_cnt = 0;
            m_counter.Add();
        }

        string t = string.Empty;
		for( int i=0;i<m_counter.Current;i++)
		{
			t = t + "・";
		}
		
        m_title_lbl.text = m_title + t;
	}
}
