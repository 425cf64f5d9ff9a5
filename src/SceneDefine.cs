/*
 * Central registry of scene names, which SceneLoader passes as level names to LoadLevelAsync and
 * LoadLevelAdditiveAsync, plus per-scene text tables and category tests. The title table gives
 * header titles and the description table gives footer marquee text; both are keyed by scene name
 * and indexed by a sub-page number. The Is...Scene predicates group names by plain string
 * equality. IsMenuScene decides whether SceneLoader swaps the inner scene inside the Menu level or
 * loads a full level. The field, gacha and hero groups decide which caches are dropped when the
 * player leaves them.
 */
using UnityEngine;
using System.Collections.Generic;

public static class SceneDefine
{
	public const string SceneAppInit		= "AppInit";
	public const string SceneLogo			= "Logo";
	public const string SceneTitle			= "Title";
	public const string SceneDataTransition	= "DataTransition";
	public const string SceneOpening		= "Opening";

	public const string SceneMenu			= "Menu";
	public const string SceneReturnMenu		= "Return";

	public const string SceneHome			= "Home";

	public const string SceneUnitCatalog	= "UnitCatalog";
	public const string SceneUnitDeck		= "UnitDeck";
	public const string SceneUnitList		= "UnitList";
	public const string SceneUnitMenu		= "UnitMenu";
	public const string SceneUnitMerge		= "UnitMerge";
	public const string SceneUnitMergeEvent	= "MergeEvent";
	public const string SceneUnitEvol		= "UnitEvol";
	public const string SceneUnitEvolEvent	= "EvolEvent";
	public const string SceneUnitShare		= "UnitShare";
	public const string SceneUnitSell		= "UnitSell";
	public const string SceneUnitExchange	= "UnitExchange";

	public const string SceneUserMenu		= "UserMenu";
	public const string SceneUserPassword	= "UserPassword";
	public const string SceneFriend			= "FriendList";
	public const string SceneOption			= "Option";
	public const string SceneShop			= "Shop";
	public const string SceneProfile		= "Profile";
	public const string SceneHelp			= "Help";
	public const string SceneCredit			= "Credit";
	public const string SceneSupport		= "Support";
	public const string SceneItemCatalog	= "ItemCatalog";
	public const string SceneCrystalConfirm	= "CrystalConfirm";
	public const string SceneLobbi			= "Lobbi";
	public const string SceneReview			= "Review";

	public const string SceneGacha			= "Gacha";
	public const string SceneGachaLot		= "LotGachaEvent";
	public const string SceneGachaEvent2	= "GachaEvent2";
	public const string SceneGachaGetEvent2	= "GetEvent2";

	public const string SceneFieldTop		= "FieldTop";
	public const string SceneFieldArea		= "FieldArea";
	public const string SceneFieldSpArea	= "FieldSpArea";
	public const string SceneFieldStage		= "FieldStage";
	/// <summary>
	/// Has no Scene prefix and belongs to no category test, so IsMenuScene returns false for it and
	/// SceneLoader loads it as a full level.
	/// </summary>
	public const string SummonersRankingEventList	= "SummonersRankingEventList";

	public const string SceneBattleLobby	= "BattleLobby";
	public const string SceneBattleRandomLobby	= "BattleRandomLobby";
	public const string SceneBattle			= "Battle";
	public const string SceneBattleResult	= "BattleResult";

	public const string SceneTreasureBoxEvent	= "TreasureBoxEvent";

	public const string SceneGuildTop		= "GuildTop";

	/// <summary>
	/// The debug scenes belong to no category either, so each one loads as a full level with the
	/// default BGM.
	/// </summary>
	public const string SceneDebugMenu			= "DebugMenu";
	public const string SceneDebug2D			= "DebugImage";
	public const string SceneDebugEventViewer	= "EventViewer";
	public const string SceneDebugModelViewer	= "ModelViewer";
	public const string SceneDebugModelStress	= "ModelTest";
	public const string SceneDebugSocketTest	= "SocketTest";
	public const string SceneDebugWebview		= "WebviewTest";
	public const string SceneDebugExceptionHandler = "ExceptionHandler";

