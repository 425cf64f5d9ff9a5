/*
 * Wraps the Lobi SDK chat bridges in a component. Each public call first makes sure the
 * game-profile listener is registered, then forwards to a native bridge, passing this GameObject's
 * name and a callback method name, and sends a debug log line. Create sets IsInit, and CheckCreate
 * calls Create only while IsInit is false, so registration happens once, and only after Awake has
 * set Enable. The callback methods at the bottom only log what they receive.
 */
using UnityEngine;
using Kayac.Lobi.SDK;

/// <summary>
/// Lobi チャットのコンポーネント
/// </summary>
public class LobiChat : MonoBehaviour
{
    /// <summary>
    /// Only Create sets this; CheckCreate reads it to avoid registering the listener again.
    /// </summary>
    private bool IsInit { get; set; }
    /// <summary>
    /// Starts false and becomes true in Awake; until then Create refuses, and every public call
    /// returns without doing anything.
    /// </summary>
    private bool Enable { get; set; }

    /// <summary> 最初に１度だけ処理をする </summary>
    private void Awake()
    {
        Enable = true;
    }

    /// <summary> 初期化 </summary>
    public bool Create()
    {
        // Returning false here makes CheckCreate fail too, so the calling method skips its bridge
        // call.
        if (!Enable) return false;

        // name is this GameObject's name, paired with the callback method name as a string, so
        // renaming the method means changing this string as well.
        LobiChatBridge.SetGameProfileListener(name, "SetGameProfileListenerCallback");
        Debug.Log("LobiChat::Create");
        IsInit = true;

        return true;
    }

    /// <summary> 初期化を行ったか確認する </summary>
    public bool CheckCreate()
    {
        if (IsInit) {
            return true;
        }

        // The first use from any public method triggers Create, so callers never need to call it
        // themselves.
        return Create();
    }

    /// <summary> Lobi チャットを開く </summary>
    public void Open()
    {
        if (!CheckCreate()) return;

        // Opens the group list filtered to private groups.
        LobiChatBridge.PresentGroupListWithGroupListType(LobiChatBridge.GroupListType.Private);
        AppInit.debugSendServerLog("call Open");
    }

    /// <summary> グループ作成 </summary>
    /// <param name="groupId"></param>
    /// <param name="groupName"></param>
    public void CreateGroup(string groupId, string groupName)
    {
        if (!CheckCreate()) return;

        LobiChatBridge.CreateGroupWithGroupExId(name, "CreateGroupWithGroupExIdCallback", groupId, groupName);
        AppInit.debugSendServerLog("call CreateGroup");
    }

    /// <summary> メッセージ送信 </summary>
    /// <param name="message"></param>
    public void SendMessage(string groupId, string message)
    {
        if (!CheckCreate()) return;

        LobiChatAPIBridge.PostChatWithGroupExternalId(name, "PostChatWithGroupExternalIdCallback", groupId, message, null);
        AppInit.debugSendServerLog("call SendMessage");
    }

    /// <summary> チャットグループから退出 </summary>
    /// <param name="groupId"></param>
    public void Remove(string groupId) {
        if (!CheckCreate()) return;

        LobiChatAPIBridge.PartGroupWithExternalId(name, "dmyCallback", groupId);
        AppInit.debugSendServerLog("call Remove");
    }

    /// <summary> メンバーをチャットグループから退出させる </summary>
    /// <param name="groupId"></param>
    /// <param name="userId"></param>
    public void Kick(string groupId, string userId) {
        if (!CheckCreate()) return;

        LobiChatAPIBridge.KickUserWithExternalId(name, "dmyCallback", groupId, userId);
        AppInit.debugSendServerLog("call Kick");
    }

    /// <summary> グループ情報更新 </summary>
    /// <param name="groupId"></param>
    /// <param name="name"></param>
    /// <param name="description"></param>
    public void UpdateGroup(string groupId, string name, string description) {
        if (!CheckCreate()) return;

        LobiChatAPIBridge.UpdateGroupWithExternalId(name, "dmyCallback", groupId, name, description);
        AppInit.debugSendServerLog("call UpdateGroup");
    }

    /// <summary> リーダーを変更する </summary>
    /// <param name="groupId"></param>
    /// <param name="userId"></param>
    public void ChangeReader(string groupId, string userId) {
        if (!CheckCreate()) return;

        LobiChatAPIBridge.ChangeLeaderWithExternalId(name, "dmyCallback", groupId, userId);
        AppInit.debugSendServerLog("call ChangeReader");
    }

    /// <summary> グループを削除する </summary>
    /// <param name="groupId"></param>
    public void DeleteGroup(string groupId) {
        if (!CheckCreate()) return;

        LobiChatAPIBridge.DeleteGroupWithExternalId(name, "dmyCallback", groupId);
        AppInit.debugSendServerLog("call DeleteGroup");
    }

    /// <summary> Lobi Chat用サインアップ処理 </summary>
    public void Signup() {
        // These two log lines run before the CheckCreate guard, so they are sent even when
        // creation fails.
        AppInit.debugSendServerLog(string.Format("lobbi_id:{0}", DataManager.login.lobbi_id));
        AppInit.debugSendServerLog(string.Format("raw_uuid:{0}", DataManager.login.id_info.raw_uuid));

        if (!CheckCreate()) return;

        // Uses the player name and the lobi id and key from DataManager, so login and user data
        // must already be loaded.
        LobiCoreAPIBridge.SignupWithBaseName(
            name,
            "dmyCallback",
            DataManager.user.name,
            DataManager.login.lobbi_id,
            DataManager.login.lobbi_key_iv);
        AppInit.debugSendServerLog(string.Format("Call Signup:SignupWithBaseName" ));
    }

    // 以下は native 側からのコールバック
    private void CreateGroupWithGroupExIdCallback(string message)
    {
        Debug.Log("called CreateGroupWithGroupExIdCallback");
        Debug.Log(message);
    }

    private void Create1on1GroupWithUserExIdCallback(string message)
    {
        Debug.Log("called Create1on1GroupWithUserExIdCallback");
        Debug.Log(message);
    }

    private void PostChatWithGroupExternalIdCallback(string message)
    {
        Debug.Log("called PostChatWithGroupExternalIdCallback");
        Debug.Log(message);
    }

    private void SetAppLinkListenerCallback(string data)
    {
        Debug.Log("get data from lobi chat applink:");
        Debug.Log(data);
    }

    private void SetGameProfileListenerCallback(string exID)
    {
        Debug.Log("called game profile listener:" + exID);
    }

    /// <summary>
    /// Remove, Kick, UpdateGroup, ChangeReader, DeleteGroup and Signup all report here, so a log
    /// line from this method cannot tell which call answered.
    /// </summary>
    private void dmyCallback(string exID)
    {
        Debug.Log("dmyCallback:" + exID);
        AppInit.debugSendServerLog("dmyCallback:" + exID);
    }
}
