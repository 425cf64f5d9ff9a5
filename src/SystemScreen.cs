/*
 * Owns the system overlay: a full-screen sprite fade, loading and connecting indicators, the
 * parent for dialogs, and a touch effect spawned on each release of mouse button 0 outside the
 * Battle scene. Execute records the start and end colours and runs the ExecuteFade coroutine,
 * which blends the target sprite's colour each frame and calls back when done; Stop cuts the fade
 * short. The fade target is either this screen's sprite or the Menu's fade sprite. The four Fade
 * helpers start from the target's current colour, so a new fade continues from wherever the
 * previous one left off.
 */
using UnityEngine;
using System.Collections;

public class SystemScreen : MonoBehaviour
{
	public UISprite		m_sprite			= null;
	public GameObject	m_loading			= null;
	public GameObject	m_connecting		= null;
	public GameObject	m_dialog_parent		= null;
	public Transform	m_effect_parent		= null;

	public Camera		m_system_camera		= null;

	private eFadeType	m_fade_type;

	private Color		m_base_color;
	private Color		m_s_color;
	private Color		m_e_color;
	private float		m_time				= 0.0f;
	private float		m_elapsed_time		= 0.0f;

	private System.Action	m_callback		= null;

	private bool		m_is_playing		= false;
	private UISprite	m_fade_target		= null;

	private Transform	m_touch_effect		= null;

	private bool		m_disp_loading_scene = false;

	public static SystemScreen Create( GameObject parent )
	{
		GameObject res = GameObject.Instantiate( Resources.Load( "2D/Prefab/SystemScreen" ) ) as GameObject;
		res.transform.parent = parent.transform;
		SystemScreen scr = res.GetComponent<SystemScreen>();
		return scr;
	}

	void Awake()
	{
		gameObject.name = this.GetType().ToString();

		m_connecting.SetActive( false );
		m_loading.SetActive( false );
		// The sprite's prefab colour is remembered so that the System fades can reach it with only
		// the alpha changed.
		m_base_color = m_sprite.color;
	}

	void Update()
	{
		if( m_disp_loading_scene ) {
			// While the loading indicator is wanted, it is hidden whenever a dialog is open and
			// comes back when the dialog closes.
			bool is_open = SceneManager.GetInstance().IsOpenDialog();
			m_loading.SetActive( !is_open );
		}
	}

	void LateUpdate()
	{
		if( SceneManager.GetInstance().getCurrentScene() != "Battle" ) {
			if( Input.GetMouseButtonUp( 0 ) ) {
				// Only one touch effect exists at a time: the previous one is removed before a new
				// one is spawned, and each is also destroyed after one second.
				if( m_touch_effect != null ) {
					GameObject.Destroy( m_touch_effect.gameObject );
				}

				Vector3 position = m_system_camera.ScreenToWorldPoint( Input.mousePosition );
				position.z = -1f;
				GameObject effect_res = (GameObject)Resources.Load( "Effect/Prefabs/CmnEff2d_touch" );
				GameObject effect_obj = NGUITools.AddChild( m_effect_parent.gameObject, effect_res );
				m_touch_effect = effect_obj.transform;
				m_touch_effect.position = position;
				GameObject.Destroy( effect_obj, 1f );
			}
		}
	}

	/// <summary>
	/// 演出で使用しているかどうか
	/// </summary>
	public bool IsPlaying()
	{
		return m_is_playing;
	}

	/// <summary>
	/// 演出で使用しているかどうか
	/// </summary>
	public bool IsFade()
	{
		if( IsPlaying() ) {
			return true;
		} else {
			return false;
		}
	}

	public Color GetCurrentColor( bool isMenu )
	{
		if( isMenu && Menu.GetInstance() != null ) {
			return Menu.GetInstance().m_Fade.color;
		} else {
			return m_sprite.color;
		}
	}

	public void Execute( eFadeType fade_type, Color s_color, Color e_color, float time, bool isMenu, System.Action callback )
	{
		m_fade_type = fade_type;
		m_s_color = s_color;
		m_e_color = e_color;
		m_callback = callback;

		m_time = time;
		m_elapsed_time = 0.0f;
		m_is_playing = true;
		if( isMenu && Menu.GetInstance() != null ) {
			m_fade_target = Menu.GetInstance().m_Fade;
		} else {
			m_fade_target = m_sprite;
		}
		
		switch( m_fade_type ) {
		case eFadeType.FadeIn:	// 通常
		case eFadeType.FadeOut:
			m_fade_target.gameObject.SetActive( true );
			// Stopping by name first replaces a fade that is already running, rather than leaving
			// two coroutines writing the colour.
			StopCoroutine( "ExecuteFade" );
			StartCoroutine( "ExecuteFade" );
			break;
		}
	}

