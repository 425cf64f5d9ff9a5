/*
 * Abstract base for a gacha panel with a banner, a single-draw button and a multi-draw button,
 * which also runs the draw request. Subclasses supply the currency-specific parts. Their
 * SetGachaInfo stores the data through ShowCommonGachaInfo, calls UpdateGachaButton (which sets
 * gachaEnableCountMax and then calls ShowGachaButton) and starts loading images through
 * StartLoadAssetBundle. A click goes through CheckEnableGacha and then DispConfirmPopup.
 * Confirming in OnClickGachaOK subscribes OnGachaResponseSuccess and sends GachaComm.Gacha with
 * m_gachaNum. m_gachaInfo must be set before any button or load method runs, because each of them
 * dereferences it.
 */
using System.Collections;
using UnityEngine;

public abstract class GachaUIContent : MonoBehaviour
{
	public UITexture banerTexture;

	public GameObject gachaButtonSingle;

	public UILabel buttonSingleNecessaryQuantity;

	public UITexture buttonSingleItemIcon;

	public GameObject gachaButtonMulti;

	public UILabel buttonMultiNecessaryQuantity;

	public UITexture buttonMultiItemIcon;

	public UILabel buttonMultiButtonName;

	public UILabel buttonMultiButtonName2;

	/// <summary>
	/// Parent passed to message and webview dialogs; copied from the scene controller in Start.
	/// </summary>
	private GameObject m_dialog;

	/// <summary>
	/// Taken from the scene controller in Start, then replaced by a GameObject.Find lookup each
	/// time a shortage or over-limit popup is shown.
	/// </summary>
	private GameObject m_purchaseDialog;

	protected GachaInfo m_gachaInfo;

	/// <summary>
	/// Draw count chosen by the last accepted button click; read later by OnClickGachaOK for the
	/// request and by OnGachaResponseSuccess for gauge points.
	/// </summary>
	private int m_gachaNum;

	/// <summary>
	/// Per-request draw cap set by each subclass; GetGachaEnableCount never returns more than this.
	/// </summary>
	protected int gachaCountMax;

	/// <summary>
	/// Batch size for the multi button, set by the subclass's UpdateGachaButton before
	/// ShowGachaButton reads it.
	/// </summary>
	protected int gachaEnableCountMax;

	/// <summary>
	/// Copied from tab_category_id in ShowCommonGachaInfo; decides which shortage popup
	/// CheckEnableGacha shows.
	/// </summary>
	private eGachaCategoryType categoryType;

	public abstract void SetGachaInfo(GachaInfo gachaInfo);

	public abstract void UpdateGachaButton();

	public abstract int GetGachaEnableCount();

	public abstract eMessageCode GetConfirmMessage();

	public abstract MessageExDesc GetConfirmItemText(int gachaCount);

	private void Start()
	{
		m_dialog = GachaSceneController.Instance.m_Dialog;
		m_purchaseDialog = GachaSceneController.Instance.m_PurchaseDialog;
		// Icons and banner stay hidden until the load coroutines assign their textures. The
		// subscriptions below refresh the buttons after a result view or a purchase, and OnDestroy
		// removes them.
		banerTexture.gameObject.SetActive(false);
		buttonSingleItemIcon.gameObject.SetActive(false);
		buttonMultiItemIcon.gameObject.SetActive(false);
		AppEventDispatcher.GetInstance().GachaResultViewComplete += UpdateGachaButton;
		AppEventDispatcher.GetInstance().PurchaseComplete += UpdateGachaButton;
	}

	private void OnDestroy()
	{
		AppEventDispatcher.GetInstance().GachaResultViewComplete -= UpdateGachaButton;
		AppEventDispatcher.GetInstance().PurchaseComplete -= UpdateGachaButton;
		// Also drops the response handler in case the object is destroyed after OnClickGachaOK
		// subscribed it but before OnGachaResponseSuccess ran.
		AppEventDispatcher.GetInstance().GachaResponseSuccess -= OnGachaResponseSuccess;
	}

	protected void ShowCommonGachaInfo(GachaInfo gachaInfo)
	{
		m_gachaInfo = gachaInfo;
		categoryType = gachaInfo.tab_category_id;
	}

	protected void StartLoadAssetBundle()
	{
		StartCoroutine(LoadIconImage());
		StartCoroutine(LoadAdverImage());
	}

	protected void ShowGachaButton()
	{
		ItemInfo purchase_item = m_gachaInfo.purchase_item;
		bool flag = true;
		// The single button costs purchase_item.num and is greyed when not even one draw is
		// affordable. The multi cost is num * gachaEnableCountMax, so num 5 with 10 draws shows
		// ×50. The multi button is greyed unless GetGachaEnableCount reaches gachaEnableCountMax.
		// Greying only tints the button; CheckEnableGacha is what blocks the draw.
		buttonSingleNecessaryQuantity.text = "×" + purchase_item.num;
		flag = GetGachaEnableCount() > 0;
		SetEnableButton(gachaButtonSingle, flag);
		buttonMultiNecessaryQuantity.text = "×" + purchase_item.num * gachaEnableCountMax;
		buttonMultiButtonName.text = gachaEnableCountMax + "連ガチャ";
		buttonMultiButtonName2.text = gachaEnableCountMax + "連ガチャ";
		flag = GetGachaEnableCount() >= gachaEnableCountMax;
		SetEnableButton(gachaButtonMulti, flag);
	}

