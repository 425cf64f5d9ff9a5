/*
 * Central sound controller. It owns the current background track and a pending next track, the
 * three volume levels, a per-frame filter against duplicate effects, and the id table for voices.
 * PlayBGM only creates and loads the next SoundBGM. Update notices the pending track and starts
 * the ChangeBgm coroutine, which fades out and destroys the old track, waits for the new clip,
 * plays it and clears the pending slot; Update then returns to waiting. Effects and voices are
 * spawned as child GameObjects, and StopSE and StopCV find them again by walking the children and
 * matching object names.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// サウンド制御クラス
/// </summary>
public class SoundManager : Singleton<SoundManager> , SoundCV.ICvAccessManager
{
    // ========================================
    #region Private fields
    SoundBGM m_bgm = null;
    /// <summary>
    /// The track created by PlayBGM that is not yet playing. ChangeBgm promotes it to m_bgm and
    /// then sets this slot to null.
    /// </summary>
    SoundBGM m_next_bgm = null;
    /// <summary>
    /// Two-state sequencer stepped by Update. It stays at IsChangeBgm until ChangeBgm clears
    /// m_next_bgm.
    /// </summary>
    eBgmSeq m_bgm_seq = eBgmSeq.ReqWait;

    float m_se_volume = 1.0f;
    float m_bgm_volume = 1.0f;
    float m_voice_volume = 1.0f;

    /// <summary>
    /// The file names already requested in the current frame. LateUpdate clears the list, so each
    /// effect file can start at most once per frame.
    /// </summary>
    List<string> m_se_req_list = new List<string>();

    /// <summary>
    /// Voices keyed by unique id, filled and read through the SoundCV.ICvAccessManager methods
    /// below.
    /// </summary>
    Dictionary<string , SoundCV> m_cv_list = new Dictionary<string , SoundCV>();
    #endregion //Private fields

    // ========================================
    void SoundCV.ICvAccessManager.RegistCv(string id,SoundCV cv)
    {
        // Registering an id that already exists overwrites the entry. PlayById has already stopped
        // the voice that previously held it.
        if(m_cv_list.ContainsKey(id))
        {
            m_cv_list[id] = cv;
        }
        else
        {
            m_cv_list.Add(id , cv);
        }
    }
    void SoundCV.ICvAccessManager.RemoveCv(string id)
    {
        if (m_cv_list.ContainsKey(id))
        {
            m_cv_list.Remove(id);
        }
    }
    SoundCV SoundCV.ICvAccessManager.GetCv(string id)
    {
        if (m_cv_list.ContainsKey(id))
        {
            return m_cv_list[id];
        }
        // Null means no voice is registered under this id, and PlayById then has nothing to stop.
        return null;
    }

    // ========================================
    #region Public methods
    //--------------------------------
    // bgm play & stop
    public SoundBGM PlayBGM(string file_name, float fade_speed = 0.03f)
    {
        // 同じBGMの場合は変更しない
        if (m_bgm != null)
        {
            // Asking again for the same track while it plays and no other track is pending returns
            // the current BGM and does not restart it.
            if (m_bgm.GetFileName() == file_name && m_bgm.IsPlaying() && m_next_bgm == null)
            {
                return m_bgm;
            }
        }

        // A newer request replaces one that is still pending, whose object is destroyed before it
        // ever plays. ChangeBgm reads this field each frame while it waits, so if it is already
        // waiting it picks up the replacement.
        if (m_next_bgm != null)
        {
            Destroy(m_next_bgm.gameObject);
            m_next_bgm = null;
        }

        GameObject new_obj = new GameObject();
        SoundBGM new_bgm = new_obj.AddComponent<SoundBGM>();
        new_bgm.gameObject.transform.parent = gameObject.transform;
        // fade_speed becomes this track's per-frame fade step. The volume is applied before
        // loading starts, so the track is ready as soon as ChangeBgm calls Play.
        new_bgm.SetFadeSpeed(fade_speed);
        new_bgm.SetVolume(m_bgm_volume);
        new_bgm.LoadResource(file_name);

        m_next_bgm = new_bgm;
        return m_next_bgm;
    }
    public void StopBGM(float fade_time = 0.05f)
    {
        if (m_bgm != null)
        {
            // Replaces the track's fade step before the fade starts. With the default of 0.05, a
            // track at full volume fades out in 20 frames.
            m_bgm.SetFadeSpeed(fade_time);
            m_bgm.Stop();
        }
    }

    //--------------------------------
    // sound se play
    public void PlaySE(eSound se_type ,Vector3? pos = null)
    {
        string file_name = SoundList.GetFileName(se_type);
        PlaySE(file_name , pos);
    }
    public SoundSE PlaySELoop(eSound se_type)
    {
        string file_name = SoundList.GetFileName(se_type);
        // Shares the per-frame filter with PlaySE, so a second request for the same file within
        // one frame returns null instead of starting a second looping instance.
        if(m_se_req_list.Contains(file_name))
        {
            return null;
        }
        m_se_req_list.Add(file_name);

        // 生成
        GameObject obj = new GameObject();
        obj.transform.parent = gameObject.transform;
        SoundSE se = obj.AddComponent<SoundSE>();
        se.SetVolume(m_se_volume);
        se.Play(file_name, true);
        return se;
    }
    public void PlaySE(string file_name , Vector3? pos = null)
    {
        // Repeated requests for the same file within a frame are dropped, so effects triggered
        // together play only once.
        if (m_se_req_list.Contains(file_name))
        {
            return;
        }
        m_se_req_list.Add(file_name);

        if (pos != null)
        {
            // SE2Dに存在場所は必要なさそう
        }
        else
        {
            GameObject obj = new GameObject();
            obj.transform.parent = gameObject.transform;
            SoundSE se = obj.AddComponent<SoundSE>();
            se.SetVolume(m_se_volume);
            se.Play(file_name , false);
        }
    }
    //--------------------------------
    public void StopSE(string file_name)
    {
        // Finds effects by object name: only children named 'SoundSE' are checked, and then their
        // loaded file name is compared with the one requested.
        foreach (Transform obj in gameObject.transform)
        {
            // seだけ止める
            if (obj.gameObject.name == "SoundSE")
            {
                SoundSE se = obj.gameObject.GetComponent<SoundSE>();
                if (se.GetFileName() == file_name)
                {
                    se.StopAndDestroy();
                }
            }
        }
    }
    public void StopSE(eSound se_type)
    {
        string file_name = SoundList.GetFileName(se_type);
        StopSE(file_name);
    }

    //--------------------------------
    // Preload Or Download
    public void PreLoadOrDownloadSE(eSound se_type)
    {
        // Local effects are loaded from the bundled Sound/SE/ path, and all others are fetched as
        // bundles from SE/. The path prefix has to agree with the flag, which is why both the flag
        // and the path come from SoundList.
        bool is_local = SoundList.IsLocalFile(se_type);

        string file_name = SoundList.GetFileName(se_type);
        file_name = SoundList.GetSeFilePath(file_name , is_local);
        ResourceManager res = Singleton<ResourceManager>.GetInstance();
        if (is_local)
        {
            res.LoadBundledResource<AudioClip>(file_name, eResourceTag.Sound, true);
        }
        else
        {
            res.OMNI_DL_AssetBundle(file_name, null, true);
        }
    }

    //--------------------------------
    // cv play
    public void PlayCV(string file_name ,string unique_id = null,Vector3? pos = null)
    {
        // Each call spawns a fresh SoundCV child. The volume is set before playback because
        // positional playback reads it from the new object's source.
        GameObject obj = new GameObject();
        SoundCV cv = obj.AddComponent<SoundCV>();
        cv.transform.parent = gameObject.transform;
        cv.SetVolume(m_voice_volume);

        if (pos != null)
        {
            // With a position, the voice plays at that point through PlayClipAtPoint; without one,
            // it plays on the new object's own source.
            cv.Play3dById(file_name,pos.Value , unique_id);
        }
        else
        {
            cv.PlayById(file_name , unique_id);
        }
    }
    public void StopCV()
    {
        // Each voice's Stop removes its id entry and destroys its object. Unity defers Destroy
        // until the end of the frame, so the children are still present while this loop walks
        // them.
        foreach (Transform obj in gameObject.transform)
        {
            if (obj.gameObject.name == "SoundCV")
            {
                SoundCV cv = obj.gameObject.GetComponent<SoundCV>();
                cv.Stop();
            }
        }
    }

    //--------------------------------
    // volume
    public void SetBgmVolume(float volume)
    {
        // Only the current track receives the new level. A pending next track keeps the volume it
        // was created with.
        m_bgm_volume = volume;
        if (m_bgm != null)
        {
            m_bgm.SetVolume(m_bgm_volume);
        }
    }
    public void SetSeVolume(float volume)
    {
        // Applies only to effects started afterwards, because each SoundSE receives the level
        // once, when it is created.
        m_se_volume = volume;
    }
    public void SetVoiceVolume(float volume)
    {
        m_voice_volume = volume;
    }
    public float GetBgmVolume()
    {
        return m_bgm_volume;
    }
    public float GetSeVolume()
    {
        return m_se_volume;
    }
    public float GetCvVolume()
    {
        return m_voice_volume;
    }
    #endregion //Public methods

    // ========================================
    #region MonoBehaviour methods
    //--------------------------------
    void LateUpdate()
    {
        // Runs after every Update, so the duplicate filter covers exactly one frame.
        m_se_req_list.Clear();
    }
    //--------------------------------
    void Update()
    {
        switch(m_bgm_seq)
        {
            case eBgmSeq.ReqWait:
                {
                    // Switching state as the coroutine starts ensures that only one ChangeBgm runs
                    // per request.
                    if (m_next_bgm != null)
                    {
                       m_bgm_seq = eBgmSeq.IsChangeBgm;
                        StartCoroutine(ChangeBgm());
                    }
                }
                break;
            case eBgmSeq.IsChangeBgm:
                {
                    // 変更終了
                    if(m_next_bgm == null)
                    {
                        // Returns to waiting once ChangeBgm has cleared the pending slot.
                        m_bgm_seq = eBgmSeq.ReqWait;
                    }
                }
                break;
        }
    }
    #endregion //MonoBehaviour methods

    // ========================================
    #region Private methods
    //--------------------------------
    enum eBgmSeq
    {
        ReqWait = 0,
        IsChangeBgm,
    }

    //--------------------------------
    // BGM変更
    IEnumerator ChangeBgm()
    {
        // When a current track exists, it is faded out first: Stop begins the fade, and the loop
        // waits until the source has stopped.
        if(m_bgm != null)
        {
            m_bgm.Stop();

            // 停止して削除待ち
            while (m_bgm.IsPlaying())
            {
                // Yields one frame at a time. If the old track was not playing, Stop did nothing
                // and this loop exits at once.
                yield return 0;
            }

            // 古いBGM破棄
            Destroy(m_bgm.gameObject);

            // 準備できるまで待つ
            while (!m_next_bgm.EnablePlay())
            {
                yield return 0;
            }
        }
        else
        {
            // 準備できるまで待つ
            while (!m_next_bgm.EnablePlay())
            {
                yield return 0;
            }
        }

        // The promotion happens only after the clip has loaded, so Play finds a clip and actually
        // starts.
        m_bgm = m_next_bgm;
        if(m_bgm != null)
        {
            m_bgm.Play();
        }
        // Clearing the slot is what lets Update move back to ReqWait and accept the next request.
        m_next_bgm = null;
    }
    #endregion //Private methods
}
