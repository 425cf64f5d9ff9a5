/*
 * Builds and drives the home screen's icon layer. Create instantiates the HomeIcons prefab and
 * sets its starting state: the present count is hidden, the shop icon is greyed and unclickable,
 * the gacha gauge is hidden, and a deck-icon popup is attached. MakePartyUnit fills m_DeckInfo and
 * m_UnitIconList from the user's last-used deck. OnClickUnit and MakeUnitInfo read that shared
 * state, so unit clicks do nothing until a deck has been found. The other handlers forward clicks
 * to m_Target by SendMessage, open the mission dialog or change scene, and the setters toggle
 * badge labels, tweens and the gauge.
 */
using System.Collections.Generic;
using UnityEngine;

public class HomeMenuController : MonoBehaviour
{
    /// <summary>
    /// Tint for the shop sprite while its collider is off; SetEnableShopIcon switches between this
    /// grey and white.
    /// </summary>
    private readonly Color ShopIconDisableColor = new Color(100.0f / 255.0f, 100.0f / 255.0f, 100.0f / 255.0f, 1.0f);

    public Transform m_CharacterRoot;
    public GameObject m_CharacterInfo;
    /// <summary>
    /// Indexed by party slot in MakeUnit, so it needs at least as many entries as the deck has
    /// matched units; SetEnableColli toggles the BoxCollider on every entry.
    /// </summary>
    public GameObject[] m_CharacterColli;
    public GameObject m_CharacterPanel;
    public GameObject m_CharacterMask;
    public GameObject m_objPresentIcon;
    public GameObject m_objPresentNum;
    public GameObject m_objMissionIcon;
    public GameObject m_objMissionNum;
    public GameObject m_objMissionNewIcon;

    // Gacha
    [SerializeField, Header("Gacha")]
    private GameObject m_objGacha = null;
    [SerializeField]
    private UISprite m_sprGachaGauge = null;

    // Shop
    [SerializeField, Header("Shop")]
    private GameObject m_objShop = null;
    [SerializeField]
    private UISprite m_sprShop = null;
    [SerializeField]
    private GameObject m_objSale = null;

    public BgSkyTexture m_bg;

    /// <summary>
    /// Receives SendMessage calls for the present and information clicks; set in Create, where it
    /// defaults to null.
    /// </summary>
    private GameObject m_Target;
    /// <summary>
    /// Parent object handed to MissionCatalogDialog.Create the first time the mission dialog is
    /// opened.
    /// </summary>
    private GameObject m_Dialog;
    private HomeUnitDeckIconController m_UnitDeckIcon;
    private DeckDataInfo m_DeckInfo;
    /// <summary>
    /// Filled by MakePartyUnit in deck order; MakeUnitInfo searches it by collider name, and
    /// ThrowPartyUnit and SetAllUnit walk it.
    /// </summary>
    private List<HomeCharacterController> m_UnitIconList = new List<HomeCharacterController>();
    /// <summary>
    /// Player data id of the last clicked unit, stored by OnClickUnit; MakeUnitInfo turns it into
    /// the collider name it looks for. It stays -1 until a unit is clicked.
    /// </summary>
    private long m_UnitCreateID = -1;
    /// <summary>
    /// Created on the first mission click and reused on every later one.
    /// </summary>
    private MissionCatalogDialog m_MissionDialog;
    private bool m_bSale;
    private bool m_bGachaMax;

    /// <summary>
    /// Maps icon object names to scene names for OnClickIcon; a sender whose name is not a key
    /// makes the indexer throw KeyNotFoundException.
    /// </summary>
    private static readonly Dictionary<string, string> s_SceneChangeArr = new Dictionary<string, string>()
    {
        { "Shop", "Shop" },
        { "Gacha", "Gacha" },
    };

