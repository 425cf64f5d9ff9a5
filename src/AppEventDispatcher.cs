/*
 * Keeps one lazily created shared instance holding three public action fields that other code can
 * assign and invoke.
 */
using UnityEngine;

public class AppEventDispatcher {

	public System.Action GachaResultViewComplete = null;
	public System.Action PurchaseComplete = null;
	public System.Action GachaResponseSuccess = null;

	private static AppEventDispatcher instance = null;
	private AppEventDispatcher ()
	{
	}
	public static AppEventDispatcher GetInstance ()
	{
		if (instance == null) {
			instance = new AppEventDispatcher ();			
		}
		return instance;
	}
}