	public void OnDetailButtonClick(GameObject button)
	{
		SoundManager instance = Singleton<SoundManager>.GetInstance();
		instance.PlaySE(eSound.BUTTON_2, null);
		string path = "gacha/detail/?gacha_mst_id=" + m_gachaInfo.gacha_mst_id;
		GachaSceneController.Instance.CreateWebView(path);
	}

	private IEnumerator LoadIconImage()
	{
		// Polls once per frame until the bundle is ready, then puts the same texture on both
		// button icons.
		ItemInfo itemInfo = m_gachaInfo.purchase_item;
		string path = DataManager.item.GetIconImageUrl(itemInfo);
		ResourceData data = Singleton<ResourceManager>.GetInstance().LoadAssetbundle(path, null, eResourceTag.None, true);
		while (!data.m_is_ready)
		{
			yield return null;
		}
		buttonSingleItemIcon.gameObject.SetActive(true);
		buttonSingleItemIcon.mainTexture = data.m_data as Texture;
		buttonMultiItemIcon.gameObject.SetActive(true);
		buttonMultiItemIcon.mainTexture = data.m_data as Texture;
	}

	private IEnumerator LoadAdverImage()
	{
		string path = "Image/" + m_gachaInfo.resource_name;
		ResourceData data = Singleton<ResourceManager>.GetInstance().LoadAssetbundle(path, null, eResourceTag.None, true);
		while (!data.m_is_ready)
		{
			yield return null;
		}
		banerTexture.gameObject.SetActive(true);
		banerTexture.mainTexture = data.m_data as Texture;
	}

	private void SetEnableButton(GameObject obj, bool bEnable)
	{
		// Tints every UISprite under obj: grey when disabled, white otherwise.
		Color col = ((!bEnable) ? Color.gray : Color.white);
		UISprite[] componentsInChildren = obj.GetComponentsInChildren<UISprite>();
		foreach (UISprite uISprite in componentsInChildren)
		{
			uISprite.color = col;
		}
	}

	private bool CheckEnableGacha(int gachaCount)
	{
		// Returns true only if gachaCount draws are affordable and the unit check passes. For the
		// Rare category a shortfall opens the crystal purchase offer. Other categories show a
		// plain text message, and the required-count line is appended only when gachaCount is 1.
		if (GetGachaEnableCount() < gachaCount)
		{
			if (categoryType == eGachaCategoryType.Rare)
			{
				DispShortPopup(m_gachaInfo, gachaCount);
			}
			else
			{
				ItemInfo purchase_item = m_gachaInfo.purchase_item;
				string itemInfoName = DataManager.item.GetItemInfoName((eItemType)m_gachaInfo.purchase_item.type, m_gachaInfo.purchase_item.value);
				string itemInfoExtName = DataManager.item.GetItemInfoExtName((eItemType)m_gachaInfo.purchase_item.type, m_gachaInfo.purchase_item.value);
				string text = itemInfoName + "が足りません\n";
				if (gachaCount == 1)
				{
					text = text + gachaCount + "回" + purchase_item.num * gachaCount + itemInfoExtName + "必要です";
				}
				MessageHandle.ExHandle(eMessageCode.None, text);
			}
			return false;
		}
		// Fails when the user's unit_info array is longer than max_unit_num, and opens the
		// over-limit popup.
		if (DataManager.user.max_unit_num < DataManager.user.unit_info.Length)
		{
			DispOverPopup();
			return false;
		}
		return true;
	}

	private void OnGachaButtonSingleClick(GameObject sender)
	{
		int gachaCount = 1;
		if (CheckEnableGacha(gachaCount))
		{
			SoundManager instance = Singleton<SoundManager>.GetInstance();
			instance.PlaySE(eSound.BUTTON_1, null);
			m_gachaNum = gachaCount;
			DispConfirmPopup(m_gachaNum);
		}
	}

	private void OnGachaButtonMultiClick(GameObject sender)
	{
		int gachaCount = gachaEnableCountMax;
		if (CheckEnableGacha(gachaCount))
		{
			SoundManager instance = Singleton<SoundManager>.GetInstance();
			instance.PlaySE(eSound.BUTTON_1, null);
			m_gachaNum = gachaCount;
			DispConfirmPopup(m_gachaNum);
		}
	}

