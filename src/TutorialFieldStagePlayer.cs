//-----------------------------------------------------
// エリアシーン
// チュートリアル
//-----------------------------------------------------
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// エリア > チュートリアル.
/// </summary>
public class TutorialFieldStagePlayer : TutorialPlayer
{
    /// <summary>
    /// Only S600_Hermes2 is listed, so Create accepts only that step; any other step throws
    /// KeyNotFoundException.
    /// </summary>
    private static Dictionary<TutorialManager.eStep, int> m_drama_id_list = new Dictionary<TutorialManager.eStep, int>()
    {
        { TutorialManager.eStep.S600_Hermes2, 611 },
    };

    private BattleWorldInfo m_world_info = null;
    private BattleAreaInfo m_area_info = null;
    private int m_seq_no = 0; //なんかビルドができないので...
    private GameObject m_grid_obj_node = null;
    private GameObject m_stage_detail_node = null;
    private GameObject m_quest_panel_node = null;
    private QuestBattleInfo m_quest_battle_info = null;
    private FieldStageDispInfo m_stage_disp_info = null;

    /// <summary>
    /// プレイヤーの生成.
    /// </summary>
    public static TutorialPlayer Create(TutorialManager.eStep step)
    {
        GameObject player_obj = new GameObject();
        TutorialFieldStagePlayer player = player_obj.AddComponent<TutorialFieldStagePlayer>();

        player.m_is_playing = true;
        player.m_tutorial_step = step;

        player.StartPlay(m_drama_id_list[step]);

        return player;
    }

    public void Set(FieldStage stage, FieldStageDispInfo disp_info, GameObject grid_obj, GameObject stage_detail_node, GameObject quest_panel, UITexture top_tex, Material top_tex_mat)
    {
        int world_mst_id = -1;
        int area_mst_id = -1;
        // Only S600_Hermes2 sets ids, and it uses TutorialAreaMstID for both lookups, with the
        // world found by area id. For any other step both ids stay -1.
        TutorialManager.eStep step = m_tutorial_step;
        switch (step)
        {
        case TutorialManager.eStep.S600_Hermes2:
            world_mst_id = FieldDefine.TutorialAreaMstID;
            area_mst_id = FieldDefine.TutorialAreaMstID;
            break;
        }

        m_world_info = DataManager.field.GetWorldByAreaMstId(world_mst_id);
        m_area_info = m_world_info.GetAreaInfo(area_mst_id);
        m_stage_disp_info = disp_info;
        m_grid_obj_node = grid_obj;
        m_stage_detail_node = stage_detail_node;
        m_quest_panel_node = quest_panel;

        // Hides the difficulty and mode change controls during the tutorial.
        m_stage_disp_info.m_difficulty.SetActive(false);
        m_stage_disp_info.m_mode_change_btn.SetActive(false);
        //背景
        AreaParts parts = FieldConst.GetAreaParts(FieldDefine.FirstWorldId, 0);
        // The background uses the first world's part 0. Only the file name of its texture path is
        // kept and prefixed with Image/, and the texture loads asynchronously into top_tex_mat.
        ResourceManagerUtil.LoadTextureAsync(stage, "Image/" + System.IO.Path.GetFileName(parts.m_texture_name), top_tex_mat, eResourceTag.WorldMap);
        top_tex.color = parts.m_stage_texture_color;
        top_tex.transform.localPosition = parts.m_stage_texture_pos;
        top_tex.transform.localScale = parts.m_stage_texture_scale;

        m_stage_disp_info.SettingAreaName(m_area_info.area_name);
    }


    void Update()
    {
        if (m_is_playing == false)
        {
            return;
        }

        if (m_tutorial_step == TutorialManager.eStep.S600_Hermes2)
        {   //ハーメスチュートリアル
            UpdateHermes2();
        }
        else
        {   //ホーム画面チュートリアル
            UpdateField900();
        }
    }

