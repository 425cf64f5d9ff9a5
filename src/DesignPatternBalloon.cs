using System.Text;
using UnityEngine;

public class DesignPatternBalloon : MonoBehaviour
{
    public UILabel m_label; //!< テキスト
    
    /**
	 * @brief	テキストの設定
	 * @param	msg		引数はビルダーイン　var0 : ユーザーの名前
	 */
	public void Initialize( string msg )
	{
		// The message is copied into a builder so ReplaceTag can substitute tags, such as the
		// user's name, before it reaches the label.
		StringBuilder builder = new StringBuilder( msg );
		MessageWindowController.ReplaceTag( builder );

		m_label.text = builder.ToString();
	}
}
