/*
 * Acts as an NGUI checkbox that can also work as a radio button: checkboxes sharing a
 * radioButtonRoot uncheck each other. Init sets the index and callback and leaves the box
 * unchecked. After that, the callback gets the index each time the box becomes checked while
 * enabled. A checked radio box cannot be unchecked by a click unless optionCanBeNone is set.
 * HeroBtnSpriteChange, on the object or a child, shows the state.
 */
using System;
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/CheckboxApe")]
public class UIApeCheckbox : MonoBehaviour
{
	public static UIApeCheckbox current = null;
	public Transform radioButtonRoot;
	public bool optionCanBeNone = false;
	[HideInInspector][SerializeField]
	bool option = false;

	bool mStarted = false;
	bool mChecked = true;
	Transform mTrans;
	Action<int> mCallback;

	HeroBtnSpriteChange m_SpriteChange;

	public int _Index { get; private set; }
	public bool _Enable
	{
		set
		{
			enabled = value;
			SetColorChange( value );
		}
	}

	public bool isChecked
	{
		get { return mChecked; }
		set
		{
			// Before Init finishes, mStarted is false, so any value is accepted.
			if ( radioButtonRoot == null || value || optionCanBeNone || !mStarted ) Set( value );
		}
	}

	public void Init( int idx, Action<int> callback )
	{
		_Index = idx;
		mCallback = callback;
		// mChecked is set true first so that Set(false) sees a change, runs, and updates the
		// sprite.
		mChecked = true;
		Set( false ); // 非選択状態にする

		mStarted = true;
	}


    void Awake()
    {
        mTrans = transform;
		m_SpriteChange = GetComponent<HeroBtnSpriteChange>();
		if( m_SpriteChange == null )
		{
			m_SpriteChange = GetComponentInChildren<HeroBtnSpriteChange>();
		}
        // option set in the inspector makes the parent the radio root when none is assigned.
        if (option)
        {
            option = false;
            if (radioButtonRoot == null) radioButtonRoot = mTrans.parent;
        }
    }

	void OnClick ()
	{
		if ( enabled )
		{
			isChecked = !isChecked;
		}
	}

	void SetColorChange( bool b )
	{
		b = isChecked && enabled;
		if( m_SpriteChange != null )
		{
			m_SpriteChange.Refresh( b );
			
		}
	}

	void Set (bool state)
	{
		if ( mChecked != state )
		{
			if ( radioButtonRoot != null && state )
			{
				UIApeCheckbox[] cbs = radioButtonRoot.GetComponentsInChildren<UIApeCheckbox>(true);
				for ( int i = 0, imax = cbs.Length; i < imax; ++i )
				{
					UIApeCheckbox cb = cbs[i];
					if ( cb != this && cb.radioButtonRoot == radioButtonRoot ) cb.Set( false );
				}
			}
			
			mChecked = state;
			SetColorChange( state );

			// current points to this checkbox only while the callback runs.
			current = this;
			if ( state && enabled && mCallback != null ) mCallback( _Index );
			current = null;
		}
	}
}
