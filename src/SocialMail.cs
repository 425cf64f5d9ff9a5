/*
 * Builds a mailto link from an address, a subject and a body, and hands it to Application.OpenURL
 * so the device's mail client opens with those fields filled in. Awake renames the host GameObject
 * to the class name. Send URL-escapes the subject and body before joining them. ApplyMail
 * assembles a fixed inquiry template, stamped with the current time from TimeUtil.Now, and routes
 * it through Send.
 */
using System;
using UnityEngine;

/// <summary>
/// ソーシャルメール管理クラス
/// </summary>
public class SocialMail : MonoBehaviour
{
    // ========================================
    #region MonoBehaviour methods
    /// <summary>
    /// 起動
    /// </summary>
    void Awake()
    {
        gameObject.name = GetType().ToString();
    }
    #endregion //MonoBehaviour methods

    // ========================================
    #region Private methods
    /// <summary>
    /// エスケープ
    /// </summary>
    string EscapeUrl(string text)
    {
        return WWW.EscapeURL(text).Replace("+", "%20");
    }
    #endregion //Private methods

    // ========================================
    #region Public methods
    //--------------------------------
    // 送信
    public void Send(string address, string title, string body)
    {
        title = EscapeUrl(title);
        body = EscapeUrl(body);
        
        // Only the subject and body go through EscapeUrl; the address is joined exactly as passed
        // in.
        string mail_url = "mailto:" + address + "?subject=" + title + "&body=" + body;

        Application.OpenURL(mail_url);
    }
    #endregion //Public methods

    // ========================================
    #region Public methods
    //--------------------------------
    // お問い合わせメール
    public void ApplyMail()
    {
        string coop = "support@inquiry.example";

        string title = "【ポイッとヒーロー】お問い合わせ";
        // The body starts empty and grows line by line: the timestamp line, the question prompt
        // followed by blank lines left for the user to fill, a note line, and then a closing
        // separator.
        string text = "";
        text += "■日時 " + CommonUtil.GetDateString(TimeUtil.Now) + "\n";
        text += "ご質問内容 ※不具合の場合は、事象の詳細（エラーメッセージ等）をご記載ください\n\n\n\n\n";
        text += "以下の情報はシステムで利用するのでそのまま送信してください\n";
        text += "---";

        Send(coop, title, text);
    }

    #endregion //Public methods
}