    public static HomeMenuController Create(GameObject parent = null, GameObject dialog = null, GameObject target = null)
    {
        GameObject obj = Resources.Load("2D/Prefab/Home/HomeIcons") as GameObject;
        // AddChild instantiates the loaded prefab under parent, and the variable is reused for the
        // instance.
        obj = NGUITools.AddChild(parent, obj);

        HomeMenuController component = obj.GetComponent<HomeMenuController>();
        component.m_objPresentNum.SetActive(false);
        component.m_Dialog = dialog;
        component.m_Target = target;
        component.SetEnableShopIcon(false);
        // Called with no info, so the gauge fill is 0 and the gacha object stays hidden until a
        // GachaUserInfo is passed in.
        component.SetMagicalGauge();
        component.m_UnitDeckIcon = HomeUnitDeckIconController.Create(component.m_CharacterPanel, component.m_CharacterMask);

        return component;
    }

    // プレゼント画面へ遷移
    private void OnClickPresent()
    {
        // SendMessage uses Unity's default RequireReceiver option, so m_Target needs a method with
        // this name or Unity logs an error.
        m_Target.SendMessage("OnClickPresent");
    }

    // インフォメーションを開く
    private void OnClickInformation()
    {
        SoundManager soundInstance = SoundManager.GetInstance();
        soundInstance.PlaySE(eSound.BUTTON_2);

        m_Target.SendMessage("OpenInformationDialog");
    }

    // ミッション画面を開く
    private void OnClickMission()
    {
        SoundManager soundInstance = SoundManager.GetInstance();
        soundInstance.PlaySE(eSound.BUTTON_2);

        // On later clicks the existing dialog is reopened with a fresh mission list and the
        // completed/total normal mission counts; the first click only creates it and calls Setup.
        if (m_MissionDialog)
        {
            MissionDataManager mgr = MissionDataManager.GetInstance();

            m_MissionDialog.OpenDialog(mgr.GetMissionList());
            m_MissionDialog.SetMissionNum(mgr.complete_normal_mission, mgr.all_normal_mission);
        }
        else
        {
            // The delegate refreshes both badges from DataManager.user; MissionCatalogDialog
            // decides when it is invoked.
            m_MissionDialog = MissionCatalogDialog.Create(m_Dialog, delegate
            {
                SetPresentNum(DataManager.user.present_num);
                SetMissionNum(DataManager.user.mission_reward_count);
            });
            m_MissionDialog.Setup();
        }
        // Runs after both branches, so the event "new" marker follows the current unread count
        // whether the dialog was just created or reused.
        bool displayEventNewIcon = DataManager.user.mission_unread_count > 0;
        m_MissionDialog.SetEventNewIcon(displayEventNewIcon);
    }

