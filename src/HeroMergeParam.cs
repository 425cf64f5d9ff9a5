/*
 * Displays one stat, HP or attack, as a before value and an optional after value, plus labels for
 * a bonus: the base value, "+n%" or "+nEX", and the boosted total. Init picks the stat and its
 * sprite. The Refresh overloads read that stat and call SetValue, which also records the before
 * value that SetAfterValue compares against when it colours the after label. SetPlusImpl is the
 * shared switch for both sides. A bonus of 1 or more hides the plain value label and shows either
 * the base/plus/up trio or the single up-only label.
 */
using System;
using UnityEngine;

public class HeroMergeParam : MonoBehaviour
{
    //HP Attack
    public enum ParamType
    {
        HP,
        Atk
    }

    private enum Type
    {
        Before,
        After,
    }

    public UISprite m_spriteParam;

    public UILabel m_labelValue;
    public UILabel m_labelBase;
    public UILabel m_labelPlus;
    public UILabel m_labelUp;
    public UILabel m_labelUpOnly;

    public UILabel m_labelAfterValue;
    public UILabel m_labelAfterBase;
    public UILabel m_labelAfterPlus;
    public UILabel m_labelAfterUp;
    public UILabel m_labelAfterUpOnly;

    /// <summary>
    /// Selects which stat Refresh reads; 0 is HP, the first enum member.
    /// </summary>
    private ParamType m_eParamType = 0;
    /// <summary>
    /// The before value remembered by SetValue and reset to 0 by Init. SetAfterValue turns green
    /// only when its value is larger than this.
    /// </summary>
    private int m_iBeforeValue = 0;

    public static HeroMergeParam Create4Merge()
    {
        GameObject obj  = WidgetUtil.Res.Instantiate( "2D/Prefab/Unit/HeroMergeParamAfter" );
        HeroMergeParam ctrl = obj.GetComponent<HeroMergeParam>();
        return ctrl;
    }

    // 初期化
    public void Init(ParamType e)
    {
        m_eParamType = e;
        m_iBeforeValue = 0;

        // スプライト差し替え
        if( m_spriteParam != null )
        {
            // Any type other than HP gets the ATK sprite.
            if( e == ParamType.HP )
            {
                m_spriteParam.spriteName = "HP 1";
            }else
            {
                m_spriteParam.spriteName = "ATK";
            }
        }
    }

    // 区分＠カタログ向け
    public void Refresh( UnitDataInfo p, bool isOnlyPlus = false )
    {
        // Default
        m_labelAfterPlus.cachedGameObject.SetActive(false);

        // The after-plus label is hidden first so that a bonus from an earlier merge preview does
        // not linger; only the before side is refilled here.
        if( m_eParamType == ParamType.HP )
        {
            SetValue(p.plused_hp);
            // plus_hp is the bonus, hp the base and plused_hp the boosted total. A bonus below 1
            // leaves the plain value label showing and hides the bonus labels.
            SetPlus(p.plus_hp ,p.hp, p.plused_hp,p.is_ex(),isOnlyPlus);

        }else // Atk
        {
            SetValue(p.plused_attack);
            SetPlus(p.plus_attack ,p.attack, p.plused_attack,p.is_ex(),isOnlyPlus);
        }
    }

    // カタログ向け（ボーナスなし）
    public void Refresh(UnitMstInfo p)
    {
        // Default
        m_labelPlus.cachedGameObject.SetActive(false);
        // Master data has no bonus, so both plus labels are hidden and only the plain value is
        // written.
        m_labelAfterPlus.cachedGameObject.SetActive(false);

        if( m_eParamType == ParamType.HP )
        {
            SetValue(p.hp);

        }else // Atk
        {
            SetValue(p.attack);
        }
    }

    // 詳細設定
    public void SetValue(int value)
    {
        // SetValue must be called before SetAfterValue, because the after colour is judged against
        // this stored number.
        m_iBeforeValue = value;
        m_labelValue.text = value.ToString();
    }

    public void SetPlus(int value, int basevalue, int upvalue, int is_ex, bool isOnlyPlus = false)
    {
        SetPlusImpl(Type.Before,value,basevalue,upvalue,is_ex, isOnlyPlus);
    }

    public void SetAfterBlank()
    {
        SetAfterValueBlank();
        SetAfterPlusBlank();
    }
    public void SetAfterValueBlank()
    {
        // -1 is the blank marker, since SetAfterValue prints "----" for any negative value.
        SetAfterValue(-1);
    }

    // 合成・強化にて有効。色も。
    public void SetAfterValue(int value)
    {
        // Without the after value label, nothing is written or recoloured, not even the after up
        // label.
        if( m_labelAfterValue == null)
            return;

        // Zero prints as a number and only negatives become "----". The colour step below then
        // compares against the stored before value. With before 120, an after of 150 turns green,
        // 120 stays white, and a blank of -1 is always white.
        if(value >= 0)
        {
            m_labelAfterValue.text = value.ToString();
            if( m_labelAfterUp != null)
            {
                m_labelAfterUp.text = value.ToString();
            }
        }else
        {
            m_labelAfterValue.text = "----";
            if( m_labelAfterUp != null)
            {
                m_labelAfterUp.text = "----";
            }
        }

        // 合成後の成果による改善の色
        if(value > m_iBeforeValue)
        {
            // 改善
            SetAfterColorUp();
        }else
        {
            // 改善じゃなければ通常色
            SetAfterColorDefault();
        }
    }

