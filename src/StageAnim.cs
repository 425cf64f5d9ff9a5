// ステージ画面の報酬取得演出の状態
public class StageAnim
{
	public bool m_is_get_reward = false;	// 報酬を取得した
	public bool m_is_drop_anim = false;		// ドロップ演出中
	public bool m_is_comp_anim = false;		// コンプリート演出中
}
