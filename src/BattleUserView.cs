using UnityEngine;
using System.Collections;

/// <summary>
/// マルチバトル開始前の参加者表示 (InterfaceManager.SetUserView が出すプレハブ). 部屋の参加者を番号順に並べ、
/// 表示し終えたらバトルを始める. BattleManager の UserView はここの StartBattle でしか抜けない.
/// </summary>
public class BattleUserView : MonoBehaviour
{
	[SerializeField]
	private UserStatusInfo[] m_user_list;		// 参加者ごと(4つ)

	private const float DispTime = 2.0f;		// 表示する秒数

	IEnumerator Start()
	{
		for( int i = 0; i < m_user_list.Length; i++ )
		{
			m_user_list[i].Init();
			UserStatus user = PlayerManager.Get().GetUserDataByIndex( i );
			if( user == null )
			{
				continue;
			}
			m_user_list[i].SetPlayerInfo( user );
			// おたからチケット (ドロップ率上昇) の効果
			m_user_list[i].SetItemEffect( System.Array.Find( user.userInfo.used_item_effect_info ?? new ItemEffectInfo[0],
				info => info.effect_type == (int)eItemEffectType.DropRate ) );
		}

		yield return new WaitForSeconds( DispTime );

		BattleManager.Get().StartBattle();
		Destroy( gameObject );
	}
}
