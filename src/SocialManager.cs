/*
 * Keeps one lazily created child handler for each of three social features: a GameCenter handler,
 * the mailer, and a Noah component. On the first call, each getter creates a new GameObject,
 * attaches the component, parents it under this singleton's object and caches it. Later calls
 * return the cached reference. Because the check uses Unity's null comparison, a handler whose
 * object has been destroyed is created again on the next call.
 */
using UnityEngine;

/// <summary>
/// ソーシャル管理
/// </summary>
public class SocialManager : Singleton<SocialManager>
{
    // ========================================
    #region Private fields
    SocialGameCenter	m_game_center;
    SocialMail			m_mail;
    Noah                m_noah;
    #endregion //Private fields

    #region Public methods
    //--------------------------------
    /// <summary>
    /// GameCenterハンドラー取得(なければ作成)
    /// </summary>
    public SocialGameCenter GetGameCenterIf()
    {
        if (m_game_center == null)
        {
            GameObject obj = new GameObject();
            m_game_center = obj.AddComponent<SocialGameCenter>();
            // Parenting under the manager keeps the handler beneath this object in the hierarchy,
            // the same as the other two getters do.
            obj.transform.parent = gameObject.transform;
        }
        return m_game_center;
    }

    /// <summary>
    /// メイラーハンドラー取得(なければ作成)
    /// </summary>
    public SocialMail GetMailerIf()
    {
        if (m_mail == null)
        {
            GameObject obj = new GameObject();
            m_mail = obj.AddComponent<SocialMail>();
            obj.transform.parent = gameObject.transform;
        }
        return m_mail;
    }

    /// <summary>
    /// ノアハンドラー取得(なければ作成)
    /// </summary>
    public Noah GetNoahIf()
    {
        if (m_noah == null)
        {
            GameObject obj = new GameObject();
            m_noah = obj.AddComponent<Noah>();
            obj.transform.parent = gameObject.transform;
        }
        return m_noah;
    }
    #endregion //Public methods
}
