/*
 * Holds the game's dialog texts and hands them out as MessageDesc records keyed by eMessageCode.
 * Fixed messages live in one static table that is built once, before the class is first used.
 * GetMessageDesc scans that table and returns the stored instance itself, so every call for the
 * same code gets the same object. Messages whose text depends on runtime numbers or names are
 * built fresh on each call by CreateCommonMessageDesc. It reads values from a MessageExDesc and
 * can set that argument's useLawLink flag. GetCommonMsgList runs a fixed set of those codes with
 * one blank MessageExDesc to produce sample dialogs, and no method here requires a particular call
 * order.
 */
using System.Collections.Generic;
using UnityEngine;

// 共通メッセージ
public class Message
{

	// システム共通メッセージ
	// 毎回リソースでメモリ領域を消費しないよう最初に定義されたものを使う
	private static MessageDesc[] m_sys_message_table = new MessageDesc[]
	{
		new MessageDesc(),
		new MessageDesc(){
			code = eMessageCode.WebviewLoadError,
			message = "読み込みに失敗しました。",
			ok = "OK" ,
		},
		new MessageDesc(){
			code = eMessageCode.Execption,
			message = "エラーが発生しました。\nタイトルに戻ります。" ,
			ok = "OK",
		},
		new MessageDesc(){
			code = eMessageCode.FailToInitMasterData,
			message = "データのロードに失敗しました。\n通信環境をお確かめください。" ,
		},
		new MessageDesc(){
			code = eMessageCode.FailToDataTransition,
			title = "データ引継ぎ",
			message = "データ移行に失敗しました。\nIDとパスワードを再確認ください。\n\n※なおパスワードは、発行から2週間のみ有効です。\n期限が過ぎている場合は、\n旧端末から再度パスワードを発行してください。" ,
		},
		new MessageDesc(){
			code = eMessageCode.DataTransitionOk,
			title = "データ引継ぎ",
			message = "データの引継ぎに成功しました。\n新端末でもプレイしていただき\n誠にありがとうございます。\nこれからも何卒よろしくお願い致します。" ,
		},
		new MessageDesc(){
			code = eMessageCode.PasswordMissError,
			message = "パスワード入力上部と下部で違います。",
		},
		new MessageDesc(){
			code = eMessageCode.PasswordLengthNotEnough,
			message = "パスワードは6文字以上12文字以下です。",
		},
		new MessageDesc(){
			code = eMessageCode.PasswordNotAlphanumeric,
			message = "パスワードは英数字です。",
		},
		new MessageDesc(){
			code = eMessageCode.InputMyIDError,
			message = "他人のプレイヤーIDを入力してください。",
		},
		new MessageDesc(){
			code = eMessageCode.AppVersionUp,
			message = "最新アプリが存在します。\nダウンロードしますか？",
			ok = "はい",
			no = "いいえ",
		},
		new MessageDesc(){
			code = eMessageCode.AppVersionUpMust,
			message = "最新アプリが存在します。",
		},
		new MessageDesc(){
			code = eMessageCode.ResourceDlError,
			message = "ファイルのダウンロードに失敗しました。\n通信環境をお確かめのうえ、\n再度ダウンロードしてください。",
		},
		new MessageDesc(){
			code = eMessageCode.LoginError,
			message = "ログインに失敗しました。",
		},
 		new MessageDesc(){
 			code = eMessageCode.PurchaseListError,
 			message = "商品リストの取得に失敗しました。",
 		},
		new MessageDesc(){
			code = eMessageCode.PurchaseError,
			message = "商品購入ができませんでした。",
		},
		new MessageDesc(){
			code = eMessageCode.PurchaseOutOfDayError,
			message = "この商品は販売期間外です。",
		},
		new MessageDesc(){
			code = eMessageCode.PurchaseDisable,
			message = "現在クリスタルを\n購入することはできません。",
		},
		new MessageDesc(){
			code = eMessageCode.PurchaseConsumeSuccess,
			message = "決済時に通信エラーが発生した為、\n未処理の購入クリスタルを直接付与しました。",
		},
		new MessageDesc(){
			code = eMessageCode.PurchasePreBuyConsumeSuccess,
			message = "購入処理を実行しようとしましたが\n未処理のクリスタル購入処理が残っていたため、\nそのクリスタルを付与しました。",
		},
		new MessageDesc(){
			code = eMessageCode.PurchaseConsumeFail,
			message = "クリスタルの購入処理の再開に失敗しました。",
		},
		new MessageDesc(){
			code = eMessageCode.LackOfCrystalError,
			message = "クリスタルが足りません。\nクリスタル購入しますか？",
			ok = "はい",
			no = "いいえ",
		},		
		new MessageDesc(){
			code = eMessageCode.HaveUnitOverError,
			message = "ヒーローを捨ててください。",
		},
		new MessageDesc(){
			code = eMessageCode.HaveUnitOverError2,
			message = "ヒーロー枠を拡張しますか？",
			ok = "はい",
			no = "いいえ",
		},
		new MessageDesc(){
			code = eMessageCode.UnitBoxExtension,
			message = "ヒーロー枠を拡張しました。",
		},
		new MessageDesc(){
			code = eMessageCode.NoneOfBuyItem,
			message = "購入可能なアイテムがありません。",
		},
		new MessageDesc(){
			code = eMessageCode.BattleEventOutOfDate,
			message = "このステージは現在開催期間外です。",
		},
		new MessageDesc(){
			code = eMessageCode.BattleNoneOfEventStage,
			message = "開催中のステージがありませんでした。",
		},
		new MessageDesc(){
			code = eMessageCode.BattleNoneOfEventArea,
			message = "開催中のエリアがありませんでした。",
		},
		new MessageDesc(){
			code = eMessageCode.BattleLobbyExTicketConfirm,
			message = "バトル開始時に許可証が1枚消費されます。",
		},
		new MessageDesc(){
			code = eMessageCode.BattleLobbyDissolution,
			message = "ホストが退室したため、ロビーが解散されました。\n同じロビーに再入室する事はできません。",
		},
		new MessageDesc(){
			code = eMessageCode.BattleLobbyEXTicketEmpty,
			message = "許可証が不足しているため、\nロビーを作成できません。",
		},
		new MessageDesc(){
			code = eMessageCode.BattleRandomLobbyEXTicketEmpty,
			message = "許可証が不足しているため、\n全国マッチングを行えません。",
		},
		new MessageDesc(){
			code = eMessageCode.BattleLobbyMatchingClosed,
			message = "開催期間外です。",
		},
		new MessageDesc(){
			code = eMessageCode.BattleLobbyMatchingFailed,
			message = "接続に失敗しました。再度お試しください。",
		},
		new MessageDesc(){
			code = eMessageCode.BattleNoneOpenArea,
			message = "未開放のエリアです。",
		},
		new MessageDesc(){
			code = eMessageCode.BattleChangeSoloMode,
			message = "ソロモードに移行します。",
		},
		new MessageDesc(){
			code = eMessageCode.BattleConfirmRetire,
			message = "本当に諦めますか？",
			ok = "はい",
			no = "いいえ",
		},
		new MessageDesc(){
			code = eMessageCode.BattleDeleteLobbyConfirm,
			message = "メンバーが居なくなった為、ロビーが無くなりました。\n同じロビーに再入出する事はできません。",
		},
		new MessageDesc(){
			code = eMessageCode.BattleAreaOpeninfo,
			message = "新しいエリアが開放されました。",
		},
		new MessageDesc(){
			code = eMessageCode.BattleNormalClearInfo,
			message = "ハードモードが開放されました。\n画面右上の<yellow>難易度変更ボタン[-]で、\nモードは変更できます。",
		},
		new MessageDesc(){
			code = eMessageCode.BattleHardClearInfo,
			message = "ベリーハードモードが開放されました。\n画面右上の<yellow>難易度変更ボタン[-]で、\nモードは変更できます。",
		},
		new MessageDesc(){
			code = eMessageCode.BattleVHardClearInfo,
			message = "全モードをクリアしました。\n画面右上の<yellow>難易度変更ボタン[-]で、\nモードは変更できます。",
		},
		new MessageDesc(){
			code = eMessageCode.BattleLobiRecMic,
			message = "実況音声を動画に含めますか？\n\n<red>実況音声を動画に含めた場合、\nマナーモードであってもゲーム音楽が\n外部に出力されます。",
			ok = "音声有り",
			no = "音声無し",
		},
		new MessageDesc(){
			code = eMessageCode.BattleCopyId,
			message = "IDをコピーしました。",
		},
		new MessageDesc(){
			code = eMessageCode.BattleInviteId,
			title = "LINEでマルチに誘おう！",
			message = "LINEが起動したら、送信先を選んで\n招待メッセージを送ってください。",
		},
		new MessageDesc(){
			code = eMessageCode.BattleSendLobi,
			title = "Lobiでマルチに誘おう！",
			message = "Lobiが起動したら、送信先を選んで\n招待メッセージを送ってください。",
		},
		new MessageDesc(){
			code = eMessageCode.BattleSendLobiChat,
			title = "ギルドチャットでマルチに誘おう！",
			message = "ギルドチャットが起動したら\nメッセージを張り付けて送信して下さい\n(メッセージはクリップボードに保存されています)",
		},
		new MessageDesc(){
			code = eMessageCode.BattleSendLobiChatNoGuild,
			title = "ギルドを作成しよう",
			message = "ギルドを作成すると\nギルドチャットにメッセージを投稿できます",
		},
		new MessageDesc(){
			code = eMessageCode.TimeScoreSendLine,
			title = "LINEにタイムスコアを送る文言！",
			message = "LINEが起動したら、送信先を選んで\nメッセージを送ってください。",
		},
		new MessageDesc(){
			code = eMessageCode.TimeScoreSendTwitter,
			title = "Twitterにタイムスコアを送る文言！",
			message = "Twitterが起動したら\nメッセージをTweetしてください。",
		},
		new MessageDesc(){
			code = eMessageCode.BattleResultRouletteShowLimit,
			message = "獲得できるクリスタルは１日１個までとなります。\n以降は絆ポイントが入手可能です。\n引き続き、マルチプレイをお楽しみください。",
		},
		new MessageDesc(){
			code = eMessageCode.BattleResultRouletteRewardLimitOver,
			message = "クリアボーナス\n50絆ptＧＥＴ！",
		},
		new MessageDesc(){
			code = eMessageCode.BattleExTicketNoPayed,
			message = "ホストが退室しました。",
		},
		new MessageDesc(){
			code = eMessageCode.BattleRandomLobbyDissolution,
			message = "4人揃わなかったため、\nマッチングを解散します。",
		},
		new MessageDesc(){
			code = eMessageCode.FriendFailToSearch,
			message = "該当するプレイヤーが見つかりませんでした。",
		},
		new MessageDesc(){
			code = eMessageCode.FriendRejectConfirm,
			message = "フレンド申請を拒否しますか?",
			ok = "はい",
			no = "いいえ",
		},
		new MessageDesc(){
			code = eMessageCode.FriendReject,
			message = "フレンド申請を拒否しました。",
		},
		new MessageDesc(){
			code = eMessageCode.FriendAcceptConfirm,
			message = "フレンド申請を承認しますか?",
			ok = "はい",
			no = "いいえ",
		},
		new MessageDesc(){
			code = eMessageCode.FriendAccept,
			message = "フレンド申請を承認しました。",
		},
		new MessageDesc(){
			code = eMessageCode.FriendCancelConfirm,
			message = "フレンド申請を取り消しますか?",
			ok = "はい",
			no = "いいえ",
		},
		new MessageDesc(){
			code = eMessageCode.FriendCancel,
			message = "フレンド申請を取り消しました。",
		},
		new MessageDesc(){
			code = eMessageCode.FriendRequestConfirm,
			message = "フレンド申請しますか?",
			ok = "はい",
			no = "いいえ",
		},
		new MessageDesc(){
			code = eMessageCode.FriendRequest,
			message = "フレンド申請をしました。",
		},
		new MessageDesc(){
			code = eMessageCode.FriendReleaseConfirm,
			message = "フレンド登録を解除しますか?",
			ok = "はい",
			no = "いいえ",
		},
		new MessageDesc(){
			code = eMessageCode.FriendRelease,
			message = "フレンド登録を解除しました。",
		},
		new MessageDesc(){
			code = eMessageCode.RecoveryStamina,
			message = "スタミナが回復しました。",
		},
		new MessageDesc(){
			code = eMessageCode.RecoveryExTicket,
			message = "許可証の所持数が最大になったよ！"
		},
		new MessageDesc(){
			code = eMessageCode.MyIDCopy,
			message = "プレイヤーIDをコピーしました。",
		},
		new MessageDesc(){
			code = eMessageCode.PostMessageToFacebook,
			message = "Facebookにメッセージを投稿しました。",
		},
		new MessageDesc(){
			code = eMessageCode.FailPostMessageToFacebook,
			message = "Facebookにメッセージを投稿失敗しました。",
		},
		new MessageDesc(){
			code = eMessageCode.DisablePostMessage,
			message = "メッセージ投稿は一日一回までです。",
		},

		new MessageDesc(){
			code = eMessageCode.BattleLobbyNotFoundPlayer,
			message = "プレイヤーが見つかりませんでした\n1人で遊びますか？",
			ok = "はい",
			no = "いいえ",
		},
		new MessageDesc(){
			code = eMessageCode.BattleNoneOfShareHeroFriends,
			message = "候補となるフレンドがいないため\nシェアヒーローを選択できません。\n\n（フレンド１人につき１日１回まで利用が可能です。）",
		},
		new MessageDesc(){
			code = eMessageCode.BattleShareHeroFriendNull,
			message = "候補となるフレンドがいないため\nシェアヒーローを再選択してください。",
		},
		new MessageDesc(){
			code = eMessageCode.BattleCancelShareHero,
			message = "シェアヒーローを元に戻しますか？",
			ok = "はい",
			no = "いいえ",
		},
		new MessageDesc(){
			code = eMessageCode.BattleConfirmShareHero,
			message = "シェアヒーローを設定しますか？",
			ok = "はい",
			no = "いいえ",
		},
		new MessageDesc(){
			code = eMessageCode.ApplicationQuitConfirm,
			message = "アプリを終了しますか？",
			ok = "はい",
			no = "いいえ",
		},
		new MessageDesc(){
			code = eMessageCode.RuckOfExternalMemory,
			message = "アプリを起動するための空き容量がたりません。",
			ok = "OK",
		},
		new MessageDesc(){
			code = eMessageCode.RuckOfExternalMemory2,
			message = "データの保存に失敗しました。\nデータ保存するための空き容量がたりません。",
			ok = "OK",
		},
		new MessageDesc(){
			code = eMessageCode.NeedAgreeForAppExecute,
			message = "規約に同意していただく必要があります。",
			ok = "OK",
		},
		new MessageDesc(){
			code = eMessageCode.JailbreakDevice,
			message = "ルート化された端末では起動できません。",
			ok = "OK",
		},

		new MessageDesc(){
			code = eMessageCode.Maintenance,
			message = "メンテナンスに入りました。\nタイトルに戻ります。",
			ok = "はい",
		},

		new MessageDesc(){
			code = eMessageCode.BattleLobbyHostExitConfirm,
			message = "退室すると、このロビーは解散されます。\n解散しますか？",
			ok = "はい",
			no = "いいえ",
		},
		new MessageDesc(){
			code = eMessageCode.OpenAreaLockAlert,
			message = "エリアの開放時間が終了しました。",
			ok = "OK",
		},
		new MessageDesc(){
			code = eMessageCode.GetFriendPointBonus,
			message = "フレンドptボーナスを受け取りました！\nアイテムはプレゼントボックスに送られます。",
			ok = "OK",
		},
		new MessageDesc(){
			code = eMessageCode.GuildProfileUpdateConfirm,
			message = "ギルドプロフィールを更新しますか？",
			ok = "はい",
			no = "いいえ",
		},
		new MessageDesc(){
			code = eMessageCode.GuildProfileUpdateCloseConfirm,
			message = "ギルドプロフィール変更されていますが、\n画面を閉じますか？",
			ok = "はい",
			no = "いいえ",
		},
		new MessageDesc(){
			code = eMessageCode.GuildProfileUpdateOK,
			message = "ギルドプロフィールを更新しました。",
			ok = "OK",
		},
		new MessageDesc(){
			code = eMessageCode.GuildLeaveConfirm,
			message = "ギルドを退団しますか？",
			ok = "はい",
			no = "いいえ",
		},
		new MessageDesc(){
			code = eMessageCode.GuildLeaveOK,
			message = "退団しました。",
			ok = "OK",
		},
		new MessageDesc(){
			code = eMessageCode.GuildScoutOK,
			message = "勧誘しました。",
			ok = "OK",
		},
		new MessageDesc(){
			code = eMessageCode.GuildScoutCancel,
			message = "勧誘を取り消しました。",
			ok = "OK",
		},
		new MessageDesc(){
			code = eMessageCode.GuildDataNothingError,
			message = "不正なギルドデータです。",
			ok = "OK",
		},
		new MessageDesc(){
			code = eMessageCode.GuildSearchResultNothing,
			message = "対象のギルドが見つかりませんでした。",
			ok = "OK",
		},
		new MessageDesc(){
			code = eMessageCode.GuildCreateOK,
			message = "ギルド設立が完了しました。",
			ok = "OK",
		},
		new MessageDesc(){
			code = eMessageCode.JoinRequestOkToGuild,
			message = "入団申請が完了しました。",
			ok = "OK",
		},
		new MessageDesc(){
			code = eMessageCode.GuildOfficialLobi,
			message = "Lobiコミュニティに遷移します。",
			ok = "OK",
		},
		new MessageDesc(){
			code = eMessageCode.GuildNotJoined,
			message = "ギルドの所属から外れたため、\n未所属メニューに遷移します。",
			ok = "OK",
		},
	 	new MessageDesc(){ 
			code  = eMessageCode.RandomBattleStartError,
			message = "エラーが発生しました。\nマッチングを終了します。",
		},
		new MessageDesc(){
			code = eMessageCode.GetReward,
			message = "報酬を受け取りました！\nアイテムはプレゼントボックスに送られます。",
			ok = "OK",
		},
		new MessageDesc(){
			code = eMessageCode.RandomBattleStartETimeOutError,
			message = "マッチングに失敗しました。\n通信環境をお確かめ下さい\nマッチングを終了します。",
		},
		new MessageDesc(){
			code = eMessageCode.MultiBattleLoadingTimeoutError,
			message = "ローディングに失敗しました。\n通信環境をお確かめ下さい。",
		},

	};
	