	/// <summary>
	/// Name of the root object that SceneLoader.ChangeMenu finds and destroys before adding the
	/// next menu scene. On a menu-to-menu move, content under this root is removed while the Menu
	/// level around it stays loaded.
	/// </summary>
	public const string InnerSceneMenuRoot = "InMenuObject";

	// シーン名(タイトル表示用の呼び名)
	public static class sceneTable
	{
		/// <summary>
		/// Each alias holds the same scene-name string as the matching Scene constant, so either
		/// spelling keys the same table entries.
		/// </summary>
		public const string UserPassword	= SceneUserPassword;
		public const string ItemCatalog	= SceneItemCatalog;
		public const string Option		= SceneOption;
	}

	/*
	 * シーン名とタイトルのペア
	 * */
	static Dictionary<string,string[]>		m_scene_title_table = new Dictionary< string, string[]>() {
		{ SceneDataTransition,	 new string[]{ "データ引継ぎ設定" } },
		{ SceneHome,			 new string[]{ "ホーム", "プレゼント" } },
		{ SceneUserMenu,		 new string[]{ "メニュー" } },
		{ SceneReview,			 new string[]{ "レビュー" } },
		{ SceneItemCatalog,		 new string[]{ "アイテム" } },
		{ SceneProfile,			 new string[]{ "プレイヤー情報" } },
		{ SceneOption,			 new string[]{ "オプション" } },
		{ SceneUserPassword,	 new string[]{ "データ引継ぎ" } },
		{ SceneFriend,			 new string[]{ "フレンド" } },
		{ SceneUnitDeck,		 new string[]{ "パーティ編成", "ヒーロー 一覧" } },
		{ SceneUnitMerge,		 new string[]{ "強化ベース選択", "ヒーロー強化", "素材選択", "強化確認" } },
		{ SceneUnitEvol,		 new string[]{ "進化ベース選択", "ヒーロー進化", "進化確認", "進化獲得演出"} },
		{ SceneUnitList,		 new string[]{ "ヒーロー 一覧" } },
		{ SceneUnitSell,		 new string[]{ "ヒーロー売却", "売却確認" } },
		{ SceneUnitExchange,	 new string[]{ "ヒーロー交換", "交換確認" } },
		{ SceneUnitCatalog,		 new string[]{ "ヒーロー図鑑", "図鑑報酬" } },
		{ SceneUnitShare,		 new string[]{ "シェアヒーロー", "確認画面" } },
	};
	/// <summary>
	/// Returns the title at index for a known scene. An unknown scene, or an index at or past the
	/// end, gives an empty string. E.g. (SceneUnitMerge, 2) gives the third entry and
	/// (SceneUnitMerge, 4) gives empty. A negative index throws IndexOutOfRangeException.
	/// </summary>
	static public string GetSceneTitle( string scene_name, int index=0 )
	{
		string s = string.Empty;
		if( m_scene_title_table.ContainsKey(scene_name) == true )
		{
			var param = m_scene_title_table[scene_name];
			if( index < param.Length )
			{
				s = param[index];
			}
		}
		return s;
	}