    void UpdateHermes2()
    {
        switch (m_seq_no)
        {

        case 0:
            {
                // Waits for the drama trigger, which is released only when the quest panel is
                // tapped. The tap callback below also moves m_seq_no from 1 to 2.
                if (m_drama_manager._IsWaitTrigger == false)
                {
                    break;
                }

                QuestInfo quest_info = m_world_info.GetQuestInfo(FieldDefine.TutorialQuestMstID_03);
                m_quest_battle_info = QuestBattleInfo.Create(m_area_info, quest_info, null, 1, (cb_quest) =>
                    {
                        DramaManager.instance.InvokeTrigger(m_drama_manager._WaitTriggerID);    //誕生日のが終わった
                        ++m_seq_no;
                    }, m_grid_obj_node, false);

                m_quest_battle_info.m_new_icon.SetActive(true);
                m_grid_obj_node.transform.localPosition = new Vector3(0.0f, 0.0f, -100.0f);
                m_drama_manager.SetLayerAndZ(m_quest_panel_node);
                ++m_seq_no;
            }
            break;

        case 1:
            {
                //! 誕生編決着後の待ち
            }
            break;

        case 2:
            {    //ステージボタン選択

                if (m_drama_manager._IsWaitTrigger == false)
                {
                    break;
                }

                var sm = Singleton<SoundManager>.GetInstance();
                sm.PlaySE(eSound.WINDOW_OPEN01);

                // The detail view opens at the quest panel's position, so that position is read
                // before the panel is destroyed.
                StageDetailInfo detail = StageDetailInfo.Create(false, m_world_info, FieldDefine.TutorialQuestMstID_03, m_quest_battle_info.transform.localPosition, m_stage_detail_node);
                Object.DestroyObject(m_quest_battle_info.gameObject);

                TutorialStartButtonInfo start_button = TutorialStartButtonInfo.Create();
                start_button.transform.parent = detail.transform;
                start_button.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                start_button.transform.localPosition = new Vector3(0.0f, -285.0f, 0.0f);

                // Destroy takes effect at the end of the frame, so the line below still runs and
                // the player then stops updating.
                Object.Destroy(this.gameObject);
                ++m_seq_no;
            }
            break;

        default:
            {
                //何もしない
            }
            break;
        }
    }
    void UpdateField900()
    {
        switch (m_seq_no)
        {
        case 0:     //7/8 再生待ち
            {
                // Creates and plays a new DramaManager for the step, replacing m_drama_manager,
                // with the debug command list turned off.
                m_drama_manager = DramaManager.Create();
                m_drama_manager._EnableDebugCmdArr = false;
                m_drama_manager.Play(m_drama_id_list[m_tutorial_step]);

                ++m_seq_no;
            }
            break;

        case 1:
            {
				// Same as UpdateHermes2 case 0 but with FirstQuestMstId, one case later because
				// case 0 starts the drama.
				if (m_drama_manager._IsWaitTrigger == false)
                {
					break;
	            }

                QuestInfo quest_info = m_world_info.GetQuestInfo(FieldDefine.FirstQuestMstId);
                m_quest_battle_info = QuestBattleInfo.Create(m_area_info, quest_info, null, 1, (cb_quest) =>
                    {
                        DramaManager.instance.InvokeTrigger(m_drama_manager._WaitTriggerID);    //誕生日のが終わった
                        ++m_seq_no;
                    }, m_grid_obj_node, false);

                m_quest_battle_info.m_new_icon.SetActive(true);
                m_grid_obj_node.transform.localPosition = new Vector3(0.0f, 0.0f, -100.0f);
                m_drama_manager.SetLayerAndZ(m_quest_panel_node);
                ++m_seq_no;
            }
            break;

        case 2:
            {
                //! 誕生編決着後の待ち
            }
            break;

        case 3:
            {    //ステージボタン選択

				if (m_drama_manager._IsWaitTrigger == false)
                {
					break;
	            }

                var sm = Singleton<SoundManager>.GetInstance();
                sm.PlaySE(eSound.WINDOW_OPEN01);

                // As in UpdateHermes2, the quest panel's position is read before the panel is
                // destroyed.
                StageDetailInfo detail = StageDetailInfo.Create(false, m_world_info, FieldDefine.FirstQuestMstId, m_quest_battle_info.transform.localPosition, m_stage_detail_node);
                Object.DestroyObject(m_quest_battle_info.gameObject);

                TutorialStartButtonInfo start_button = TutorialStartButtonInfo.Create();
                start_button.transform.parent = detail.transform;
                start_button.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                start_button.transform.localPosition = new Vector3(0.0f, -285.0f, 0.0f);

                Object.Destroy(this.gameObject);

                ++m_seq_no;
            }
            break;

        default:
            {
                //何もしない
            }
            break;
        }
    }
}
