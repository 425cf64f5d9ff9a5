/*
 * Fills labels describing the nationwide matching schedule from a MatchingStop: the time range
 * wrapped in NGUI colour markup, plus an explanation chosen by state. TopSetting also shows an
 * opening particle. When there is no end time, StageDetailSetting first hides the label and shifts
 * the time and explanation.
 */
using UnityEngine;

public class MatchingStopDescriptionInfo : MonoBehaviour
{
    public GameObject OpenParticle;
    public UILabel OpenTime;
    public UILabel Explanation;
    public UILabel Label;
    
    public static MatchingStopDescriptionInfo Create(GameObject parent)
    {
        GameObject prefab = Resources.Load("2D/Prefab/FieldTop/MatchingStopDescriptionInfo") as GameObject;
        GameObject obj = NGUITools.AddChild(parent, prefab);
        MatchingStopDescriptionInfo result = obj.GetComponent<MatchingStopDescriptionInfo>();
        return result;
    }

    public void TopSetting(MatchingStop ms)
    {
        OpenParticle.SetActive(true);
        MatchingStopSetting(ms);
    }

    public void StageDetailSetting(MatchingStop ms)
    {
        if (ms.open_end.Length <= 0)
        {
            Label.gameObject.SetActive(false);
            OpenTime.transform.localPosition = new Vector3(70f, 0f, 0f);
            Explanation.transform.localPosition = new Vector3(-50f, 0f, 0f);
        }
        MatchingStopSetting(ms);
    }

    private void MatchingStopSetting(MatchingStop ms)
    {
        OpenTime.text = "[E9C812]" + ms.open_start + " 〜 " + ms.open_end + "[-]";
        // States other than the three listed leave the explanation text unchanged. FullClose hides
        // the time and label and recentres the explanation while keeping its z.
        switch (ms.state)
        {
            case MatchingStopState.Open:
                Explanation.text = "全国マッチング開催中！";
                break;
            case MatchingStopState.Close:
                Explanation.text = "次回開催時間";
                break;
            case MatchingStopState.FullClose:
                Label.gameObject.SetActive(false);
                OpenTime.gameObject.SetActive(false);
                Explanation.transform.localPosition = new Vector3(0f, 0.5f, Explanation.transform.localPosition.z);
                Explanation.text = "次回開催未定\n詳細をお待ちください。";
                break;
        }
        
    }

}
