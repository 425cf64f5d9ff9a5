// UnitDetailWindowController names ButtonInterface without "using ApePlugin;".
global using ButtonInterface = ApePlugin.ButtonInterface;

using UnityEngine;

namespace ApePlugin
{
	/// <summary>
	/// 端末の戻るボタン. 今の画面が設定したコールバックを1つ持ち、ボタンが押されたら呼ぶ.
	/// ダイアログ等は開く時に前のコールバックを取っておき、閉じる時に戻す.
	/// </summary>
	public static class ButtonInterface
	{
		/// <summary>
		/// The single back handler; null makes Escape do nothing. Setting replaces it, so save
		/// GetBackBtnCallback first to restore it later.
		/// </summary>
		private static System.Action ms_back_btn_callback = null;

		public static void SetBackBtnCallback( System.Action callback )
		{
			ms_back_btn_callback = callback;
		}

		public static System.Action GetBackBtnCallback()
		{
			return ms_back_btn_callback;
		}

		/// <summary>
		/// 毎フレーム呼ぶ. 戻るボタン(Escape)が押されたらコールバックを呼ぶ.
		/// </summary>
		public static void ButtonInterfaceUpdate()
		{
			// GetKeyDown is true only on the frame the key goes down, so holding Escape calls the
			// handler once.
			if( Input.GetKeyDown( KeyCode.Escape ) && ms_back_btn_callback != null )
			{
				ms_back_btn_callback();
			}
		}
	}
}
