/*
 * Runs the ranking result popup. Setup fills the RankingResultListView on the same object with
 * finished rankings from RankingListModel and plays an open sound. OnClickOk plays a close sound,
 * destroys the popup and then raises OnClickOkCallback.
 */
using UnityEngine;

namespace RENLELIA.Sequence.SummonersRanking
{
    /// <summary>
    /// ランキング結果の一覧の操作: 結果を出し, OK で閉じて OnClickOkCallback を呼ぶ.
    /// </summary>
    public class RankingResultListController : MonoBehaviour
    {
        public event global::System.Action OnClickOkCallback;

        public void Setup()
        {
            var view = this.GetComponent<RankingResultListView>();
            view.SetupContent(SingletonClass<RankingListModel>.Instance.FindResultRanking());
            Singleton<SoundManager>.GetInstance().PlaySE(eSound.WINDOW_OPEN01);
        }

        public void OnClickOk()
        {
            Singleton<SoundManager>.GetInstance().PlaySE(eSound.WINDOW_CLOSE);
            // Unity's Destroy takes effect at the end of the frame, so the event raised after it
            // still runs while the object exists.
            Destroy(this.gameObject);
            if (OnClickOkCallback != null)
            {
                OnClickOkCallback();
            }
        }
    }
}