	/// <summary>
	/// Ends a fade without calling its callback. If a colour is given, it is applied, and a fully
	/// transparent colour also hides the sprite.
	/// </summary>
	public void Stop( Color? color = null )
	{
		if( m_fade_target != null ) {
			if( color != null ) {
				m_fade_target.color = color.Value;

				if( color.Value.a <= 0.0f ) {
					m_fade_target.gameObject.SetActive( false );
				}
			}
			m_fade_target = null;
		}
		StopCoroutine( "ExecuteFade" );
		m_is_playing = false;
	}

	System.Collections.IEnumerator ExecuteFade()
	{
		do {	
			// The blend is linear. For example, with start alpha 0, end alpha 1 and a time of 0.5
			// s, after 0.25 s the rate is 0.5 and the alpha is 0.5. The first frame uses rate 0,
			// so the start colour is shown before any time passes.
			float rate = m_elapsed_time / m_time;
			Color new_color = new Color(
				m_s_color.r + ( m_e_color.r - m_s_color.r ) * rate,
				m_s_color.g + ( m_e_color.g - m_s_color.g ) * rate,
				m_s_color.b + ( m_e_color.b - m_s_color.b ) * rate,
				m_s_color.a + ( m_e_color.a - m_s_color.a ) * rate
			);
			m_fade_target.color = new_color;

			// 経過時間インクリメント
			m_elapsed_time += Time.deltaTime;

			// 演出完了チェック
			if( m_elapsed_time < m_time ) {
				yield return 0;
			} else {
				// On the last step the colour is set exactly to the end colour, which the blend
				// above stops short of; a transparent end colour also hides the sprite.
				m_fade_target.color = m_e_color;
				if( m_e_color.a <= 0.0f ) {
					m_fade_target.gameObject.SetActive( false );
				}
			}
		} while( m_elapsed_time < m_time );
		// The flags are cleared before the callback runs, so IsPlaying is already false inside it.
		m_is_playing = false;
		m_fade_target = null;
		if( m_callback != null ) {
			m_callback();
		}
	}

	public void FadeOut( float time, bool isMenu = false, System.Action callback = null )
	{
		Color cur_color = GetCurrentColor( isMenu );
		Execute( eFadeType.FadeOut, cur_color, new Color( 0f, 0f, 0f, 1f ), time, isMenu, callback );
	}

	public void FadeOutSystem( float time, bool isMenu = false, System.Action callback = null )
	{
		Color cur_color = GetCurrentColor( isMenu );
		Execute( eFadeType.FadeOut, cur_color, new Color( m_base_color.r, m_base_color.g, m_base_color.b, 1f ), time, isMenu, callback );
	}

	public void FadeIn( float time, bool isMenu = false, System.Action callback = null )
	{
		Color cur_color = GetCurrentColor( isMenu );
		Execute( eFadeType.FadeIn, cur_color, new Color( 0f, 0f, 0f, 0f ), time, isMenu, callback );
	}

	public void FadeInSystem( float time, bool isMenu = false, System.Action callback = null )
	{
		Color cur_color = GetCurrentColor( isMenu );
		Execute( eFadeType.FadeIn, cur_color, new Color( m_base_color.r, m_base_color.g, m_base_color.b, 0f ), time, isMenu, callback );
	}

	public void SetLoading( bool enable )
	{
		m_disp_loading_scene = enable;
		if( m_disp_loading_scene ) {
			UIPanel panel = m_loading.GetComponent<UIPanel>();
			// The alpha is reset to 0 and the TweenAlpha is played forward, so the indicator fades
			// in each time loading is switched on.
			panel.alpha = 0.0f;
			TweenAlpha tween = m_loading.GetComponent<TweenAlpha>();
			tween.Play( true );
		}
		m_loading.SetActive( m_disp_loading_scene );
	}

	public void SetConnecting( bool enable )
	{
		m_connecting.SetActive( enable );
	}
}