	/*
	 * シーン名と説明文のペア
	 * */
	const string kMaqueeSelectHero = "右上のソートボタンでヒーローの並び替え、表示切り替えが" +
										"行えます。ヒーロー長押しで、詳細を見る事ができます。";
	/// <summary>
	/// Footer marquee texts; SceneLoader's UpdateFooter reads only index 0, and later entries are
	/// reached only through an explicit index. kMaqueeSelectHero is shared between UnitList index 0
	/// and UnitDeck index 2, and scenes not listed here get an empty string.
	/// </summary>
	static Dictionary<string,string[]>		m_scene_desc_table = new Dictionary< string, string[]>() {
		{ SceneFieldTop,		new string[]{
			"遊びたいモードをタッチしてください。禁断の地はソロ、天空の楽園ではイベント、ロビーでは友達と一緒に遊ぶことができます。",
			"開催中のランキング、開催終了したランキングを閲覧する事が出来ます。ランキングptを貯めて報酬を手に入れましょう！",

			}
		},
		{ SceneFieldArea,		new string[]{
			"遊びたいエリアをタッチしてください。　右上の天空の楽園をタッチすると、期間限定のイベントが開催されているマップに移動します。",
			}
		},
		{ SceneFieldSpArea,		new string[]{
			"遊びたいエリアをタッチしてください。　イベントに参加しましょう！　ここでしか手に入らない限定報酬があるかも！？",
			}
		},
		{ SceneFieldStage,		new string[]{
			"遊びたいステージをタッチしてください。　推奨レベルで難易度をチェック、どのステージに挑戦するかを決めましょう。",
			"ロビーを作った友達から、プレイヤーＩＤとＰＡＳＳを教えてもらいましょう。",
			"ヒーローのアイコンをタッチすると、フレンドのヒーローを借りる事ができます。　フレンドを増やして、色々なヒーローとバトルをしましょう！",
			"一度借りたヒーローは、２４時間後に再び選ぶ事ができるようになります。　ヒーロー長押しで、詳細を見る事ができます。",
			"ロビーを作ったら、友達にプレイヤーＩＤとＰＡＳＳを教えましょう。　ロビーに友達が揃ったらバトル開始です！",
			"パーティを決めたら、友達の作ったロビーに入りましょう。　ロビーで友達が待っています。",
			}
		},
		{ SceneHome,		new string[]{
			"ヒーローをタッチすると、パラメータを見る事ができます。　お知らせの確認や、プレゼントの受け取りができます。",
			"プレゼントの受け取りができます。　新しいプレゼントが来ていないか、ときどきチェックをしてみましょう。",
			"プレゼントを受け取った履歴です。　フレンドを増やすとクリスタルがプレゼントされてお得です。",
			}
		},
		{ SceneFriend,		new string[]{
			"あなたのフレンドのリストです。　フレンド解除ボタンを押すと、フレンドを解除する事ができます。",
			"あなたにフレンド申請を行ったプレイヤーのリストです。　相手プレイヤーのフレンドリストが一杯の場合は承認ができません。",
			"プレイヤーを検索し、フレンド申請をすることができます。　友達のプレイヤーＩＤを聞いて、フレンド申請をしましょう。",
			}
		},
		{ SceneGacha,		new string[]{
			"回したいガチャをタッチしてください。　ガチャを回して、新しいヒーローをゲットしましょう！",
			"クリスタルを使って回せる期間限定のガチャです。　欲しいヒーローがいたら、イベントが終わる前にガチャを回しましょう！",
			"クリスタルを使って回せるガチャです。　R以上のヒーローをゲットするチャンス！",
			"レアチケットを使って回せるガチャです。　強いヒーローをゲットするチャンス！",
			"絆ptを使って回せるガチャです。　強化素材をゲットして、ヒーローを強くしよう！",
			"メモリーストーンを使って回せるガチャです。進化オーブをゲットしよう！",
			"ガチャチケットを使って回せるガチャです。　強いヒーローをゲットするチャンス！",

			}
		},
		{ SceneShop,		new string[]{
			"クリスタルやアイテムの購入、ヒーロー枠の最大数を増やす事ができます。　セールはとってもお得なので、セールが始まったらチェックしましょう！",
			string.Empty,
			string.Empty,
			string.Empty,
			}
		},
		{ SceneUnitMenu,	new string[]{
			"パーティ編成や、ヒーローの強化・進化・売却などを行えます。　ヒーローを成長させて強いパーティを編成し、手強いステージのクリアを目指しましょう！",
			}
		},
		{ SceneUnitMerge,	new string[]{
			"強化したいヒーローを選択してください。　ヒーロー長押しで、詳細を見る事ができます。",
			"強化するためのヒーローや素材を選択してください。　問題が無ければ、右下の強化ボタンをタッチしてください。",
			"強化するためのヒーローや素材を選択してください。　ヒーロー長押しで、詳細を見る事ができます。",
			}
		},
		{ SceneUnitEvol,	new string[]{
			"進化させたいヒーローを選択してください。　ヒーロー長押しで、詳細を見る事ができます。",
			"進化をさせるためには、決められた素材が必要です。　問題が無ければ、右下の進化ボタンをタッチしてください。",
			}
		},
		{ SceneUnitSell,	new string[]{
			"売却したいヒーローをタッチしてください。　一度に１０体までまとめて選択できます。　ヒーロー長押しで、詳細を見る事ができます。",
			}
		},
		{ SceneUnitExchange,	new string[]{
			"交換したいヒーローをタッチしてください。　一度に１０体までまとめて選択できます。　ヒーロー長押しで、詳細を見る事ができます。",
			}
		},
		{ SceneUnitList,	new string[]{
			kMaqueeSelectHero,
			}
		},
		{ SceneUnitDeck,	new string[]{
			"右上のボタンから、パーティを切り替える事ができます。　ヒーロー長押しで、詳細を見る事ができます。",
			"編成したいパーティを選んでください。　バトル開始前にパーティを切り替える事ができます。",
			kMaqueeSelectHero,
			}
		},
		{ SceneUnitCatalog,	new string[]{
			"ヒーローを選択すると、詳細を見る事ができます。　図鑑が埋まると、右上のボタンから報酬を受け取る事ができます。",
			"図鑑報酬の受け取りができます。　新しい図鑑報酬がないか、ときどきチェックをしてみましょう。",
			"図鑑報酬を受け取った履歴です。　イベントの中には、そのイベントでしか獲得できないヒーローもいます。　積極的にイベントに参加しましょう！",
			}
		},
		{ SceneUnitShare,	new string[]{
			"フレンドに貸すヒーローを選択してください。　フレンドにヒーローを貸すと、絆ptを獲得する事ができます。",
			}
		},
		{ SceneGuildTop,	new string[]{
			"ギルドの勧誘、設立が出来ます。ギルドに入ってギルドメンバーとポイッとヒーローを楽しみましょう！",
			"ゲーム内のユーザーが作成したギルドを検索する事が出来ます。気になるギルドがあったら入団してみましょう！",
			"自分のギルドを設立する事が出来ます。存在するギルド名は、つける事が出来ません。",
			"各ギルドからの勧誘状況と、各ギルドへの申請状況が確認できます。",
			"ギルドメンバーとは、画面右上のチャットボタンからチャットをする事が出来ます。",
			"あなたのギルドに他ユーザーを勧誘する事ができます。仲間をどんどん増やしてギルドを盛り上げていきましょう！",
			"各ユーザーからの入団依頼と、各ユーザーへの勧誘状況が確認できます。",
			"ギルドの情報を変更できます。あなたが目指したいギルドの情報に変更しましょう！",
			"マスターを他メンバーに交代する事ができます。交代するとマスターの権限を失います。",
			"ギルドメンバーを除名する事ができます。",
			"ギルドのメンバー全員のリストです。",
			}
		},
		{ SceneUserMenu,	new string[]{
			"解らない事があったら、ヘルプをタッチしてください。　色々な機能を使って、ゲームをより楽しんでください。",
			}
		},
		{ SceneReview,	new string[]{
			"レビューを投稿しよう！",
			}
		},
		{ SceneItemCatalog,	new string[]{
			"所持しているアイテムの確認ができます。　アイテムはセールがお得！　セールが行われていないか、ときどきショップをチェックしましょう。",
			}
		},
		{ SceneProfile,	new string[]{
			"プレイヤー情報の確認と設定ができます。　フレンドにアピールするコメントを設定しましょう。",
			}
		},
		{ SceneOption,	new string[]{
			"音の設定やプッシュ通知の設定ができます。　プレイスタイルに応じて、遊びやすい設定に調整をしてください。",
			}
		},
		{ SceneUserPassword,	new string[]{
			"この端末から他の端末にデータを引き継ぐために必要な、パスワードの設定を行います。",
			}
		},
	};
	/// <summary>
	/// Here index is checked only for the scene being present. For a known scene it must lie within
	/// that scene's array, or the lookup throws IndexOutOfRangeException. E.g. (SceneShop, 3)
	/// returns the empty string stored in the table, (SceneShop, 4) throws, and an unlisted scene
	/// returns empty for any index.
	/// </summary>
	static public string GetSceneDesc( string scene_name, int index=0 )
	{
		string s = string.Empty;
		if( m_scene_desc_table.ContainsKey(scene_name) == true )
		{
			var param = m_scene_desc_table[scene_name];
			s = param[index];
		}
		return s;
	}

