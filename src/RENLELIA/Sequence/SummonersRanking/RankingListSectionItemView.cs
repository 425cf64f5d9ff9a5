/*
 * Writes one section heading into both its main label and its shadow label, so the two always show
 * identical text.
 */
using UnityEngine;

namespace RENLELIA.Sequence.SummonersRanking
{
    public class RankingListSectionItemView : MonoBehaviour
    {
        // Prefab User Interface.
        [SerializeField]
        UILabel sectionNameLabel;
        [SerializeField]
        UILabel sectionNameShadowLabel;

        public void Setup(string sectionName)
        {
            sectionNameLabel.text = sectionNameShadowLabel.text = sectionName;
        }
    }
}
