// Stand-in for NGUI: UISlider, keeps its value (0..1) and sends functionName with it to eventReceiver when it changes.
using UnityEngine;

public class UISlider : MonoBehaviour
{
	/// <summary>
	/// The slider whose change is being reported.
	/// </summary>
	static public UISlider current;

	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";

	[HideInInspector][SerializeField] float rawValue = 1f;

	public float sliderValue
	{
		get { return rawValue; }
		set { Set(value, false); }
	}

	/// <summary>
	/// The starting value is reported too.
	/// </summary>
	void Start()
	{
		Set(rawValue, true);
	}

	void Set(float input, bool force)
	{
		float val = Mathf.Clamp01(input);
		if (val < 0.001f) val = 0f;
		if (val == rawValue && !force) return;
		rawValue = val;

		if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
		{
			current = this;
			eventReceiver.SendMessage(functionName, val, SendMessageOptions.DontRequireReceiver);
			current = null;
		}
	}
}
