// The start: stands in for the host program (the Unity player). It starts the stand-in server unless
// --server is given, points the game at it, registers the scene table, loads the first scene and runs
// frames, reading typed commands from standard input in place of the touch screen.
using System.Reflection;
using System.Text;
using UnityEngine;

public static class Program
{
	// Scene name -> root script, then the scripts of the scene's other objects, for the scenes of SceneDefine.
	static readonly (string scene, string script)[] SceneTable =
	{
		(SceneDefine.SceneAppInit, "AppInit"),
		(SceneDefine.SceneLogo, "Logo"),
		(SceneDefine.SceneTitle, "Title"),
		(SceneDefine.SceneDataTransition, "DataTransition"),
		(SceneDefine.SceneOpening, "Opening"),
		(SceneDefine.SceneMenu, "Menu FooterController"),
		(SceneDefine.SceneHome, "HomeController"),
		(SceneDefine.SceneUnitCatalog, "UnitCatalogSceneController"),
		(SceneDefine.SceneUnitDeck, "UnitDeckSceneController"),
		(SceneDefine.SceneUnitList, "UnitListSceneController"),
		(SceneDefine.SceneUnitMenu, "UnitMenuSceneController"),
		(SceneDefine.SceneUnitMerge, "UnitMergeSceneController"),
		(SceneDefine.SceneUnitMergeEvent, "UnitMergeEventController"),
		(SceneDefine.SceneUnitEvol, "UnitEvoSceneController"),
		(SceneDefine.SceneUnitEvolEvent, "EvolEvent"),
		(SceneDefine.SceneUnitShare, "UnitShareSceneController"),
		(SceneDefine.SceneUnitSell, "UnitSellSceneController"),
		(SceneDefine.SceneUnitExchange, "UnitExchangeSceneController"),
		(SceneDefine.SceneUserPassword, "DataPassword"),
		(SceneDefine.SceneFriend, "Friend"),
		(SceneDefine.SceneOption, "Option"),
		(SceneDefine.SceneShop, "Shop"),
		(SceneDefine.SceneProfile, "Profile"),
		(SceneDefine.SceneItemCatalog, "ItemCatalogScene"),
		(SceneDefine.SceneGacha, "GachaSceneController"),
		(SceneDefine.SceneGachaLot, "LotGachaEventScence"),
		(SceneDefine.SceneGachaEvent2, "GachaEventScence"),
		(SceneDefine.SceneGachaGetEvent2, "GetEventScence"),
		(SceneDefine.SceneFieldTop, "FieldTop"),
		(SceneDefine.SceneFieldArea, "FieldArea"),
		(SceneDefine.SceneFieldSpArea, "FieldSpArea"),
		(SceneDefine.SceneFieldStage, "FieldStage"),
		(SceneDefine.SceneBattleLobby, "LobbyManager"),
		(SceneDefine.SceneBattleRandomLobby, "LobbyRandomManager"),
		(SceneDefine.SceneBattle, "BattleManager InterfaceManager PlayerManager EnemyManager CpuManager StageManager BattlePacketManager EffectManager CameraManager"),
		(SceneDefine.SceneBattleResult, "BattleResult"),
		(SceneDefine.SceneTreasureBoxEvent, "TreasureBoxEvent"),
		(SceneDefine.SceneGuildTop, "GuildTop"),
	};

	// Prefab path -> the script it holds, where the code counts on the script without asking for it.
	static readonly (string path, Type script)[] PrefabTable =
	{
		("2D/Prefab/PlayerStatusInfo", typeof(HeaderController)),
		// the stage-clear cut-in, added with no script asked of it; it ends the battle when shown (BattleManager.InitResult)
		("2D/Battle/Prefab/BattleStageClear", typeof(PanelStageClear)),
	};

	// Script field -> the size of the array that its prefab gives it, where the code counts on the size.
	static readonly (Type script, string field, int size)[] ArrayTable =
	{
		// one collider per unit position of Home
		(typeof(HomeMenuController), "m_CharacterColli", (int)HomeController.eUnit.Max),
		// the battle's three treasure icons (PanelBattleInfo.Awake)
		(typeof(PanelBattleInfo), "objTreasure", 3),
		// the battle's mana icons, one to eight (PanelBattleInfo.GetManaPosition)
		(typeof(PanelBattleInfo), "transManaNull", 8),
		// a direction marker's three icons: unit, boss, goal (StatusDirection.Initialize)
		(typeof(StatusDirection), "objPositionIcon", 3),
		(typeof(StatusDirection), "transPositionDir", 3),
		// the three set voice messages (InterfaceManager.RefreshVoiceList)
		(typeof(InterfaceManager), "transVoiceList", 3),
		// a unit cut-in's two texts: the comment and the player's name (CutInUnit.setInfoType)
		(typeof(CutInUnit), "lbText", 2),
		// the stage clear's two rankings: attack and support (PanelSectionResult.eResultType)
		(typeof(PanelStageClear), "resultData", 2),
	};

