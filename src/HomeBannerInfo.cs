using UnityEngine;

/// <summary>
/// ホームのバナー。コライダーと同じオブジェクトに付け、タッチ判定でバナーだと分かるようにする
/// (何番目のバナーかはオブジェクト名で表す)。
/// </summary>
public class HomeBannerInfo : MonoBehaviour
{
}
