/*
 * Forwards pause and resume calls on this object to CutSceneCP.
 */
using UnityEngine;

public class CutSceneTrigger : MonoBehaviour {
	
	public CutScene CutSceneCP;
	
	void CutSceneStop()
	{
		CutSceneCP.CutSceneStop();
	}
	
	void CutScenePlay()
	{
		CutSceneCP.CutScenePlay();
	}
}