    // ユニットアイコンクリック
    private void OnClickUnit(GameObject sender)
    {
        long id = 0;
        // The clicked object's name is read as the unit's player data id; a name that does not
        // parse as a long is ignored, as is any click while m_DeckInfo is null.
        if (long.TryParse(sender.name, out id))
        {
            if (m_DeckInfo != null)
            {
                foreach (UnitDataInfo info in DataManager.user.unit_info)
                {
                    // Only the first owned unit with this data id is used; the loop breaks after
                    // handing its master id on.
                    if (id == info.unit_player_data_id)
                    {
                        int mst_id = info.unit_player_mst_id;

                        m_UnitCreateID = id;
                        MakeUnitInfo(mst_id, id);

                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Finds the home character whose collider is named after m_UnitCreateID and plays its pick-up.
    /// It then opens the deck-icon popup with that character's position type, so the arrow points
    /// at it. max_hp, max_atk and text only matter in setUnit when data_id is not positive;
    /// OnClickUnit leaves them at their defaults.
    /// </summary>
    private void MakeUnitInfo(int mst_id, long data_id, int max_hp = 0, int max_atk = 0, string text = "")
    {
        // Fallback position type, kept when no character in the list matches.
        HomeController.eUnit type = HomeController.eUnit.BackCenter;
        string name = m_UnitCreateID.ToString();
        HomeCharacterController info = null;
        info = m_UnitIconList.Find(a =>
        {
            return a.m_Collider.name == name;
        });

        if (info)
        {
            info.PickUp();
            type = info.m_PositionType;
        }

        if (m_UnitDeckIcon)
        {
            // info.UnitWait becomes the popup's close callback, and the mask is shown while the
            // popup is open.
            m_UnitDeckIcon.setUnit(data_id, mst_id, max_hp, max_atk, type, text, info.UnitWait);
            m_CharacterMask.SetActive(true);
        }
    }

    /// <summary>
    /// ミッションのインフォメーションアイコンに数字を表示する.
    /// </summary>
    public void SetMissionNum(int num)
    {
        // A positive count shows the number and starts the rotation tween. A count of zero or less
        // stops it and hides the number.
        if (num > 0)
        {
            // 数字と回転処理設定
            m_objMissionNum.SetActive(true);

            UILabel label = m_objMissionNum.GetComponentInChildren<UILabel>();
            label.text = num.ToString();

            // 回転処理
            TweenRotation rotation = m_objMissionIcon.GetComponentInChildren<TweenRotation>();

            // Starts the tween only when it is not already running, so repeated calls with new
            // counts do not restart the swing.
            if (rotation.isActiveAndEnabled == false)
            {
                rotation.Play(true);
            }
        }
        else
        {
            // 回転処理を止める
            TweenRotation rotation = m_objMissionIcon.GetComponentInChildren<TweenRotation>();
            rotation.Reset();
            rotation.enabled = false;

            UISprite icon = m_objMissionIcon.GetComponentInChildren<UISprite>();
            // Zeroes the sprite's rotation after the tween is stopped, so the icon does not stay
            // tilted at wherever the swing was.
            icon.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);

            m_objMissionNum.SetActive(false);
        }
    }
    public void SetMissionNewIcon(int unreadMissionCount)
    {
        // Any positive unread count shows the marker; zero or less hides it.
        bool newMissionFlag = unreadMissionCount > 0;
        m_objMissionNewIcon.SetActive(newMissionFlag);
    }

    /// <summary>
    /// プレゼントのインフォメーションアイコンに数字を表示する.
    /// </summary>
    public void SetPresentNum(int num)
    {
        // Works like SetMissionNum, but also drives a TweenPosition bounce, which is started and
        // stopped alongside the rotation.
        if (num > 0)
        {
            // 数字と回転処理設定
            m_objPresentNum.SetActive(true);

            UILabel label = m_objPresentNum.GetComponentInChildren<UILabel>();
            label.text = num.ToString();

            // 回転処理
            TweenRotation rotation = m_objPresentIcon.GetComponentInChildren<TweenRotation>();
            if (rotation.isActiveAndEnabled == false)
            {
                rotation.Play(true);
            }
            TweenPosition position = m_objPresentIcon.GetComponentInChildren<TweenPosition>();
            if (position.isActiveAndEnabled == false)
            {
                position.Play(true);
            }

        }
        else
        {
            // 回転処理を止める
            TweenRotation rotation = m_objPresentIcon.GetComponentInChildren<TweenRotation>();
            rotation.Reset();
            rotation.enabled = false;

            TweenPosition position = m_objPresentIcon.GetComponentInChildren<TweenPosition>();
            position.Reset();
            position.enabled = false;

            UISprite icon = m_objPresentIcon.GetComponentInChildren<UISprite>();
            icon.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);

            m_objPresentNum.SetActive(false);
        }
    }

    // パーティユニットを所得
    public void MakePartyUnit()
    {
        // Copies deck_info into a List to use Find, then picks the deck whose id equals
        // last_deck_data_id; if none matches, nothing is created.
        List<DeckDataInfo> deck_info = new List<DeckDataInfo>(DataManager.user.deck_info);
        m_DeckInfo = deck_info.Find(d => d.deck_data_id == DataManager.user.last_deck_data_id);
        int count = 0;
        // Deck entries with no matching owned unit are skipped without using a slot, so slots stay
        // contiguous. For example, deck ids [A, X, B] with X not owned give A slot 0 and B slot 1.
        if (m_DeckInfo != null)
        {
            foreach (DeckUnitInfo deck in m_DeckInfo.deck_unit_list)
            {
                long id = deck.unit_player_data_id;
                foreach (UnitDataInfo info in DataManager.user.unit_info)
                {
                    if (id == info.unit_player_data_id)
                    {
                        HomeCharacterController controller = MakeUnit(count, info);
                        m_UnitIconList.Add(controller);
                        count++;
                        break;
                    }
                }
            }
        }
    }

    // ユニット生成
    private HomeCharacterController MakeUnit(int createNumber, UnitDataInfo info)
    {
        // createNumber picks the collider from m_CharacterColli and is also passed on as the slot
        // number; the new object is then reparented under m_CharacterRoot.
        GameObject unit = HomeCharacterController.createInstance(
            m_CharacterInfo,
            m_CharacterColli[createNumber],
            info.unit_player_mst_id,
            createNumber,
            info.unit_player_data_id);
        unit.transform.parent = m_CharacterRoot;

        return unit.GetComponent<HomeCharacterController>();
    }

    // ユニットクリック関係の設定
    public void SetEnableColli(bool bEnable)
    {
        foreach (GameObject obj in m_CharacterColli)
        {
            // Each entry must carry a BoxCollider, or GetComponent returns null and the assignment
            // throws.
            BoxCollider collider = obj.GetComponent<BoxCollider>();
            collider.enabled = bEnable;
        }
    }

    public void ThrowPartyUnit()
    {
        // Only units whose IsMyPartyUnit returns true are sent UnitChangeIn.
        foreach (HomeCharacterController controller in m_UnitIconList)
        {
            if (controller.IsMyPartyUnit())
            {
                controller.UnitChangeIn();
            }
        }
    }

    // モデルが出来ているかどうか
    public bool SetAllUnit()
    {
        // Returns false at the first unit whose model is not set; units before it in the list have
        // already been repositioned, and they are repositioned again on the next call.
        foreach (HomeCharacterController controller in m_UnitIconList)
        {
            if (!controller.IsSetModel())
            {
                return false;
            }

            controller.Reposition();
        }

        return true;
    }

    /// <summary>
    /// ショップの「セール中」表示を制御します.
    /// </summary>
    public void SetEnableShopSale(bool bEnable = false)
    {
        m_objSale.SetActive(bEnable);
    }

    /// <summary>
    /// ショップアイコンの表示を制御します.
    /// </summary>
    public void SetEnableShopIcon(bool bEnable = false)
    {
        // A missing collider only skips the click toggle; the tint still changes.
        BoxCollider collider = m_objShop.GetComponent<BoxCollider>();
        if (collider != null)
        {
            collider.enabled = bEnable;
        }
        m_sprShop.color = (bEnable == true) ? Color.white : ShopIconDisableColor;
    }

    /// <summary>
    /// 精霊ゲージの表示を行います.
    /// </summary>
    public void SetMagicalGauge(GachaUserInfo info = null)
    {
        // With no info the gauge is emptied and hidden; otherwise the fill comes from GetRate and
        // the object is shown only when magical_defined_flag is true.
        if (info == null)
        {
            m_sprGachaGauge.fillAmount = 0.0f;
            m_objGacha.SetActive(false);
            return;
        }

        m_sprGachaGauge.fillAmount = info.GetRate();
        m_objGacha.SetActive(info.magical_defined_flag);
    }


    // アイコンをクリックしたら画面を変更
    public void OnClickIcon(GameObject sender)
    {
        SoundManager soundInstance = SoundManager.GetInstance();
        soundInstance.PlaySE(eSound.BUTTON_2);

        string shopParam = null;
        // The shop item-dialog parameter is passed only for the "Shop" icon while m_objShop is
        // active; every other case passes null.
        if (sender.name == "Shop" && m_objShop.activeSelf == true)
        {
            shopParam = Shop.ShopParamItemDialog;
        }
        SceneManager.GetInstance().ChangeScene(s_SceneChangeArr[sender.name], shopParam);
        // Clears the back-button callback after the scene change has been requested.
        ApePlugin.ButtonInterface.SetBackBtnCallback(null);
    }
}
