/*
 * Runs a tutorial drama that walks through the stage detail's room-make and random-match buttons,
 * lifting each one into the drama layer while the drama points at it and putting it back
 * afterwards. Use follows the same order as the first-stage player: Create, SetObject, DramaPlay,
 * then Update steps once per frame. Some steps wait on the drama's trigger flag, others fire the
 * pending trigger themselves. Update never leaves StageTapWait or BattelStartWait by itself, so
 * outside code moves on by setting Step to StageOnTap, RandomMatchButtonOnTap or Finish.
 */
using UnityEngine;

public class FieldStageLeadShamBattleDramaPlayer : MonoBehaviour
{
  private FieldStageLeadShamBattleDramaPlayer.eStep m_step = FieldStageLeadShamBattleDramaPlayer.eStep.None;
  private DramaManager m_drama_manager;
  private GameObject m_grid_obj_node;
  private GameObject m_stage_detail_node;
  /// <summary>
  /// Quest panel position and layer saved in FirstShowWait and restored in RandomMatchButtonOnTap.
  /// </summary>
  private Vector3 m_old_quest_panel_node_position = Vector3.one;
  private int m_old_quest_panel_node_layer;
  private GameObject m_quest_panel_node;
  /// <summary>
  /// Shared by both lifted buttons: the room-make button's values are restored before the multi
  /// button's overwrite them.
  /// </summary>
  private GameObject m_old_parent;
  private Vector3 m_old_position = Vector3.one;
  private GameObject m_room_make_button;
  private GameObject m_multi_button;

  public FieldStageLeadShamBattleDramaPlayer.eStep Step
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

  public static FieldStageLeadShamBattleDramaPlayer Create()
  {
    return new GameObject().AddComponent<FieldStageLeadShamBattleDramaPlayer>();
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
    this.m_drama_manager.Play(1008);
    this.m_step = FieldStageLeadShamBattleDramaPlayer.eStep.FirstShow;
    ApePlugin.ButtonInterface.SetBackBtnCallback((System.Action) null);
  }