	private void OnClickGachaOK(bool bResult)
	{
		if (bResult)
		{
			// Disables UI colliders and clears the back-button callback before the request is
			// sent, so nothing else can be pressed while it is pending.
			GachaUIMain.GetInstance().SetUIDisableCollider(true);
			ApePlugin.ButtonInterface.SetBackBtnCallback(null);
			AppEventDispatcher.GetInstance().GachaResponseSuccess += OnGachaResponseSuccess;
			// The callback given to GachaComm.Gacha removes the success handler and reloads the
			// Gacha scene in the Select state.
			GachaComm.Gacha(m_gachaInfo.gacha_mst_id, m_gachaNum, delegate
			{
				AppEventDispatcher.GetInstance().GachaResponseSuccess -= OnGachaResponseSuccess;
				GachaSceneController.Instance.State = GachaSceneController.eState.Select;
				Singleton<SceneManager>.GetInstance().ChangeScene("Gacha");
			});
		}
	}

	public void OnGachaResponseSuccess()
	{
		// Unsubscribes itself so that one success is handled once. For Rare, gauge points =
		// purchase_item.num * magical_point * m_gachaNum, so 5 * 2 * 10 = 100. These points go to
		// MagicalMeter along with this panel. Other categories go straight to StartGachaAnime.
		AppEventDispatcher.GetInstance().GachaResponseSuccess -= OnGachaResponseSuccess;
		if (m_gachaInfo.tab_category_id == eGachaCategoryType.Rare)
		{
			int magical_point = m_gachaInfo.magical_point;
			int magicalPoint = m_gachaInfo.purchase_item.num * magical_point * m_gachaNum;
			MagicalMeter.GetInstance().StartGaugeAnime(this, magicalPoint);
		}
		else
		{
			StartGachaAnime();
		}
	}

	public void StartGachaAnime()
	{
		// Public so that it can be called from outside as well as from OnGachaResponseSuccess; it
		// moves the scene controller to WaitGachaEvent.
		GachaSceneController.Instance.State = GachaSceneController.eState.WaitGachaEvent;
	}

	public void OnClickWebview(GameObject sender)
	{
		string path = "gacha/detail/?gacha_mst_id=" + m_gachaInfo.gacha_mst_id;
		WebviewDialog.CreateWebviewWindow(path, null, m_dialog);
	}

	private void DispConfirmPopup(int gachaCount)
	{
		// The message code and its parameters come from the subclass; OnClickGachaOK receives the
		// yes/no answer.
		eMessageCode confirmMessage = GetConfirmMessage();
		MessageExDesc confirmItemText = GetConfirmItemText(gachaCount);
		MessageHandle.Handle(confirmMessage, OnClickGachaOK, confirmItemText, m_dialog);
	}

	private void DispShortPopup(GachaInfo gachaInfo, int num)
	{
		m_purchaseDialog = GameObject.Find("PurchaseDialog");
		// param_1 is the current crystal count, param_3 the draw count and param_4 the total cost.
		// Accepting opens PurchaseDialog.
		MessageExDesc exDesc = new MessageExDesc();
		exDesc.param_1 = DataManager.user.crystal;
		exDesc.param_3 = num;
		exDesc.param_4 = gachaInfo.purchase_item.num * num;
		MessageHandle.Handle(eMessageCode.GachaExecConfirm_2, delegate(bool result)
		{
			if (result)
			{
				PurchaseDialog.Create(m_purchaseDialog, false);
			}
		}, exDesc, m_dialog);
	}

	private void DispOverPopup()
	{
		m_purchaseDialog = GameObject.Find("PurchaseDialog");
		MessageExDesc exDesc = new MessageExDesc();
		// First branch: the capacity has reached the configured ceiling, so the only offer is to
		// go to UnitMenu.
		if (DataManager.config.unit_conf.unit_max_limit_num <= DataManager.user.max_unit_num)
		{
			MessageHandle.Handle(eMessageCode.HeroLimitErr_3, delegate(bool result)
			{
				if (result)
				{
					Singleton<SceneManager>.GetInstance().ChangeScene("UnitMenu");
				}
			}, exDesc, m_dialog);
		}
		else if (DataManager.user.crystal <= 0)
		{
			// No crystals left: shows the balance and capacity, and accepting opens the purchase
			// dialog.
			exDesc.param_3 = 1;
			exDesc.param_1 = DataManager.user.crystal;
			exDesc.param_2 = DataManager.user.max_unit_num;
			MessageHandle.Handle(eMessageCode.HeroLimitErr_2, delegate(bool result)
			{
				if (result)
				{
					PurchaseDialog.Create(m_purchaseDialog, false);
				}
			}, exDesc, m_dialog);
		}
		else
		{
			// Otherwise offers a capacity extension costing 1 crystal for 5 more slots. For
			// example, crystal 3 and capacity 100 display as 3→2 and 100→105. The extension itself
			// happens in HeroboxExtendDialog.
			exDesc.param_5 = 1;
			exDesc.param_1 = DataManager.user.crystal;
			exDesc.param_2 = exDesc.param_1 - exDesc.param_5;
			exDesc.param_3 = DataManager.user.max_unit_num;
			exDesc.param_4 = exDesc.param_3 + 5;
			MessageHandle.Handle(eMessageCode.HeroLimitErr_1, delegate(bool result)
			{
				if (result)
				{
					HeroboxExtendDialog.Create(m_purchaseDialog, "Gacha");
				}
			}, exDesc, m_dialog);
		}
	}
}
