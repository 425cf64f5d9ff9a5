// Stand-in for NGUI: UIInput, a text field; keeps its text (shown on its label, or defaultText when empty), takes typed text by OnInput and submits on Enter.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	/// <summary>
	/// The input being submitted.
	/// </summary>
	static public UIInput current;

	public delegate void OnSubmit(string inputString);

	/// <summary>
	/// Label showing the text (the first one below when unset).
	/// </summary>
	public UILabel label;

	/// <summary>
	/// Most characters taken by typing (0: no limit).
	/// </summary>
	public int maxChars = 0;

	/// <summary>
	/// Shown after the text while the field is selected.
	/// </summary>
	public string caratChar = "|";

	public bool isPassword = false;

	/// <summary>
	/// Receives functionName with the text on submit (this object when unset).
	/// </summary>
	public GameObject eventReceiver;
	public string functionName = "OnSubmit";
	public OnSubmit onSubmit;

	string mText = "";
	string mDefaultText = "";
	bool mSelected = false;
	bool mDoInit = true;

	public string text
	{
		get
		{
			if (mDoInit) Init();
			return mText;
		}
		set
		{
			if (mDoInit) Init();
			mText = value ?? "";
			UpdateLabel();
		}
	}

	/// <summary>
	/// Text the label shows while the field is empty.
	/// </summary>
	public string defaultText
	{
		get
		{
			if (mDoInit) Init();
			return mDefaultText;
		}
		set
		{
			if (mDoInit) Init();
			mDefaultText = value ?? "";
			UpdateLabel();
		}
	}

	/// <summary>
	/// Whether the field has the focus (the keyboard is up).
	/// </summary>
	public bool selected
	{
		get { return mSelected; }
		set
		{
			if (mDoInit) Init();
			if (mSelected == value) return;
			mSelected = value;
			UpdateLabel();
		}
	}

	void Start()
	{
		Init();
	}

	void Init()
	{
		if (mDoInit)
		{
			mDoInit = false;
			if (label == null) label = GetComponentInChildren<UILabel>();
			if (label != null)
			{
				mDefaultText = label.text;
				label.password = isPassword;
			}
			else enabled = false;
		}
	}

	void UpdateLabel()
	{
		if (label == null) return;
		string value = string.IsNullOrEmpty(mText) ? mDefaultText : mText;
		label.text = mSelected ? value + caratChar : value;
	}

	void OnSelect(bool isSelected)
	{
		selected = isSelected;
	}

	/// <summary>
	/// Typed characters: '\b' deletes the last one, Enter submits, the rest are added up to maxChars.
	/// </summary>
	void OnInput(string input)
	{
		if (mDoInit) Init();
		if (!mSelected || !enabled) return;

		foreach (char c in input)
		{
			if (c == '\b')
			{
				if (mText.Length > 0) mText = mText.Substring(0, mText.Length - 1);
			}
			else if (c == '\r' || c == '\n')
			{
				UpdateLabel();
				Submit();
				return;
			}
			else if (c >= ' ' && (maxChars <= 0 || mText.Length < maxChars))
			{
				mText += c;
			}
		}
		UpdateLabel();
	}

	void Submit()
	{
		current = this;
		if (onSubmit != null) onSubmit(mText);
		if (eventReceiver == null) eventReceiver = gameObject;
		eventReceiver.SendMessage(functionName, mText, SendMessageOptions.DontRequireReceiver);
		current = null;
		selected = false;
	}
}