	/**
	 * メニューシーン
	 */
	static public bool IsMenuScene(string name)
	{
		// A scene counts as a menu scene if it is in the gacha, user menu, field, hero or guild
		// group, or is Home (Home also matches through IsGuildScene). The battle and startup
		// scenes such as Title and Logo are excluded. E.g. FieldStage → true, Battle → false.
		return IsGachaScene(name) || IsUserMenuScene(name) || IsFieldScene(name) || IsHeroScene(name) || IsGuildScene(name) || (name == SceneHome);
	}

	/**
	 * ガチャシーン
	 */
	static public bool IsGachaScene(string name)
	{
		// Comparisons use string ==, which is ordinal and case-sensitive; a null name matches
		// nothing in any of these tests.
		return (name == SceneGacha)
				|| (name == SceneGachaLot)
				|| (name == SceneGachaEvent2)
				|| (name == SceneGachaGetEvent2);
	}

	/**
	 * バトルシーン
	 */
	static public bool IsBattleScene(string name)
	{
		// These lie outside IsMenuScene, so moving into or out of them loads a full level: the
		// target itself, or the Menu level first when the target is a menu scene.
		return (name == SceneBattleLobby)
				|| (name == SceneBattleRandomLobby)
				|| (name == SceneBattle)
				|| (name == SceneBattleResult);
	}

