using UnityEngine;

/**
 * @brief	ドラマとかチュートリアルで使うコマンド
 */
public class DramaCommand
{
    /// <summary>
    /// drama_id and cmd_index are left for the caller to set; the parameterised constructor fills
    /// only cmd_id and the params.
    /// </summary>
    public int drama_id = 0;
	public int cmd_index = 0;

	public int cmd_id = 0;
	public string[] str_param = null;
	public int[] int_param = null;

  /// <summary>
  /// The explicit values match WINDOW_MODE's int_param1 of 0 for large and 1 for small.
  /// </summary>
  public enum WindowMode
  {
    Large = 0,
    Small,
    System,
  }

  public DramaCommand()
  {
  }

  public DramaCommand( int id , string[] strArr , int[] intArr )
  {
    cmd_id = id;
    str_param = strArr;
    int_param = intArr;
  }
	
	/**
	 * @brief	ウィンドウ表示
	 */
	public const int WINDOW_IN = 101;
	
	/**
	 * @brief	ウィンドウモード設定
	 * @param	int_param1		0 : 大きいモード / 1 : 小さいモード
	 */
	public const int WINDOW_MODE = 102;
	
	/**
	 * @brief	ウィンドウ隠す
	 */
	public const int WINDOW_OUT = 103;
	
	/**
	 * @brief	メッセージ表示
	 * @param	str_param1		引数はビルダーイン ${0} : ユーザーの名前
	 * @param	str_param2		トークバルーン
	 * @param	str_param3		LocalizeKey
	 */
	public const int SHOWMESSAGE = 111;

  /**
   * @brief	メッセージ表示
   * @param	str_param1		引数はビルダーイン ${0} : ユーザーの名前
   * @param	str_param2		トークバルーン
   * @param	str_param3		LocalizeKey
   */
  public const int SHOWSCROLLMESSAGE = 112;

	/**
	 * @brief	左右反転
	 */
	public const int FLIP = 205;

	/**
	 * @brief	All in アリシア
	 */
	public const int ALICIA_IN = 211;
	
	/**
	 * @brief	All out アリシア
	 */
	public const int ALICIA_OUT = 212;
	

	/**
	 * @brief	All in ヘルメス
	 */
	public const int HERMES_IN = 213;
	
	/**
	 * @brief	All out ヘルメス
	 */
	public const int HERMES_OUT = 214;

	/**
	 * @brief	アニメーション再生
	 */
	public const int PLAY_ANIM = 215;
	
	/**
	 * @brief	プレイヤー登場
	 */
	public const int PLAYER_IN = 216;
	
	/**
	 * @brief	プレイヤー退場
	 */
	public const int PLAYER_OUT = 217;

	/**
	 * @brief	デザインパターンの矢印と指表示
	 */
	public const int DESIGN_PAT_SHOW = 221;

	/**
	 * @brief	デザインパターンの矢印と指を消す
	 */
	public const int DESIGN_PAT_HIDE = 222;
	
	/// <summary>
	/// Command ids fall into bands: 1xx window and message, 2xx characters and design patterns, 4xx
	/// control and waits, 5xx titles.
	/// </summary>
	public const int DESIGN_PAT_BATTLE_SHOW = 223;
	
	public const int DESIGN_PAT_BATTLE_HIDE = 224;


	public const int DESIGN_PAT_EX_SHOW = 225;
	
	public const int DESIGN_PAT_EX_HIDE = 226;

	public const int DESIGN_PAT_EX_HIDE_ALL = 227;

	/**
	 * @brief	吹き出し表示
	 */
	public const int BALLOON_SHOW = 241;
	
	/**
	 * @brief	吹き出し非表示
	 */
	public const int BALLOON_HIDE = 242;

	/// <summary>
	/// This id has no documented parameters. Its meaning lives entirely in the command interpreter.
	/// </summary>
	public const int ENABLE_MASKSPRITE = 261;
	
	/**
	 * @brief	トリガー
	 */
	public const int TRIGGER = 401;
	
	/**
	 * @brief	シーンへのメッセージ送信
	 */
	public const int SEND_MESSAGE = 402;
	
	/**
	 * @brief	フレーム待ち
	 */
	public const int WAITFRAME = 411;
	
	/**
	 * @brief	時間待ち
	 * @param	float_param1		秒数
	 */
	public const int WAITTIME = 412;
	
	/**
	 * @brief	時間待ち
	 * @param	float_param1		秒数
	 */
	public const int WAITTIME_SCALE = 413;
	
	/**
	 * @brief	タイトル
	 */
	public const int TITLE_IN = 501;
	
	/**
	 * @brief	タイトル変更
	 */
	public const int TITLE_CHANGE = 502;
	
	/**
	 * @brief	タイトル消滅
	 */
	public const int TITLE_OUT = 503;
	
	/** キャラ指定　なし    */ public const int CHAR_NONE = 0;
	/** キャラ指定　アリシア  */ public const int CHAR_ALICIA = 1;
	/** キャラ指定  ヘルメス  */ public const int CHAR_HERMES = 2;
	/** キャラ指定  リック  */ public const int CHAR_RICK = 3;
	/** キャラ出入り口指定  左    */ public const int CHAR_INOUT_L = 0;
	/** キャラ出入り口指定  右    */ public const int CHAR_INOUT_R = 1;
}
