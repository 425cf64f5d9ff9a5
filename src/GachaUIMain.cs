/*
 * Runs the gacha screen's four category tabs. Awake stores the instance for static access, and
 * Start finds the four views under GachaUIViewContainer and shows only Rare. SetGachaInfos splits
 * the incoming gacha data by tab category, sorts each group, hands each group to its view and then
 * turns the input-blocking collider off. OnSelectButtonClick slides the container to bring the
 * chosen view into frame and shows every view while it moves. When the slide ends it hides all
 * views except the chosen one, and it also updates the footer marquee text.
 */
using System.Collections.Generic;

public class GachaUIMain : UnityEngine.MonoBehaviour {
    /// <summary>
    /// Assigned in Awake, so GetInstance returns null until an instance has awoken, and after that
    /// it returns the last instance that awoke.
    /// </summary>
    private static GachaUIMain instance;
    public GachaSceneController gachaSceneController;
    public GachaFooterInfo gachaFooterInfo;
    public UnityEngine.GameObject UIDisableCollider;
    public MagicalMeterMain magicalMeterMain;
    private UnityEngine.GameObject gachaUIViewContainer;
    private GachaUIView gachaUIViewRare;
    private GachaUIView gachaUIViewKizuna;
    private GachaUIView gachaUIViewOrb;
    private GachaUIView gachaUIViewTicket;
    private string currentUIViewName;
    /// <summary>
    /// Index 0 is the view shown first. Each name is also the suffix of a child object
    /// "GachaUIView_&lt;name&gt;" and must match the names sent by the tab buttons.
    /// </summary>
    private readonly string[] UI_VIEW_NAMES = new string[] {
        "Rare",
        "Kizuna",
        "Orb",
        "Ticket"
    };

    private void Awake() {
        instance = this;
    }

    private void Start() {
        gachaUIViewContainer = ((UnityEngine.Component)base.transform.Find("GachaUIViewContainer")).gameObject;
        gachaUIViewRare = ((UnityEngine.Component)base.transform.Find("GachaUIViewContainer/GachaUIView_Rare")).GetComponent<GachaUIView>();
        gachaUIViewKizuna = ((UnityEngine.Component)base.transform.Find("GachaUIViewContainer/GachaUIView_Kizuna")).GetComponent<GachaUIView>();
        gachaUIViewOrb = ((UnityEngine.Component)base.transform.Find("GachaUIViewContainer/GachaUIView_Orb")).GetComponent<GachaUIView>();
        gachaUIViewTicket = ((UnityEngine.Component)base.transform.Find("GachaUIViewContainer/GachaUIView_Ticket")).GetComponent<GachaUIView>();
        currentUIViewName = UI_VIEW_NAMES[0];
        ShowSelectedUIView(currentUIViewName);
    }

    public static GachaUIMain GetInstance() {
        return instance;
    }

    public void SetGachaInfos(GachaInfo[] gachaInfos) {
        List<GachaInfo> rareList = new List<GachaInfo>();
        List<GachaInfo> kizunaList = new List<GachaInfo>();
        List<GachaInfo> orbList = new List<GachaInfo>();
        List<GachaInfo> ticketList = new List<GachaInfo>();
        // Entries whose category is none of the four are logged and dropped.
        foreach (GachaInfo info in gachaInfos) {
            eGachaCategoryType tabCategoryId = info.tab_category_id;
            switch (tabCategoryId)
            {
                case eGachaCategoryType.Rare:
                    rareList.Add(info);
                    break;

                case eGachaCategoryType.Kizuna:
                    kizunaList.Add(info);
                    break;

                case eGachaCategoryType.Orb:
                    orbList.Add(info);
                    break;

                case eGachaCategoryType.Ticket:
                    ticketList.Add(info);
                    break;

                default:
                    Debug.Log("該当なし");
                    break;
            }
        }
        // Each group is sorted by ascending priority, with ties ordered by descending
        // gacha_mst_id.
        rareList.Sort(new System.Comparison<GachaInfo>(CompareGachaInfo));
        kizunaList.Sort(new System.Comparison<GachaInfo>(CompareGachaInfo));
        orbList.Sort(new System.Comparison<GachaInfo>(CompareGachaInfo));
        ticketList.Sort(new System.Comparison<GachaInfo>(CompareGachaInfo));
        gachaUIViewRare.ShowGachaUIContent(rareList);
        gachaUIViewKizuna.ShowGachaUIContent(kizunaList);
        gachaUIViewOrb.ShowGachaUIContent(orbList);
        gachaUIViewTicket.ShowGachaUIContent(ticketList);
        // Turns input back on once every view has been rebuilt.
        GetInstance().SetUIDisableCollider(false);
    }

