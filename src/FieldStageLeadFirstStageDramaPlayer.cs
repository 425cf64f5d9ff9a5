/*
 * Runs the tutorial drama for the first stage and moves stage UI between its own layout and the
 * drama layer as the drama reaches its wait triggers. The caller creates the player, passes the
 * grid, stage detail and quest panel nodes through SetObject, then calls DramaPlay; Update
 * advances a step machine once per frame. Update never leaves StageTapWait, StageStartProcWait or
 * CloseWait by itself, so outside code must set Step to StageOnTap, StageStartProcEnd and Finish
 * to continue.
 */
using UnityEngine;

public class FieldStageLeadFirstStageDramaPlayer : MonoBehaviour
{
  private FieldStageLeadFirstStageDramaPlayer.eStep m_step = FieldStageLeadFirstStageDramaPlayer.eStep.None;
  private DramaManager m_drama_manager;
  private GameObject m_grid_obj_node;
  private GameObject m_stage_detail_node;
  private GameObject m_quest_panel_node;
  private GameObject m_old_parent;
  /// <summary>
  /// Saved parent and local position of the lifted start button, restored in StageStartProcEnd.
  /// </summary>
  private Vector3 m_old_position = Vector3.one;
  private GameObject m_singl_button;

  public FieldStageLeadFirstStageDramaPlayer.eStep Step
  {
    get
    {
      return this.m_step;
    }
    set
    {
      this.m_step = value;
    }
  }

  public static FieldStageLeadFirstStageDramaPlayer Create()
  {
    // Creates an empty GameObject to host the player; the Finish step destroys that object.
    return new GameObject().AddComponent<FieldStageLeadFirstStageDramaPlayer>();
  }

  public void SetObject(GameObject grid_obj_node, GameObject stage_detail_node, GameObject quest_panel_node)
  {
    this.m_grid_obj_node = grid_obj_node;
    this.m_stage_detail_node = stage_detail_node;
    this.m_quest_panel_node = quest_panel_node;
  }

  public void DramaPlay()
  {
    this.m_drama_manager = DramaManager.Create();
    this.m_drama_manager._EnableDebugCmdArr = false;
    // Sets FirstShow so the next Update starts the sequence; until DramaPlay runs the manager
    // stays null and Update does nothing.
    this.m_drama_manager.Play(913);
    this.m_step = FieldStageLeadFirstStageDramaPlayer.eStep.FirstShow;
    ApePlugin.ButtonInterface.SetBackBtnCallback((System.Action) null);
  }

  private void Update()
  {
    if (!((Object) null != (Object) this.m_drama_manager))
      return;
    switch (this.m_step)
    {
      case FieldStageLeadFirstStageDramaPlayer.eStep.FirstShow:
        // The grid is hidden and reset to the local origin until the drama first waits on a
        // trigger.
        this.m_grid_obj_node.SetActive(false);
        this.m_grid_obj_node.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        this.m_step = FieldStageLeadFirstStageDramaPlayer.eStep.FirstShowWait;
        break;
      case FieldStageLeadFirstStageDramaPlayer.eStep.FirstShowWait:
        if (!this.m_drama_manager._IsWaitTrigger)
          break;
        this.m_grid_obj_node.SetActive(true);
        // Once the drama waits on a trigger, the grid is shown and the quest panel is given the
        // drama manager's layer and depth, then the step waits for a stage tap.
        this.m_drama_manager.SetLayerAndZ(this.m_quest_panel_node);
        this.m_step = FieldStageLeadFirstStageDramaPlayer.eStep.StageTapWait;
        break;
      case FieldStageLeadFirstStageDramaPlayer.eStep.StageOnTap:
        // Releasing the trigger the drama is waiting on lets it continue to the stage detail part.
        DramaManager.instance.InvokeTrigger(this.m_drama_manager._WaitTriggerID);
        ApePlugin.ButtonInterface.SetBackBtnCallback((System.Action) null);
        this.m_grid_obj_node.SetActive(false);
        this.m_step = FieldStageLeadFirstStageDramaPlayer.eStep.StageDetailShowWait;
        break;
      case FieldStageLeadFirstStageDramaPlayer.eStep.StageDetailShowWait:
        if (!this.m_drama_manager._IsWaitTrigger)
          break;
        // Only the first detail button is lifted: its parent and position are saved, it takes the
        // drama layer and depth, and it is moved under the grid's parent. Toggling it inactive and
        // active reruns its disable and enable handlers after the move.
        this.m_singl_button = this.m_stage_detail_node.GetComponentInChildren<StageDetailInfo>().m_buttons[0];
        if ((Object) null != (Object) this.m_singl_button)
        {
          this.m_old_parent = this.m_singl_button.transform.parent.gameObject;
          this.m_old_position = this.m_singl_button.transform.localPosition;
          this.m_drama_manager.SetLayerAndZ(this.m_singl_button);
          this.m_singl_button.transform.parent = this.m_grid_obj_node.transform.parent;
          this.m_singl_button.SetActive(false);
          this.m_singl_button.SetActive(true);
        }
        this.m_step = FieldStageLeadFirstStageDramaPlayer.eStep.StageStartProcWait;
        break;
      case FieldStageLeadFirstStageDramaPlayer.eStep.StageStartProcEnd:
        // Undoes the lift: old parent, then its layer, then the saved local position, before the
        // drama manager is deleted.
        this.m_singl_button.transform.parent = this.m_old_parent.transform;
        WidgetUtil.Set.Layer(this.m_singl_button.transform, this.m_old_parent.transform.gameObject.layer);
        this.m_singl_button.transform.localPosition = this.m_old_position;
        this.m_singl_button.SetActive(false);
        this.m_singl_button.SetActive(true);
        DramaManager.Delete();
        this.m_step = FieldStageLeadFirstStageDramaPlayer.eStep.CloseWait;
        break;
      case FieldStageLeadFirstStageDramaPlayer.eStep.Finish:
        this.m_step = FieldStageLeadFirstStageDramaPlayer.eStep.None;
        Object.Destroy((Object) this.gameObject);
        break;
    }
  }

  public enum eStep
  {
    None = -1,
    FirstShow = 0,
    FirstShowWait = 1,
    StageTapWait = 2,
    StageOnTap = 3,
    StageDetailShowWait = 4,
    StageStartProcWait = 5,
    StageStartProcEnd = 6,
    CloseWait = 7,
    Finish = 8,
  }
}
