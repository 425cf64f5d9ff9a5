/*
 * Back button that slides in and out with a position tween. OnClickReturn plays a sound, slides
 * out, then runs the registered callback or changes to the "Return" scene; SetAnimation drives the
 * tween and updates the platform back-button handler.
 */
using UnityEngine;
using System;
using ApePlugin;

public class CommonReturn : MonoBehaviour
{
	public GameObject	m_Text			= null;
	Action				m_Callback		= null;
	TweenPosition		m_twPos			= null;
	[SerializeField]
	bool				useAndroidBackKey = true;

	void Awake()
	{
		// テキストの設定
		m_Text.transform.localScale.Set( 1f, 1f, 1f );

		// ツイーンの初期化
		m_twPos = GetComponent<TweenPosition>();
		m_twPos.enabled	= false;
	}

	/// <summary>
	/// 戻るの実際の処理
	/// </summary>
	public void OnClickReturn()
	{
		// ツイーン連打対策
		if( m_twPos.enabled ) return;

		// SEを鳴らす
		SoundManager sound = Singleton<SoundManager>.GetInstance();
		sound.PlaySE( eSound.BUTTON_6 );

		// 自分の処理(バック設定されたものはSEを鳴らさない)
		SetAnimation( false );

		// ボタン登録されていたら引数で
		if( m_Callback != null )
			m_Callback();
		// それ以外は自分で処理
		else
			Singleton<SceneManager>.GetInstance().ChangeScene( "Return" );
	}


	/// <summary>
	/// Androidのバックボタンコールバック設定
	/// </summary>
	/// <param name="b_set"> バックボタン設定するかどうか TRUEでセットする</param>
	private void SetAndroidBackButton( bool b_set )
	{
		// With useAndroidBackKey off, the global back handler is left untouched.
		if( !useAndroidBackKey ) {
			return ;
		}

		SceneManager sm = Singleton<SceneManager>.GetInstance();
		// backAction stays null unless showing after a menu scene or on FriendList, so hiding, or
		// showing anywhere else, clears the back handler.
		Action backAction = null;

		if( b_set ) {
			//メニュー遷移シーンの場合は処理を続ける
			if( SceneDefine.IsMenuScene( sm.getPrevScene() ) ) {
				backAction = OnClickReturn;
			}
			// フレンド一覧の場合はフレンド申請に戻るのでそのままのハンドラで処理
			else if( sm.getCurrentScene() == "FriendList" ) {
				backAction = OnClickReturn;
			}
		}

		// コールバック登録
		ButtonInterface.SetBackBtnCallback( backAction );
	}

	/// <summary>
	/// テキストのセット
	/// </summary>
	public void SetText( string text, float scale = 1f )
	{
		UILabel[] labels = m_Text.GetComponentsInChildren<UILabel>();
		foreach (UILabel label in labels)
		{
			label.text = text;
		}
		// Scale is applied uniformly to the text root, e.g. 0.8 gives (0.8, 0.8, 0.8).
		m_Text.transform.localScale = Vector3.one * scale;
	}

	/// <summary>
	/// アニメーション処理
	/// </summary>
	public void SetAnimation( bool bPlay )
	{
		if( bPlay )
		{
			// Resetting and snapping to the from position makes every show start from the same
			// place.
			m_twPos.Reset();
			this.transform.localPosition	= m_twPos.from;
		}

		//戻るボタン操作設定
		SetAndroidBackButton( bPlay );

		m_twPos.Play( bPlay );
	}
	
	/// <summary>
	/// 戻るのコールバック設定
	/// </summary>
	/// <param name="callback">コールバック関数</param>
	public void setCallback(Action callback)
	{
		m_Callback = callback;
	}

	/// <summary>
	/// 戻るが動作中かどうか
	/// </summary>
	public bool IsPlaying()
	{
		return m_twPos.enabled;
	}
}