  private void Update()
  {
    // Skips frames while no drama manager is alive, except at Finish, so the final cleanup can
    // still run when the manager is gone.
    if ((Object) null == (Object) this.m_drama_manager && this.m_step != FieldStageLeadShamBattleDramaPlayer.eStep.Finish)
      return;
    switch (this.m_step)
    {
      case FieldStageLeadShamBattleDramaPlayer.eStep.FirstShow:
        this.m_grid_obj_node.SetActive(false);
        this.m_grid_obj_node.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        this.m_step = FieldStageLeadShamBattleDramaPlayer.eStep.FirstShowWait;
        break;
      case FieldStageLeadShamBattleDramaPlayer.eStep.FirstShowWait:
        if (!this.m_drama_manager._IsWaitTrigger)
          break;
        // The panel's position and layer are stored before SetLayerAndZ changes them, so they can
        // be put back later.
        this.m_old_quest_panel_node_position = this.m_quest_panel_node.transform.localPosition;
        this.m_old_quest_panel_node_layer = this.m_quest_panel_node.gameObject.layer;
        this.m_drama_manager.SetLayerAndZ(this.m_quest_panel_node);
        this.m_grid_obj_node.SetActive(true);
        this.m_step = FieldStageLeadShamBattleDramaPlayer.eStep.StageTapWait;
        break;
      case FieldStageLeadShamBattleDramaPlayer.eStep.StageOnTap:
        DramaManager.instance.InvokeTrigger(this.m_drama_manager._WaitTriggerID);
        ApePlugin.ButtonInterface.SetBackBtnCallback((System.Action) null);
        this.m_grid_obj_node.SetActive(false);
        this.m_step = FieldStageLeadShamBattleDramaPlayer.eStep.StageDetailShowWait;
        break;
      case FieldStageLeadShamBattleDramaPlayer.eStep.StageDetailShowWait:
        if (!this.m_drama_manager._IsWaitTrigger)
          break;
        // The drama is waiting here, so its trigger is fired at once. All detail buttons are
        // disabled and the room-make button is shown but not touchable, so it is only displayed
        // while it is lifted under the grid's parent with the drama layer and depth.
        DramaManager.instance.InvokeTrigger(this.m_drama_manager._WaitTriggerID);
        StageDetailInfo componentInChildren1 = this.m_stage_detail_node.GetComponentInChildren<StageDetailInfo>();
        componentInChildren1.ButtonEnable = false;
        componentInChildren1.SetRoomMakeButtonEnable(true);
        componentInChildren1.SetRoomMakeButtonTouchEnable(false);
        this.m_room_make_button = componentInChildren1.m_buttons[2];
        if ((Object) null != (Object) this.m_room_make_button)
        {
          this.m_old_parent = this.m_room_make_button.transform.parent.gameObject;
          this.m_old_position = this.m_room_make_button.transform.localPosition;
          this.m_drama_manager.SetLayerAndZ(this.m_room_make_button);
          this.m_room_make_button.transform.parent = this.m_grid_obj_node.transform.parent;
          // Toggling inactive then active reruns the button's disable and enable handlers after
          // the reparent.
          this.m_room_make_button.SetActive(false);
          this.m_room_make_button.SetActive(true);
        }
        this.m_step = FieldStageLeadShamBattleDramaPlayer.eStep.WithFriendButtonWait;
        break;
      case FieldStageLeadShamBattleDramaPlayer.eStep.WithFriendButtonWait:
        if (!this.m_drama_manager._IsWaitTrigger)
          break;
        DramaManager.instance.InvokeTrigger(this.m_drama_manager._WaitTriggerID);
        StageDetailInfo componentInChildren2 = this.m_stage_detail_node.GetComponentInChildren<StageDetailInfo>();
        componentInChildren2.SetRoomMakeButtonEnable(false);
        // The room-make button goes back to its saved parent, layer and position before
        // m_old_parent and m_old_position are reused for the multi button.
        this.m_room_make_button.transform.parent = this.m_old_parent.transform;
        WidgetUtil.Set.Layer(this.m_room_make_button.transform, this.m_old_parent.transform.gameObject.layer);
        this.m_room_make_button.transform.localPosition = this.m_old_position;
        this.m_room_make_button.SetActive(false);
        this.m_room_make_button.SetActive(true);
        componentInChildren2.SetRandomButtonTouchEnable(false);
        this.m_multi_button = componentInChildren2.m_buttons[1];
        if ((Object) null != (Object) this.m_multi_button)
        {
          this.m_old_parent = this.m_multi_button.transform.parent.gameObject;
          this.m_old_position = this.m_multi_button.transform.localPosition;
          this.m_drama_manager.SetLayerAndZ(this.m_multi_button);
          Vector3 localPosition = this.m_multi_button.transform.localPosition;
          // The multi button's local z is increased by 100 before it is reparented; assigning
          // transform.parent keeps world position, so the offset carries over.
          localPosition.z += 100f;
          this.m_multi_button.transform.localPosition = localPosition;
          this.m_multi_button.transform.parent = this.m_grid_obj_node.transform.parent;
          this.m_multi_button.SetActive(false);
          this.m_multi_button.SetActive(true);
        }
        this.m_step = FieldStageLeadShamBattleDramaPlayer.eStep.RandomMatchButtonWait;
        break;
      case FieldStageLeadShamBattleDramaPlayer.eStep.RandomMatchButtonWait:
        if (!this.m_drama_manager._IsWaitTrigger)
          break;
        StageDetailInfo componentInChildren3 = this.m_stage_detail_node.GetComponentInChildren<StageDetailInfo>();
        // The detail buttons and random-match touch are turned back on so the player can press the
        // button; the step jumps straight to BattelStartWait.
        componentInChildren3.ButtonEnable = true;
        componentInChildren3.SetRandomButtonTouchEnable(true);
        this.m_step = FieldStageLeadShamBattleDramaPlayer.eStep.BattelStartWait;
        break;
      case FieldStageLeadShamBattleDramaPlayer.eStep.RandomMatchButtonOnTap:
        // Restores the multi button's parent and layer and the quest panel's saved position and
        // layer, then deletes the drama.
        this.m_multi_button.transform.parent = this.m_old_parent.transform;
        WidgetUtil.Set.Layer(this.m_multi_button.transform, this.m_old_parent.transform.gameObject.layer);
        this.m_quest_panel_node.transform.localPosition = this.m_old_quest_panel_node_position;
        WidgetUtil.Set.Layer(this.m_quest_panel_node.transform, this.m_old_quest_panel_node_layer);
        DramaManager.Delete();
        this.m_step = FieldStageLeadShamBattleDramaPlayer.eStep.BattelStartWait;
        break;
      case FieldStageLeadShamBattleDramaPlayer.eStep.Finish:
        // The grid, last hidden at StageOnTap, is shown again before the host object is destroyed.
        this.m_grid_obj_node.SetActive(true);
        this.m_step = FieldStageLeadShamBattleDramaPlayer.eStep.None;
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
    WithFriendButtonWait = 5,
    RandomMatchButtonWait = 6,
    RandomMatchButtonOnTap = 7,
    BattelStartWait = 8,
    Finish = 9,
  }
}