    public void OnSelectButtonClick(string UIViewName) {
        // The tween's completion callback reads this field when it finishes, so it shows whatever
        // tab was selected last.
        currentUIViewName = UIViewName;
        UnityEngine.Vector3 vc = new UnityEngine.Vector3(0f, 0f, 0f);
        int sceneId = 0;
        // The views sit 640 units apart, so the container moves left by 640 times the tab's index:
        // Orb is index 2, giving -1280. sceneId chooses the footer description.
        switch (currentUIViewName) {
            case "Rare":
                vc = new UnityEngine.Vector3(-0f, 0f, 0f);
                sceneId = 2;
                magicalMeterMain.SetVisible(true);

                // During the tutorial the meter is hidden again even on the Rare tab.
                if ( Singleton<TutorialManager>.GetInstance().IsTutorial() ) {
                    magicalMeterMain.SetVisible(false);
                }

                break;

            case "Kizuna":
                vc = new UnityEngine.Vector3(-640f, 0f, 0f);
                sceneId = 4;
                magicalMeterMain.SetVisible(false);
                break;

            case "Orb":
                vc = new UnityEngine.Vector3(-1280f, 0f, 0f);
                sceneId = 5;
                magicalMeterMain.SetVisible(false);
                break;

            case "Ticket":
                vc = new UnityEngine.Vector3(-1920f, 0f, 0f);
                sceneId = 6;
                magicalMeterMain.SetVisible(false);
                break;

            // An unknown name keeps the zero vector and sceneId 0, so the container slides to the
            // Rare position.
            default:
                Debug.Log("該当なし");
                break;
        }
        // Makes every panel opaque so the neighbouring views stay visible while the container
        // slides across them.
        ShowAllUIView();
        float duration = 0.15f;
        TweenPosition pO = TweenPosition.Begin(gachaUIViewContainer, duration, vc);
        pO.onFinished = delegate(UITweener tween) {
            ShowSelectedUIView(currentUIViewName);
        };
        string sceneDesc = SceneDefine.GetSceneDesc("Gacha", sceneId);
        FooterController footerController = FooterController.GetInstance();
        if (footerController != null) {
            footerController.SetTextToMaquee(sceneDesc);
        }
    }

    public void OnWebViewButtonClick(UnityEngine.GameObject button) {
        // Only a button named "AboutButton" opens a web view, and clicks from any other button are
        // ignored.
        if (button.name == "AboutButton") {
            string url = "help/magicalmeter";
            gachaSceneController.CreateWebView(url);
        }
    }

    public void SetUIDisableCollider(bool isDisable) {
        // While the collider is active it blocks touches on the screen underneath.
        UIDisableCollider.SetActive(isDisable);
    }

    private void ShowAllUIView() {
        for (int i = 0; i < UI_VIEW_NAMES.Length; i++) {
            UnityEngine.Transform tr = base.transform.Find("GachaUIViewContainer/GachaUIView_" + UI_VIEW_NAMES[i]);
            UIPanel uiPanel = ((UnityEngine.Component)tr).GetComponent<UIPanel>();
            uiPanel.alpha = 1f;
        }
    }

    private void ShowSelectedUIView(string UIViewName) {
        for (int i = 0; i < UI_VIEW_NAMES.Length; i++) {
            // Only the matching view gets alpha 1, so a name not in the list hides every view.
            float alpha = (!(UI_VIEW_NAMES[i] == UIViewName)) ? 0f : 1f;
            UnityEngine.Transform tr = base.transform.Find("GachaUIViewContainer/GachaUIView_" + UI_VIEW_NAMES[i]);
            UIPanel uiPanel = ((UnityEngine.Component)tr).GetComponent<UIPanel>();
            uiPanel.alpha = alpha;
        }
    }

    /// <summary>
    /// Returns -1 when x has the lower priority, so lower values sort first: priorities 1 and 2 put
    /// 1 first. With equal priority the higher id comes first, so ids 5 and 9 give 9, then 5.
    /// </summary>
    private int CompareGachaInfo(GachaInfo x, GachaInfo y) {
        int num = 0;
        if (x.priority > y.priority) {
            num = 1;
        } else if (x.priority < y.priority) {
            num = -1;
        } else if (x.priority == y.priority) {
            if (x.gacha_mst_id > y.gacha_mst_id) {
                num = -1;
            } else if (x.gacha_mst_id < y.gacha_mst_id) {
                num = 1;
            } else {
                num = 0;
            }
        }
        return num;
    }
}
