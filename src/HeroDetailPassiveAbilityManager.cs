using UnityEngine;

/// <summary>
/// パッシブアビリティ表示のまとめ役. 今は初期化情報の型だけを持つ.
/// </summary>
public class HeroDetailPassiveAbilityManager : MonoBehaviour
{
	public class InitDesc
	{
	}
}