	// Script field -> the names of its array's elements, where the code reads them.
	static readonly (Type script, string field, string[] names)[] ArrayNamesTable =
	{
		// the footer's entries are named after the scenes they open, in TutorialFooterBtnController.FooterType's order
		(typeof(FooterController), "m_FooterMenu", new[] { SceneDefine.SceneHome, SceneDefine.SceneFieldTop, SceneDefine.SceneUnitMenu, SceneDefine.SceneGacha, SceneDefine.SceneShop, SceneDefine.SceneUserMenu }),
		// the stage detail's start buttons, in StageDetailInfo.eButtonType's order: OnClickStart tells them by name
		(typeof(StageDetailInfo), "m_buttons", new[] { "StartButtonSingle", "StartButtonMulti", "StartButtonRoomMake", "StartButtonIdLobbyEnter", "StartButtonChallengeRoomMake", "StartButtonChallengeRandom" }),
	};

	// Script fields that their prefab leaves empty, where the code sets them at run time and a blank one would act.
	static readonly (Type script, string field)[] UnsetTable =
	{
		// a unit's slot, gauges and the units it heals, targets and throws: set by PlayerManager, UnitController.Initialize and its states
		(typeof(UnitController), "mySlot"),
		(typeof(UnitController), "healUnit"),
		(typeof(UnitController), "targetUnit"),
		(typeof(UnitController), "throwingUnit"),
		(typeof(UnitController), "gauge"),
		(typeof(UnitController), "gaugeSlot"),
		// the unit set on a flag (FlagController.Initialize clears it; PlayerManager sets it)
		(typeof(FlagController), "controller"),
	};

