/*
 * Plays one sound effect on its own GameObject and AudioSource, then removes that object. Play
 * resolves the file name to a path and loads it either as a bundled resource or from an asset
 * bundle. A coroutine waits for the load to be ready, then assigns and plays the clip and sets
 * m_start. Update destroys the object once a non-looping clip stops; looping clips remain until
 * StopAndDestroy.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// SE再生クラス. 鳴り終わったら(ループ以外)自分を消す.
/// </summary>
public class SoundSE : MonoBehaviour
{
    // ========================================
    #region Private fields
    bool m_start = false;
    AudioSource m_player = null;
    string m_file_name = string.Empty;
    #endregion //Private fields

    // ========================================
    #region Private methods
    //--------------------------------
    void Awake()
    {
        // SoundManager.StopSE finds SEs by this name, "SoundSE".
        gameObject.name = this.GetType().ToString();
        // The AudioSource is added in Awake so it exists before any Play call made right after the
        // component is attached.
        m_player = gameObject.AddComponent<AudioSource>();
    }

    //--------------------------------
    // ダウンロードのSEは準備できてから鳴らす
    IEnumerator PlayProcess(ResourceData data)
    {
        while (!data.m_is_ready)
        {
            yield return 0;
        }
        m_player.clip = data.m_data as AudioClip;
        m_player.Play();
        // m_start is set only after playback begins, so Update does not mistake the silence during
        // loading for a finished clip.
        m_start = true;
    }
    #endregion //Private methods

    // ========================================
    #region Public methods
    //--------------------------------
    // se play
    public void Play(string file_name, bool loop)
    {
        m_file_name = file_name;
        m_player.loop = loop;

        ResourceManager res = Singleton<ResourceManager>.GetInstance();
        bool is_local = SoundList.IsLocalFile(file_name);
        string file_path = SoundList.GetSeFilePath(file_name, is_local);
        ResourceData data = null;
        if (is_local)
        {
            // Bundled files are loaded with the Sound tag; downloaded ones use eResourceTag.None.
            data = res.LoadBundledResource<AudioClip>(file_path, eResourceTag.Sound, true);
        }
        else
        {
            data = res.LoadAssetbundle(file_path, null, eResourceTag.None, true);
        }

        // A clip that cannot be loaded leaves nothing behind.
        if (data == null)
        {
            GameObject.Destroy(gameObject);
            return;
        }
        StartCoroutine(PlayProcess(data));
    }

    public string GetFileName()
    {
        return m_file_name;
    }

    //--------------------------------
    // se stop
    public void StopAndDestroy()
    {
        m_player.Stop();
        GameObject.Destroy(gameObject);
    }

    //--------------------------------
    // volume
    public void SetVolume(float volume)
    {
        // Clamp01 keeps the volume between 0 and 1, so 1.5 becomes 1 and -0.2 becomes 0.
        m_player.volume = Mathf.Clamp01(volume);
    }
    #endregion //Public methods

    // ========================================
    #region MonoBehaviour methods
    //--------------------------------
    void Update()
    {
        // A one-shot SE that has finished cleans itself up.
        if (m_start && !m_player.loop && !m_player.isPlaying)
        {
            GameObject.Destroy(gameObject);
        }
    }
    #endregion //MonoBehaviour methods
}