	// ダイアログメッセージを生成する
	private static MessageDesc CreateCommonMessageDesc(eMessageCode code , MessageExDesc ex_desc)
	{
		// Each call makes a new MessageDesc, so the caller may change the result freely. The
		// constructor gives an empty title, ok = "OK", zero layout offsets and a centered pivot,
		// and each case below overwrites only what it needs.
		MessageDesc msg = new MessageDesc();
		
		// Every message built here starts as a common dialog, and only the BattleStaminaMaxLess
		// case overrides it. Entries in m_sys_message_table never set type, so they keep the
		// enum's default value.
		msg.type = eDialogType.CommonDialog;	// 種類は「共通ダイアログ表示」
		msg.code = code;

		// A code with no case here returns with message and no still null, carrying only the
		// constructor defaults plus type and code. Fixed codes are looked up in
		// m_sys_message_table through GetMessageDesc instead.
		switch(code)
		{
		// ヒーロー枠拡張確認１
		case eMessageCode.HeroBoxExtendConfirm_1:
			// param1 holds the crystal balance from ex_desc.param_1 (before) and param_2 (after).
			// param2 holds the hero-slot cap from param_3 (before) and param_4 (after). Per the
			// text, one crystal buys +5 slots, so 10 crystals and a cap of 50 would be passed as
			// 10, 9, 50, 55.
			msg.title   = "ヒーロー枠拡張";
			msg.message = "クリスタルを<yellow>1個[-]使って\nヒーロー枠を<yellow>+5[-]拡張しますか？";
			msg.ok = "はい";
			msg.no = "いいえ";
			msg.param1 = new DialogParam();
			msg.param1.m_item_info.type  = (int)eItemTypes.CRYSTAL;
			msg.param1.m_pre_value       = ex_desc.param_1;
			msg.param1.m_pst_value       = ex_desc.param_2;
			msg.param2 = new DialogParam();
			msg.param2.m_item_info.type  = (int)eItemTypes.OWN_UNIT_MAX;
			msg.param2.m_pre_value       = ex_desc.param_3;
			msg.param2.m_pst_value       = ex_desc.param_4;
			break;
		// ヒーロー枠拡張確認２
		case eMessageCode.HeroBoxExtendConfirm_2:
			// In this shortfall variant only param1 is filled, and its after-value is hidden. The
			// ok label becomes "購入する" instead of "はい".
			msg.title   = "ヒーロー枠拡張";
			msg.message = "ヒーロー枠を<yellow>+5[-]拡張するには\nクリスタルが<yellow>1個[-]必要です。\n<red>クリスタルを購入しますか？";
			msg.ok = "購入する";
			msg.no = "いいえ";
			msg.param1 = new DialogParam();
			msg.param1.m_item_info.type  = (int)eItemTypes.CRYSTAL;
			msg.param1.m_pre_value       = ex_desc.param_1;
			msg.param1.m_pst_value       = ex_desc.param_2;
			msg.param1.m_use_pst_value   = false;	// 後値は表示しない
			// The flag is written to ex_desc rather than to the returned msg; every "購入する" variant
			// below does the same.
			ex_desc.useLawLink = true;				// 商標リンク文言有り
			break;
		// ヒーロー枠拡張確認３
		case eMessageCode.HeroBoxExtendConfirm_3:
			// Single-button notice with no title and no param panels.
			msg.message = "<red>ヒーロー枠は\nこれ以上拡張できません。";
			msg.ok = "OK";
			break;
		// ヒーロー枠拡張成功
		case eMessageCode.HeroBoxExtendSuccess:
			// Only the cap panel is filled, from param_1 (before) and param_2 (after), so param1
			// stays null. The OK label here is the full-width "ＯＫ".
			msg.message = "ヒーロー枠を拡張しました。";
			msg.ok = "ＯＫ";
			msg.param2 = new DialogParam();
			msg.param2.m_item_info.type  = (int)eItemTypes.OWN_UNIT_MAX;
			msg.param2.m_pre_value       = ex_desc.param_1;
			msg.param2.m_pst_value       = ex_desc.param_2;
			break;
		// アイテム購入確認１
		case eMessageCode.ShopItemBuyConfirm_1:
			msg.title   = "アイテム購入";
			// Format slots are {0} = param_7 (item text), {1} = param_3 (quantity) and {2} =
			// param_4 (crystal cost), while the crystal balance before and after comes from
			// param_1/param_2. For example, param_3 = 3 and param_4 = 30 read "購入個数：3" and
			// "クリスタルを30個使って".
			msg.message = string.Format(
				"{0}\n<yellow>購入個数：{1}[-]\nクリスタルを<yellow>{2}個[-]使って\nアイテムを購入しますか？" ,
				ex_desc.param_7 , ex_desc.param_3 , ex_desc.param_4);
			msg.ok = "はい";
			msg.no = "いいえ";
			msg.param2 = new DialogParam();
			msg.param2.m_item_info.type  = (int)eItemTypes.CRYSTAL;
			msg.param2.m_pre_value       = ex_desc.param_1;
			msg.param2.m_pst_value       = ex_desc.param_2;
			break;
		// アイテム購入確認２
		case eMessageCode.ShopItemBuyConfirm_2:
			msg.title   = "アイテム購入";
			// Same slot mapping as ShopItemBuyConfirm_1, but no DialogParam is attached, so both
			// param1 and param2 stay null.
			msg.message = string.Format(
				"{0}\n<yellow>購入個数：{1}[-]\n購入にはクリスタルが<yellow>{2}個[-]必要です。\n<red>クリスタルを購入しますか？",
				ex_desc.param_7 , ex_desc.param_3 , ex_desc.param_4);
			msg.ok = "購入する";
			msg.no = "いいえ";
			ex_desc.useLawLink = true;				// 商標リンク文言有り
			break;
		// アイテム購入成功
		case eMessageCode.ShopItemBuySuccess:
			msg.title   = "アイテム購入";
			// The += works because message starts as null, and in C# concatenating null with a
			// string yields just the string. The other += cases below rely on the same behavior.
			msg.message += "アイテムを購入しました。";
			msg.ok      = "ＯＫ";
			break;

		// アイテム使用確認
		case eMessageCode.UseItemConfirm:
			// param_7 supplies the whole body text of this dialog.
			msg.message += ex_desc.param_7;
			msg.ok       = "はい";
			// param_1 controls the second button. With param_1 = 1 only "はい" is offered; any other
			// value, including the default 0, also adds "いいえ".
			if( ex_desc.param_1 != 1 )
			{
				msg.no       = "いいえ";
			}
			break;
		// アイテム使用成功
		case eMessageCode.UseItemSuccess:
			// For example, param_7 = "X" produces "X\nを使用しました".
			msg.message += string.Format("{0}\nを使用しました" , ex_desc.param_7);
			msg.ok = "はい";
			break;
		// アイテム使用失敗
		case eMessageCode.UseItemFail:
			msg.title = "使用失敗";
			msg.message += ex_desc.param_7;
			msg.ok = "はい";
			break;



		// 試練の許可証不足確認
		case eMessageCode.UseItemIconConfirm:
			msg.title = "試練の許可証不足";
			msg.ok = "はい";
			msg.no = "いいえ";
			// Both panels use the ExTicketRecovery effect type. param1 has item value 0 with
			// counts from param_1/param_2, and param2 has item value param_5 with counts from
			// param_3/param_4.
			msg.param1 = new DialogParam();
			msg.param1.m_item_info.type		= (int)eItemTypes.ITEM;
			msg.param1.m_item_info.value	= 0;	// 回復系ドリンクは０で固定
			msg.param1.m_item_type			= eItemEffectType.ExTicketRecovery;
			msg.param1.m_pre_value			= ex_desc.param_1;
			msg.param1.m_pst_value			= ex_desc.param_2;
			
			msg.param2 = new DialogParam();
			msg.param2.m_item_info.type		= (int)eItemTypes.ITEM;
			msg.param2.m_item_info.value	= ex_desc.param_5;
			msg.param2.m_item_type			= eItemEffectType.ExTicketRecovery;
			msg.param2.m_pre_value			= ex_desc.param_3;
			msg.param2.m_pst_value			= ex_desc.param_4;
			
			// The name is read from param2's item info, so param_5 decides which item name
			// appears.
			string itemName = ItemUtil.GetItemName(msg.param2.m_item_info, false);
			// If GetItemName returns an empty string, the generic "回復アイテム" is inserted instead.
			msg.message = string.Format ("試練の許可証が不足しています。<br>\n{0}を使用しますか？",
			                             itemName != string.Empty ? itemName : "回復アイテム");
			break;
		// ガチャ回数確認１
		case eMessageCode.GachaExecConfirm_1:
			// Slots are {0} = param_3 (crystals spent), {1} = param_4 (pull count) and {2} =
			// param_7 (shown in red after the question). For example, 50 and 10 read "クリスタルを50個使って
			// 10回ガチャを回します". The balance goes into param2.
			msg.message = string.Format(
				"クリスタルを<yellow>{0}個[-]使って\n<yellow>{1}回[-]ガチャを回します。\nよろしいですか？\n<red>{2}[-]",
				ex_desc.param_3 , ex_desc.param_4, ex_desc.param_7 );
			msg.ok = "はい";
			msg.no = "いいえ";
			msg.param2 = new DialogParam();
			msg.param2.m_item_info.type  = (int)eItemTypes.CRYSTAL;
			msg.param2.m_pre_value       = ex_desc.param_1;
			msg.param2.m_pst_value       = ex_desc.param_2;
			break;
		// ガチャ回数確認２
		case eMessageCode.GachaExecConfirm_2:
			// Here {0} takes param_3 as the pull count and {1} takes param_4 as the crystal count,
			// the reverse of GachaExecConfirm_1. Callers must therefore swap the meaning of those
			// two fields between the two codes.
			msg.message = string.Format(
				"<yellow>{0}回[-]ガチャを回すには\nクリスタルが<yellow>{1}個[-]必要です。\n<red>クリスタルを購入しますか？",
				ex_desc.param_3 , ex_desc.param_4 );
			msg.ok = "購入する";
			msg.no = "いいえ";
			msg.param1 = new DialogParam();
			msg.param1.m_item_info.type  = (int)eItemTypes.CRYSTAL;
			msg.param1.m_pre_value       = ex_desc.param_1;
			msg.param1.m_pst_value       = ex_desc.param_2;
			msg.param1.m_use_pst_value   = false;	// 後値は表示しない
			ex_desc.useLawLink = true;				// 商標リンク文言有り
			break;
		// ガチャ回数確認３
		case eMessageCode.GachaExecConfirm_3:
			// Same slot order as GachaExecConfirm_1: param_3 is the number of stones and param_4
			// the number of pulls.
			msg.message = string.Format(
				"メモリーストーンを<yellow>{0}個[-]使って\n<yellow>{1}回[-]ガチャを回します。\nよろしいですか？",
				ex_desc.param_3 , ex_desc.param_4);
			msg.ok = "はい";
			msg.no = "いいえ";
			msg.param2 = new DialogParam();
			msg.param2.m_item_info.type  = (int)eItemTypes.ITEM;
			// ゴールドガチャ用
			msg.param2.m_item_info.value = 4;
			msg.param2.m_pre_value       = ex_desc.param_1;
			msg.param2.m_pst_value       = ex_desc.param_2;
			break;
		// 絆ガチャ回数確認
		case eMessageCode.GachaExecConfirm_4:
			// param_3 is the point amount and param_4 the pull count. The balance before and after
			// goes into param2 as UNIT_FRIENDSHIP.
			msg.message = string.Format(
				"絆ptを<yellow>{0}[-]使って\n<yellow>{1}回[-]ガチャを回します。\nよろしいですか？",
				ex_desc.param_3 , ex_desc.param_4);
			msg.ok = "はい";
			msg.no = "いいえ";
			msg.param2 = new DialogParam();
			msg.param2.m_item_info.type  = (int)eItemTypes.UNIT_FRIENDSHIP;
			msg.param2.m_pre_value       = ex_desc.param_1;
			msg.param2.m_pst_value       = ex_desc.param_2;
			break;
		// ガチャ回数確認５
		case eMessageCode.GachaExecConfirm_5:
			// This variant takes the currency's name, type and value from ex_desc.itemName,
			// itemType and itemValue, so any item can be shown. {1} is param_3 (count) and {2} is
			// param_4 (pulls).
			msg.message = string.Format(
				"{0}<yellow>{1}枚[-]使って\n<yellow>{2}回[-]ガチャを回します。\nよろしいですか？",
				ex_desc.itemName, ex_desc.param_3 , ex_desc.param_4 );

			msg.ok = "はい";
			msg.no = "いいえ";
			msg.param2 = new DialogParam();
			msg.param2.m_item_info.type  = ex_desc.itemType;
			msg.param2.m_item_info.value = ex_desc.itemValue;
			msg.param2.m_pre_value       = ex_desc.param_1;
			msg.param2.m_pst_value       = ex_desc.param_2;
			break;
		// スタミナ回復確認１
		case eMessageCode.StaminaRecoveryConfirm_1:
			msg.title   = "スタミナ回復";
			// param2 uses item type ITEM with a fixed value of 3, and its balance comes from
			// param_1/param_2.
			msg.message = "<red>スタミナが足りません[-]\nスタミナドリンクを<yellow>1個[-]使って\nスタミナを全回復してバトルを開始しますか？";
			msg.ok = "はい";
			msg.no = "いいえ";
			msg.param2 = new DialogParam();
			msg.param2.m_item_info.type  = (int)eItemTypes.ITEM;
			msg.param2.m_item_info.value = 3;
			msg.param2.m_pre_value       = ex_desc.param_1;
			msg.param2.m_pst_value       = ex_desc.param_2;
			break;
		// スタミナ回復確認２
		case eMessageCode.StaminaRecoveryConfirm_2:
			msg.title   = "スタミナ回復";
			// Same layout as StaminaRecoveryConfirm_1, with the crystal balance in param2 instead.
			msg.message = "<red>スタミナが足りません[-]\nクリスタルを<yellow>1個[-]使って\nスタミナを全回復してバトルを開始しますか？";
			msg.ok = "はい";
			msg.no = "いいえ";
			msg.param2 = new DialogParam();
			msg.param2.m_item_info.type  = (int)eItemTypes.CRYSTAL;
			msg.param2.m_pre_value       = ex_desc.param_1;
			msg.param2.m_pst_value       = ex_desc.param_2;
			break;
		// スタミナ回復確認３
		case eMessageCode.StaminaRecoveryConfirm_3:
			msg.title   = "スタミナ回復";
			// Shortfall variant: the crystal balance moves to param1 with its after-value hidden,
			// and useLawLink is set.
			msg.message = "<red>スタミナが足りません[-]\nスタミナを全回復するには\nクリスタルが<yellow>1個[-]必要です。\n<red>クリスタルを購入しますか？";
			msg.ok = "購入する";
			msg.no = "いいえ";
			msg.param1 = new DialogParam();
			msg.param1.m_item_info.type  = (int)eItemTypes.CRYSTAL;
			msg.param1.m_pre_value       = ex_desc.param_1;
			msg.param1.m_pst_value       = ex_desc.param_2;
			msg.param1.m_use_pst_value   = false;	// 後値は表示しない
			ex_desc.useLawLink = true;				// 商標リンク文言有り
			break;
		// ヒーロー枠解約確認１
		case eMessageCode.HeroLimitErr_1:
			// Uses the same field mapping as HeroBoxExtendConfirm_1, crystals from param_1/param_2
			// and the cap from param_3/param_4. The cap panel's item value is set to 0 explicitly.
			msg.title   = "ヒーロー枠拡張";
			msg.message = "<red>ヒーローが最大数を超えています。[-]\nクリスタルを<yellow>1個[-]使って\nヒーロー枠を+5拡張しますか？";
			msg.ok = "はい";
			msg.no = "いいえ";
			msg.param1 = new DialogParam();
			msg.param1.m_item_info.type  = (int)eItemTypes.CRYSTAL;
			msg.param1.m_pre_value       = ex_desc.param_1;
			msg.param1.m_pst_value       = ex_desc.param_2;
			msg.param2 = new DialogParam();
			msg.param2 = new DialogParam();
			msg.param2.m_item_info.type  = (int)eItemTypes.OWN_UNIT_MAX;
			msg.param2.m_item_info.value = 0;
			msg.param2.m_pre_value       = ex_desc.param_3;
			msg.param2.m_pst_value       = ex_desc.param_4;
			break;
		// ヒーロー枠解約確認２
		case eMessageCode.HeroLimitErr_2:
			msg.title   = "ヒーロー枠拡張";
			// Unlike HeroLimitErr_1, the cap's before-value comes from param_2, and both
			// after-values are hidden. Only param_1 and param_2 are read in this case.
			msg.message = "<red>ヒーローが最大数を超えています。[-]\nヒーロー枠を+5拡張するには\nクリスタルが1個必要です。\n<yellow>クリスタルを購入しますか？[-]";
			msg.ok = "購入する";
			msg.no = "いいえ";
			msg.param1 = new DialogParam();
			msg.param1.m_item_info.type  = (int)eItemTypes.CRYSTAL;
			msg.param1.m_pre_value       = ex_desc.param_1;
			msg.param1.m_use_pst_value   = false;	// 後値は表示しない
			msg.param2 = new DialogParam();
			msg.param2.m_item_info.type  = (int)eItemTypes.OWN_UNIT_MAX;
			msg.param2.m_item_info.value = 0;
			msg.param2.m_pre_value       = ex_desc.param_2;
			msg.param2.m_use_pst_value   = false;	// 後値は表示しない
			ex_desc.useLawLink = true;				// 商標リンク文言有り
			break;
		// ヒーロー枠解約確認３
		case eMessageCode.HeroLimitErr_3:
			msg.title   = "ヒーロー枠拡張";
			// Text plus two buttons only, with the ok button labelled "整理する".
			msg.message = "<red>ヒーローが最大数を超えています。[-]\nヒーローを整理してください。";
			msg.ok = "整理する";
			msg.no = "いいえ";
			break;
		// 図鑑報酬獲得
		case eMessageCode.HeroCatalogBonusGet:
			msg.title   = "図鑑報酬獲得";
			// param_1 is joined with the + operator, so a count of 3 reads "図鑑報酬を3件獲得しました!!".
			msg.message = "図鑑報酬を" + ex_desc.param_1 + "件獲得しました!!";
			msg.ok      = "OK";
			break;
		// クリスタル購入確認
		case eMessageCode.CrystalBuyConfirm:
			msg.title   = "クリスタル購入";
			// Base text: the crystal count from param_1 followed by two line breaks.
			msg.message = "クリスタル " + ex_desc.param_1 + "個\n\n";
			// When there is a bonus, the base text is replaced rather than extended. With param_1
			// = 10 and param_3 = 2 it becomes "クリスタル 10個(2個おまけ)\n", then "(" + param_7 + "まで)\n".
			if( ex_desc.param_3 > 0 )
			{
				msg.message = "クリスタル " + ex_desc.param_1 + "個(" + ex_desc.param_3 + "個おまけ)\n";
				msg.message = msg.message + "(" + ex_desc.param_7 + "まで)\n";
			}
			// The price in param_2 is formatted by CommonUtil.GetYenString, and both branches end
			// with the same price line and question.
			msg.message = msg.message + "\n価格:" + CommonUtil.GetYenString(ex_desc.param_2) + "\n\n";
			msg.message += "このアイテムを購入しますか？";
			msg.ok      = "はい";
			msg.no      = "いいえ";
			ex_desc.useLawLink = true;		// 商標リンク文言有り
			break;
		// レビュー投稿
		case eMessageCode.Review:
			msg.title   = "レビュー";
			msg.message = "レビューを投稿します。\nよろしいですか？";
			msg.ok      = "はい";
			msg.no      = "いいえ";
			break;
		// パスワード設定完了
		case eMessageCode.DataPasswordConfirm:
			msg.title   = "引継ぎ設定完了";
			// param_7 is inserted as the text naming the password's expiry.
			msg.message = "引継ぎ用の設定が完了しました。\n\n新端末でゲームをダウンロード後、\nタイトル画面の「データ引継ぎ」\nから、IDとパスワードを入力すると\nプレイ可能になります。\n\n※このパスワードは、\n" + ex_desc.param_7  + "まで有効です。\n※期限を過ぎた場合は、再度\nパスワード発行を行ってください。\n※このパスワードは、\n1度のみ有効です。";
			msg.ok      = "OK";
			// This long text gets layout tweaks: the panel scale grows by 280 on y and the OK
			// button moves by -145 on y. The message offset stays at zero, and the pivot changes
			// from the default Center to Left.
			msg.panel_relative_scale = new Vector3(0,280,0);
			msg.ok_relative_pos      = new Vector3(0,-145,0);
			msg.message_relative_pos = new Vector3(0,0,0);
			msg.pivot = UIWidget.Pivot.Left;
			break;
		// バトル相性ランダムステージ出現
		case eMessageCode.BattleHardRandStage:
			// param_7 is the entire message.
			msg.message = ex_desc.param_7;
			msg.ok = "OK";
			break;
		// エリア開放成功
		case eMessageCode.OpenAreaSuccess:
			// For example, param_7 = "X" produces "X\nエリアを開放しました。".
			msg.message += string.Format("{0}\nエリアを開放しました。" , ex_desc.param_7);
			msg.ok = "OK";
			break;
		// エリア開放アイテム不足
		case eMessageCode.OpenAreaEmptyItem:
			msg.message += string.Format("{0}が不足しているため\nこのエリアを開放できません。", ex_desc.param_7);
			msg.ok = "OK";
			break;
		// エリア開放確認
		case eMessageCode.OpenAreaConfirm:
			// param_7 names the item, param_5 is its count and param_6 the duration in minutes.
			// For example, 2 and 30 read "…を2個使って、" then "このエリアを30分開放しますか？".
			msg.message = ex_desc.param_7 + "を" + ex_desc.param_5 + "個使って、\n";
			msg.message += "このエリアを" + ex_desc.param_6 + "分開放しますか？";
			msg.ok = "はい";
			msg.no = "いいえ";
			break;
		//スタミナ足りず
		case eMessageCode.BattleStaminaMaxLess:
			// {0} is param_1 (current stamina maximum) and {1} is param_2 (stamina the stage
			// requires).
			msg.message = string.Format("スタミナ最大値以上のステージです。\nスタミナ最大値：{0}\n必要最大スタミナ：{1}",ex_desc.param_1, ex_desc.param_2);
			msg.ok="OK";
			// This is the only case that replaces the CommonDialog type set at the top.
			msg.type = eDialogType.System;
			break;
		// ギルドマスター交代確認
		case eMessageCode.GuildMasterChangeConfirm:
			msg.title   = "マスター交代";
			// The guild cases from here on build their text by putting param_7 in front of a fixed
			// phrase. Only the two confirm cases add a No button.
			msg.message = ex_desc.param_7 + "に\nマスターを交代しますか？";
			msg.ok      = "はい";
			msg.no      = "いいえ";
			break;
		// ギルドマスター交代OK
		case eMessageCode.GuildMasterChangeOK:
			msg.title   = "マスター交代";
			msg.message = ex_desc.param_7 + "に\nマスターを交代しました";
			msg.ok      = "OK";
			break;
		// 除名確認
		case eMessageCode.GuildMemberExpulsionConfirm:
			msg.title   = "除名";
			msg.message = ex_desc.param_7 + "を\n除名しますか？";
			msg.ok      = "はい";
			msg.no      = "いいえ";
			break;
		// 除名完了
		case eMessageCode.GuildMemberExpulsionOK:
			msg.title   = "除名";
			msg.message = ex_desc.param_7 + "を\n除名しました";
			msg.ok      = "OK";
			break;
		// 入団許可
		case eMessageCode.GuildJoinAccept:
			msg.message = ex_desc.param_7 + "さんが\nギルドに参加しました";
			msg.ok      = "OK";
			break;
		// 入団拒否
		case eMessageCode.GuildJoinCancel:
			msg.message = ex_desc.param_7 + "さんからの\n入団申請を却下しました。";
			msg.ok      = "OK";
			break;
		// Same pattern: param_7 is the name of the guild that was joined.
		case eMessageCode.GuildJoinOK:
			msg.message = ex_desc.param_7 + "へ\n入団しました。";
			msg.ok      = "OK";
			break;
		// 勧誘拒否
		case eMessageCode.InvitationRefuseOkFromGuild:
			msg.message = ex_desc.param_7 + "からの\n勧誘を拒否しました。";
			msg.ok      = "OK";
			break;
		// 入団申請取消
		case eMessageCode.JoinRequestCancelOkToGuild:
			msg.message = ex_desc.param_7 + "への\n入団申請を取り消しました。";
			msg.ok      = "OK";
			break;
		}
		// Nothing is cached, so two calls with the same code return two separate objects.
		return msg;
	}



