/*
 * Plays one voice clip on its own GameObject and destroys that object once it is done. PlayById
 * can key the voice by an id through SoundManager's ICvAccessManager: any voice already registered
 * under that id is stopped first, and this one takes its place. Play loads the asset bundle, and a
 * coroutine waits for it to be ready. If Play3dById set a position, the clip goes to
 * AudioSource.PlayClipAtPoint and this object is destroyed at once. Otherwise this object's own
 * source plays the clip, and Update destroys the object after playback ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// CV再生クラス
/// </summary>
public class SoundCV : MonoBehaviour
{
    // ========================================
    #region Private fields
    bool m_start = false;
    AudioSource m_player = null;
    
    string m_cv_key = string.Empty;

    Vector3? m_pos = null;
    #endregion //Private fields

    // ========================================
    #region Private methods
    //--------------------------------
    void Awake()
    {
        gameObject.name = this.GetType().ToString();
        m_player = gameObject.AddComponent<AudioSource>();
    }

    //--------------------------------
    protected internal interface ICvAccessManager
    {
        void RegistCv(string id , SoundCV cv);
        void RemoveCv(string id);
        SoundCV GetCv(string id);
    }
    #endregion //Private methods

    // ========================================
    #region Public methods
    //--------------------------------
    // cv play
    public void PlayById(string file_name, string unique_id)
    {
        //--エントリ削除
        if (unique_id != null)
        {
            SoundManager sound_mgr = Singleton<SoundManager>.GetInstance();

            // The casts are required because SoundManager implements these members explicitly.
            SoundCV old_cv = ((ICvAccessManager)sound_mgr).GetCv(unique_id);
            if (old_cv != null)
            {
                old_cv.Stop();
            }

            // The key is kept so that Stop can later remove this entry from the table.
            m_cv_key = unique_id;
            ((ICvAccessManager)sound_mgr).RegistCv(m_cv_key , this);
        }

        Play(file_name);
    }
    public void Play(string file_name)
    {
        ResourceManager res = Singleton<ResourceManager>.GetInstance();

        ResourceData data = res.LoadAssetbundle(file_name, null, eResourceTag.None, true);
        if (data != null)
        {
            StartCoroutine(PlayProcess(data));
        }
        else
        {
            // No resource means there is nothing to play, so the object removes itself straight
            // away.
            GameObject.Destroy(gameObject);
        }
    }
    public void Play3dById(string file_name, Vector3 pos, string unique_id)
    {
        m_pos = pos;
        PlayById(file_name, unique_id);
    }
    IEnumerator PlayProcess(ResourceData data)
    {
        while(!data.m_is_ready)
        {
            yield return 0;
        }

        if (m_pos != null)
        {
            AudioClip clip = data.m_data as AudioClip;
            // PlayClipAtPoint plays the clip at the given position using the volume set through
            // SetVolume, so this object is no longer needed and is destroyed. m_start stays false,
            // so Update never calls Stop for it.
            AudioSource.PlayClipAtPoint(clip, m_pos.Value, m_player.volume);
            GameObject.Destroy(gameObject);
        }
        else
        {
            m_player.clip = data.m_data as AudioClip;
            m_player.Play();
            // Marks that playback has begun. Update checks isPlaying only after this, so the
            // object is not destroyed while the clip is still loading.
            m_start = true;
        }
    }

    //--------------------------------
    // sound se stop
    public void Stop()
    {
        SoundManager sound_mgr = Singleton<SoundManager>.GetInstance();
        ((ICvAccessManager)sound_mgr).RemoveCv(m_cv_key);

        // Removes the id entry first, so a later PlayById with the same id does not find this
        // object after it has been destroyed.
        m_player.Stop();
        GameObject.Destroy(gameObject);
    }

    //--------------------------------
    // volume
    public void SetVolume(float volume)
    {
        if (volume > 1.0f)
        {
            volume = 1.0f;
        }
        if (volume < 0.0f)
        {
            volume = 0.0f;
        }
        m_player.volume = volume;
    }
    #endregion //Public methods

    // ========================================
    #region MonoBehaviour methods
    //--------------------------------
    // update
    void Update()
    {
        // Ends the voice once its clip has finished: Stop unregisters the id and destroys the
        // object.
        if(m_start)
        {
            if(!m_player.isPlaying)
            {
                Stop();
                return;
            }
        }
    }
    #endregion //MonoBehaviour methods
}
