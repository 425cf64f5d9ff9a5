/*
 * Shows a non-negative integer with one sprite per digit, writing digits from the last sprite
 * toward the first and hiding the unused leading sprites.
 */
using UnityEngine;

public class SpriteNumController : MonoBehaviour
{
	public enum Mode
	{
		BattleResult = 0 //戦闘結果用数字
	}

	public Mode m_eMode;					//!< 表示モード
	public UISprite[] m_spriteArr = null;	//!< 表示する数字の下4桁のスプライトのリスト

    //!< スプライト名のテーブル
    private static readonly string[] s_SpriteNameTable =
	{
		""
	};

	/// <summary>
	/// 値の変更
	/// </summary>
	/// <param name="value">設定する値</param>
	public virtual void SetValue( int value )
	{
		// 負の値は反転させる
		if( value < 0 ) {
			value = -value;
		}

		// With four sprites and 305, the last three show 5, 0 and 3 and the first is hidden; a
		// value with more digits than sprites loses its top digits, so 12345 shows 2345.
		bool bLoopEnd = false;
		int spriteNum = m_spriteArr.Length;

		// 下位桁から設定する
		for( int i =  spriteNum - 1; i >= 0; --i )
		{
			UISprite sprite = m_spriteArr[ i ];

			if( bLoopEnd )
			{
				// 非表示にする
				sprite.cachedGameObject.SetActive( false );
			}
			else
			{
				sprite.cachedGameObject.SetActive( true );

				// 次の桁があるかどうか
				int nextDigit = value / 10;

				// Reached at the most significant digit, including for a value of 0, which fills
				// the last sprite with a single 0; every sprite further left is then hidden.
				if( nextDigit == 0 )
				{
					// 明示的に0を入れておく
					sprite.spriteName = s_SpriteNameTable[ (int) m_eMode ] + value.ToString();
					bLoopEnd = true;
				}
				else
				{
					// 下位桁だけを設定
					int lowDigit = value % 10;
					// The sprite name is the current mode's table entry followed by the digit.
					sprite.spriteName = s_SpriteNameTable[ (int) m_eMode ] + lowDigit.ToString();
					value = nextDigit;
				}

				// 調整つき
				sprite.MakePixelPerfect();
			}
		}
	}
}
