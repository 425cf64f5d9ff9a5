/*
 * Runs one scene change as a coroutine and then destroys itself. Awake parents the object under
 * SceneManager and keeps it across loads. LoadScene reads the target and previous scene names from
 * SceneManager, runs LoadPre (wait for dialogs, hide header and footer, fade out, free resources)
 * and loads the level. It then waits until SceneManager allows fade-in and runs LoadPost
 * (resolution, cache pruning, BGM, fade in, show header and footer). State moves None → Befor →
 * After → None through this sequence. Whether both scenes are menu scenes decides which levels
 * load and which style of screen fade is used.
 */
using UnityEngine;
using System.Collections;

public class SceneLoader : MonoBehaviour
{
	/// <summary>
	/// Befor is set before LoadPre and lasts through the level load and the fade-in wait; After
	/// lasts through LoadPost.
	/// </summary>
	public enum eState
	{
		None,
		Befor,
		After,
	}

	/// <summary>
	/// Durations passed to FadeOutSystem and FadeInSystem respectively.
	/// </summary>
	private const float	SceneFadeTime   = 0.25f;
	private const float	SceneFadeInTime = 0.4f;

	private static System.Collections.Generic.Dictionary<string, int> all;
	private static System.Collections.Generic.Dictionary<string, int> alm;

	//--------------------------------------------------
	// プロパティ
	//--------------------------------------------------
	public eState State
	{
		get;
		private set;
	}

	//--------------------------------------------------
	// 関数
	//--------------------------------------------------
	// 初期化
	private void Awake()
	{
		gameObject.name = GetType().ToString();
		gameObject.transform.parent = Singleton<SceneManager>.GetInstance().transform;

		State = eState.None;

		// Keeps this object through the non-additive level loads that LoadScene itself starts.
		DontDestroyOnLoad(gameObject);
	}

	// シーンの読み込み
	public IEnumerator  LoadScene()
	{
		SceneManager scene_mgr = Singleton<SceneManager>.GetInstance();
		// getCurrentScene already names the destination: it is the level loaded below, and the
		// LoadPost helpers treat it as the new scene.
		string current_scene = scene_mgr.getCurrentScene();
		string prev_scene = scene_mgr.getPrevScene();
		bool is_current_scene_menu = SceneDefine.IsMenuScene( current_scene );
		bool is_prev_scene_menu = SceneDefine.IsMenuScene( prev_scene );
		// True only for a menu-to-menu move such as Home → UnitDeck; both fades receive this flag.
		bool is_in_menu = (is_current_scene_menu && is_prev_scene_menu);

		//--------------------------------------------------
		// フェードを開始する準備を開始
		//--------------------------------------------------
		scene_mgr.SetBlock( true );

		// 読み込み前の処理
		State = eState.Befor;
		// LoadPre must finish before any load starts, so the old scene is already faded out and
		// its resources are released.
		yield return StartCoroutine( LoadPre( is_in_menu ) ); 

		// 暗転しているのでローディングなものを出してもいい感じ
		scene_mgr.screen.SetLoading(true);

		//--------------------------------------------------
		// ロード開始
		//--------------------------------------------------
		if (is_prev_scene_menu) {
			// Four cases. Menu → menu swaps only the inner scene. Menu → other and other → other
			// load the target level. Other → menu loads the Menu level first, then adds the target
			// into it; e.g. Battle → Home loads Menu, then Home additively.
			if (is_current_scene_menu) {
				// 内部シーンの入れ替え
				yield return StartCoroutine( ChangeMenu( current_scene ) );

			} else {
				// シーンの切り替え
				yield return Application.LoadLevelAsync( current_scene );
			}

		} else {
			if(is_current_scene_menu) {
				// メニューロード＆内部シーンの入れ替え
				yield return Application.LoadLevelAsync( SceneDefine.SceneMenu );
				yield return StartCoroutine( ChangeMenu( current_scene ) );

			} else {
				// シーンの切り替え
				yield return Application.LoadLevelAsync( current_scene );
			}
		}

		scene_mgr.SetBlock (true);

		// Polls once a frame until SceneManager reports that fade-in is allowed; LoadPost's
		// fade-in waits on this.
		while (!scene_mgr.GetEnableFadeIn())
		{
			yield return 0;
		}

		// 読み込み後の処理
		State = eState.After;
		scene_mgr.screen.SetLoading(false);
		yield return StartCoroutine( LoadPost( is_in_menu ) );

		//--------------------------------------------------
		// フェードを開始した状態が続いているのを解除
		//--------------------------------------------------
		scene_mgr.SetBlock( false );
		scene_mgr.SetBlock( false );
		// The scene-change flag is cleared only after the fade-in and header/footer updates have
		// finished.
		scene_mgr.isChangeScene = false;

		//--------------------------------------------------
		State = eState.None;

		// ロード用の物を破棄
		Destroy( gameObject );
	}

