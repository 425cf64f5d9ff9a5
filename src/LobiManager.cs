/*
 * Tracks which Lobi recording, if any, has been requested, and gates recording and posting on
 * server config, play type and device support. RecType stores a request only on supported devices.
 * Post shows the Lobi post screen and clears the request, so each request produces at most one
 * post. LobiBattleRecExec builds the post title and JSON meta from the current room's quest before
 * posting.
 */
using UnityEngine;

//-------------------------------------------------------------------------------
// Lobi用ファイル群
//-------------------------------------------------------------------------------
public class LobiManager : Singleton<LobiManager>{
    /// <summary>
    /// None means no request is pending; IsReqRecord, StopRecording and Post all compare against
    /// it.
    /// </summary>
    private eLobiRecType m_rec_type = eLobiRecType.None;

    private LobiManager() { }

    /// <summary>
    /// Lobiリクエストタイプがあるか判定
    /// </summary>
    /// <returns></returns>
    public bool IsReqRecord() {
        if(m_rec_type == eLobiRecType.None)
            return false;
        
        return true;
    }

    /// <summary>
    /// Lobi使用可否判定
    /// </summary>
    public bool IsEnableUseLobi() {
        // A null config counts as disabled, so this returns false instead of throwing before the
        // config is loaded.
        if(DataManager.config == null || !DataManager.config.app_conf.use_lobi)
            return false;

        // Lobi is allowed only when play_type equals 2; any other value disables it even when the
        // server config turns it on.
        if(DataManager.login.play_type != 2)
            return false;

        return true;
    }

    /// <summary>
    /// Lobi録画がデバスとした上で命令できる状態であるか判定する
    /// </summary>
    /// <returns>true:録画を命令する条件が揃っている false:揃ってない</returns>
    public bool IsRecSupported ()
    {
        // サーバでOFFの場合無し
        if (!IsEnableUseLobi())
            return false;

        // Lobi非対応の場合無し
        if (!Kayac.Lobi.SDK.LobiRecBridge.IsSupported())
            return false;

        return true;
    }

    /// <summary>
    /// 要求されているLobiの録画タイプ
    /// </summary>
    public eLobiRecType RecType { 
        set { 
            // On unsupported devices the assignment is dropped silently, and RecType keeps its
            // previous value.
            if(Kayac.Lobi.SDK.LobiRecBridge.IsSupported()){
                m_rec_type = value;
            }
        }
        get{ return m_rec_type; }
    }

    /// <summary>
    /// 録画停止
    /// </summary>
    public void StopRecording() {
        // None:リクエストを作成していない状態
        if(m_rec_type != eLobiRecType.None)
            Kayac.Lobi.SDK.LobiRecBridge.StopCapturing();
    }

    /// <summary>
    /// Lobi投稿画面の表示
    /// </summary>
    /// <param name="title">投稿のタイトル</param>
    /// <param name="meta">メタ情報 JSON文字列</param>
    public void Post(string title, string meta = "") {
        // Lobi対応機種であり、必要なリクエストが作成されているか
        if(Kayac.Lobi.SDK.LobiRecBridge.IsSupported() && m_rec_type != eLobiRecType.None) {
            // 録画中投稿画面の表示
            Kayac.Lobi.SDK.LobiRecBridge.PresentLobiPost (title, "", 0, "", meta);
            // Cleared after presenting, so a second Post or StopRecording does nothing until a new
            // type is set.
            m_rec_type = eLobiRecType.None;
        }
    }

    /// <summary>
    /// バトル中の録画コメント生成＆投稿
    /// </summary>
    public void LobiBattleRecExec() {
        if(IsReqRecord() == true){
            string meta = string.Empty;
            string title = string.Empty;

            daRoomInfo roomInfo = DataManager.room;
            if (roomInfo != null) {
                QuestInfo info = DataManager.worldInfo.GetQuestInfo(roomInfo.quest_mst_id);
                // The difficulty comes from the quest id alone, so it can be worked out even when
                // the quest info lookup returns null.
                eQuestDifficultMode diff_mode = FieldComm.CheckDiffModeByQuestId(roomInfo.quest_mst_id);

                if (info != null) {
                    // リプレイメッセージについて、投稿用にタイトルのスペースを「_」に変更したものをメッセージの元にする
                    title = info.detail.quest_name.Replace("　", "_");
                    meta =
                        "{" +
                        "\"stage\":" + "\"" + title + "\"" + "," +
                        "\"difficulty\":"  + "\"" + FieldConst.DifficultyName[(int)diff_mode] + "\"" + "," +
                        "\"is_multi\":"  + "\"" + (info.is_multi? "マルチ": "ソロ")   + "\"" +
                        "}"; 

                    // lobi投稿メッセージ生成
                    title = info.detail.quest_name; 
                }
            }

            // Lobi録画投稿
            Post(title, meta);
        }
    }
}