	/**
	 * ユーザーメニューシーン
	 */
	static public bool IsUserMenuScene(string name)
	{
		// Twelve names. Shop gets its own BGM in SceneLoader, and the rest of this group fall back
		// to the default track.
		return (name == SceneUserMenu)
				|| (name == SceneUserPassword)
				|| (name == SceneFriend)
				|| (name == SceneOption)
				|| (name == SceneShop)
				|| (name == SceneProfile)
				|| (name == SceneHelp)
				|| (name == SceneCredit)
				|| (name == SceneSupport)
				|| (name == SceneItemCatalog)
				|| (name == SceneReview)
				|| (name == SceneCrystalConfirm);
	}

	/**
	 * 地上シーン
	 */
	static public bool IsFieldScene(string name)
	{
		// Leaving this group for any scene outside it makes SceneLoader delete the WorldMap cache;
		// moving between these four keeps it.
		return (name == SceneFieldTop)
				|| (name == SceneFieldArea)
				|| (name == SceneFieldSpArea)
				|| (name == SceneFieldStage);
	}

	/**
	 * ヒーローシーン
	 */
	static public bool IsHeroScene(string name)
	{
		// Includes the merge and evolve event scenes, so moving from a hero menu to those keeps
		// the UnitIcon cache. Leaving for any scene outside this list deletes it.
		return (name == SceneUnitCatalog)
				|| (name == SceneUnitDeck)
				|| (name == SceneUnitList)
				|| (name == SceneUnitMenu)
				|| (name == SceneUnitMerge)
				|| (name == SceneUnitMergeEvent)
				|| (name == SceneUnitEvol)
				|| (name == SceneUnitEvolEvent)
				|| (name == SceneUnitShare)
				|| (name == SceneUnitSell)
				|| (name == SceneUnitExchange);
	}

	/**
	 * ギルドシーン
	 */
	static public bool IsGuildScene(string name)
	{
		// Home is in this group and is also tested directly in IsMenuScene.
		return (name == SceneGuildTop)
				|| (name == SceneHome);
	}
}
