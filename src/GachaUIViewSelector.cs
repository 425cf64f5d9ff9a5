/// <summary>
/// Tab bar that switches the gacha screen's category view. Start selects the "SelectButton_Rare"
/// child. Each click resets the previous tab's sprites to their off images, sets the clicked tab's
/// sprites on, and slides the "Cursor" object to the clicked tab. It then passes the tab's name
/// suffix to GachaUIMain.OnSelectButtonClick.
/// </summary>
public class GachaUIViewSelector : UnityEngine.MonoBehaviour {
    public GachaUIMain gachaUIMain;
    private UnityEngine.Transform currentSelectButton;
    private UnityEngine.GameObject cursorObject;

    private void Start() {
        cursorObject = ((UnityEngine.Component)base.transform.Find("Cursor")).gameObject;
        currentSelectButton = base.transform.Find("SelectButton_Rare");
        // At start the current and clicked buttons are the same tab, so it is turned off, then on,
        // and no sound plays.
        OnSelectButtonClick(((UnityEngine.Component)currentSelectButton).gameObject);
    }

    public void OnSelectButtonClick(UnityEngine.GameObject button) {
        string textureName;
        string gachaName = GetGachaName(currentSelectButton);
        textureName = "GachaTab_" + gachaName + "_off";
        string str2 = "GachaIcon_" + gachaName + "_off";
        SetButtonState(currentSelectButton, textureName, str2);
        // The sound plays only when the selection moves to a different tab.
        if (currentSelectButton != button.transform) {
            Singleton<SoundManager>.GetInstance().PlaySE(eSound.BUTTON_5, null);
        }
        currentSelectButton = button.transform;
        textureName = "GachaTab_on";
        gachaName = GetGachaName(currentSelectButton);
        str2 = "GachaIcon_" + gachaName + "_on";
        SetButtonState(currentSelectButton, textureName, str2);
        float duration = 0.15f;
        TweenPosition.Begin(cursorObject, duration, currentSelectButton.localPosition);
        gachaUIMain.OnSelectButtonClick(gachaName);
    }

    private void SetButtonState(UnityEngine.Transform button, string buttonImageName, string iconImageName) {
        ((UnityEngine.Component)button.Find("ButtonImage")).GetComponent<UISprite>().spriteName = buttonImageName;
        ((UnityEngine.Component)button.Find("Icon")).GetComponent<UISprite>().spriteName = iconImageName;
    }

    private string GetGachaName(UnityEngine.Transform button) {
        // Takes the text after the first underscore, so "SelectButton_Orb" gives "Orb". With no
        // underscore, IndexOf returns -1 and the whole name is returned.
        int num = ((UnityEngine.Object)button).name.IndexOf("_");
        return ((UnityEngine.Object)button).name.Substring(num + 1);
    }
}