	IEnumerator  ChangeMenu( string menuName )
	{
		//--------------------------------------------------
		// 現在のシーンを削除
		//--------------------------------------------------
		GameObject inMenuObject = GameObject.Find(SceneDefine.InnerSceneMenuRoot);
		// Everything under the InnerSceneMenuRoot object goes with it, while the surrounding Menu
		// level stays loaded.
		Destroy(inMenuObject);

		//--------------------------------------------------
		// 次のシーンを追加
		//--------------------------------------------------
		yield return Application.LoadLevelAdditiveAsync( menuName );
	}

	//シーンのロードの前
	IEnumerator LoadPre( bool is_in_menu )
	{
		SceneManager scene_mgr = Singleton<SceneManager>.GetInstance();

		// ダイアログフェードアウト待ち
		while( scene_mgr.IsOpenDialog() == true )
		{
			// Polls each frame so an open dialog can finish closing before the screen starts to
			// fade.
			yield return 0;
		}

		// ヘッダーフッターフェードアウト
		UpdateHeader( false );
		UpdateFooter( false );

		// フェードアウトを開始
		scene_mgr.screen.FadeOutSystem( SceneLoader.SceneFadeTime, is_in_menu );

		// フェードアウトを待って暗転を得る
		while( scene_mgr.screen.IsFade() == true )
		{
			// The cache clear and the unload below happen only once the screen is fully faded out.
			yield return 0;
		}

		//--------------------------------------------------
		// レベルロード時のキャッシュクリア
		//--------------------------------------------------
		Singleton<ResourceManager>.GetInstance().ClearCacheOnLevelLoaded();

		//--------------------------------------------------
		// リソースアンロード
		//--------------------------------------------------
		CommonUtil.UnloadAndCollect();

		// 非同期データリクエスト待ち
		while( Singleton<ResourceManager>.GetInstance().IsDataRequest() == true )
		{
			// Pending asynchronous data requests must finish before the new level loads.
			yield return 0;
		}
	}

	// シーンのロードの後
	IEnumerator LoadPost( bool is_in_menu )
	{
		SceneManager scene_mgr = Singleton<SceneManager>.GetInstance();
		ResourceManager resource_mgr = Singleton<ResourceManager>.GetInstance();

		// ユーザーの解像度設定反映
		UpdateResolution();

		// リソースキャッシュの削除を行う
		UpdateResourceMemCache();

		// BGM更新
		UpdateBGM();

		// フェードインを開始
		scene_mgr.screen.FadeInSystem( SceneLoader.SceneFadeInTime, is_in_menu );

		// フェードインを待つ
		while( scene_mgr.screen.IsFade() == true )
		{
			// The header and footer come back only after the screen fade-in ends.
			yield return 0;
		}

		// ヘッダーフッターフェードイン
		UpdateHeader( true );
		UpdateFooter( true );
	}

	/**
	 * ユーザーの解像度設定を反映
	 */
	private void UpdateResolution()
	{
		SceneManager scene_mgr = Singleton<SceneManager>.GetInstance();

		// The resolution is applied again only when entering Home.
		if (scene_mgr.getCurrentScene () == "Home") {
			scene_mgr.RefreshResolution ();
		}
	}

	/**
	 * リソースメモリキャッシュの更新
	 */
	private void UpdateResourceMemCache()
	{
		SceneManager scene_mgr = Singleton<SceneManager>.GetInstance();
		ResourceManager res_mgr = Singleton<ResourceManager>.GetInstance();

		//--------------------------------------------------
		// 参照の無いリソースアンロード
		//--------------------------------------------------
		CommonUtil.UnloadAndCollect();

		//--------------------------------------------------
		// シーン名を取得
		//--------------------------------------------------
		string c_scene = scene_mgr.getCurrentScene ();
		string p_scene = scene_mgr.getPrevScene ();

		// 禁断の地から他のシーンに移った時に地上データをクリア
		if (!SceneDefine.IsFieldScene (c_scene) && SceneDefine.IsFieldScene (p_scene)) {
			// E.g. FieldStage → Battle clears WorldMap, while FieldArea → FieldStage keeps it.
			res_mgr.DeleteCache (eResourceTag.WorldMap);
			if (DLEF.UpdateResourceMemCache)
				Debug.Log ("Field cache data clear!!");
		}

		// ガチャから他のシーンに移った時にガチャデータをクリア
		if (!SceneDefine.IsGachaScene (c_scene) && SceneDefine.IsGachaScene (p_scene)) {
			// Gacha data is reset when leaving any gacha scene for a non-gacha one.
			DataManager.InitGachaData ();
			if (DLEF.UpdateResourceMemCache)
				Debug.Log ("Gacha cache data clear!!");
		}

		// ヒーローから他のシーン（主にバトル、ゲーム開始）に移行したとき：アイコンリソース破棄ならそれだけアセット開放可能
		if (!SceneDefine.IsHeroScene (c_scene) && SceneDefine.IsHeroScene (p_scene)) {
			// E.g. UnitDeck → FieldStage deletes UnitIcon, while UnitMerge → MergeEvent keeps it
			// because both are hero scenes.
			res_mgr.DeleteCache (eResourceTag.UnitIcon);
		}

		// ゲームスタート時：パーティデータ取得
		if(c_scene == "FieldStage")
		{
			// Runs on every entry to FieldStage, whatever the previous scene, including from the
			// other field scenes.
			UnitFactory.RequestParty();
			if (DLEF.UpdateResourceMemCache)
				Debug.Log ("Party resource update!!");
		}
	}

