using UnityEngine;

/// <summary>
/// キャラだけ表示の時のレアリティ.
/// </summary>
public class HeroDetailCharOnlyRarity : HeroDetailRarity
{
}
