/*
 * Plays a chain of cut-scene animations listed in animeList, where the entry at playAnimeIndex is
 * the one whose object is active. Update waits until that object's Animation stops playing, then
 * either moves on to nextIndex (NextPlay) or ends playback, destroying m_Root once the end count
 * passes m_DestroyCount. Click resumes a pause, skips to skipIndex at skipTime while playing, or
 * advances a stopped ClickNextPlay entry. Pausing and resuming set the speed of the AnimationState
 * named after the active object's default clip.
 */
using System;
using UnityEngine;

public class CutScene : MonoBehaviour {

	public GameObject m_Root;
	public int playAnimeIndex;
	[SerializeField]
	public AnimeDataList[] animeList;

	/// <summary>
	/// Stays true while the chain should advance in Update, and turns false when an entry ends
	/// without NextPlay.
	/// </summary>
	private bool m_isPaly = true;
	/// <summary>
	/// Set by CutSceneStop to mark a pause that Click or CutScenePlay can resume.
	/// </summary>
	private bool m_isStanby = false;
	/// <summary>
	/// Resume speed; nothing here changes it from 1.
	/// </summary>
	private float m_speed = 1.0f;
	/// <summary>
	/// m_Root is destroyed only once m_Count exceeds this value, so with 0 the first end destroys
	/// it and with 1 it survives the first count.
	/// </summary>
	public	int m_DestroyCount = 0;	//0ならそのままアニメ終わり、1なら色々変わって終わり
	private int	m_Count = 0;

	/// <summary>
	/// playAnimeIndex must be a valid index here, and each entry needs an animeObj.
	/// </summary>
	void Awake(){
		for(int i =0;animeList.Length>i;i++){
			animeList[i].animeObj.SetActive(false);
		}
		animeList[playAnimeIndex].animeObj.SetActive(true);
	}
	
	void Update(){
		if(!m_isPaly)
		{
			return;
		}
		
		// While a clip runs, including one paused at speed zero, Update does nothing further this
		// frame.
		if(animeList[playAnimeIndex].animeObj.GetComponent<Animation>().isPlaying == true)
		{
			return;
		}
		
		// Every other end type, ClickNextPlay included, takes the else branch, so a ClickNextPlay
		// entry first stops the chain here and is advanced later by Click.
		if(animeList[playAnimeIndex].endType == CutSceneEndType.NextPlay)
		{
			animeList[playAnimeIndex].animeObj.SetActive(false);
			// nextIndex must index into animeList.
			playAnimeIndex = animeList[playAnimeIndex].nextIndex;
			animeList[playAnimeIndex].animeObj.SetActive(true);
			Debug.Log("CutScene : 次アニメ再生");
		}
		else
		{
			// From here on Update returns early until Click handles a ClickNextPlay entry and sets
			// this back to true.
			m_isPaly = false;
			Debug.Log("CutScene : アニメ終了");
			m_Count += 1;	//一回までか...
			// Skips and ends both raise m_Count, so a skip followed by an end counts twice.
			if(m_DestroyCount < m_Count && m_Root != null)
			{
				m_Root.SetActive(false);
				GameObject.Destroy(m_Root);
			}
		}
	}

