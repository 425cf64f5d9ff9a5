/// <summary>
/// Holds a unit's management id and a level value for a friend entry's deck.
/// </summary>
public class FriendDeckInfo
{
        //ユニットにつけるエンブレムが一致しているかで贈り物の送信を判定するので送信側に渡す必要がある
        public int unit_player_mst_id = int.MinValue;
	//自分がフレンド申請を送ったユーザーの一覧のリーダー部分の場合（フレンドリストの場合はここにはデータが入らない）
	//ここに入るレベルはリーダーのレベルではなく、フレンド申請対象者自身のレベルを入れる。
	public int level = int.MinValue;
}
