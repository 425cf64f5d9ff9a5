/*
 * Shows the difficulty-mode popup: one ModeBtnInfo per mode, a label with the chosen mode's name,
 * and an open and close tween. Create builds it and points the back button at closing the popup. A
 * tap on another mode updates the label and marker, waits 0.4 seconds and closes while telling
 * FieldStage to change mode. Closing restores the saved back-button callback and destroys the
 * popup when the tween ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ModePopUpInfo : MonoBehaviour
{
  private List<ModeBtnInfo> m_button_list = new List<ModeBtnInfo>();
  public UITweener m_tw;
  public GameObject m_close_btn;
  public GameObject m_btn_grid;
  public UILabel m_mode_label;
  private eQuestDifficultMode m_mode;
  private eQuestDifficultMode m_change_mode;
  private FieldStage m_field_stage;
  private System.Action m_android_back_callback;
  private bool m_is_playing;

  private void Awake()
  {
    // Runs inside AddChild when the prefab is active, before Create sets the fields, so the
    // opening path must not depend on them.
    this.DispModePopup(true, false);
  }

  public bool IsPlaying()
  {
    return this.m_is_playing;
  }

  public static ModePopUpInfo Create(GameObject parent, eQuestDifficultMode mode, FieldStage field_stage)
  {
    GameObject gameObject1 = (Resources.Load("2D/Prefab/FieldStage/ModePopUp") as GameObject);
    ModePopUpInfo component = NGUITools.AddChild(parent, gameObject1).GetComponent<ModePopUpInfo>();
    component.m_field_stage = field_stage;
    component.m_mode = mode;
    component.m_mode_label.text = FieldConst.DifficultyName[(int) mode];
    // The previous back-button callback is kept so closing can restore it.
    component.m_android_back_callback = ApePlugin.ButtonInterface.GetBackBtnCallback();
    ApePlugin.ButtonInterface.SetBackBtnCallback(new System.Action(component.OnClickClose));
    Singleton<SoundManager>.GetInstance().PlaySE(eSound.WINDOW_OPEN01, new Vector3?());
    ModeBtnInfo modeBtnInfo = null;
    // Modes 1 to 3 by cast; each button is locked unless FieldStage reports that mode open.
    for (int index = 1; index <= 3; ++index)
    {
      eQuestDifficultMode changeMode = (eQuestDifficultMode) index;
      ModeBtnInfo modeBtnInfo1 = ModeBtnInfo.Create(component.m_btn_grid);
      if (mode == changeMode)
        modeBtnInfo = modeBtnInfo1;
      bool openFlag = field_stage.CheckModeOpen(changeMode);
      modeBtnInfo1.SetModebtn(changeMode, mode, openFlag, component, new ModeBtnCallback(component.OnClickMode));
      component.m_button_list.Add(modeBtnInfo1);
    }
    component.m_btn_grid.GetComponent<UIGrid>().repositionNow = true;
    return component;
  }

  private void OnClickMode(ModeBtnInfo btn, eQuestDifficultMode selected_mode)
  {
    // m_is_playing allows one selection only; later taps are ignored while the close runs, and
    // taps are ignored while a tween is still running.
    if (this.m_is_playing || this.m_tw.enabled)
      return;
    this.m_is_playing = true;
    // Re-tapping the current mode closes without a change.
    if (this.m_mode == selected_mode)
    {
      this.DispModePopup(false, false);
    }
    else
    {
      ApePlugin.ButtonInterface.SetBackBtnCallback((System.Action) null);
      this.m_change_mode = selected_mode;
      this.m_mode_label.text = FieldConst.DifficultyName[(int) this.m_change_mode];
      for (int index = 0; index < this.m_button_list.Count; ++index)
        this.m_button_list[index].ActiveFlag = false;
      btn.ActiveFlag = true;
      this.StartCoroutine(this.ChangeSelected());
    }
  }

  public void OnClickClose()
  {
    this.DispModePopup(false, false);
  }

  private void DispModePopup(bool b_disp, bool b_change)
  {
    // Calls made while the tween is still running are ignored.
    if (this.m_tw.enabled)
      return;
    // With a change, FieldStage is told before the close tween starts. The finish handler only
    // acts when closing: it plays the close sound, restores the back callback and destroys the
    // popup.
    if (!b_disp && b_change)
      this.m_field_stage.ModeChange(this.m_change_mode);
    this.m_tw.Play(b_disp);
    this.m_tw.onFinished = (UITweener.OnFinished) (result =>
    {
      if (b_disp)
        return;
      Singleton<SoundManager>.GetInstance().PlaySE(eSound.WINDOW_CLOSE, new Vector3?());
      ApePlugin.ButtonInterface.SetBackBtnCallback(this.m_android_back_callback);
      UnityEngine.Object.Destroy((UnityEngine.Object) this.gameObject);
    });
  }

  private IEnumerator ChangeSelected()
  {
    yield return (object) new WaitForSeconds(0.4f);
    this.DispModePopup(false, true);
  }
}
