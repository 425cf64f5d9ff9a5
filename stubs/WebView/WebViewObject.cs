// Stand-in for unity-webview (WebViewObject): there is no web view here; nothing is shown or loaded and nothing
// is called back. Each URL that it is asked to load is printed.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	public void Init( Action< string > callback )
	{
	}

	public void SetVisibility( bool visibility )
	{
	}

	public void SetMargins( int left, int top, int right, int bottom )
	{
	}

	public void SetSession( string domain, string session_id )
	{
	}

	public void LoadURL( string url )
	{
		Debug.Log( "web view: " + url );
	}

	public void Reload()
	{
	}

	public void Back()
	{
	}

	public void CheckEnableBack()
	{
	}

	public void EvaluateJS( string js )
	{
	}
}
