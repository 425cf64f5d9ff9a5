/*
 * Checks whether the hero box is full and picks one of three limit messages. Each message's
 * confirm action opens a different follow-up screen.
 */
using UnityEngine;

public class PresentHeroLimit : MonoBehaviour
{
	public static bool IsOverUnit()
	{
		return DataManager.user.max_unit_num <= DataManager.user.unit_info.Length;
	}

	public static void DispDialog(GameObject obj)
	{
		MessageExDesc desc = new MessageExDesc();
		// The hard-limit check comes first, so the crystal-based messages appear only while the
		// box can still grow.
		if (DataManager.config.unit_conf.unit_max_limit_num <= DataManager.user.max_unit_num)
		{
			/*ハードリミットに達している場合は、拡張登録できないエラー文表示*/
			MessageHandle.Handle(eMessageCode.HeroLimitErr_3, delegate(bool result)
			{
				if (result)
				{
					Singleton<SceneManager>.GetInstance().ChangeScene("UnitMenu", null);
				}
			}, desc, obj);

			return;
		}
		if (DataManager.user.crystal <= 0)
		{
			/*シャーリー0の場合は、シャーリー購入誘導のエラー文挿入*/
			desc.param_3 = 1;
			desc.param_1 = DataManager.user.crystal;
			desc.param_2 = DataManager.user.max_unit_num;
			MessageHandle.Handle(eMessageCode.HeroLimitErr_2, delegate(bool result)
			{
				if (result)
				{
					PurchaseDialog.Create(obj, false, null);
				}
			}, desc, obj);
			return;
		}
		desc.param_5 = 1;
		desc.param_1 = DataManager.user.crystal;
		desc.param_2 = desc.param_1 - desc.param_5;
		desc.param_3 = DataManager.user.max_unit_num;
		// With 10 crystals and a maximum of 100, the parameters become 10, 9, 100 and 105.
		desc.param_4 = desc.param_3 + 5;

		MessageHandle.Handle(eMessageCode.HeroLimitErr_1, delegate(bool result)
		{
			if (result)
			{
				HeroboxExtendDialog.Create(obj, "Home", null);
			}
		}, desc, obj);
	}
}
