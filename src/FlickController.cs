/*
 * Detects a horizontal flick from mouse or touch input and keeps its progress in static fields
 * shared by every caller. It reads per-frame Input state such as GetMouseButtonDown, so it sees a
 * press only if it is called in that frame. A press counts only when a ray from the NGUI camera
 * hits a GUI-layer collider and no collider on any other layer. The start position, scaled by
 * screen size to 0–1, must also lie inside the given area. While the press is held, the horizontal
 * distance from the start is compared with the two thresholds, and a flick is reported once before
 * the state resets.
 */
using UnityEngine;

/// <summary>
/// フリック操作コントローラー
/// </summary>
public static class FlickController
{
	//タッチ判定
	static private bool m_is_tch = false;
	//タッチポインタ座標X
	static private float m_tch_x = -1;
	//タッチポインタ座標Y
	static private float m_tch_y = -1;

	//フリック操作可能判定
	static private bool m_is_enable_tch = false;
	//フリック操作検出判定
	static private bool m_is_flick = false;
	//タッチ位置取得済判定
	static private bool m_is_pos_save = false;

	/// <summary>
	/// フリック検出
	/// </summary>
	/// <param name="flickAreaXBgn">フリック操作可能領域Ｘ開始座標</param>
	/// <param name="flickAreaXEnd">フリック操作可能領域Ｘ終了座標</param>
	/// <param name="flickAreaYBgn">フリック操作可能領域Ｙ開始座標</param>
	/// <param name="flickAreaYEnd">フリック操作可能領域Ｙ終了座標</param>
	/// <param name="flickMoveRight">フリック操作：右に移動</param>
	/// <param name="flickMoveLeft">フリック操作：左に移動</param>
	static public eFlickState CheckFlickState(
		float flickAreaXBgn,
		float flickAreaXEnd,
		float flickAreaYBgn,
		float flickAreaYEnd,
		float flickMoveRight,
		float flickMoveLeft
	)
	{
		// タッチから離した
		if (Input.GetMouseButtonUp(0)
			&& m_is_tch)
		{
			// A release ends any touch in progress before this call's press check runs.
			Reset();
		}

		// タップを検知
		if (Input.GetMouseButtonDown(0)
			&& !m_is_tch
			&& UICamera.currentCamera)
		{
			// レイを生成
			Ray ray = UICamera.currentCamera.ScreenPointToRay(Input.mousePosition);

			RaycastHit hit;

			// タッチ検知用レイヤーターゲティングマスク
			int layer_mask = 1 << LayerMask.NameToLayer("GUI");

			// GUIレイヤー以外のタッチは検知しない
			int reverse_layer_mask = ~(1 << LayerMask.NameToLayer("GUI"));

			// GUIレイヤー以外にタッチ検知があったのでリターン
			if (Physics.Raycast(ray, out hit, float.MaxValue, reverse_layer_mask) && hit.collider)
			{
				// Any collider on a non-GUI layer along the ray blocks the touch, even if the ray
				// also reaches a GUI collider.
				m_is_tch = false;
				m_is_pos_save = false;
				return eFlickState.None;
			}

			// GUI画面
			if (Physics.Raycast(ray, out hit, float.MaxValue, layer_mask) && hit.collider)
			{
				if (DLEF.Verbose)
				{
					Debug.Log("TOUCH");
				}
				m_is_tch = true;
			}
		}

		// タッチ検知&&フリック検知FLGが off
		if (m_is_tch && !m_is_flick && !m_is_pos_save)
		{
			// タッチ位置保存
			m_tch_x = Input.mousePosition.x / Screen.width;
			// Dividing by Screen.width and Screen.height gives coordinates from 0 to 1, so the
			// area bounds and thresholds are fractions of the screen. For example, x = 540 on a
			// screen 1080 wide is 0.5.
			m_tch_y = Input.mousePosition.y / Screen.height;

			m_is_pos_save = true;

			// フリック操作可能領域内か？
			if (
				m_tch_x >= flickAreaXBgn &&
				m_tch_x <= flickAreaXEnd &&
				m_tch_y >= flickAreaYBgn &&
				m_tch_y <= flickAreaYEnd
			)
			{
				if (DLEF.Verbose)
				{
					Debug.Log("ENABLE_TOUCH");
				}
				m_is_enable_tch = true;
			}
		}

		// 非操作
		if (m_is_flick &&
			!m_is_tch
		)
		{
			// フリック検知解除
			m_is_flick = false;
		}

		// フリック可能
		if (m_is_tch &&
			 m_is_enable_tch
		)
		{
			// 移動量
			float move = Input.mousePosition.x / Screen.width;
			// move_x is start minus current, so it grows as the finger moves left. A start at 0.6
			// and a current 0.3 give 0.3, which returns Right when flickMoveRight is 0.2. A move
			// to the right gives negative values, which are checked against flickMoveLeft.
			float move_x = m_tch_x - move;

			if (DLEF.Verbose)
			{
				Debug.Log("move: " + move_x);
			}

			// 移動量
			if (move_x >= flickMoveRight ||
				move_x <= flickMoveLeft
			)
			{
				if (DLEF.Verbose)
				{
					Debug.Log("FLICK");
				}

				//指が移動（フリック）した方向は反対方向
				if (move_x >= flickMoveRight)
				{
					if (DLEF.Verbose)
					{
						Debug.Log("Right: " + move_x);
					}
					// Reset clears m_is_tch, and a new touch needs a fresh press-down frame, so
					// one press gives at most one flick. m_is_flick is set after Reset and is
					// cleared on the next call, because m_is_tch is false by then.
					Reset();
					m_is_flick = true;

					return eFlickState.Right;
				}
				else if (move_x <= flickMoveLeft)
				{
					if (DLEF.Verbose)
					{
						Debug.Log("Left: " + move_x);
					}
					Reset();
					m_is_flick = true;

					return eFlickState.Left;
				}
				else
				{
					Reset();
					m_is_flick = true;
				}
			}
		}
		else
		{
			// リセット
			m_is_tch = false;
			// A touch that starts outside the area never sets m_is_enable_tch, so it is dropped
			// here in the same call that saved its position.
			m_is_enable_tch = false;
			m_is_pos_save = false;
			return eFlickState.None;
		}

		return eFlickState.None;
	}

	/// <summary>
	/// Clears all four flags. The saved start coordinates are kept but are overwritten by the next
	/// touch.
	/// </summary>
	static public void Reset()
	{
		if (DLEF.Verbose)
		{
			Debug.Log("Reset");
		}
		m_is_tch = false;
		m_is_enable_tch = false;
		m_is_pos_save = false;
		m_is_flick = false;
	}
}
