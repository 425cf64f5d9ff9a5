/*
 * Builds and drives the field stage header: an area-name label drawn twice (main and background),
 * a difficulty badge and a mode-change button. Create instantiates the prefab, Awake hides every
 * badge and the button and blanks both labels, and DispModeChange then picks what to show. Button
 * clicks are forwarded unchanged to the owning FieldStage, which must already be assigned in the
 * prefab or by the caller.
 */
using UnityEngine;

public class FieldStageDispInfo : MonoBehaviour
{
  public FieldStage m_field_stage;

  public UILabel m_area_name;

  public UILabel m_area_name_bg;

  public GameObject m_mode_change_btn;

  public GameObject m_difficulty;

  public GameObject m_difficulty_nml;

  public GameObject m_difficulty_hard;

  public GameObject m_difficulty_vh;

  public GameObject m_difficulty_sp;

  private void Awake()
  {
    this.m_difficulty_nml.SetActive(false);
    this.m_difficulty_hard.SetActive(false);
    this.m_difficulty_vh.SetActive(false);
    this.m_difficulty_sp.SetActive(false);
    this.m_mode_change_btn.SetActive(false);
    this.m_area_name.text = string.Empty;
    this.m_area_name_bg.text = string.Empty;
  }

  public static FieldStageDispInfo Create(GameObject parent)
  {
    // The prefab is loaded from Resources by path and instantiated under parent by
    // NGUITools.AddChild; when the prefab is active, Awake runs during that instantiation, so the
    // returned component already starts blank.
    GameObject gameObject = (Resources.Load("2D/Prefab/FieldStage/FieldStageDispInfo") as GameObject);
    FieldStageDispInfo component = NGUITools.AddChild(parent, gameObject).GetComponent<FieldStageDispInfo>();
    return component;
  }

  public void SettingAreaName(string area_name)
  {
    this.m_area_name.text = area_name;
    this.m_area_name_bg.text = area_name;
    // Both labels get the same text; the background copy sits 3 units right and 2 units down from
    // the main one (-84,47 against -87,49), at the same depth.
    this.m_area_name.transform.localPosition = new Vector3(-87f, 49f, -11f);
    this.m_area_name_bg.transform.localPosition = new Vector3(-84f, 47f, -11f);
  }

  public void DispModeChange(bool b_multi, eQuestDifficultMode mode)
  {
    // Multi play shows only the special badge and hides the mode-change button; otherwise one
    // badge matches the mode and the button is shown. A mode other than Normal, Hard or Hell
    // leaves those three badges as they were.
    if (b_multi)
    {
      this.m_difficulty_nml.SetActive(false);
      this.m_difficulty_hard.SetActive(false);
      this.m_difficulty_vh.SetActive(false);
      this.m_difficulty_sp.SetActive(true);
      this.m_mode_change_btn.SetActive(false);
    }
    else
    {
      switch (mode)
      {
        case eQuestDifficultMode.Normal:
          this.m_difficulty_nml.SetActive(true);
          this.m_difficulty_hard.SetActive(false);
          this.m_difficulty_vh.SetActive(false);
          break;
        case eQuestDifficultMode.Hard:
          this.m_difficulty_nml.SetActive(false);
          this.m_difficulty_hard.SetActive(true);
          this.m_difficulty_vh.SetActive(false);
          break;
        case eQuestDifficultMode.Hell:
          this.m_difficulty_nml.SetActive(false);
          this.m_difficulty_hard.SetActive(false);
          this.m_difficulty_vh.SetActive(true);
          break;
      }
      this.m_mode_change_btn.SetActive(true);
      this.m_difficulty_sp.SetActive(false);
    }
  }

  private void OnClickModeChange()
  {
    this.m_field_stage.OnClickModeChange();
  }

  private void OnClickBack()
  {
    this.m_field_stage.OnClickBack();
  }
}
