//-----------------------------------------------------
// 冒険TOP
// チュートリアル
//-----------------------------------------------------
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 冒険TOP > チュートリアル.
/// </summary>
public class TutorialFieldTopPlayer : TutorialPlayer
{
    /// <summary>
    /// Drama per step: S600_Hermes2 plays 609 and S900_Field plays 900. Any other step throws in
    /// Create.
    /// </summary>
    private static Dictionary<TutorialManager.eStep, int> m_drama_id_list = new Dictionary<TutorialManager.eStep, int>()
    {
        { TutorialManager.eStep.S600_Hermes2, 609 },
        { TutorialManager.eStep.S900_Field,   900 },
    };

    private int m_seq_no = 0; //なんかビルドができないので...
    private GameObject m_tutorial_obj_node = null;
    private FieldTopDispInfo m_field_disp_info = null;

    /// <summary>
    /// プレイヤーの生成.
    /// </summary>
    public static TutorialPlayer Create(TutorialManager.eStep step)
    {
        GameObject player_obj = new GameObject();
        TutorialFieldTopPlayer player = player_obj.AddComponent<TutorialFieldTopPlayer>();

        player.m_is_playing = true;
        player.m_tutorial_step = step;

        player.StartPlay(m_drama_id_list[step]);

        return player;
    }

    public void Set(FieldTopDispInfo disp_info, GameObject node)
    {
        m_field_disp_info = disp_info;
        m_tutorial_obj_node = node;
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
                if (m_drama_manager._IsWaitTrigger == false)
                {
                    break;
                }

                // バナー(NEW MULTI GAME)を消す.
                m_field_disp_info.Banner.SetActive(false);

                // ボタン押下待ち
                TutorialAreaEnterButtonInfo btn = TutorialAreaEnterButtonInfo.Create();
                btn.transform.parent = m_tutorial_obj_node.transform;
                btn.transform.localScale = Vector3.one;
                // Set in world space from the display info's solo position after parenting, so the
                // tutorial node's transform does not shift it.
                btn.transform.position = m_field_disp_info.m_v3PosSolo;
                m_drama_manager.SetLayerAndZ(btn.gameObject);

                // On tap, the button's local z is reset to 0 and m_seq_no moves from 1 to 2. This
                // flow never invokes the drama trigger.
                btn.Set((callback) => {
                    Vector3 new_pos = btn.transform.localPosition;
                    new_pos.z = 0.0f;
                    btn.transform.localPosition = new_pos;

                    m_seq_no++;
                    });
                btn.SetTexture();

                // Moves to 1 now so the button is created only once; case 1 idles until the tap.
                ++m_seq_no;
            }
            break;

        case 1:
            {
                //! ボタン押下待ち
            }
            break;

        case 2:
            {
                //エリアシーンへ
                var sm = Singleton<SceneManager>.GetInstance();
                sm.ChangeScene("FieldArea");

                //ドラマ終了
               EndPlay();

                // The value 3 matches no case, so nothing more runs.
                ++m_seq_no;
            }
            break;
        }
    }

    void UpdateField900()
    {
        switch (m_seq_no)
        {
        case 0:
            {
                if (m_drama_manager._IsWaitTrigger == false)
                {
                    break;
                }

                // バナー(NEW MULTI GAME)を消す.
                m_field_disp_info.Banner.SetActive(false);

                // ボタン押下待ち
                TutorialSpAreaEnterButtonInfo btn = TutorialSpAreaEnterButtonInfo.Create();
                btn.transform.parent = m_tutorial_obj_node.transform;
                btn.transform.localScale = Vector3.one;
                btn.transform.position = m_field_disp_info.m_v3PosMulti;
                m_drama_manager.SetLayerAndZ(btn.gameObject);

                btn.Set((callback) => {
                    Vector3 new_pos = btn.transform.localPosition;
                    new_pos.z = 0.0f;
                    btn.transform.localPosition = new_pos;

                    m_seq_no++;
                    });
                btn.SetTexture();

                ++m_seq_no;
            }
            break;

        case 1:
            {
                //! ボタン押下待ち
            }
            break;

        case 2:
            {
                //エリアシーンへ
                var sm = Singleton<SceneManager>.GetInstance();
                // After this the value 3 matches no case, so the player stays idle.
                sm.ChangeScene("FieldSpArea");

				//ドラマ終了
               EndPlay();

                ++m_seq_no;
            }
            break;
		}
    }
}
