/*
 * Enlarges the player's hero box, asking for confirmation or not depending on the scene it was
 * opened from. Create stores the parent, scene id and callback, then calls Init at once. Init
 * either calls Execute directly (for home and gacha) or opens a confirmation message, whose answer
 * either calls Execute or reports a status. Execute sends the server request, copies the returned
 * crystal count and maximum unit count into DataManager.user, and reports the result through the
 * same callback. A scene id not matched in Init does nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SMVarHeroBoxExtend = BaseSystemManager.SMVarHeroBoxExtend;

/// <summary>
/// 英雄箱増やすダイアログ
/// </summary>
public class HeroboxExtendDialog
{
	//Call back
	private Action<eHeroboxExtendStatus> m_close_callback;
	private GameObject m_parent;
	private string m_scene_id;

	//エクステンド時の文面情報を入れるDictionary
	static Dictionary<string ,int> wh;

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="parent">親オブジェクト</param>
	/// <param name="scene_id">シーンID(Home Gacha Shop FieldStage)</param>
	/// <param name="close_callback">閉じる時のコールバック</param>
	public static HeroboxExtendDialog Create(GameObject parent, string scene_id, Action<eHeroboxExtendStatus> close_callback = null)
	{
		HeroboxExtendDialog ret = new HeroboxExtendDialog();
		ret.m_close_callback = close_callback;
		ret.m_parent = parent;
		ret.m_scene_id = scene_id;
		// Init runs inside Create, so any confirmation message opens as soon as the object is
		// created.
		ret.Init();

		return ret;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	private void Init()
	{
		switch (m_scene_id)
		{
			case SMVarHeroBoxExtend.JumpSceneID_Home:
			case SMVarHeroBoxExtend.JumpSceneID_Gacha:
				//即座に拡張OK  Callコールバックの中身
				Execute();
				break;
			case SMVarHeroBoxExtend.JumpSceneID_FieldStage:
                // Arguments for the message text. param_2 is the current crystal count minus one,
                // so 5 becomes 4. param_4 is the raised maximum capped at unit_max_limit_num: 95
                // plus an increase of 10 is capped at 100.
                MessageExDesc param = new MessageExDesc();
				eMessageCode code;

				//変化前クリスタル(表示用)
				param.param_1 = DataManager.user.crystal;
				//消費クリスタル数
				param.param_2 = DataManager.user.crystal - 1;
				//変化前最大人数
				param.param_3 = DataManager.user.max_unit_num;
				//変化後最大人数
				param.param_4 = DataManager.user.max_unit_num + SMVarHeroBoxExtend.increase_hero_num;
				//最大数を超えた場合、最大数を超えない値にする
				if (param.param_4 > DataManager.config.unit_conf.unit_max_limit_num)
				{
					param.param_4 = DataManager.config.unit_conf.unit_max_limit_num;
				}
				//タイプ 英雄
				param.param_5 = 1;

				//本番値
				code = eMessageCode.HeroLimitErr_1;
				// The checks are ordered so that a full box (HeroLimitErr_3) overrides a crystal
				// shortage (HeroLimitErr_2), which overrides the extend message. For a shortage,
				// param_1 to param_3 are rewritten, while param_4 and param_5 keep the values set
				// above.
				if (DataManager.user.crystal < 1)
				{
					//クリスタルが足りないならクリスタル買いに行く時の文面	
					code = eMessageCode.HeroLimitErr_2;
					//変化前クリスタル(表示用)
					param.param_1 = DataManager.user.crystal;
					//変化前最大人数
					param.param_2 = DataManager.user.max_unit_num;
					//タイプ 英雄
					param.param_3 = 1;
				}
				if (DataManager.user.max_unit_num >= DataManager.config.unit_conf.unit_max_limit_num)
				{
					//満タンなら整理して削除しない限りは拡張させない時の文面	
					code = eMessageCode.HeroLimitErr_3;
				}

				//確認ダイアログ開く
				MessageHandle.Handle(code, (bool result) =>
				{
					// A yes answer maps by message: extend runs Execute, shortage reports
					// BuyCrystal and full box reports Arrange. Any no answer reports Cancel.
					if (result == true)
					{
						if (code == eMessageCode.HeroLimitErr_1)
						{
							//拡張できるよ
							Execute();
						}
						else if (code == eMessageCode.HeroLimitErr_2)
						{
							//クリスタル買いに行く場合
							if (m_close_callback != null)
							{
								m_close_callback(eHeroboxExtendStatus.BuyCrystal);
							}
						}
						else
						{
							//整理して削除してほしい
							if (m_close_callback != null)
							{
								m_close_callback(eHeroboxExtendStatus.Arrange);
							}
						}
					}
					else
					{
						//コールバック閉じる
						if (m_close_callback != null)
						{
							m_close_callback(eHeroboxExtendStatus.Cancel);
						}
					}
				}, param, m_parent);
				break;
			case SMVarHeroBoxExtend.JumpSceneID_Shop:
				//shopで開いた
				//即座に拡張OK
				eMessageCode shop_code = eMessageCode.HeroBoxExtendConfirm_1;
				// Same order of precedence as the field-stage case, but the code is chosen before
				// the arguments are built, and the arguments are not rewritten for a crystal
				// shortage.
				if (DataManager.user.crystal < 1)
				{
					//クリスタルが足りないならクリスタル買いに行く時の文面	
					shop_code = eMessageCode.HeroBoxExtendConfirm_2;
				}
				if (DataManager.user.max_unit_num >= DataManager.config.unit_conf.unit_max_limit_num)
				{
					//満タンなら整理して削除しない限りは拡張させない時の文面	
					shop_code = eMessageCode.HeroBoxExtendConfirm_3;
				}
				MessageExDesc shop_param = new MessageExDesc();

				//変化前クリスタル(表示用)
				shop_param.param_1 = DataManager.user.crystal;
				//消費クリスタル数
				shop_param.param_2 = DataManager.user.crystal - 1;
				//変化前最大人数
				shop_param.param_3 = DataManager.user.max_unit_num;
				//変化後最大人数
				shop_param.param_4 = DataManager.user.max_unit_num + SMVarHeroBoxExtend.increase_hero_num;
				//最大数を超えた場合、最大数を超えない値にする
				if (shop_param.param_4 > DataManager.config.unit_conf.unit_max_limit_num)
				{
					shop_param.param_4 = DataManager.config.unit_conf.unit_max_limit_num;
				}
				//タイプ 英雄
				shop_param.param_5 = 1;

				//確認ダイアログ開く
				MessageHandle.Handle(shop_code, (bool result) =>
				{
					// Unlike the field-stage case, yes on the full-box message reports Cancel
					// instead of Arrange. Yes on the shortage message reports BuyCrystal.
					if (result == true && shop_code == eMessageCode.HeroBoxExtendConfirm_1)
					{
						//拡張できるよ
						Execute();
					}
					else if (result == true)
					{
						//コールバック閉じる
						if (m_close_callback != null)
						{
							if (shop_code == eMessageCode.HeroBoxExtendConfirm_3)
							{
								m_close_callback(eHeroboxExtendStatus.Cancel);
							}
							else
							{
								m_close_callback(eHeroboxExtendStatus.BuyCrystal);
							}
						}
					}
					else
					{
						//コールバック閉じる
						if (m_close_callback != null)
						{
							m_close_callback(eHeroboxExtendStatus.Cancel);
						}
					}
				}, shop_param, m_parent);
				break;
		}
	}

	/// <summary>
	/// 実行
	/// </summary>
	private void Execute()
	{
        // Taken before the request, so the final message callback can ask which scene is current
        // when that message closes.
        SceneManager scene_mgr = Singleton<SceneManager>.GetInstance();
        //通信
        WebAPIRequestBase param = new WebAPIRequestBase();
		//ネットワークエラー発生後の自動リトライ条件
        param.SetAutoRetryCount(-1);

        // On failure, WebAPIResultHandle deals with the error and then the callback gets Fail. The
        // user's values are left unchanged.
        WebAPIRequest.Request<HttpIncreaseUnitMaxNumRes>("unit/increase_unit_max_num", param, (WebAPIResponseBase response) =>
        {
            HttpIncreaseUnitMaxNumRes res = response as HttpIncreaseUnitMaxNumRes;
            if (!res.IsOk())
            {
                // null以外は異常発生
                WebAPIResultHandle.Handle(res, (bool result) =>
                {
					//コールバック閉じる
					if (m_close_callback != null)
					{
						m_close_callback(eHeroboxExtendStatus.Fail);
					}
				});
                return;
            }

            // 値を更新
            DataManager.user.crystal = res.crystal;
            DataManager.user.max_unit_num = res.max_unit_num;

			//コールバック閉じる
			if (m_close_callback != null)
			{
				// The caller gets Ok before the extension message appears, and may later get End
				// as a second status.
				m_close_callback(eHeroboxExtendStatus.Ok);
			}

			//拡張しました、募集ダイアログを閉じる前に出すと一緒に表示されて見づらいので
			//募集ダイアログを閉じてから表示する(ここが実質コールバック)
			MessageHandle.Handle(eMessageCode.UnitBoxExtension, (bool result) =>
			{
				//募集ダイアログランキングタブ募集ボタンから開いた場合のみアンロックシーケンスへ
				if(scene_mgr.getCurrentScene() == "FieldStage")
				{
					// End is sent only when the message closes while FieldStage is the current
					// scene; other scenes get only Ok.
					m_close_callback(eHeroboxExtendStatus.End);
				}
			});
		});
    }

}