	public static int Main(string[] args)
	{
		string server = null;
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--server") server = args[i + 1];
		}
		StandInServer host = null;
		if (server == null)
		{
			host = StandInServer.Start();
			server = host.Url;
		}
		Boot(server);
		Run(Console.In, Console.Out);
		host?.Dispose();
		return 0;
	}

	/// <summary>Points the game at the server, registers the scene table and loads the first scene.</summary>
	public static void Boot(string server)
	{
		WebAPIConfig.ChangeWebAccess(server);
		ResourceConfig.ChangeResourceAccess(server);
		WebAPIConfig.ChangeRedirectAccess(server);
		Assembly game = typeof(SceneDefine).Assembly;
		foreach (var (scene, scripts) in SceneTable)
		{
			Type[] types = scripts.Split(' ').Select(game.GetType).ToArray();
			// a scene that loads inside Menu has the root object that SceneLoader looks for to unload it
			string root = SceneDefine.IsMenuScene(scene) ? SceneDefine.InnerSceneMenuRoot : scene;
			if (types[0] != null) Host.RegisterScene(scene, root, types[0], types.Skip(1).ToArray());
		}
		foreach (var (path, script) in PrefabTable) Host.RegisterPrefab(path, script);
		foreach (var (script, field) in UnsetTable) Host.RegisterUnsetField(script, field);
		foreach (var (script, field, size) in ArrayTable) Host.RegisterArraySize(script, field, size);
		foreach (var (script, field, names) in ArrayNamesTable) Host.RegisterArrayNames(script, field, names);
		Application.LoadLevel(SceneDefine.SceneAppInit);
	}

	/// <summary>Reads the typed commands one a line; prints the screen when the input ends.</summary>
	public static void Run(TextReader input, TextWriter output)
	{
		Host.Output = line => output.WriteLine(line);
		string line;
		while ((line = input.ReadLine()) != null)
		{
			if (!Command(line.Trim(), output)) return;
		}
		output.Write(Screen());
	}

	/// <summary>Runs one command; false on quit.</summary>
	public static bool Command(string line, TextWriter output)
	{
		string[] words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return true;
		switch (words[0])
		{
		case "quit":
			return false;
		case "frames":
			for (int i = int.Parse(words[1]); i > 0; i--) Frame();
			break;
		case "wait":
			// Counted in frames of the fixed step, so that a paused game (timeScale 0) still comes back.
			for (int i = (int)(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture) * 30); i > 0; i--) Frame();
			break;
		case "click":
			{
				string method = words.Length > 2 ? words[2] : "OnClick";
				GameObject[] targets = FindAll(words[1]);
				if (targets.Length == 0) { output.WriteLine("no active object " + words[1]); break; }
				// of objects of the same name, the one whose own script takes the click
				Click(targets.FirstOrDefault(go => Handles(go, method)) ?? targets[0], method);
				Frame();
			}
			break;
		case "type":
			{
				GameObject target = Find(words[1]);
				UIInput input = target != null ? target.GetComponent<UIInput>() : null;
				if (input == null) { output.WriteLine("no input " + words[1]); break; }
				input.text = words.Length > 2 ? words[2] : "";
				Frame();
			}
			break;
		case "screen":
			output.Write(Screen());
			break;
		default:
			output.WriteLine("unknown command " + words[0]);
			break;
		}
		return true;
	}

	/// <summary>One frame. Frames run faster than real time, but the server answers in real time: while a
	/// web API request or an asset bundle load (its download and the cache it writes on a worker thread)
	/// is on its way, a little real time passes with each frame, as on a device.</summary>
	static void Frame()
	{
		WireTweens();
		Host.Frame();
		if (UnityEngine.Object.FindObjectsOfType<WebAPIRequest>().Length > 0 || UnityEngine.Object.FindObjectsOfType<ResourceLoader>().Length > 0) Thread.Sleep(10);
	}

	static readonly HashSet<MonoBehaviour> s_wired = new HashSet<MonoBehaviour>();

	/// <summary>The tween wiring that the missing prefabs hold: a script with a TweenEventReceiver(UITweener)
	/// handler is the receiver of the tweens in its own fields, as its prefab sets them.</summary>
	static void WireTweens()
	{
		foreach (MonoBehaviour script in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
		{
			if (!s_wired.Add(script)) continue;
			Type type = script.GetType();
			const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			if (type.GetMethod("TweenEventReceiver", All, null, new[] { typeof(UITweener) }, null) == null) continue;
			for (; type != typeof(MonoBehaviour); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(All | BindingFlags.DeclaredOnly))
				{
					if (field.GetValue(script) is UITweener tween && string.IsNullOrEmpty(tween.callWhenFinished))
					{
						tween.eventReceiver = script.gameObject;
						tween.callWhenFinished = "TweenEventReceiver";
					}
				}
			}
		}
		s_wired.RemoveWhere(script => script == null);
	}

	/// <summary>Sends METHOD to the clicked object; where none of its scripts has it, to the nearest parent
	/// that does, with the clicked object, as a UIButtonMessage aimed at that parent sends it.</summary>
	static void Click(GameObject target, string method)
	{
		for (Transform t = target.transform; t != null; t = t.parent)
		{
			if (!Handles(t.gameObject, method)) continue;
			if (t == target.transform) target.SendMessage(method, SendMessageOptions.DontRequireReceiver);
			else t.gameObject.SendMessage(method, target, SendMessageOptions.DontRequireReceiver);
			return;
		}
	}

	static bool Handles(GameObject go, string method)
	{
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		return go.GetComponents<MonoBehaviour>().Any(c => c.GetType().GetMethod(method, All) != null);
	}

	/// <summary>The active object at PATH: a name, or Parent/Child.</summary>
	public static GameObject Find(string path)
	{
		return FindAll(path).FirstOrDefault();
	}

	static GameObject[] FindAll(string path)
	{
		string[] parts = path.Split('/');
		return UnityEngine.Object.FindObjectsOfType<GameObject>().Where(go =>
		{
			if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) return false;
			Transform t = go.transform;
			int i = parts.Length - 2;
			for (; i >= 0 && t.parent != null && t.parent.name == parts[i]; i--) t = t.parent;
			return i < 0;
		}).ToArray();
	}

	/// <summary>The scene name, the active labels' texts and the objects that take clicks.</summary>
	public static string Screen()
	{
		var sb = new StringBuilder();
		sb.AppendLine("scene " + Application.loadedLevelName);
		foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>())
		{
			if (label.gameObject.activeInHierarchy && !string.IsNullOrEmpty(label.text))
				sb.AppendLine("label " + Path(label.transform) + ": " + label.text);
		}
		foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>())
		{
			if (!go.activeInHierarchy) continue;
			foreach (string method in ClickMethods(go)) sb.AppendLine("click " + Path(go.transform) + " " + method);
		}
		return sb.ToString();
	}

	/// <summary>The methods a button wired to this object would send: OnClick (a UIButtonMessage passes it on) and the OnClickX handlers.</summary>
	static IEnumerable<string> ClickMethods(GameObject go)
	{
		var methods = new SortedSet<string>();
		foreach (Component c in go.GetComponents<Component>())
		{
			if (c is UIButtonMessage) methods.Add("OnClick");
			for (Type type = c.GetType(); type != null && type.Assembly == typeof(SceneDefine).Assembly; type = type.BaseType)
			{
				foreach (MethodInfo m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name.StartsWith("OnClick") && m.GetParameters().Length == 0) methods.Add(m.Name);
				}
			}
		}
		return methods;
	}

	static string Path(Transform t)
	{
		string path = t.name;
		for (t = t.parent; t != null; t = t.parent) path = t.name + "/" + path;
		return path;
	}
}
