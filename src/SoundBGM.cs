/*
 * Wraps one AudioSource that plays a single background track, with the fade logic run from Update.
 * LoadResource first tries the bundled local path. If that returns nothing, it requests the asset
 * bundle and assigns the clip from a coroutine once the bundle is ready. Play does nothing until a
 * clip is present, so callers poll EnablePlay. Stop only raises a request: Update then lowers the
 * volume by m_fade_speed each frame and stops the source when the volume reaches zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// BGM再生クラス
/// </summary>
public class SoundBGM : MonoBehaviour
{
    bool m_is_pause = false;
    bool m_loop = true;
    /// <summary>
    /// Set by Stop and cleared by Update when the fade reaches zero. While it is set, SetVolume
    /// stores the new level without touching the source, so the fade in progress is not undone.
    /// </summary>
    bool m_stop_req = false;
    bool m_is_fade = false;

    /// <summary>
    /// The volume removed each frame while fading. With this default of 0.002, a track at full
    /// volume 1.0 takes 500 frames to fade out. SoundManager overrides the value through
    /// SetFadeSpeed.
    /// </summary>
    float m_fade_speed = 0.002f;
    /// <summary>
    /// The target level, kept within 0..1 by SetVolume and applied by Play.
    /// </summary>
    float m_volume = 1.0f;

    AudioSource m_player = null;

    // ========================================
    #region Public methods
    //--------------------------------
    public void Awake()
    {
        gameObject.name = this.GetType().ToString();
        m_player = gameObject.AddComponent<AudioSource>();
    }

    //--------------------------------
    // bgm file load
    public void LoadResource(string file_name)
    {
        ResourceManager res = Singleton<ResourceManager>.GetInstance();

        // ローカル再生判定
        bool is_local = false;
        // The local lookup uses the Sound/BGM/ prefix. A non-null result means the clip can be
        // used at once.
        string file_path = SoundList.GetBgmFilePath(file_name, true);
        ResourceData data = res.LoadBundledResource<AudioClip>(file_path, eResourceTag.None, true);
        if (data != null)
        {
            is_local = true;
            m_player.clip = data.m_data as AudioClip;
        }

        if (!is_local)
        {
            file_path = SoundList.GetBgmFilePath(file_name, false);
            // Falls back to the bundle path BGM/<name>. The clip arrives later, so EnablePlay
            // stays false until the coroutine assigns it.
            data = res.LoadAssetbundle(file_path, null, eResourceTag.None, true);
            StartCoroutine(LoadResourceProcess(data));
        }
    }
    IEnumerator LoadResourceProcess(ResourceData data)
    {
        // Polls once per frame. If the resource never reports ready, the coroutine keeps waiting
        // and the clip stays null.
        while (!data.m_is_ready)
        {
            yield return 0;
        }
        m_player.clip = data.m_data as AudioClip;
    }

    //--------------------------------
    // play bgm
    public void Play()
    {
        if (EnablePlay())
        {
            m_is_fade = false;
            m_player.volume = m_volume;
            m_player.loop = m_loop;
            m_player.Play();
        }
    }
    public bool EnablePlay()
    {
        // True once a clip has been assigned, either directly by LoadResource or later by the
        // loading coroutine.
        return (m_player.clip != null) ? true : false;
    }
    public bool IsPlaying()
    {
        return m_player.isPlaying;
    }
    public void Stop()
    {
        // Only a playing source gets a fade-out request; calling Stop on a paused or idle track
        // changes nothing.
        if(IsPlaying())
        {
            m_stop_req = true;
            m_is_fade = true;
        }
    }
    public void Pause(bool flag)
    {
        if (flag)
        {
            if(IsPlaying())
            {
                // The flag is raised only when a playing source was actually paused. Resuming with
                // Pause(false) depends on it, so without an earlier effective pause, Pause(false)
                // does nothing.
                m_is_pause = flag;
                m_player.Pause();
            }
        }
        else
        {
            if(m_is_pause)
            {
                m_player.Play();
            }
        }
    }
    public void SetFadeSpeed(float fade)
    {
        m_fade_speed = fade;
    }
    public void SetVolume(float volume)
    {
        // Clamps the level into 0..1: for example, 1.5 becomes 1.0 and -0.2 becomes 0.0.
        if (volume > 1.0f)
        {
            volume = 1.0f;
        }
        if (volume < 0.0f)
        {
            volume = 0.0f;
        }
        m_volume = volume;
        if (!m_stop_req)
        {
            m_player.volume = volume;
        }
    }
    public string GetFileName()
    {
        if (m_player.clip == null)
        {
            return null;
        }
        return m_player.clip.name;
    }
    #endregion //Public methods

    // ========================================
    #region MonoBehaviour methods
    //--------------------------------
    void Update()
    {
        if(m_stop_req)
        {
            if(m_is_fade)
            {
                // The volume is read back from the source each frame. For example, with volume 1.0
                // and a speed of 0.05, it reaches zero after 20 frames; the source is then stopped
                // and both flags are cleared.
                float f = m_player.volume;
                f -= m_fade_speed;
                m_player.volume = f;
                if(f <= 0.0f)
                {
                    m_is_fade = false;
                    m_stop_req = false;
                    m_player.Stop();
                }
            }
        }
        else
        {
            if (IsPlaying())
            {
                if (m_is_fade)
                {
                    // Raises the volume toward m_volume, capping it at that target, and ends the
                    // fade once the target is reached.
                    float f = m_player.volume;
                    f += m_fade_speed;
                    if (f > m_volume)
                    {
                        f = m_volume;
                        m_is_fade = false;
                    }
                    m_player.volume = f;
                }
            }
        }
    }
    #endregion //MonoBehaviour methods
}
