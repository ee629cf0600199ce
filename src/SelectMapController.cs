/*
 * Runs the map-selection hub screen, where currency counters, mission alerts, settings, shop,
 * talent tree, popups and game-mode entry points meet. Awake and Start reset mode flags, roll the
 * daily missions over on a new day, show tutorial pointers or a pack offer, and may push save data
 * to a server. An arena config request runs in the background and fills the static isOpenArena and
 * versionName, which ShowPVPDialog reads later. Update redraws the counters and the mission alert
 * dot every frame. Popups are instantiated from Resources and parented under pointMid through
 * checkLocal. Shop, talent and back clicks move the panels and buttons with DOTween.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using MaterialUI;
using SG;

public class SelectMapController : MonoBehaviour
{
    /// <summary>
    /// Parity flag for the settings fan: OnclickSetting opens the buttons when it is even and
    /// closes them when it is odd, then increments it.
    /// </summary>
    private int count = 0;
    /// <summary>
    /// Count of the first five daily missions reached, rebuilt by SetMission and stored as daily
    /// mission 5's progress.
    /// </summary>
    private int countFinishAll = 0;
    private bool isShowGift = false;

    /// <summary>
    /// Daily mission targets, one per index of progressMissionDaily; entry 5 equals 5, so mission 5
    /// completes once all five others are reached.
    /// </summary>
    private int[] MaxDaily = new int[] { 100, 100, 10, 5, 3, 5 };
    /// <summary>
    /// Ten achievement missions, each with six ascending tier thresholds; GameManager.receive[i] is
    /// how many tiers of mission i have been claimed, so it indexes the next threshold.
    /// </summary>
    private int[][] Max = new int[][]
    {
        new int [] {100,500,2000,5000,15000,40000},
        new int [] {100,500,2000,5000,15000,40000},
        new int [] {5,15,25,40,50,60},
        new int [] {5,20,50,100,200,500},
        new int [] {5,10,20,30,40,50},
        new int [] {10,50,100,200,500,1000},
        new int [] {5,25,50,100,200,500},
        new int [] {10,50,150,300,500,1000},
        new int [] {10000,50000,200000,500000,1000000,5000000},
        new int [] {10,20,50,100,200,300}
    };

    public Transform DOWN;
    public Transform pointMid;
    public Transform Map1;

    public GameObject Shop;
    public GameObject systemTalent;

    public GameObject btnShop;
    public GameObject btnTalent;
    public GameObject btnBack;
    public GameObject btnSound;
    public GameObject btnMusic;
    public GameObject btnLanguage;
    public GameObject stbtn;
    public GameObject socialBtn;

    public GameObject pointRed;
    public GameObject Gift;
    public GameObject packIcon;

    private GameObject tu;

    public GameObject _dialogLanguage;

    public tk2dTextMesh textMeshCoin;
    public tk2dTextMesh textmeshGem;
    public tk2dTextMesh textmeshMedal;
    public tk2dTextMesh textMeshSkillPoint;
    /// <summary>
    /// Counts hub entries that took the fallback save path in Start; static, so it survives scene
    /// reloads.
    /// </summary>
    public static int countSave;
    /// <summary>
    /// Static, so until GetArenaConfig finishes it keeps the previous visit's value, or false on
    /// the first visit.
    /// </summary>
    public static bool isOpenArena;
    public GameObject pvpDialog;
    /// <summary>
    /// Server version from the arena config; "0" means no config has been received yet, which
    /// ShowPVPDialog reports as a network failure.
    /// </summary>
    public static string versionName = "0";
    public tk2dTextMesh txtArena;

    /// <summary>
    /// Clears the arena and defense mode flags so the next match does not inherit a mode, and
    /// starts the arena config request without waiting for it.
    /// </summary>
    private void Awake()
    {
        GameManager.isArena = false;
        GameManager.isDefense = false;
        GameManager.isDefenseMultiplayer = false;
        StartCoroutine(GetArenaConfig());
        // OnEnable runs right after Awake and sets Gift again from ad availability, so this value
        // is overridden straight away.
        Gift.SetActive(true);
    }

    /// <summary>
    /// Runs once after Awake/OnEnable: first the mission data is refreshed so the red dot is right
    /// on the first Update, then the tutorial step is chosen by GameManager.Tutorial, then the
    /// daily rollover, pack icon, language flag, optional server save, and disconnecting any live
    /// Photon session.
    /// </summary>
    void Start()
    {
        Time.timeScale = 1;
        GameManager.TutorialNoSave = 0;
        CheckMusicAndSound();
        SetMission();
        if (GameManager.Tutorial == 0)
        {
            // Tutorial step 0 points at the first map and gives weapon 2 level 20 as the equipped
            // weapon; step 1 takes that back and points at the shop button.
            tutorial1();
            GameManager.levelWeapon[2] = 20;
            GameManager.idWp = 2;
        }
        else if (GameManager.Tutorial == 1)
        {
            GameManager.levelWeapon[2] = 0;
            GameManager.idWp = 0;
            tutorial2();
        }
        else if (GameManager.Tutorial == 4)
        {
            tutorial1();
        }
        else if (GameManager.Tutorial >= 5 && GameManager.countPack % 10 == 0 && CheckPackShow() != -1)
        {
            showPack();
            GameManager.countPack++;
        }

        System.DateTime d = System.DateTime.Now;
        // On a new year saveDay is reset to 0; DayOfYear is at least 1, so the next check then
        // differs and the daily missions are refreshed too.
        if (GameManager.saveYear < d.Year)
        {
            GameManager.saveYear = d.Year;
            GameManager.saveDay = 0;
        }
        if (GameManager.saveDay != d.DayOfYear)
        {
            GameManager.saveDay = d.DayOfYear;
            RefreshMisionDaily();
        }
        if (CheckPackShow() != -1)
        {
            packIcon.SetActive(true);
        }
        else
        {
            packIcon.SetActive(false);
        }
        CheckFlag();
        // Only logged-in players whose login type is not 2 are saved here; with a
        // SaveGameController present the upload goes through it.
        if (GameManager.isLogin == 1 && GameManager._typeLogin != 2)
        {
            if (FindObjectOfType<SaveGameController>() != null)
            {
                FindObjectOfType<SaveGameController>().GetComponent<SaveGameController>().SaveGameServer();
                Debug.Log("Upload data 1");
            }
            else
            {
                Debug.Log("Upload data 2");
                // Fallback path uploads only every fourth time: countSave 0, 1 and 2 skip,
                // countSave 3 gives (3+1)%4 == 0 and starts SaveSequence, then the counter moves
                // on to 4.
                if ((countSave + 1) % 4 == 0)
                {
                    StartCoroutine(SaveSequence());
                }
                countSave++;
            }
        }
        if (PhotonNetwork.connected == true)
        {
            PhotonNetwork.Disconnect();
        }
    }

    /// <summary>
    /// Shows the gift button only when a rewarded video from either ad source is loaded; if not, it
    /// hides the button and asks for a Unity Ads load so a later enable can show it.
    /// </summary>
    private void OnEnable()
    {
        if (((AdsVideoController.rewardBasedVideo != null && AdsVideoController.rewardBasedVideo.IsLoaded()) || UnityEngine.Advertisements.Advertisement.IsReady("rewardedVideo")))
        {
            Gift.SetActive(true);
        }
        else
        {
            Gift.SetActive(false);
            AdsVideoController.LoadUnityAds();
        }

    }
    /// <summary>
    /// Requests the arena config; the reply is split on ':' into a version string at index 0 and an
    /// open flag at index 1, where "1" opens the arena. On a request error the arena is marked
    /// closed and versionName is left as it was; a reply with no ':' changes nothing.
    /// </summary>
    IEnumerator GetArenaConfig()
    {
        string uploadURL = "https://games.example/StickmanGhost2/ArenaConfig.php?ArenaConfig=0";
        WWW www = new WWW(uploadURL);
        yield return www;
        if (www.error != null)
        {
            txtArena.text = "Closed";
            txtArena.color = new Color(1,0,0,1);
            isOpenArena = false;
        }
        else
        {
            string[] data = www.text.Split(':');
            if (data.Length > 1)
            {
                if (data[1] == "1")
                {
                    txtArena.text = string.Empty;
                    txtArena.color = new Color(54 / 255f, 235 / 255f, 255 / 255f, 1);
                    isOpenArena = true;
                }
                else
                {
                    txtArena.text = "Closed";
                    txtArena.color = new Color(1, 0, 0, 1);
                    isOpenArena = false;
                }

                versionName = data[0];
            }
        }
    }
    /// <summary>
    /// Spawns the tutorial pointer over the first map, in front of the map at z -2; the tu field
    /// keeps the newest pointer so a later click can destroy it.
    /// </summary>
    void tutorial1()
    {
        tu = Instantiate((Resources.Load("Tutorial") as GameObject));
        tu.transform.parent = pointMid;
        tu.transform.position = new Vector3(Map1.position.x, Map1.position.y, -2);
        tu.GetComponent<TutorialController>()._target = gameObject;
    }

    /// <summary>
    /// Same pointer as tutorial1, placed over the shop button.
    /// </summary>
    void tutorial2()
    {
        tu = Instantiate((Resources.Load("Tutorial") as GameObject));
        tu.transform.parent = pointMid;
        tu.transform.position = new Vector3((btnShop).transform.position.x, (btnShop).transform.position.y, -2);
        tu.GetComponent<TutorialController>()._target = gameObject;
    }

    /// <summary>
    /// Same pointer, placed over the back button.
    /// </summary>
    public void tutorialBack()
    {
        tu = Instantiate((Resources.Load("Tutorial") as GameObject));
        tu.transform.parent = pointMid;
        tu.transform.position = new Vector3(btnBack.transform.position.x, btnBack.transform.position.y, -2);
        tu.GetComponent<TutorialController>()._target = gameObject;
    }
    /// <summary>
    /// Opens the stage window for map 0 and removes any tutorial pointer, which moves the tutorial
    /// past that pointer.
    /// </summary>
    public void OnclickMap1()
    {
        AudioController.Instance.SoundButtonAll();
        ShowWindowStage(0);
        if (tu != null)
        {
            Destroy(tu);
        }
    }

    /// <summary>
    /// Counters are rewritten and committed every frame so changes made by popups show up without
    /// events; the mission dot is checked each frame as well.
    /// </summary>
    void Update()
    {
        textMeshCoin.text = GameManager.totalCoin.ToString();
        textMeshCoin.Commit();
        textmeshGem.text = GameManager.totalGem.ToString();
        textmeshGem.Commit();

        textmeshMedal.text = GameManager.totalMedal.ToString();
        textmeshMedal.Commit();

        textMeshSkillPoint.text = GameManager.totalPoint.ToString();
        textMeshSkillPoint.Commit();
        ShowPointRed();
    }

    /// <summary>
    /// Copies values the mission list tracks into GameManager.progressMission: mission 2 follows
    /// player level, mission 4 follows key_stage, and mission 8 keeps the highest coin total seen.
    /// It then counts the first five daily missions that reached their target; with all five
    /// reached, daily mission 5 gets 5 and meets MaxDaily[5].
    /// </summary>
    void SetMission()
    {
        GameManager.progressMission[2] = GameManager.levelPlayer;
        GameManager.progressMission[4] = GameManager.key_stage;
        if (GameManager.totalCoin > GameManager.progressMission[8])
        {
            GameManager.progressMission[8] = GameManager.totalCoin;
        }
        countFinishAll = 0;
        for (int i = 0; i < 5; i++)
        {
            if (GameManager.progressMissionDaily[i] >= MaxDaily[i])
            {
                countFinishAll++;
            }
        }
        GameManager.progressMissionDaily[5] = countFinishAll;
    }

    /// <summary>
    /// Clears the claimed flag and progress of each daily mission; it loops over receiveDaily's
    /// length, so progressMissionDaily needs at least that many entries.
    /// </summary>
    public void RefreshMisionDaily()
    {
        for (int i = 0; i < GameManager.receiveDaily.Length; i++)
        {
            GameManager.receiveDaily[i] = 0;
            GameManager.progressMissionDaily[i] = 0;
        }
    }
    /// <summary>
    /// Opens the language dialog and toggles the settings fan by the current parity of count.
    /// </summary>
    public void OpenSelectLanguage()
    {
        _dialogLanguage.SetActive(true);
        OnclickSetting();
    }
    /// <summary>
    /// Lights the red dot if any mission reward can be claimed. An achievement is claimable when
    /// fewer than six tiers are claimed and progress reaches the next tier: with receive[0] = 1 and
    /// progressMission[0] = 600, the threshold is Max[0][1] = 500, so the dot shows. A daily
    /// mission is claimable when not yet received and at target. The receive[i] &lt; 6 check stops
    /// indexing past the sixth tier.
    /// </summary>
    void ShowPointRed()
    {
        bool isRed = false;
        for (int i = 0; i < Max.Length; i++)
        {
            if (GameManager.receive[i] < 6 && GameManager.progressMission[i] >= Max[i][GameManager.receive[i]])
            {
                isRed = true;
                break;
            }
        }

        for (int i = 0; i < MaxDaily.Length; i++)
        {
            if (GameManager.receiveDaily[i] == 0 && GameManager.progressMissionDaily[i] >= MaxDaily[i])
            {
                isRed = true;
                break;
            }
        }
        if (isRed)
        {
            pointRed.SetActive(true);
        }
        else
        {
            pointRed.SetActive(false);
        }
    }

    /// <summary>
    /// Builds the stage window for map idM and places it under pointMid.
    /// </summary>
    public void ShowWindowStage(int idM)
    {
        GameObject childs = Instantiate((Resources.Load("SelectMap/WindowStage") as GameObject));
        childs.GetComponent<WindowStageController>().idWindow = idM;
        checkLocal(childs);
    }

    /// <summary>
    /// Opens the arena dialog only when the arena is open, the player is level 10 or higher, a
    /// config has arrived, and the server version equals the app version or is one accepted pair.
    /// Otherwise a popup in Vietnamese or English explains the first failing condition. With the
    /// arena closed, versionName "0" is reported as a network failure and any other value as
    /// maintenance.
    /// </summary>
    public void ShowPVPDialog()
    {
        if (isOpenArena)
        {
            if (GameManager.levelPlayer < 10)
            {
                if (Application.systemLanguage == SystemLanguage.Vietnamese)
                {
                    MNPopup popup = new MNPopup("Yêu cầu cấp !", "Đạt cấp độ 10 của Stickman để tham gia đấu trường!");
                    popup.AddAction("Ok", delegate () { });
                    popup.AddDismissListener(delegate () { });
                    popup.Show();
                }
                else
                {
                    MNPopup popup = new MNPopup("Level required!", "The arena requires stickman level 10!");
                    popup.AddAction("Ok", delegate () { });
                    popup.AddDismissListener(delegate () { });
                    popup.Show();
                }
            }
            else if (versionName == "0")
            {
                if (Application.systemLanguage == SystemLanguage.Vietnamese)
                {
                    MNPopup popup = new MNPopup("Kết nối!", "Xin vui lòng kiểm tra kết nối mạng!");
                    popup.AddAction("Ok", delegate () { });
                    popup.AddDismissListener(delegate () { });
                    popup.Show();
                }
                else
                {
                    MNPopup popup = new MNPopup("Network Connection Failed!", "Please check your internet connection!");
                    popup.AddAction("Ok", delegate () { });
                    popup.AddDismissListener(delegate () { });
                    popup.Show();
                }
            }
            else if (versionName.ToString() == Application.version)
            {
                pvpDialog.SetActive(true);
            }
            else if (versionName.ToString() == "4.2" && Application.version == "4.2.2")
            {
                pvpDialog.SetActive(true);
            }
            else if (Application.systemLanguage == SystemLanguage.Vietnamese)
            {
                MNPopup popup = new MNPopup("Cập nhật!", "Xin vui lòng cập nhật phiên bản mới nhất để tham gia đấu trường!");
                popup.AddAction("Ok", delegate () { });
                popup.AddDismissListener(delegate () { });
                popup.Show();
            }
            else
            {
                MNPopup popup = new MNPopup("Update!", "Please update the latest version to enter Arena!");
                popup.AddAction("Ok", delegate () { });
                popup.AddDismissListener(delegate () { });
                popup.Show();
            }
        }
        else
        {
            if (versionName == "0")
            {
                if (Application.systemLanguage == SystemLanguage.Vietnamese)
                {
                    MNPopup popup = new MNPopup("Kết nối!", "Xin vui lòng kiểm tra kết nối mạng!");
                    popup.AddAction("Ok", delegate () { });
                    popup.AddDismissListener(delegate () { });
                    popup.Show();
                }
                else
                {
                    MNPopup popup = new MNPopup("Network Connection Failed!", "Please check your internet connection!");
                    popup.AddAction("Ok", delegate () { });
                    popup.AddDismissListener(delegate () { });
                    popup.Show();
                }
            }
            else
            {
                if (Application.systemLanguage == SystemLanguage.Vietnamese)
                {
                    MNPopup popup = new MNPopup("Bảo trì!", "Đấu trường đang tạm thời đóng cửa để bảo trì. Xin vui lòng quay lại sau!");
                    popup.AddAction("Ok", delegate () { });
                    popup.AddDismissListener(delegate () { });
                    popup.Show();
                }
                else
                {
                    MNPopup popup = new MNPopup("Closed!", "The arena is closed. Please come back later!");
                    popup.AddAction("Ok", delegate () { });
                    popup.AddDismissListener(delegate () { });
                    popup.Show();
                }
            }
        }
    }
    /// <summary>
    /// Hides the hub buttons, moves the header and social bar out and the back button in, and
    /// slides the shop up from below. count is set to 1 before OnclickSetting so it takes the
    /// closing branch, which folds the settings fan whatever state it was in.
    /// </summary>
    public void OnclickShop()
    {
        AudioController.Instance.SoundButtonAll();
        btnShop.SetActive(false);
        btnTalent.SetActive(false);
        count = 1;
        OnclickSetting();
        DOWN.DOLocalMoveY(-.2f, .5f).SetEase(Ease.OutQuad);
        stbtn.transform.DOLocalMoveY(4.5f, .5f).SetEase(Ease.Linear);
        socialBtn.transform.DOLocalMoveY(-1f, .5f).SetEase(Ease.Linear);
        btnBack.SetActive(true);
        btnBack.transform.DOLocalMoveY(2.8f, .5f).SetEase(Ease.Linear);

        Shop.GetComponent<ShopController>().SetWhenBtnShopAll(0);
        Shop.transform.localPosition = new Vector3(0, -4, 0);
        Shop.transform.DOLocalMoveY(.2f, .5f).SetEase(Ease.OutQuad);
        // Tutorial steps 2 and 3 continue inside the shop.
        if (GameManager.Tutorial == 2)
        {
            Shop.GetComponent<ShopController>().tutorial1();
        }
        else
        {
            if (GameManager.Tutorial == 3)
            {
                Shop.GetComponent<ShopController>().tutorial2();
            }
        }
        // Removes the hub tutorial pointer because the shop now carries the tutorial.
        if (tu != null)
        {
            Destroy(tu);
        }
    }
    /// <summary>
    /// Same layout as OnclickShop, but the talent tree panel slides up instead of the shop.
    /// </summary>
    public void OnclickTalent()
    {
        AudioController.Instance.SoundButtonAll();
        btnShop.SetActive(false);
        btnTalent.SetActive(false);
        count = 1;
        OnclickSetting();
        DOWN.DOLocalMoveY(-.2f, .5f).SetEase(Ease.OutQuad);
        stbtn.transform.DOLocalMoveY(4.5f, .5f).SetEase(Ease.Linear);
        socialBtn.transform.DOLocalMoveY(-1f, .5f).SetEase(Ease.Linear);
        btnBack.SetActive(true);
        btnBack.transform.DOLocalMoveY(2.8f, .5f).SetEase(Ease.Linear);

        systemTalent.GetComponent<SkillTreeController>().SetBtnAll(0);
        systemTalent.transform.localPosition = new Vector3(0, -4, 0);
        systemTalent.transform.DOLocalMoveY(.2f, .5f).SetEase(Ease.OutQuad);
    }
    /// <summary>
    /// Slides shop and talent panels down together, so it works from either screen, and moves the
    /// hub bars back. The back button is hidden and the shop and talent buttons return only when
    /// its tween ends, through ShowBtnBack. All game data is saved on each back.
    /// </summary>
    public void OnclickBack()
    {
        AudioController.Instance.SoundButtonAll();
        Shop.transform.DOLocalMoveY(-12f, 0.75f).SetEase(Ease.OutQuad);
        systemTalent.transform.DOLocalMoveY(-12f, 0.75f).SetEase(Ease.OutQuad);
        DOWN.DOLocalMoveY(-5f, .5f).SetEase(Ease.Linear);
        stbtn.transform.DOLocalMoveY(2.8f, .5f).SetEase(Ease.Linear);
        socialBtn.transform.DOLocalMoveY(0f, .5f).SetEase(Ease.Linear);
        btnBack.transform.DOLocalMoveY(4.5f, .5f).SetEase(Ease.Linear).OnComplete(ShowBtnBack);
        // At tutorial step 4 the pointer goes back over the first map; any old pointer is
        // destroyed first so only one stays.
        if (GameManager.Tutorial == 4)
        {
            if (tu != null)
            {
                Destroy(tu);
            }
            tutorial1();
        }
        SaveGameController.SaveAllGame();
    }

    /// <summary>
    /// Picks the language button sprite from the saved language name; "Brazil" shares the
    /// Portuguese sprite, and any name not listed, empty included, shows the English flag.
    /// </summary>
    void CheckFlag()
    {
        string name = GameManager._languageSave;
        if (name == SystemLanguage.Chinese.ToString())
        {
            btnLanguage.GetComponent<tk2dSprite>().SetSprite("cn");
        }
        else
            if (name == SystemLanguage.Thai.ToString())
            {
                btnLanguage.GetComponent<tk2dSprite>().SetSprite("th");
            }
            else
                if (name == SystemLanguage.Spanish.ToString())
                {
                    btnLanguage.GetComponent<tk2dSprite>().SetSprite("es");
                }
                else
                    if (name == SystemLanguage.Portuguese.ToString() || name == "Brazil")
                    {
                        btnLanguage.GetComponent<tk2dSprite>().SetSprite("po");
                    }
                    else
                        if (name == SystemLanguage.Indonesian.ToString())
                        {
                            btnLanguage.GetComponent<tk2dSprite>().SetSprite("id");
                        }
                        else
                            if (name == SystemLanguage.Vietnamese.ToString())
                            {
                                btnLanguage.GetComponent<tk2dSprite>().SetSprite("vi");
                            }
                            else
                                if (name == SystemLanguage.Korean.ToString())
                                {
                                    btnLanguage.GetComponent<tk2dSprite>().SetSprite("ko");
                                }
                                else
                                    if (name == SystemLanguage.Japanese.ToString())
                                    {
                                        btnLanguage.GetComponent<tk2dSprite>().SetSprite("jp");
                                    }
                                    else
                                        if (name == SystemLanguage.Russian.ToString())
                                        {
                                            btnLanguage.GetComponent<tk2dSprite>().SetSprite("ru");
                                        }
                                        else
                                        {
                                            btnLanguage.GetComponent<tk2dSprite>().SetSprite("en");
                                        }
    }

    /// <summary>
    /// Opens a fixed app-scheme URL through the platform.
    /// </summary>
    public void OnClickFB()
    {
        Application.OpenURL("fb://page/100000000000000");
    }

    /// <summary>
    /// Tween callback for OnclickBack; it must run after the back button leaves so the buttons do
    /// not overlap during the move.
    /// </summary>
    void ShowBtnBack()
    {
        btnBack.SetActive(false);
        btnTalent.SetActive(true);
        btnShop.SetActive(true);
    }

    #region system
    //-----------------Mission----------------
    void OnclickMission()
    {
        AudioController.Instance.SoundButtonAll();
        GameObject childs = Instantiate((Resources.Load("SelectMap/Mission") as GameObject));
        checkLocal(childs);
    }
    //----------------SkillTree---------------
    void OnclickSkillTree()
    {
        AudioController.Instance.SoundButtonAll();
        GameObject childs = Instantiate((Resources.Load("SelectMap/SkillTree") as GameObject));
        checkLocal(childs);
    }

    //-------------check Position Local-------
    void checkLocal(GameObject child)
    {
        child.transform.parent = pointMid;
        child.transform.localPosition = Vector3.zero;
        child.transform.localScale = Vector3.one;
    }
    /// <summary>
    /// Returns the index of the first pack whose packUnlock entry is 0, or -1 when all packCount
    /// packs are unlocked; Start, OnclickPack and showPack all use this as the shown pack.
    /// </summary>
    int CheckPackShow()
    {
        for (int i = 0; i < GameManager.packCount; i++)
        {
            if (GameManager.packUnlock[i] == 0)
            {
                return i;
            }
        }
        return -1;
    }
    void OnclickPack()
    {
        AudioController.Instance.SoundButtonAll();
        if (CheckPackShow() != -1)
        {
            showPack();
        }
    }
    /// <summary>
    /// Callers check CheckPackShow first; the result is passed straight to ShowPackIndex.
    /// </summary>
    void showPack()
    {
        GameObject childs = Instantiate((Resources.Load("SelectMap/SystemPack") as GameObject));
        childs.GetComponent<SystemPackController>().ShowPackIndex(CheckPackShow());
        checkLocal(childs);
    }
    //--------------------------------Setting-------------
    void OnclickSetting()
    {
        AudioController.Instance.SoundButtonAll();
        if (count % 2 == 0)
        {
            btnSound.transform.DOLocalMoveY(-0.6f, .55f).SetEase(Ease.OutBounce);
            btnMusic.transform.DOLocalMoveY(-1.2f, .4f).SetEase(Ease.OutBounce);
            btnLanguage.transform.DOLocalMoveY(-1.8f, .25f).SetEase(Ease.OutBounce);
        }
        else
        {
            btnSound.transform.DOLocalMoveY(0f, .55f).SetEase(Ease.Linear);
            btnMusic.transform.DOLocalMoveY(0f, .4f).SetEase(Ease.Linear);
            btnLanguage.transform.DOLocalMoveY(0f, .25f).SetEase(Ease.Linear);
        }
        count++;
    }
    /// <summary>
    /// Toggles key_sound between 0 and 1 and swaps the sprite to match; the sprite shows the new
    /// state.
    /// </summary>
    void OnclickSound()
    {
        AudioController.Instance.SoundButtonAll();
        if (GameManager.key_sound == 0)
        {
            btnSound.GetComponent<tk2dSprite>().SetSprite("btn_sound");
            GameManager.key_sound = 1;
        }
        else
        {
            btnSound.GetComponent<tk2dSprite>().SetSprite("btn_sound off");
            GameManager.key_sound = 0;
        }
    }

    /// <summary>
    /// Same toggle as OnclickSound, for key_music.
    /// </summary>
    void OnclickMusic()
    {
        AudioController.Instance.SoundButtonAll();
        if (GameManager.key_music == 0)
        {
            btnMusic.GetComponent<tk2dSprite>().SetSprite("btn_music");
            GameManager.key_music = 1;
        }
        else
        {
            btnMusic.GetComponent<tk2dSprite>().SetSprite("btn_music off");
            GameManager.key_music = 0;
        }
    }
    void OnClickRank()
    {
    }
    /// <summary>
    /// Sets the sound and music sprites from the stored keys when the scene opens; any value other
    /// than 1 shows the off sprite.
    /// </summary>
    void CheckMusicAndSound()
    {
        if (GameManager.key_sound == 1)
        {
            btnSound.GetComponent<tk2dSprite>().SetSprite("btn_sound");
        }
        else
        {
            btnSound.GetComponent<tk2dSprite>().SetSprite("btn_sound off");
        }
        if (GameManager.key_music == 1)
        {
            btnMusic.GetComponent<tk2dSprite>().SetSprite("btn_music");
        }
        else
        {
            btnMusic.GetComponent<tk2dSprite>().SetSprite("btn_music off");
        }
    }
    /// <summary>
    /// Starts the rating prompt and marks rate as 1 whatever the player does in it.
    /// </summary>
    void OnclickRate()
    {
        AudioController.Instance.SoundButtonAll();
        UniRate.Instance.RateIfNetworkAvailable();
        GameManager.rate = 1;
    }
    void OnclickShopCoinGem()
    {
        AudioController.Instance.SoundButtonAll();
        GameObject childs = Instantiate((Resources.Load("SelectMap/ShopCoinGem") as GameObject));
        checkLocal(childs);
    }
    /// <summary>
    /// Hides the gift button once the gift popup opens; OnEnable shows it again the next time ads
    /// are ready.
    /// </summary>
    void OnclickGift()
    {
        AudioController.Instance.SoundButtonAll();
        GameObject childs = Instantiate((Resources.Load("SelectMap/SystemGift") as GameObject));
        checkLocal(childs);
        Gift.SetActive(false);
    }

    /// <summary>
    /// The clicked item's IndexController index becomes GameManager.stage, and the loading scene
    /// then starts that stage.
    /// </summary>
    void OnclickBoss(tk2dUIItem uiitem)
    {
        AudioController.Instance.SoundButtonAll();
        int idstage = uiitem.gameObject.GetComponent<IndexController>().index;
        GameManager.stage = idstage;
        UnityEngine.SceneManagement.SceneManager.LoadScene("LoadingGamePlay");
    }
    /// <summary>
    /// Below level 20 only a popup shows; from level 20 the stage is set to the fixed index 165
    /// before the loading scene loads.
    /// </summary>
    void OnclickEndLess()
    {
        if (GameManager.levelPlayer < 20)
        {
            if (Application.systemLanguage == SystemLanguage.Vietnamese)
            {
                MNPopup popup = new MNPopup("Yêu cầu cấp !", "Đạt cấp độ 20 của Stickman để vào hố đen!");
                popup.AddAction("Ok", delegate () { });
                popup.AddDismissListener(delegate () { });
                popup.Show();
            }
            else
            {
                MNPopup popup = new MNPopup("Level required!", "Black hole requires stickman level 20!");
                popup.AddAction("Ok", delegate () { });
                popup.AddDismissListener(delegate () { });
                popup.Show();
            }
        }
        else
        {
            AudioController.Instance.SoundButtonAll();
            GameManager.stage = 165;
            UnityEngine.SceneManagement.SceneManager.LoadScene("LoadingGamePlay");
        }
    }
    /// <summary>
    /// Flashes the coin counter red for a quarter second, e.g. when a purchase cannot be paid.
    /// </summary>
    public void ChangeColortextCoin()
    {
        StartCoroutine(ChangeCoin());
    }
    public void ChangeColortextGem()
    {
        StartCoroutine(ChangeGem());
    }
    public void ChangeColortextPoint()
    {
        StartCoroutine(ChangePoint());
    }
    /// <summary>
    /// From level 30 the defense popup opens; below that a localized level popup shows instead.
    /// </summary>
    void OnclickModeDefense()
    {
        AudioController.Instance.SoundButtonAll();
        if (GameManager.levelPlayer >= 30)
        {
            GameObject childs = Instantiate((Resources.Load("SelectMap/SystemDefense") as GameObject));
            checkLocal(childs);
        }
        else
        {
            if (Application.systemLanguage == SystemLanguage.Vietnamese)
            {
                MNPopup popup = new MNPopup("Yêu cầu cấp độ!", "Đạt cấp độ 30 của Stickman để vào màn chơi này!");
                popup.AddAction("Ok", delegate () { });
                popup.AddDismissListener(delegate () { });
                popup.Show();
            }
            else
            {
                MNPopup popup = new MNPopup("Level required!", "Defense mode requires stickman level 30!");
                popup.AddAction("Ok", delegate () { });
                popup.AddDismissListener(delegate () { });
                popup.Show();
            }
        }
    }
    #endregion
    /// <summary>
    /// Turns the text red, waits 0.25 s and sets cyan; ChangePoint ends on green.
    /// </summary>
    IEnumerator ChangeCoin()
    {
        textMeshCoin.color = new Color(1, 0, 0, 1);
        yield return new WaitForSeconds(.25f);
        textMeshCoin.color = new Color(0, 1, 1, 1);

    }
    IEnumerator ChangeGem()
    {
        textmeshGem.color = new Color(1, 0, 0, 1);
        yield return new WaitForSeconds(.25f);
        textmeshGem.color = new Color(0, 1, 1, 1);

    }
    IEnumerator ChangePoint()
    {
        textMeshSkillPoint.color = new Color(1, 0, 0, 1);
        yield return new WaitForSeconds(.25f);
        textMeshSkillPoint.color = new Color(0, 1, 0, 1);
    }

    #region Save to Server

    /// <summary>
    /// Uploads each saved field one after another, each waiting for the one before, so only one
    /// request is open at a time. A failed upload is logged and the sequence moves on, so a run can
    /// store only some fields.
    /// </summary>
    IEnumerator SaveSequence()
    {
        yield return StartCoroutine(UploadIntData(GameManager.rate, "rate"));
        yield return StartCoroutine(UploadIntData(GameManager.Tutorial, "Tutorial"));
        yield return StartCoroutine(UploadIntData(GameManager.key_stage, "key_stage"));
        yield return StartCoroutine(UploadIntData(GameManager.levelPlayer, "levelPlayer"));
        yield return StartCoroutine(UploadIntData(GameManager.totalCoin, "totalCoin"));
        yield return StartCoroutine(UploadIntData(GameManager.totalGem, "totalGem"));
        yield return StartCoroutine(UploadIntData(GameManager.totalHP, "totalHP"));
        yield return StartCoroutine(UploadIntData(GameManager.totalPoint, "totalPoint"));
        yield return StartCoroutine(UploadIntData(GameManager.idGun, "idGun"));
        yield return StartCoroutine(UploadIntData(GameManager.idWp, "idWp"));
        yield return StartCoroutine(UploadIntData(GameManager.idSkin, "idSkin"));
        yield return StartCoroutine(UploadIntData(GameManager.idPet, "idPet"));
        yield return StartCoroutine(UploadIntData(GameManager.idZodiac, "idZodiac"));
        yield return StartCoroutine(UploadIntData(GameManager.Exp, "Exp"));
        yield return StartCoroutine(UploadIntData(GameManager.ExpSpecial, "ExpSpecial"));
        yield return StartCoroutine(UploadIntData(GameManager.saveDay, "saveDay"));
        yield return StartCoroutine(UploadIntData(GameManager.saveYear, "saveYear"));
        yield return StartCoroutine(UploadIntData(GameManager.isShowAds, "isShowAds"));
        yield return StartCoroutine(UploadIntData(GameManager.countEnemy, "countEnemy"));

        yield return StartCoroutine(UploadStringData(GameManager.userName, "userName"));

        yield return StartCoroutine(UploadArrayIntData(GameManager.levelWeapon, "levelWeapon"));
        yield return StartCoroutine(UploadArrayIntData(GameManager.levelGun, "levelGun"));
        yield return StartCoroutine(UploadArrayIntData(GameManager.levelSkin, "levelSkin"));
        yield return StartCoroutine(UploadArrayIntData(GameManager.levelPet, "levelPet"));

        yield return StartCoroutine(UploadArrayIntData(GameManager.progressMission, "progressMission"));
        yield return StartCoroutine(UploadArrayIntData(GameManager.receive, "receive"));
        yield return StartCoroutine(UploadArrayIntData(GameManager.progressMissionDaily, "progressMissionDaily"));

        yield return StartCoroutine(UploadArrayIntData(GameManager.levelTalentWp, "levelTalentWp"));
        yield return StartCoroutine(UploadArrayIntData(GameManager.levelTalentGun, "levelTalentGun"));
        yield return StartCoroutine(UploadArrayIntData(GameManager.levelTalentDef, "levelTalentDef"));
        yield return StartCoroutine(UploadArrayIntData(GameManager.levelZodiac, "levelZodiac"));
        yield return StartCoroutine(UploadArrayIntData(GameManager.bonusStage, "bonusStage"));
    }

    /// <summary>
    /// Sends one value under tag to the save file named by the escaped user ID; errors are logged,
    /// not raised, so the caller goes on.
    /// </summary>
    public IEnumerator UploadIntData(int data, string tag)
    {
        string myURL = "https://games.example/StickmanGhost2/ES2.php";
        myURL = myURL + "?webfilename=" + System.Uri.EscapeDataString(GameManager.userID) + "&webusername=YOUR_ES2_USERNAME&webpassword=YOUR_ES2_PASSWORD";

        ES2Web web = new ES2Web(myURL + "&tag=" + tag);
        yield return StartCoroutine(web.Upload<int>(data));
        if (web.isError)
        {
            Debug.LogError(web.errorCode + ":" + web.error);
        }
        else
        {
            Debug.Log("Upload success" + tag);
        }
    }

    /// <summary>
    /// Same as UploadIntData for a string value.
    /// </summary>
    public IEnumerator UploadStringData(string data, string tag)
    {
        string myURL = "https://games.example/StickmanGhost2/ES2.php";
        myURL = myURL + "?webfilename=" + System.Uri.EscapeDataString(GameManager.userID) + "&webusername=YOUR_ES2_USERNAME&webpassword=YOUR_ES2_PASSWORD";

        ES2Web web = new ES2Web(myURL + "&tag=" + tag);
        yield return StartCoroutine(web.Upload<string>(data));
        if (web.isError)
        {
            Debug.LogError(web.errorCode + ":" + web.error);
        }
        else
        {
            Debug.Log("Upload success" + tag);
        }
    }
    /// <summary>
    /// Same as UploadIntData for a whole int array stored under one tag.
    /// </summary>
    public IEnumerator UploadArrayIntData(int[] data, string tag)
    {
        string myURL = "https://games.example/StickmanGhost2/ES2.php";
        myURL = myURL + "?webfilename=" + System.Uri.EscapeDataString(GameManager.userID) + "&webusername=YOUR_ES2_USERNAME&webpassword=YOUR_ES2_PASSWORD";

        ES2Web web = new ES2Web(myURL + "&tag=" + tag);
        yield return StartCoroutine(web.Upload<int>(data));
        if (web.isError)
        {
            Debug.LogError(web.errorCode + ":" + web.error);
        }
        else
        {
            Debug.Log("Upload success" + tag);
        }
    }
    #endregion
}
