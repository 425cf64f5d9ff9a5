/*
 * Shows the player's current money and the total sale price of the units picked in a
 * UnitHeroSelectController. Init must supply that controller before Refresh is called.
 */
using UnityEngine;

public class UnitListMoney : MonoBehaviour
{
    public UILabel m_BeforeMoneyText;
    public UILabel m_AddMoneyText;

    // 選択リスト渡し先
    UnitHeroSelectController m_HeroSelCtr;

    public void Init(UnitHeroSelectController ctr)
    {
        m_HeroSelCtr = ctr;
    }

    public void Refresh()
    {

        // 目的選択されたヒーローリストを取得する
        long[] arr = m_HeroSelCtr.GetSelectedHeroIDArr();

        // ゴールド計算
        int total = 0;
        // Each selected ID adds the price of its matching owned unit once, and an ID with no match
        // adds nothing. For example, two picked units priced 300 and 500 show "＋800".
        foreach(long p in arr)
        {
            foreach(var hero in DataManager.user.unit_info)
            {
                if(p== hero.unit_player_data_id)
                {
                    total += hero.price;
                    break;
                }
            }
        }


        // 加算結果
        m_AddMoneyText.text = "＋" +  total.ToString();

        // 加算していない所持金
        m_BeforeMoneyText.text = DataManager.user.virtual_money.ToString();
    }
}