	// メッセージ情報を受け取る
	public static MessageDesc GetMessageDesc(eMessageCode code)
	{
		// null is what a miss returns: any code that is not in the table yields null.
		MessageDesc msg = null;
		
		// 要素数はソースで決めているので「m_sys_message_table.Length」で完了
		for( int i=0;i<m_sys_message_table.Length;i++ ){
			// Linear scan in table order, where the first matching entry wins, so a code listed
			// twice would only ever return its earlier entry. The blank first entry carries the
			// enum's default code, so that value matches it, and its message is null.
			if( m_sys_message_table[i].code == code ){
				// This is the table's own instance, not a copy. Changes made to it persist and are
				// seen by every later lookup of the same code.
				msg = m_sys_message_table[i];
				break;
			}
		}
		return msg;
	}
	
	// 共通メッセージを受け取る
	public static MessageDesc GetCommonMessageDesc(eMessageCode code , MessageExDesc ex)
	{
		// Thin wrapper: every call goes through CreateCommonMessageDesc and gets a new object.
		return CreateCommonMessageDesc(code , ex);
	}
	
	// システムメッセージリストを取得
	public static MessageDesc[] GetSystemMsgList()
	{
		// Returns the static array itself, so replacing an element through it changes what
		// GetMessageDesc finds afterwards.
		return m_sys_message_table;
	}

