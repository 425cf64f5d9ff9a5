/*
 * Counts a value from a start to an end over a duration in Update, either as a float in _CurValue
 * or, in time-attack mode, as a time string in _CurValueString. The progress factor rises by
 * deltaTime / duration each frame and is clamped to 0..1; reaching 1 stops the count. The Play
 * methods do not clear the factor, so Reset has to come first when replaying.
 */
using UnityEngine;

public class CommonTweener : MonoBehaviour
{
	private bool		m_bOnTime		= false;

	/// <summary>
	/// Also true while paused.
	/// </summary>
	public bool _IsEnd { get { return m_bOnTime == false; } }
	public float _CurValue { get; private set; }
	public string _CurValueString { get; private set; }

	int					m_SrcValue		= 0;
	int					m_DstValue		= 0;
	float				m_SrcValueTimeAtk		= 0;
	float				m_DstValueTimeAtk		= 0;
	float				m_CurDuration	= 0f;

	float				m_Factor;
	float				m_Duration		= 0f;
	
	float				m_AmountPerDelta	= 0f;
	float amountPerDelta {
		get {
			if (m_Duration != m_CurDuration) {
				m_Duration = m_CurDuration;
				// Recomputed only when the duration changes; a zero duration uses 1000 per second,
				// so any frame of a millisecond or more completes it.
				m_AmountPerDelta = Mathf.Abs(m_CurDuration > 0f ? 1f / m_CurDuration : 1000f);
			}
			return m_AmountPerDelta;
		}
	}

	bool					m_bTimeAtk = false;

	/// <summary>
	/// 初期化
	/// </summary>
	public void Reset()
	{
		m_Factor = 0.0f;
	}

	/// <summary>
	/// カウントアップの開始
	/// </summary>
	public void PlayCountUp( int srcValue, int dstValue, float duration )
	{
		m_SrcValue		= srcValue;
		m_DstValue		= dstValue;
		m_CurDuration	= duration;
		
		m_bOnTime		= true;
	}

	/// <summary>
	/// カウントアップの開始
	/// </summary>
	public void PlayCountUpTimeAtk( float srcValue, float dstValue, float duration )
	{
		Debug.Log("Crear Time >>> "+dstValue);
		m_SrcValueTimeAtk		= srcValue;
		m_DstValueTimeAtk		= dstValue;
		m_CurDuration	= duration;
		m_bOnTime		= true;
		m_bTimeAtk = true;
	}

	/// <summary>
	/// カウントアップの停止
	/// </summary>
	public void PauseCountUp()
	{
		m_bOnTime = false;
	}

	/// <summary>
	/// カウントアップの再開
	/// </summary>
	public void ResumeCountUp()
	{
		m_bOnTime = true;
	}

	/// <summary>
	/// 更新
	/// </summary>
	private void Update()
	{
		if(m_bOnTime){
			m_Factor += amountPerDelta * Time.deltaTime;
			if ( m_bTimeAtk ) {
				SampleTimeAtk( m_Factor );
			} else {
				Sample( m_Factor ); ;
			}
		}
	}

	/// <summary>
	/// 補間
	/// </summary>
	void Sample(float factor)
	{
		float val	= Mathf.Clamp01( factor );
		// E.g. 0 to 100 over 2 s: the factor gains 0.5 per second, so after 1 s the value is 50.
		float value	= Mathf.Lerp( m_SrcValue, m_DstValue, val );

		// 指定時間すぎたら終了
		if( val >= 1.0f )
		{
			m_bOnTime = false;
		}

		_CurValue	= value;
	}

	/// <summary>
	/// 補間
	/// </summary>
	void SampleTimeAtk(float factor)
	{
		float val	= Mathf.Clamp01( factor );
		float value	= Mathf.Lerp( m_SrcValueTimeAtk, m_DstValueTimeAtk, val );

		// 時間表記の文字列に変換
		string str	= FieldComm.GetTimeAttackStr(value);
		// 指定時間すぎたら終了
		if( val >= 1.0f )
		{
			m_bOnTime = false;
		}

		_CurValueString	= str;
	}
}
