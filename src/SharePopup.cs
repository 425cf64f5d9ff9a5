/*
 * Shows the invitation popup. Create picks a prefab by isHost, parents it in front, saves the
 * previous back-button callback and installs its own close, and stores the stage name. Awake plays
 * the show tween; closing plays it backwards and, when it finishes, restores the saved callback
 * and destroys the popup. The share buttons build an invitation text with the room id and a
 * three-digit key, copy it to the clipboard and, after a confirmation dialog, open LINE, a
 * community page or a guild chat group.
 */
using UnityEngine;
using ApePlugin;
using System.Text;
using System;

public class SharePopup : MonoBehaviour
{
	public UITweener m_tw;
	private Action m_android_back_callback;
	//遊んだクエストのstr
	static private string stage_name_str = null;
	private void Awake()
	{
		DispModePopup(true, false);

		// In review mode the Lobi button is hidden and the Line button is moved to the centre.
		if (DataManager.isReview())
		{
			Transform btn = transform.FindChild("Panel").FindChild ("btn");
			btn.FindChild("Lobi").gameObject.SetActive (false);
			btn.FindChild("Line").localPosition = Vector3.zero;
		}
	}

	/// <summary>
	/// 生成
	/// </summary>
	/// <param name="parent">親</param>
	static public SharePopup Create( GameObject parent,string m_stage_name_str,bool isHost ){
		GameObject obj = null;
		//hostならLineに招待を送る
		if(isHost){
			obj = Resources.Load("2D/Prefab/SharePopup") as GameObject;	
		}
		else{
			obj = Resources.Load("2D/Prefab/ShareDontPopup") as GameObject;				
		}
		obj = NGUITools.AddChild( parent, obj );
		obj.gameObject.transform.localPosition = new Vector3(0,0,-100);

		SharePopup disp = obj.GetComponent<SharePopup>();
		//androidキャンセル登録
		disp.m_android_back_callback = ButtonInterface.GetBackBtnCallback();
		ButtonInterface.SetBackBtnCallback( disp.OnClickClose );
		SoundManager sound = Singleton<SoundManager>.GetInstance();
		sound.PlaySE(eSound.WINDOW_OPEN01);
		//ステージ名記録
		stage_name_str = m_stage_name_str;
		return disp;
	}
	
	/// <summary>
	/// 閉じる
	/// </summary>
	public void OnClickClose(){
		DispModePopup(false, false);
	}

	/// <summary>
	/// LineとLobiのメッセージ作成
	/// </summary>
	private string CreateMessage(bool b_lobi_chat){
		//リダイレクトサーバーのアドレス発行
		string adr = WebAPIConfig.RedirectServerUrl;

		// The key is padded to three digits, so a pass of 7 becomes "007" in the join link.
		string message = "ポイッとヒーローで一緒にあそぼう！\n『" 
							+ stage_name_str
							+"』\n"
							+ adr + "/join?id=" + DataManager.room.my_id.ToString()
							+ "&key=" + DataManager.room.pass.ToString("000")
							+ "\n↑ リンクをクリックしてGO！\n\n"
							+ adr + "/download\n↑ポイッとヒーローをまだ始めていなかったらこのURLからインストールしてね！\n";

		//LobiChatなら
		if(b_lobi_chat){
			// The chat variant replaces the download link with a note on closing the chat to reach
			// the lobby screen.
			message = "ポイッとヒーローで一緒にあそぼう！\n『" 
							+ stage_name_str
							+"』\n"
							+ adr + "/join?id=" + DataManager.room.my_id.ToString()
							+ "&key=" + DataManager.room.pass.ToString("000")
							+ "\n↑ リンクをクリックしてGO！\n\n"
							+ "リンクをクリックした後に、チャットがまだ立ち上がっている場合はチャットを閉じる事でロビー参加画面まで遷移します。\n";
		}

		// クリップボードにメッセージをコピー
		NativePlugin.SetTextToClipboad( message );
		return message;
	}
	
	/// <summary>
	/// LINEの招待ボタン処理
	/// </summary>
	private void OnClickInvite(){
		//メッセージ作る
		string msg = CreateMessage(false);
		SoundManager sound = Singleton<SoundManager>.GetInstance();
		sound.PlaySE(eSound.BUTTON_1);
		MessageHandle.Handle( eMessageCode.BattleInviteId, delegate(bool result) {
			if( result ) {
				// The text is URL-escaped as UTF-8 so line breaks and Japanese characters survive
				// in the query string.
				Application.OpenURL("http://line.me/R/msg/text/?"+WWW.EscapeURL(msg, Encoding.UTF8));
			}
		}, null, null );
	}

	/// <summary>
	/// Lobiの招待ボタン処理
	/// </summary>
	private void OnClickLobi(){
		SoundManager sound = Singleton<SoundManager>.GetInstance();
		sound.PlaySE(eSound.BUTTON_1);

		//メッセージ作る
		string msg = CreateMessage(false);
		MessageHandle.Handle( eMessageCode.BattleSendLobi, delegate(bool result) {
			//はいなら
			if(result){
				//LOBI公式を起動し、URLコピー
				CommunityBridge.officialCommunityHandler();
			}
		}, null, null );
	}
	
	/// <summary>
	/// LobiChatの招待ボタン処理
	/// </summary>
	private void OnClickLobiChat(){
		SoundManager sound = Singleton<SoundManager>.GetInstance();
		sound.PlaySE(eSound.BUTTON_1);
		
		//メッセージ作る
		string msg = CreateMessage(true);
		//ギルドに入っていたらチャットで招待ボタン表示
		if(DataManager.user.guild_info != null){
			MessageHandle.Handle( eMessageCode.BattleSendLobiChat, delegate(bool result) {
				//はいの場合なら
				if(result){
					// チャットボタンを押したとき
					int org_id = DataManager.user.guild_info.guild_data_id;
					string name = DataManager.user.guild_info.guild_name;
					Singleton<LobiChatManager>.GetInstance().LobiChat.CreateGroup(org_id.ToString(),name);	
					
				}
			}, null, null );
		}else{
			MessageHandle.Handle( eMessageCode.BattleSendLobiChatNoGuild, delegate(bool result) {
			}, null, null );
		}
	}

	/// <summary>
	/// 表示モード変更
	/// </summary>
	private void DispModePopup( bool b_disp, bool b_change ){
		// The finish handler is replaced on each call, so only the latest direction acts;
		// finishing the hide restores the back button and destroys the popup.
		m_tw.Play(b_disp);
		m_tw.onFinished = delegate(UITweener result) {
			if( !b_disp ){
				SoundManager sound = Singleton<SoundManager>.GetInstance();
				sound.PlaySE(eSound.WINDOW_CLOSE);

				ButtonInterface.SetBackBtnCallback( m_android_back_callback );
				Destroy(gameObject);
			}
		};		
	}
}
