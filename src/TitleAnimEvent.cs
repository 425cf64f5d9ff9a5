/*
 * Plays a sound effect by name through the shared SoundManager instance.
 */
using UnityEngine;

public class TitleAnimEvent : MonoBehaviour {

	public void AnimEvent_SoundPlay(string soundName) {
		SoundManager controller = Singleton<SoundManager>.GetInstance();
		controller.PlaySE(soundName);
	}
}
