//-----------------------------------------------------
// マルチエリアシーン
// チュートリアル
//-----------------------------------------------------
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// マルチエリア > チュートリアル.
/// </summary>
public class TutorialFieldSpAreaPlayer : TutorialPlayer
{
    /// <summary>
    /// Only S900_Field has a drama id here, so Create with any other step throws
    /// KeyNotFoundException.
    /// </summary>
    private static Dictionary<TutorialManager.eStep, int> m_drama_id_list = new Dictionary<TutorialManager.eStep, int>()
    {
        { TutorialManager.eStep.S900_Field,   910 },
    };

    private BattleWorldInfo m_world_info = null;
    private int m_seq_no = 0; //なんかビルドができないので...

    private GameObject m_tutorial_obj_node = null;
    private FieldSpAreaDispInfo m_field_disp_info = null;

    /// <summary>
    /// プレイヤーの生成.
    /// </summary>
    public static TutorialPlayer Create(TutorialManager.eStep step)
    {
        GameObject player_obj = new GameObject();
        TutorialFieldSpAreaPlayer player = player_obj.AddComponent<TutorialFieldSpAreaPlayer>();

        player.m_is_playing = true;
        player.m_tutorial_step = step;

        player.StartPlay(m_drama_id_list[step]);

        return player;
    }

    public void Set(FieldSpAreaDispInfo disp_info, GameObject node)
    {
        m_field_disp_info = disp_info;
        m_tutorial_obj_node = node;
    }

    void Update()
    {
        // Case 0 waits for the drama trigger, releases it, hides the normal area button and shows
        // the tutorial enter button. Case 1 idles until that button's callback moves 1 to 2.
        switch (m_seq_no)
        {
        case 0:
            {
                if (m_drama_manager._IsWaitTrigger == false)
                {
                    break;
                }

                DramaManager.instance.InvokeTrigger(m_drama_manager._WaitTriggerID);

                m_field_disp_info.m_btn_normal_area.SetActive(false);

                //! ボタン押下待ち
                TutorialSoloAreaEnterButtonInfo area_button = TutorialSoloAreaEnterButtonInfo.Create();
                area_button.transform.parent = m_tutorial_obj_node.transform;
                area_button.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                area_button.transform.localPosition = new Vector3(245.0f, 480.0f, 0.0f);
                m_drama_manager.SetLayerAndZ(area_button.gameObject);

                area_button.Set((callback) =>
                    {
                        ++m_seq_no;
                    }
                 );

                ++m_seq_no;
            }
            break;

        case 1:
            break;

        case 2:
            {
                //フィールドシーンへ
                var sm = Singleton<SceneManager>.GetInstance();
                // Leaves for FieldArea and ends the drama. The value 3 matches no case, so nothing
                // runs after this.
                sm.ChangeScene("FieldArea");

                //ドラマ終了
               EndPlay();

                ++m_seq_no;
            }
            break;
        }
    }
}
