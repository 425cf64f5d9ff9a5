/*
 * Configures one difficulty button in the mode popup: its sprites, sizes and colours for Normal,
 * Hard or Hell, a greyed locked state and the selected marker. ModePopUpInfo creates one per mode
 * and passes itself and a callback to SetModebtn. A tap goes through ModeBtnCallback, which checks
 * the popup before reporting the button and its mode to that callback.
 */
using UnityEngine;

public class ModeBtnInfo : MonoBehaviour
{
  public UISprite m_icon_sp;
  public UISprite m_text_sp;
  public UISprite m_window_sp;
  public GameObject m_lock_icon;
  public GameObject m_selected;
  public GameObject m_effect_sp;
  public UISprite m_effect_sp_r;
  public UISprite m_effect_sp_r_back;
  public UISprite m_effect_sp_l;
  public UISprite m_effect_sp_l_back;
  private eQuestDifficultMode m_change_mode;
  private ModeBtnCallback m_callback;
  private ModePopUpInfo m_pop_info;

  /// <summary>
  /// Write-only; the popup clears every button's marker and then sets it on the tapped one.
  /// </summary>
  public bool ActiveFlag
  {
    set
    {
      this.m_selected.SetActive(value);
    }
  }

  public static ModeBtnInfo Create(GameObject parent)
  {
    GameObject gameObject = (Resources.Load("2D/Prefab/FieldStage/ModeBtn") as GameObject);
    return NGUITools.AddChild(parent, gameObject).GetComponent<ModeBtnInfo>();
  }

  public void SetModebtn(eQuestDifficultMode change_mode, eQuestDifficultMode cur_mode, bool b_open, ModePopUpInfo pop_info, ModeBtnCallback callback)
  {
    this.m_change_mode = change_mode;
    this.m_callback = callback;
    this.m_pop_info = pop_info;
    // Each mode has its own icon and text sprites, sizes and window colour. Normal hides the whole
    // effect object, Hard uses one background sprite on all four effect sprites, and Hell shows
    // only the right pair and also moves the text. Any other mode keeps the prefab's look.
    switch (change_mode)
    {
      case eQuestDifficultMode.Normal:
        this.m_icon_sp.spriteName = "difficulty_normal_icon";
        this.m_text_sp.spriteName = "difficulty_normal";
        this.m_icon_sp.transform.localScale = new Vector3(115f, 85f, 0.0f);
        this.m_text_sp.transform.localScale = new Vector3(141f, 42f, 0.0f);
        this.m_window_sp.color = new Color(0.2f, 0.49f, 0.03f);
        this.m_effect_sp.SetActive(false);
        break;
      case eQuestDifficultMode.Hard:
        this.m_icon_sp.spriteName = "difficulty_hard_icon";
        this.m_text_sp.spriteName = "difficulty_hard";
        this.m_icon_sp.transform.localScale = new Vector3(110f, 97f, 0.0f);
        this.m_text_sp.transform.localScale = new Vector3(114f, 48f, 0.0f);
        this.m_effect_sp_r.spriteName = "difficulty_hard_bg";
        this.m_effect_sp_r_back.spriteName = "difficulty_hard_bg";
        this.m_effect_sp_l.spriteName = "difficulty_hard_bg";
        this.m_effect_sp_l_back.spriteName = "difficulty_hard_bg";
        this.m_window_sp.color = new Color(0.75f, 0.37f, 0.0f);
        break;
      case eQuestDifficultMode.Hell:
        this.m_icon_sp.spriteName = "difficulty_vhard_icon";
        this.m_text_sp.spriteName = "difficulty_vhard";
        this.m_icon_sp.transform.localScale = new Vector3(139f, 123f, 0.0f);
        this.m_text_sp.transform.localScale = new Vector3(188f, 104f, 0.0f);
        this.m_text_sp.transform.localPosition = new Vector3(1f, -35f, 0.0f);
        this.m_effect_sp_r.spriteName = "difficulty_vhard_bg";
        this.m_effect_sp_r_back.spriteName = "difficulty_vhard_bg";
        this.m_effect_sp_l.gameObject.SetActive(false);
        this.m_effect_sp_l_back.gameObject.SetActive(false);
        this.m_window_sp.color = new Color(0.51f, 0.13f, 0.34f);
        break;
    }
    if (!b_open)
    {
      // A locked button gets the lock icon, all its sprites dimmed to 0.2 grey, and its
      // BoxCollider disabled so it cannot be tapped.
      this.m_lock_icon.SetActive(true);
      this.m_icon_sp.color = new Color(0.2f, 0.2f, 0.2f);
      this.m_text_sp.color = new Color(0.2f, 0.2f, 0.2f);
      this.m_effect_sp_r.color = new Color(0.2f, 0.2f, 0.2f);
      this.m_effect_sp_r_back.color = new Color(0.2f, 0.2f, 0.2f);
      this.m_effect_sp_l.color = new Color(0.2f, 0.2f, 0.2f);
      this.m_effect_sp_l_back.color = new Color(0.2f, 0.2f, 0.2f);
      this.GetComponent<BoxCollider>().enabled = false;
    }
    // Only the button for the current mode starts with the selected marker.
    if (change_mode != cur_mode)
      return;
    this.m_selected.SetActive(true);
  }

  private void ModeBtnCallback()
  {
    // The popup's close button stops taking taps as soon as any mode button is tapped, before the
    // popup's busy check; while the popup is playing the tap is dropped with no sound.
    this.m_pop_info.m_close_btn.GetComponent<BoxCollider>().enabled = false;
    if (this.m_pop_info.IsPlaying())
      return;
    Singleton<SoundManager>.GetInstance().PlaySE(eSound.BUTTON_1, new Vector3?());
    if (this.m_callback == null)
      return;
    this.m_callback(this, this.m_change_mode);
  }
}
