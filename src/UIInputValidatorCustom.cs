/*
 * Strips characters the input's font cannot draw. Start installs OnSubmitImpl as the UIInput
 * submit handler, replacing any handler assigned earlier. On submit, the text is rebuilt from only
 * those characters whose glyph exists in the label's bitmap font, and the result is written back
 * to the input.
 */
using UnityEngine;

/// <summary>
/// このフォントの文字以外は入力させない
/// </summary>
[RequireComponent(typeof(UIInput))]
public class UIInputValidatorCustom : MonoBehaviour
{
	void Start () 
	{
        UIInput input = GetComponent<UIInput>();
        input.onSubmit = (OnSubmitImpl);
	}

    /// <summary>
    /// テキスト確定時に呼ばれる処理
    /// </summary>
    void OnSubmitImpl(string inputString)
    {
        UILabel label = GetComponent<UIInput>().label;

        UIFont font = label.font;

        BMFont bmFont = font.bmFont;

        int length = inputString.Length;     // 入力文字列の長さのキャッシュ
        System.Text.StringBuilder sb = new System.Text.StringBuilder(length);  // StringBuilder で必要なメモリ量を確保

        for (int i = 0; i < length; i++)
        {
            char c = inputString[i];

            // フォントが文字を持っているかチェック
            BMGlyph glyph = bmFont.GetGlyph(c);

            // 持っているならば文字列を継続
            if (glyph != null)
            {
                sb.Append(c);
            }
        }

        UIInput ui = GetComponent<UIInput>();

        ui.text = sb.ToString();
    }
}