	// 共通メッセージ一覧を取得する(主にダミーメッセージ用)
	public static MessageDesc[] GetCommonMsgList()
	{
		System.Collections.Generic.List<MessageDesc> list = new System.Collections.Generic.List<MessageDesc>();
		
		// One default MessageExDesc is shared by every call below. Numeric slots therefore read as
		// zero and name slots as empty in the sample texts, and any useLawLink set by a case lands
		// on this object.
		MessageExDesc ex = new MessageExDesc();
		
		// 同じ共通メッセージIDで解りやすいように明示的に並んでいます
		// ヒーロー枠拡張
		list.Add(GetCommonMessageDesc(eMessageCode.HeroBoxExtendConfirm_1 ,ex));
		list.Add(GetCommonMessageDesc(eMessageCode.HeroBoxExtendConfirm_2 ,ex));
		list.Add(GetCommonMessageDesc(eMessageCode.HeroBoxExtendConfirm_3 ,ex));
		list.Add(GetCommonMessageDesc(eMessageCode.HeroBoxExtendSuccess   ,ex));
		// アイテム購入
		list.Add(GetCommonMessageDesc(eMessageCode.ShopItemBuyConfirm_1   ,ex));
		list.Add(GetCommonMessageDesc(eMessageCode.ShopItemBuyConfirm_2   ,ex));
		list.Add(GetCommonMessageDesc(eMessageCode.ShopItemBuySuccess     ,ex));
		// ガチャ回数
		list.Add(GetCommonMessageDesc(eMessageCode.GachaExecConfirm_1     ,ex));
		list.Add(GetCommonMessageDesc(eMessageCode.GachaExecConfirm_2     ,ex));
		list.Add(GetCommonMessageDesc(eMessageCode.GachaExecConfirm_3     ,ex));
		list.Add(GetCommonMessageDesc(eMessageCode.GachaExecConfirm_4     ,ex));
		// スタミナ回復
		list.Add(GetCommonMessageDesc(eMessageCode.StaminaRecoveryConfirm_1, ex));
		list.Add(GetCommonMessageDesc(eMessageCode.StaminaRecoveryConfirm_2, ex));
		list.Add(GetCommonMessageDesc(eMessageCode.StaminaRecoveryConfirm_3, ex));
		// ヒーロー枠解約
		list.Add(GetCommonMessageDesc(eMessageCode.HeroLimitErr_1         ,ex));
		list.Add(GetCommonMessageDesc(eMessageCode.HeroLimitErr_2         ,ex));
		list.Add(GetCommonMessageDesc(eMessageCode.HeroLimitErr_3         ,ex));
		
		// Returns 17 samples in insertion order. Codes not added above, such as
		// GachaExecConfirm_5, UseItemConfirm or the guild messages, never appear in this list.
		return list.ToArray();
	}