	void Click()
	{
		if(m_isStanby == true)
		{
			m_isStanby = false;
			// The state is looked up by the name of the Animation's default clip, so that clip
			// must be assigned.
			AnimationState pAnime = animeList[playAnimeIndex].animeObj.GetComponent<Animation>()[animeList[playAnimeIndex].animeObj.GetComponent<Animation>().clip.name.ToString()];
			pAnime.speed =m_speed;
			Debug.Log("CutScene : アニメ一時停止からの再生");
		}
		else if(m_isPaly == true)
		{//アニメスキップ
			// Only entries with isSkip set react to a click while playing.
			if(animeList[playAnimeIndex].isSkip)
			{
				// skipTime comes from the entry being left, but it is applied to the clip of the
				// entry at skipIndex.
				float CutSceneTime = animeList[playAnimeIndex].skipTime;
				
				//データの入れ替え
				animeList[playAnimeIndex].animeObj.SetActive(false);
				playAnimeIndex = animeList[playAnimeIndex].skipIndex;
				animeList[playAnimeIndex].animeObj.SetActive(true);
				
				animeList[playAnimeIndex].animeObj.GetComponent<Animation>()[animeList[playAnimeIndex].animeObj.GetComponent<Animation>().clip.name.ToString()].time = CutSceneTime;
				
				// A skip counts toward m_DestroyCount just as an end does.
				m_Count += 1;	//一回までか...
				Debug.Log("CutScene : アニメスキップ");
			}
		}
		else if(animeList[playAnimeIndex].endType == CutSceneEndType.ClickNextPlay)
		{
			animeList[playAnimeIndex].animeObj.SetActive(false);
			playAnimeIndex = animeList[playAnimeIndex].nextIndex;
			animeList[playAnimeIndex].animeObj.SetActive(true);
			m_isPaly = true;
			Debug.Log("CutScene : クリック 次アニメ再生");
		}
	}

	//ボタン用
	public void PlayClick()
	{
		// Performs the same resume as Click's pause branch, without checking m_isStanby.
		m_isStanby = false;
		AnimationState pAnime = animeList[playAnimeIndex].animeObj.GetComponent<Animation>()[animeList[playAnimeIndex].animeObj.GetComponent<Animation>().clip.name.ToString()];
		pAnime.speed =m_speed;
		Debug.Log("CutScene : アニメ一時停止からの再生");
	}
	
	public void SkipClick()
	{
		// Jumps within the current clip to this entry's own skipTime, ignoring isSkip and leaving
		// playAnimeIndex and m_Count unchanged.
		animeList[playAnimeIndex].animeObj.GetComponent<Animation>()[animeList[playAnimeIndex].animeObj.GetComponent<Animation>().clip.name.ToString()].time = animeList[playAnimeIndex].skipTime;
		Debug.Log("CutScene : PlayClick 同一シーンにスキップ");
	}
	/// <summary>
	/// アニメを一時停止
	/// </summary>
	public void CutSceneStop()
	{
		// At speed zero the state stays playing, so Update keeps waiting rather than treating the
		// clip as finished.
		m_isStanby = true;
		//ストップ
		AnimationState pAnime = animeList[playAnimeIndex].animeObj.GetComponent<Animation>()[animeList[playAnimeIndex].animeObj.GetComponent<Animation>().clip.name.ToString()];
		pAnime.speed = 0.0f;
		Debug.Log("CutScene : アニメ一時停止");
	}
	/// <summary>
	/// 一時停止からアニメを再生
	/// </summary>
	public void CutScenePlay()
	{
		m_isStanby = false;
		//アニメ再生
		AnimationState pAnime = animeList[playAnimeIndex].animeObj.GetComponent<Animation>()[animeList[playAnimeIndex].animeObj.GetComponent<Animation>().clip.name.ToString()];
		pAnime.speed = m_speed;
		Debug.Log("CutScene : アニメ一時停止からの再生");
	}
}
/// <summary>
/// Per-entry settings for CutScene, serialized so they can be edited in the inspector.
/// </summary>
[System.Serializable]
public class AnimeDataList
{
	public GameObject animeObj;				//再生するアニメーションのGameObject名
	public CutSceneStartType startType;		//どっから始まるのか
	public CutSceneEndType	endType;		//どうやって終わるのか
	/// <summary>
	/// nextIndex and skipIndex both index into the owning CutScene's animeList and must be in
	/// range.
	/// </summary>
	public int nextIndex;					//次に再生するアニメ
	public bool isSkip;						//スキップするか？
	public int skipIndex;					//スキップ先は？
	public float skipTime;					//スキップする時間
}
