//-----------------------------------------------------
// エリアシーン
// チュートリアル
//-----------------------------------------------------
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// エリア > チュートリアル.
/// </summary>
public class TutorialFieldAreaPlayer : TutorialPlayer
{
    /// <summary>
    /// Steps of the S900_Field flow, stored in m_seq_no as an int. Order matters: NameInputFinished
    /// moves on with ++m_seq_no to LoadHomeDataResponseWait, while the tween and network callbacks
    /// set the later values directly.
    /// </summary>
    private enum eTutorial900Step
    {
        HermesTalkWait,             //! ハーメス会話待ち
        InfomationPopShowWait,      //! インフォメーションダイアログ出現モーション待ち
        InfomationPopShowFinished,  //! インフォメーションダイアログ出現モーション完了

        InfomationPopCloseWait,     //! インフォメーションダイアログクローズモーション待ち
        InfomationPopCloseFinished, //! インフォメーションダイアログクローズモーション完了

        NameInputWait,              //! 名前入力待ち
        NameInputFinished,          //! 名前入力完了

        LoadHomeDataResponseWait,   //! ホーム情報取得応答待ち
        LoadHomeDataFinished,       //! ホーム情報取得成功完了

        Finish,                     //! 完了
    }


    /// <summary>
    /// Drama id for each tutorial step, passed to StartPlay by Create. A step missing from this
    /// table makes the Dictionary indexer throw KeyNotFoundException.
    /// </summary>
    private static Dictionary<TutorialManager.eStep, int> m_drama_id_list = new Dictionary<TutorialManager.eStep, int>()
    {
        { TutorialManager.eStep.S600_Hermes2, 610 },
        { TutorialManager.eStep.S900_Field,   911 },
    };

    private BattleWorldInfo m_world_info = null;
    /// <summary>
    /// Progress counter. In the S600_Hermes2 flow it is a plain case number; otherwise it holds an
    /// eTutorial900Step value. Create sets it to 0 for both flows.
    /// </summary>
    private int m_seq_no = -1;
    private GameObject m_tutorial_obj_node = null;
    private FieldAreaDispInfo m_field_disp_info = null;
    /// <summary>
    /// Home data request started in NameInputFinished and polled in LoadHomeDataResponseWait. It is
    /// cleared once the request reports ready.
    /// </summary>
    private LoadData m_data_loader = null;

    /// <summary>
    /// プレイヤーの生成.
    /// </summary>
    public static TutorialPlayer Create(TutorialManager.eStep step)
    {
        // Builds a fresh GameObject carrying this player, marks it as playing for the given step
        // and starts that step's drama. For example, S900_Field plays drama 911.
        GameObject player_obj = new GameObject();
        TutorialFieldAreaPlayer player = player_obj.AddComponent<TutorialFieldAreaPlayer>();

        player.m_is_playing = true;
        player.m_tutorial_step = step;
        player.m_seq_no = 0;

        player.StartPlay(m_drama_id_list[step]);

        return player;
    }