	//ヘッダーアップデート
	private static void  UpdateHeader( bool fadein )
	{
		HeaderController cont = HeaderController.GetInstance();
		if( cont == null )
		{
			return;
		}

		switch( Singleton<SceneManager>.GetInstance().getCurrentScene() )
		{
			case SceneDefine.SceneFieldStage:
				if(fadein)
				{
					// Coming back from a battle lobby, or while FieldComm.isExArea() is true, the
					// header uses its small fade-in; otherwise it uses the full one.
					if(Singleton<SceneManager>.GetInstance().getPrevScene() == SceneDefine.SceneBattleLobby ||
					   Singleton<SceneManager>.GetInstance().getPrevScene() == SceneDefine.SceneBattleRandomLobby)
					{
						cont.FadeInSmall();
					}
					else if (FieldComm.isExArea())
					{
						cont.FadeInSmall();
					}
					else
					{
						cont.FadeIn();
					}
				}
				else
				{
					cont.FadeOut();
				}
				break;
			default:
				// Outside FieldStage this method only fades the header out; it starts no fade-in
				// for other scenes.
				if( fadein == false )
				{
					cont.FadeOut();
				}
				break;
		}
	}

	//フッターアップデート
	private static void  UpdateFooter( bool fadein )
	{
		FooterController cont = FooterController.GetInstance();
		if( cont == null )
		{
			return;
		}

		string cur_scene = Singleton<SceneManager>.GetInstance().getCurrentScene();

		if( fadein )
		{
			// Shows index 0 of the description table; scenes without an entry get an empty
			// marquee.
			string s = SceneDefine.GetSceneDesc( cur_scene );
			cont.SetTextToMaquee( s );
		}
		else
		{
			// On fade-out the badge and footer icons are refreshed for the destination scene,
			// since the current scene already names it.
			cont.RefreshBadgeCatalogBonus();
			cont.UpdateFooterIconTw( cur_scene );
		}
	}

	//BGMアップデート
	private void UpdateBGM()
	{
		//シーンに応じたBGMを再生
		string cueName = null;
		switch( Singleton<SceneManager>.GetInstance().getCurrentScene() )
		{
			case SceneDefine.SceneLogo:				cueName = null;					break;
			case SceneDefine.SceneTitle:			cueName = "bgm_common02";		break;
			case SceneDefine.SceneDataTransition:	cueName = "bgm_common02";		break;
			case SceneDefine.SceneOpening:			cueName = "bgm_intro";			break;
			case SceneDefine.SceneBattleLobby:		cueName = "bgm_common02";		break;
			case SceneDefine.SceneBattleRandomLobby:	cueName = "bgm_common02";	break;
			case SceneDefine.SceneBattleResult:		cueName = "bgm_seisan";			break;
			case SceneDefine.SceneBattle: {
				if (DataManager.worldInfo != null) {
					QuestInfo quest = DataManager.worldInfo.GetQuestInfo (DataManager.questMstId);
					// With no worldInfo, or a null battle_bgm, the check below falls back to the
					// default battle track.
					cueName = quest.battle_bgm;
				}
				if( cueName == null ) {
					cueName = "bgm_field_battle02";
				}
			}
			break;
			case SceneDefine.SceneShop:				cueName = "bgm_menu";			break;
			case SceneDefine.SceneFieldTop:			cueName = "bgm_map";			break;
			case SceneDefine.SceneFieldArea:		cueName = "bgm_map";			break;
			case SceneDefine.SceneFieldSpArea:		cueName = "bgm_map";			break;
			case SceneDefine.SceneFieldStage:		cueName = "bgm_map";			break;
			case SceneDefine.SceneGacha:			cueName = "bgm_07";				break;
			// Unlisted scenes, including the hero and user menu scenes, play bgm_common02; only
			// Logo yields null.
			default:								cueName = "bgm_common02";		break;
		}

		// A null cue, which only Logo produces, stops the BGM instead of playing a track.
		if( cueName != null ) {
			Singleton<SoundManager>.GetInstance().PlayBGM( cueName, 0.03f );
		} else {
			Singleton<SoundManager>.GetInstance().StopBGM( 0.05f );
		}
	}
}