    public void SetAfterPlusBlank()
    {
        // A value of -1 makes hasValue false, so the plain after label shows and every after bonus
        // label hides. The texts are still written, for example "+-1%" in the hidden plus label.
        SetPlusImpl(Type.After,-1,0,0,0);
    }

    // 合成強化
    public void SetAfterPlus(int value, int basevalue, int upvalue, int is_ex, bool isOnlyPlus = false)
    {
        SetPlusImpl(Type.After,value,basevalue,upvalue,is_ex,isOnlyPlus);
    }

    private void SetPlusImpl(Type type, int value, int basevalue, int upvalue, int is_ex, bool isOnlyPlus = false)
    {
        // 空白文字を代入の場合は値の比較をしない。
        bool hasValue = (value >= 1);
        // hasValue needs a bonus of at least 1, so 0 or a negative bonus means no bonus. The
        // Before and After cases mirror each other on their own label sets.
        switch(type)
        {
        case Type.Before:
                {
                    // Label
                    if( m_labelValue != null)
                    {
                        // The plain value label and the bonus group exclude each other: with a
                        // bonus, the base/plus/up labels replace it, and isOnlyPlus swaps that
                        // trio for the lone up-only label.
                        m_labelValue.cachedGameObject.SetActive(!hasValue);
                    }
                    if( m_labelBase != null)
                    {
                        m_labelBase.cachedGameObject.SetActive(hasValue && !isOnlyPlus);
                    }
                    if( m_labelPlus != null)
                    {
                        m_labelPlus.cachedGameObject.SetActive(hasValue && !isOnlyPlus);
                    }
                    if( m_labelUp != null)
                    {
                        m_labelUp.cachedGameObject.SetActive(hasValue && !isOnlyPlus);
                    }
                    if( m_labelUpOnly != null)
                    {
                        m_labelUpOnly.cachedGameObject.SetActive(hasValue && isOnlyPlus);
                    }

                    // Text
                    if( m_labelPlus != null)
                    {
                        // Any positive is_ex flag switches the suffix, so a bonus of 10 gives
                        // "+10EX" instead of "+10%". The texts are written even when their labels
                        // were just hidden.
                        if(is_ex>0) {
                            m_labelPlus.text = string.Format("+{0}EX",value);
                        } else {
                            m_labelPlus.text = string.Format("+{0}%",value);
                        }
                    }
                    if( m_labelBase != null)
                    {
                        m_labelBase.text = string.Format("{0}",basevalue);
                    }
                    if( m_labelUp != null)
                    {
                        m_labelUp.text = string.Format("{0}",upvalue);
                    }
                    if( m_labelUpOnly != null)
                    {
                        m_labelUpOnly.text = string.Format("{0}",upvalue);
                    }
                }
            break;
        case Type.After:
                {
                    // Label
                    if( m_labelAfterValue != null)
                    {
                        // Example: SetAfterPlus(5, 100, 105, 0) hides the after value and shows
                        // base "100", plus "+5%" and up "105".
                        m_labelAfterValue.cachedGameObject.SetActive(!hasValue);
                    }
                    if( m_labelAfterBase != null)
                    {
                        m_labelAfterBase.cachedGameObject.SetActive( hasValue && !isOnlyPlus);
                    }
                    if( m_labelAfterPlus != null)
                    {
                        m_labelAfterPlus.cachedGameObject.SetActive( hasValue && !isOnlyPlus);
                    }

                    if( m_labelAfterUp != null)
                    {
                        m_labelAfterUp.cachedGameObject.SetActive( hasValue && !isOnlyPlus);
                    }
                    if( m_labelAfterUpOnly != null)
                    {
                        m_labelAfterUpOnly.cachedGameObject.SetActive( hasValue && isOnlyPlus);
                    }


                    // Text
                    if( m_labelAfterPlus != null)
                    {
                        if(is_ex > 0) {
                            m_labelAfterPlus.text = string.Format("+{0}EX",value);
                        } else {
                            m_labelAfterPlus.text = string.Format("+{0}%",value);
                        }
                    }
                    if( m_labelAfterBase != null)
                    {
                        m_labelAfterBase.text = string.Format("{0}",basevalue);
                    }
                    if( m_labelAfterUp != null)
                    {
                        m_labelAfterUp.text = string.Format("{0}",upvalue);
                    }
                    if( m_labelAfterUpOnly != null)
                    {
                        m_labelAfterUpOnly.text = string.Format("{0}",upvalue);
                    }
                }
            break;
        }
    }
    
    private void SetAfterColorUp()
    {
        // Green marks an improved after value, using the colour constants from UnitDefine.
        SetAfterColor(UnitDefine.kColorGreen);
    }
    private void SetAfterColorDefault()
    {
        SetAfterColor(UnitDefine.kColorWhite);
    }

    private void SetAfterColor(Color c)
    {
        // Only the after value label is recoloured; the after base, plus and up labels keep their
        // colours.
        m_labelAfterValue.color = c;
    }
}
