/*
 * Shows an advice balloon for the selected mission: SetMission opens it for a new mission and
 * closes it for null or for the mission already shown. Opening activates the object and sets the
 * text with a sound. In both directions a character texture is loaded and awaited before the
 * position and scale tweens run forward or in reverse.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MissionCatalogDetail : MonoBehaviour
{
	[SerializeField]
	private UITexture m_charaTex = null;

	public UITweener m_CharaPos;
	public UITweener m_BalloonScale;
	public UILabel m_lblText;

	[SerializeField]
	private daMission m_Mission = null;


	//----------
	// unity

	private void Awake()
	{
		// Both tweens start in reverse so the balloon begins in its closed pose.
		m_CharaPos.Play(false);
		m_BalloonScale.Play(false);
	}


	public void SetMission(daMission mission)
	{
		// Passing the mission already shown falls into the else branch, so selecting it again
		// closes the balloon.
		if (mission != null && m_Mission != mission)
		{
			m_Mission = mission;
			Play(true);
		}
		else
		{
			m_Mission = null;
			Play(false);
		}
	}


	//----------
	// private

	private void Play(bool bPlay)
	{
		if (bPlay)
		{
			gameObject.SetActive(true);
			SetText(m_Mission.pAdvice_message);
		}
		else
		{
			Singleton<SoundManager>.GetInstance().PlaySE(eSound.WINDOW_CLOSE);
			SetText(null);
		}
		StartCoroutine(PlayProcess(bPlay));
	}

	private System.Collections.IEnumerator PlayProcess(bool bPlay)
	{
		ResourceData res = Singleton<ResourceManager>.GetInstance().LoadAssetbundle(CommonUtil.GetCharaTextureName(eCharactorType.Sophy), null, eResourceTag.None, true);
		// The asset bundle is polled once per frame, and the tweens start only after the texture
		// is assigned.
		while (!res.m_is_ready) { yield return 0; }
		m_charaTex.mainTexture = res.m_data as Texture;

		m_CharaPos.Play(bPlay);
		m_BalloonScale.Play(bPlay);
	}


	//----------
	// onFinished

	private void OnFinished()
	{
		// When this runs, it registers a handler that deactivates the object once the character
		// tween finishes in reverse, that is, after a close.
		m_CharaPos.onFinished =		(UITweener r) =>	{ if (r.direction == AnimationOrTween.Direction.Reverse) { gameObject.SetActive(false); } };
	}


	//----------
	// set

	private void SetText(string text)
	{
		if (text == null)
		{
			m_lblText.text = string.Empty;
			return;
		}

		Singleton<SoundManager>.GetInstance().PlaySE(eSound.WINDOW_OPEN01);
		m_lblText.text = StringUtil.ReProcessText(text, 14);
	}
}