    public void Set(FieldAreaDispInfo disp_info, GameObject node)
    {
        Dictionary<int, BattleWorldInfo> world_list = DataManager.field.GetBattleWorldInfoList();
        // The tutorial world must be in the list, or the indexer throws.
        m_world_info = world_list[FieldDefine.TutorialWorldID];
        m_field_disp_info = disp_info;
        m_tutorial_obj_node = node;

        // The special area button is always hidden first. Outside the S600_Hermes2 step it is
        // shown again only if at least one world has its SP field open.
        m_field_disp_info.BtnSpecialArea.SetActive(false);
        if (Singleton<TutorialManager>.GetInstance().GetTutorialStep() != TutorialManager.eStep.S600_Hermes2)
        {
            foreach (BattleWorldInfo each_info in world_list.Values)
            {
                if (each_info.IsOpenSPField() == true)
                {
                    m_field_disp_info.BtnSpecialArea.SetActive(true);
                    break;
                }
            }
        }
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
            // Waits for the drama to stop at a trigger before showing the area button. The trigger
            // itself is not invoked in this flow.
            if (m_drama_manager._IsWaitTrigger == false)
            {
                break;
            }
            ++m_seq_no;
            break;

        case 1:
            {
                //! ボタン押下待ち
                TutorialAreaButtonInfo area_button = TutorialAreaButtonInfo.Create();
                // The tap callback runs later and moves m_seq_no from 2 to 3. The ++m_seq_no below
                // moves it to 2 at once, so case 2 idles until the tap.
                area_button.SetAreaName(
                    m_world_info,
                    (callback) =>
                    {
                        // エリア選択ボタンタップ音.
                        var sound_mgr = Singleton<SoundManager>.GetInstance();
                        sound_mgr.PlaySE(eSound.BUTTON_1);

                        ++m_seq_no;
                    }
                    );
                area_button.transform.parent = m_tutorial_obj_node.transform;
                area_button.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                area_button.transform.localPosition = new Vector3(80.0f, -310.0f, -9.0f);
                m_drama_manager.SetLayerAndZ(area_button.gameObject);

                ++m_seq_no;
            }
            break;

        case 2:
            break;

        case 3:
            {
                // Sets the area to open, leaves for FieldStage and ends the drama. m_seq_no then
                // becomes 4, which no case handles, so later frames do nothing.
                DataManager.areaMstId = FieldDefine.TutorialAreaMstID;
                //ステージシーンへ
                var sm = Singleton<SceneManager>.GetInstance();
                sm.ChangeScene("FieldStage");

                //ドラマ終了
                EndPlay();

                ++m_seq_no;
            }
            break;
        }
    }

    void UpdateField900()
    {
        eTutorial900Step step = (eTutorial900Step)m_seq_no;
        switch (step)
        {
        case eTutorial900Step.HermesTalkWait:   //! ハーメス会話待ち
            {
                // Waits for the drama's trigger, then releases it so the talk continues while the
                // notice pops up.
                if (m_drama_manager._IsWaitTrigger == false)
                {
                    break;
                }

                DramaManager.instance.InvokeTrigger(m_drama_manager._WaitTriggerID);

                // 通知表示開始.
                m_drama_manager.SetLayerAndZ(m_field_disp_info.TutorialEndPop);
                m_field_disp_info.TutorialEndPop.SetActive(true);

                TweenScale tweenScale = m_field_disp_info.TutorialEndPop.GetComponent<TweenScale>();
                // This finish callback is the only thing that advances past InfomationPopShowWait,
                // which idles until then.
                tweenScale.onFinished = (UITweener result) =>
                {
                    // 通知表示完了
                    m_seq_no = (int)eTutorial900Step.InfomationPopShowFinished;
                };
                m_seq_no = (int)eTutorial900Step.InfomationPopShowWait;
            }
            break;

        case eTutorial900Step.InfomationPopShowFinished:    //! インフォメーションダイアログ出現モーション完了
            {
                if (m_drama_manager._IsWaitTrigger == false)
                {
                    break;
                }

                DramaManager.instance.InvokeTrigger(m_drama_manager._WaitTriggerID);

                TweenScale tweenScale = m_field_disp_info.TutorialEndPop.GetComponent<TweenScale>();
                tweenScale.Play(false);
                // Playing the tween backwards closes the notice. Assigning onFinished replaces the
                // show handler, so the end of the reverse tween plays the close sound, destroys
                // the notice and moves to InfomationPopCloseFinished rather than back to
                // InfomationPopShowFinished.
                tweenScale.onFinished = (UITweener result) =>
                {
                    // 通知非表示完了
                    var sm = Singleton<SoundManager>.GetInstance();
                    sm.PlaySE(eSound.WINDOW_CLOSE);
                    Object.Destroy(m_field_disp_info.TutorialEndPop);
                    m_seq_no = (int)eTutorial900Step.InfomationPopCloseFinished;
                };
                m_seq_no = (int)eTutorial900Step.InfomationPopCloseWait;
            }
            break;

        case eTutorial900Step.InfomationPopCloseFinished:    //! インフォメーションダイアログクローズモーション完了
            {
                TutorialNameEntryPopUpInfo pop = TutorialNameEntryPopUpInfo.Create();
                pop.transform.parent = m_field_disp_info.PanelTutorial.transform;
                pop.transform.localPosition = new Vector3(0.0f, 145.0f, -200.0f);
                pop.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                pop.Set((pop_cb) =>
                {
                    //OKボタン
                    {
                        // OK ボタン.
                        var sound_mgr = Singleton<SoundManager>.GetInstance();
                        sound_mgr.PlaySE(eSound.BUTTON_1);

                        // Disabling the OK collider blocks a second submission while the request
                        // is in flight. It is enabled again only on failure, so the player can
                        // retry.
                        pop.m_ok_btn.GetComponent<BoxCollider>().enabled = false;
                        FieldComm.TutorialNameEntry(pop_cb, (connect_cb) =>
                        {
                            // On success, the returned name, play times and comment are copied
                            // into DataManager.user. The flow reaches NameInputFinished only after
                            // the popup's close finishes. On failure the step stays at
                            // NameInputWait.
                            if (connect_cb.IsOk() == true)
                            {
                                // 成功
                                DataManager.user.name = connect_cb.name;
                                DataManager.user.play_time_1 = connect_cb.play_time_1;
                                DataManager.user.play_time_2 = connect_cb.play_time_2;
                                DataManager.user.play_time_3 = connect_cb.play_time_3;
                                DataManager.user.comment = connect_cb.comment;

                                pop.CloseTutorialNameEntry(
                                    () =>
                                    {
                                        m_seq_no = (int)eTutorial900Step.NameInputFinished;
                                    }
                                  );
                            }
                            else
                            {
                                // 失敗.
                                pop.m_ok_btn.GetComponent<BoxCollider>().enabled = true;
                            }
                        });
                    }
                });

                // Set right after the popup is created, so this case runs only once; from here
                // progress depends on the callbacks.
                m_seq_no = (int)eTutorial900Step.NameInputWait;
            }
            break;

        case eTutorial900Step.NameInputFinished:    //! 名前入力完了
            {
                //ホーム情報要求
                DataManager.home = null;
                // Clears the held home data and starts a new request. Re-entering this step after
                // an error issues the request again.
                m_data_loader = DataLoader.LoadHomeData();

                ++m_seq_no;
            }
            break;

        case eTutorial900Step.LoadHomeDataResponseWait:
            {
                // Both the drama trigger and the loader must be ready. An error sends the flow
                // back to NameInputFinished for another request, so a failing load repeats until
                // one succeeds.
                if (m_drama_manager._IsWaitTrigger == false)
                {
                    break;
                }

                if (m_data_loader.m_is_ready == true)
                {
                    if (m_data_loader.m_is_error == false)
                    {
                        m_seq_no = (int)eTutorial900Step.LoadHomeDataFinished;
                    }
                    else
                    {
                        m_seq_no = (int)eTutorial900Step.NameInputFinished;
                    }
                    m_data_loader = null;
                }
            }
            break;

        case eTutorial900Step.LoadHomeDataFinished:
            {
                // Advances the tutorial step before leaving for the first field area, then ends
                // the drama; Finish idles from then on.
                Singleton<TutorialManager>.GetInstance().NextStep();

                //フィールドシーンへ
                DataManager.areaMstId = FieldDefine.FirstAreaMstId;
                var sm = Singleton<SceneManager>.GetInstance();
                sm.ChangeScene("FieldArea");

                AdLtv.TutorialEndLtv();

                //ドラマ終了
               EndPlay();

                m_seq_no = (int)eTutorial900Step.Finish;
            }
            break;

        // Waiting states: the tween and name entry callbacks move the flow on from them, and
        // Finish ends it.
        case eTutorial900Step.InfomationPopShowWait:
        case eTutorial900Step.InfomationPopCloseWait:
        case eTutorial900Step.NameInputWait:
        case eTutorial900Step.Finish:
            {
                //何もしない
            }
            break;
        }
    }
}
