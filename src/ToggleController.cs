/*
 * Switches a toggle between its selected and unselected looks by setting the sprite name and the
 * colours of a label and its shadow label from values set in the Inspector.
 */
using UnityEngine;

public class ToggleController : MonoBehaviour
{
    [SerializeField]
    private UISprite sprite;
    [SerializeField]
    private UILabel label;
    [SerializeField]
    private UILabel shadowLabel;
    [SerializeField]
    private string selectedSpriteName;
    [SerializeField]
    private string unselectedSpriteName;
    [SerializeField]
    private Color selectedLabelColor;
    [SerializeField]
    private Color unselectedLabelColor;
    [SerializeField]
    private Color selectedShadowLabelColor;
    [SerializeField]
    private Color unselectedShadowLabelColor;

    /// <summary>
    /// All three fields are set on every call, so calling it again with the same state gives the
    /// same result.
    /// </summary>
    public void ChangeToggleState(bool isSelected)
    {
        if (isSelected)
        {
            sprite.spriteName = selectedSpriteName;
            label.color = selectedLabelColor;
            shadowLabel.color = selectedShadowLabelColor;
        }
        else
        {
            sprite.spriteName = unselectedSpriteName;
            label.color = unselectedLabelColor;
            shadowLabel.color = unselectedShadowLabelColor;
        }
    }
}