	// メッセージ description
	public class MessageDesc
	{
		/// <summary>
		/// Entries in m_sys_message_table leave type at the enum default; CreateCommonMessageDesc
		/// sets it.
		/// </summary>
		public eDialogType	type;	// 表示するダイアログ
		public eMessageCode code;	// メッセージ識別子
		public string		title;	// タイトル
		public string		message;// メッセージ
		/// <summary>
		/// Defaults to "OK" in the constructor, so entries that set nothing still carry that label.
		/// </summary>
		public string		ok;		// OKボタン選択文
		/// <summary>
		/// Never defaulted, so it stays null unless an entry or case sets it. In the data, that is
		/// what separates one-button messages from two-button ones.
		/// </summary>
		public string		no;		// Noボタン選択文
		/// <summary>
		/// param1 and param2 stay null unless a CreateCommonMessageDesc case creates them. In the
		/// shortfall cases param1 carries the crystal balance with its after-value hidden.
		/// </summary>
		public DialogParam	param1;
		public DialogParam	param2;
		// 微調整用
		public Vector3		panel_relative_scale;
		public Vector3		panel_relative_pos;
		public Vector3		ok_relative_pos;
		public Vector3		cancel_relative_pos;
		public Vector3		title_relative_pos;
		public Vector3		message_relative_pos;
		public UIWidget.Pivot pivot;

		/// <summary>
		/// message, no, type and both params are left at their C# defaults (null or the enum's zero
		/// value).
		/// </summary>
		public MessageDesc()
		{
			title		= string.Empty;
			ok			= "OK";
			panel_relative_scale	= new Vector3(0,0,0);
			panel_relative_pos		= new Vector3(0,0,0);
			ok_relative_pos			= new Vector3(0,0,0);
			cancel_relative_pos		= new Vector3(0,0,0);
			title_relative_pos		= new Vector3(0,0,0);
			message_relative_pos    = new Vector3(0,0,0);
			// Center is the default pivot, and only DataPasswordConfirm switches it to Left.
			pivot = UIWidget.Pivot.Center;
		}
	}
}
