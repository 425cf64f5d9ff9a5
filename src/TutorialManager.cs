/*
 * Tracks the user's tutorial progress, kept as an int in tutorial_step, and maps each step to a
 * scene, the next step and a scene-specific player. StartTutorial loads the scene for the current
 * step. PlayTutorial, called from a scene, creates the player for that scene. NextStep advances
 * the stored step along step_info. Mini tutorials are gated separately by bits in
 * first_tutorial_bits.
 */
using UnityEngine;

public class TutorialManager : Singleton<TutorialManager>
{
	public enum eStep
	{
		Invalid = -1,
		/// <summary>
		/// None (0) means no tutorial is running; IsTutorial tests for exactly this value.
		/// </summary>
		None	= 0,

		S001_Agree		= 1,

		S001_Intro		= 10,
		S400_Hero		= 400,
		S500_Hermes		= 500,
		S600_Hermes2	= 600,
		S700_Gacha		= 700,
		S800_Hero		= 800,
		S900_Field		= 900,
	}

	[System.FlagsAttribute]
	public enum eFirstTutorialBit
	{
		/// <summary>
		/// Single bits, one per mini tutorial; All is the four combined.
		/// </summary>
		None	= 0,
		Shop	= 1 << 0,
		Menu	= 1 << 1,
		Ex		= 1 << 2,
		Multi	= 1 << 3,
		All		= 0x0F,
	}

	public struct StepInfo
	{
		public eStep curStep;
		public eStep nextStep;
		public string sceneName;
	}

	/// <summary>
	/// The last entry sets no nextStep, so it defaults to None (0), and NextStep from S900_Field
	/// ends the tutorial.
	/// </summary>
	public static readonly StepInfo[] step_info =
	{
		new StepInfo { curStep = eStep.S001_Intro,		nextStep = eStep.S400_Hero,		sceneName = "Opening" },

		new StepInfo { curStep = eStep.S400_Hero,		nextStep = eStep.S500_Hermes,		sceneName = "Home" },
		new StepInfo { curStep = eStep.S500_Hermes,		nextStep = eStep.S600_Hermes2,		sceneName = "Battle" },
		new StepInfo { curStep = eStep.S600_Hermes2,	nextStep = eStep.S700_Gacha,		sceneName = "Home" },
		new StepInfo { curStep = eStep.S700_Gacha,		nextStep = eStep.S800_Hero,			sceneName = "Home" },
		new StepInfo { curStep = eStep.S800_Hero,		nextStep = eStep.S900_Field,		sceneName = "UnitMenu" },
		new StepInfo { curStep = eStep.S900_Field,										sceneName = "FieldTop" },
	};

	public eStep GetTutorialStep()
	{
		// Reads as None when no user is loaded, so IsTutorial is then false.
		eStep current_step = eStep.None;
		if (DataManager.user != null)
		{
			current_step = (eStep)DataManager.user.tutorial_step;
		}
		return current_step;
	}

	public bool IsTutorial()
	{
		return (GetTutorialStep() != eStep.None);
	}

	public StepInfo GetCurrentInfo()
	{
		foreach (StepInfo i in step_info)
		{
			if (i.curStep == GetTutorialStep())
			{
				return i;
			}
		}
		// Any step not listed, such as S001_Agree (1), falls back to the first entry, which loads
		// "Opening".
		return step_info[0];
	}

	public void StartTutorial()
	{
		StepInfo step_info = GetCurrentInfo();

		Singleton<SceneManager>.GetInstance().ChangeScene(step_info.sceneName);
		
		HeaderController header = HeaderController.GetInstance();
		if (header)
		{
			header.FadeOut();
		}
	}

	public TutorialPlayer PlayTutorial()
	{
		if (!IsTutorial())
		{
			return null;
		}

		var current_step = GetTutorialStep();

		TutorialPlayer current_player = null;
		string current_scene = Singleton<SceneManager>.GetInstance().getCurrentScene();
		// Scenes without a case, including Battle, UnitDeck and UnitMerge, return null.
		switch (current_scene)
		{
			case "FieldSpArea":
				current_player = TutorialFieldSpAreaPlayer.Create(current_step);
				break;
			case "FieldArea":
				current_player = TutorialFieldAreaPlayer.Create(current_step);
				break;
			case "FieldTop":
				current_player = TutorialFieldTopPlayer.Create(current_step);
				break;
			case "FieldStage":
				current_player = TutorialFieldStagePlayer.Create(current_step);
				break;
			case "Gacha":
				current_player = TutorialGachaPlayer.Create(current_step);
				break;
			case "Home":
				current_player = TutorialHomePlayer.Create(current_step);
				break;
			case "Battle":
			case "UnitDeck":
			case "UnitMerge":
			default:
				break;
		}
		return current_player;
	}

	public bool IsPlayMiniTutorial(eFirstTutorialBit bit)
	{
		if (DLEF.Tutorial)
		{
			Debug.Log("(eFirstTutorialBit)DataManager.user.first_tutorial_bits >>> " + (eFirstTutorialBit)DataManager.user.first_tutorial_bits + "  | bit >>> " + bit);
		}
		// True when any bit of the argument is set in the user's bits.
		if ((bit & (eFirstTutorialBit)DataManager.user.first_tutorial_bits) == eFirstTutorialBit.None)
		{
			return false;
		}

		return true;
	}

	public MiniTutorialPlayer PlayMiniTutorial(eFirstTutorialBit bit)
	{
		MiniTutorialPlayer current_player = null;
		// A player is created only when the bit is not set; otherwise the result is null.
		if (!IsPlayMiniTutorial(bit))
		{
			current_player = MiniTutorialPlayer.Create(bit);
		}

		return current_player;
	}

	public HttpUpdateFirstTutorialReq CreateUpdateFirstTutorialRequestParam(eFirstTutorialBit target_bit)
	{
		HttpUpdateFirstTutorialReq param = new HttpUpdateFirstTutorialReq();

		// Gives the 1-based position of the highest set bit: Ex (4) shifts to 2 and then 1, ending
		// with n = 3. Shop gives 1, Multi gives 4, All (15) gives 4, and None also gives 1.
		long n = 1;
		long targetLong = (int)target_bit;
		while (targetLong > 1)
		{
			targetLong = targetLong >> 1;
			n++;

		}
		param.first_tutorial_bit_num = n;
				
		return param;
	}

	public void NextStep()
	{
		if (DataManager.user != null)
		{
			// Leaves the step unchanged when no user is loaded.
			DataManager.user.tutorial_step = (int)GetCurrentInfo().nextStep;
		}
	}
}
