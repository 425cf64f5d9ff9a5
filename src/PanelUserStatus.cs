/*
 * Refreshes the participant slots from PlayerManager by index, showing or hiding each slot's
 * sprite and name label together, coloring human players by slot and CPU-controlled ones with
 * colorCpu.
 */
using UnityEngine;

/// <summary>
/// マルチバトルの参加者(4人)の状態表示.
/// </summary>
public class PanelUserStatus : MonoBehaviour
{
	public UISprite[]	sprUser;		// 参加者ごとの色(4つ)
	public UILabel[]	lblName;		// 参加者ごとの名前(4つ)
	public Color		colorCpu = new Color( 0.3f, 0.3f, 0.3f, 1.0f );	// CPUに代わった参加者の色

	/// <summary>
	/// PlayerManager の参加者一覧を表示に反映する. 空きは隠し、CPUに代わった参加者は灰色.
	/// </summary>
	public void UpdateUserStatus()
	{
		// lblName must have at least as many entries as sprUser, because both are indexed by i.
		for( int i = 0; i < sprUser.Length; i++ )
		{
			UserStatus user = PlayerManager.Get().GetUserDataByIndex( i );
			bool entry = ( user != null );
			sprUser[i].gameObject.SetActive( entry );
			lblName[i].gameObject.SetActive( entry );
			if( !entry )
			{
				continue;
			}
			// BattleDefine's user colors are looked up from 1, so slot 0 asks for color 1.
			sprUser[i].color = ( user.cpuController == null ) ? BattleDefine.GetUserColor( eUserColorType.Default, i + 1 ) : colorCpu;
			lblName[i].text = user.userInfo.name;
		}
	}
}
