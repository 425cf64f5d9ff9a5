/*
 * Overrides NGUI's scrollbar update so that scrollbar positions come from the panel's clip range
 * and a content height supplied through Refresh, not from the measured content bounds. Until
 * Refresh is given an InitDesc, UpdateScrollbars does nothing. The bounds are still computed, but
 * only to decide whether each bar is updated.
 */
using UnityEngine;

/// <summary>
/// スクロールバー簡易制御用にUIDraggablePanelを継承したクラスを作る
/// </summary>
public class UIDraggablePanelCustom : UIDraggablePanel
{
    /// <summary>
    /// このパネルに設定された初期化情報
    /// </summary>
    private InitDesc m_InitDesc = null;

	/// <summary>
	/// 初期化情報を設定する
	/// </summary>
    public void Refresh(InitDesc desc)
    {
        m_InitDesc = desc;
    }

	/// <summary>
	/// 初期化情報からスクロールバーのスクロール値を算出する
	/// </summary>
    public override void UpdateScrollbars(bool recalculateBounds)
    {
        if (panel == null)
        {
            return;
        }

        // 初期化設定が無い場合は処理しない
        if (m_InitDesc == null)
        {
            return;
        }

        if (horizontalScrollBar != null || verticalScrollBar != null)
        {
            if (recalculateBounds)
            {
                // Clearing the cached flag makes the bounds property recompute on the read below.
                mCalculatedBounds = false;
                mShouldMove = shouldMove;
            }

            Bounds b = bounds;
            Vector2 boundsMin = b.min;
            Vector2 boundsMax = b.max;

            if (panel.clipping == UIDrawCall.Clipping.SoftClip)
            {
                Vector2 soft = panel.clipSoftness;
                boundsMin -= soft;
                boundsMax += soft;
            }

            if (horizontalScrollBar != null && boundsMax.x > boundsMin.x)
            {
                Vector4 clip = panel.clipRange;

                // The horizontal value uses clip.x against a fixed width of 5100, with a fixed bar
                // size of 0.1.
                float min_x = Mathf.Abs(clip.x);

                const float max_x = 5100f;

                // While this flag is true the bar's change callback is ignored, so setting the bar
                // here does not scroll the panel in turn.
                mIgnoreCallbacks = true;

                horizontalScrollBar.barSize = 0.1f;
                horizontalScrollBar.scrollValue = max_x > 0.001f ? min_x/ max_x : 0f;

                mIgnoreCallbacks = false;
            }

            if (verticalScrollBar != null && boundsMax.y > boundsMin.y)
            {
                Vector4 clip = panel.clipRange;

                float min_y = -clip.y;

                mIgnoreCallbacks = true;

                // Example: a clip height of 400 in content 1600 high gives a bar size of 0.25 and
                // a travel of 1200, and a clip.y of -300 then gives a value of 0.25.
                // m_RealScrollHeight has to be the full content height.
                verticalScrollBar.barSize = panel.clipRange.w / m_InitDesc.m_RealScrollHeight;

                float max_y = m_InitDesc.m_RealScrollHeight - panel.clipRange.w;

                // When the content is no taller than the clip area, max_y is not positive and the
                // value is 0 instead of a division by zero or by a negative travel.
                verticalScrollBar.scrollValue = max_y > 0.001f ? min_y / max_y : 0f;

                mIgnoreCallbacks = false;
            }
        }
        else if (recalculateBounds)
        {
            mCalculatedBounds = false;
        }
    }

	/// <summary>
	/// 初期化情報
	/// </summary>
    public class InitDesc
    {
        /// <summary>
        /// クリッピング領域より外のグリッドリストなどに貼っているオブジェクトも含めた領域の高さ
        /// </summary>
        public float m_RealScrollHeight = 0f;
    }
}
