/*
 * Runs a pop-up dialog that previews and buys or upgrades one shop item, picked by type (0 weapon,
 * 1 gun, 2 skin) and the row index idWp. Start animates the board in and fills the panel for the
 * item's current level from GameManager and Data. OnclickUpgrade checks the level cap and picks
 * gems, coins or medals as the currency. It then charges the price from the matching table and
 * calls SetWeapon, SetGun or SetSkin. Those raise the stored level and ask the shop controller on
 * Upgrade to refresh, then redraw the panel or destroy the dialog at the cap. A tutorial pointer,
 * when one exists, moves from the upgrade button to the close button, and closing can start the
 * next shop's tutorial step.
 */
using UnityEngine;
using DG.Tweening;
public class DialogUpgradeController : MonoBehaviour {

    /// <summary>
    /// Scaled from 0.1 up to 1 when the dialog opens and back to 0.1 when it closes; Delete waits
    /// for that closing tween.
    /// </summary>
    public Transform board;
    /// <summary>
    /// Shown only when there is an after-upgrade card, that is at level above 0; hidden for a first
    /// purchase, when the single card is centred.
    /// </summary>
    public GameObject Next;
    /// <summary>
    /// Tutorial pointer created by tutorial1; it stays null outside the tutorial, which the null
    /// checks in OnclickClose and OnclickUpgrade rely on.
    /// </summary>
    private GameObject tu;
    public tk2dSprite btnUpgrade;
    public tk2dSprite SpriteItemNow;
    public tk2dSprite SpriteItemAfter;
    public tk2dSprite FrameItemNow;
    public tk2dSprite FrameItemAfter;
    public tk2dSprite spriteCoinAndGem;
    /// <summary>
    /// Four stat icon slots per card; slots 0 to 2 come from the per-kind three- or four-name icon
    /// arrays, and slot 3 is set separately per kind and idWp.
    /// </summary>
    public tk2dSprite[] spriteInfoNow;
    public tk2dSprite[] spriteInfoAfter;
    public tk2dTextMesh textMeshUpgrade;
    public tk2dTextMesh textMeshPrice;
    public tk2dTextMesh textMeshLevelNow;
    public tk2dTextMesh textMeshLevelAfter;
    /// <summary>
    /// Four stat texts per card, in the same slot order as the icons; the Now texts take Data
    /// values at index level-1 and the After texts at index level.
    /// </summary>
    public tk2dTextMesh[] textMeshInfoNow;
    public tk2dTextMesh[] textMeshInfoAfter;
    /// <summary>
    /// Disabled as soon as close is pressed, so a second tap cannot start another shrink tween and
    /// a second Delete.
    /// </summary>
    public BoxCollider btnclose;
    /// <summary>
    /// Row index into the price and sprite-name tables and into the GameManager level array for the
    /// kind given by type.
    /// </summary>
    public int idWp;
    /// <summary>
    /// 0 selects weapon and 1 gun; Start draws a skin only for 2, while OnclickUpgrade treats any
    /// other value as skin.
    /// </summary>
    public int type;
    /// <summary>
    /// Holds the shop controllers; by type, ShopWeaponController, ShopGunController or
    /// ShopSkinController is fetched from it, so the matching one must be present.
    /// </summary>
    public GameObject Upgrade;

    /// <summary>
    /// Weapon prices indexed [idWp][current level]. Index 0 (first buy) and indices 4, 9, 14, 19
    /// (evolve steps) are gem prices, indices 20 to 24 are medal prices, and the rest are coin
    /// prices. Row 0 has 20 entries for weapon 0's cap of 20; rows 1 to 10 have 25 for the cap of
    /// 25. Example: weapon 1 at level 4 gives (4+1)%5==0, so it costs priceWp[1][4]=43 gems.
    /// </summary>
    private int[][] priceWp = new int[11][]
    {
        new int[] {
            0,     1200,   2000,   3600,   25,
            5700,  7500,   10000,  13000,  40,
            16500, 20200,  24400,  28800,  55,
            37200, 48600,  62300,  80000,  75
        },

        new int[] {
            120,   2500,   3700,   4800,   43,
            6000,  8200,   10500,  13700,  65,
            16500, 23300,  27800,  31800,  81,
            38700, 51000,  64800,  75600,  115,
            1,     2,      3,      4,      7
        },

        new int[] {
            320,   3800,   5700,   8600,   80,
            13000, 15500,  17000,  21000,  105,
            27500, 35500,  46400,  52600,  150,
            75000, 98600,  115500, 135000, 235,
            2,     4,      6,      8,      12
        },

        new int[] {
            700,   5300,   8200,   12500,  145,
            16500, 19400,  24800,  32000,  187,
            37800, 45700,  52900,  58500,  265,
            88700, 120200, 162100, 185000, 365,
            4,     8,      12,     16,     24
        },

        new int[] {
            1150,  8400,   13900,  17500,  215,
            22600, 27400,  35500,  42400,  295,
            60000, 79800,  85000,  96200,  376,
            126500,169300, 190300, 235000, 530,
            7,     13,     19,     25,     36
        },

        new int[] {
            1650,  12400,  19800,  27200,  320,
            36400, 48400,  63500,  74000,  420,
            86600, 109800, 124400, 150700, 550,
            181600,218400, 271600, 375000, 750,
            12,    22,     32,     42,     60
        },

        new int[] {
            2500,  16500,  24900,  32200,  400,
            44400, 58000,  75300,  88000,  550,
            106000,130000, 155000, 188200, 700,
            224200,275000, 380600, 488500, 900,
            20,    35,     50,     65,     90
        },

        new int[] {
            3400,  22500,  30200,  40500,  500,
            55200, 70800,  90800,  108200, 700,
            129500,158400, 195000, 230900, 900,
            286600,357500, 482400, 608500, 1200,
            33,    54,     75,     96,     132
        },

        new int[] {
            4600,  30500,  40200,  65500,  850,
            85200, 118800, 150800, 198200, 1200,
            249500,286600, 326000, 360900, 1500,
            438800,497200, 842400, 908500, 2200,
            50,    80,     110,    140,    200
        },

        new int[] {
            6000,  40500,  54900,  79500,  1000,
            108400,149500, 205500, 268200, 1300,
            329500,396600, 456000, 580900, 1800,
            638800,815200, 992000, 1102200,2600,
            75,    120,    180,    250,    350
        },

        new int[] {
            8000,  55000,  66000,  86200,  1200,
            122200,168600, 232900, 299500, 1500,
            367800,435500, 564000, 700900, 2400,
            852200,1065200,1302000,1502200,3000,
            110,   200,    300,    420,    600
        }
    };
    /// <summary>
    /// Gun prices indexed [idWp][current level], 20 per gun to match the cap of 20. Index 0 and
    /// indices 4, 9, 14, 19 are gem prices and the rest coin prices. Example: gun 2 at level 7
    /// gives (7+1)%5=3, so it is a coin upgrade costing priceGun[2][7]=13500.
    /// </summary>
    private int[][] priceGun = new int[10][]
    {
        new int[] {
            0,      1100,    1300,    2300,    20,
            3200,   5000,    6500,    8500,    35,
            12000,  13400,   18500,   20000,   54,
            24300,  28600,   33900,   41900,   70
        },

        new int[] {
            100,    1500,    2800,    4000,    32,
            5800,   7500,    9600,    13500,   45,
            15500,  18500,   22800,   28500,   78,
            32700,  43000,   60800,   74600,   135
        },

        new int[] {
            250,    2800,    4700,    6800,    62,
            8400,   11300,   13500,   18500,   97,
            23500,  30500,   42400,   56600,   125,
            61000,  83000,   95500,   116000,  165
        },

        new int[] {
            520,    5000,    7400,    10500,   105,
            13500,  15400,   20900,   28000,   175,
            35800,  43700,   49900,   53500,   235,
            81700,  100200,  132100,  165000,  320
        },

        new int[] {
            1170,   7500,    11000,   15500,   145,
            19600,  24400,   32000,   39400,   190,
            48000,  56800,   68000,   79200,   285,
            98500,  135300,  170300,  210000,  480
        },

        new int[] {
            1600,   10400,   17000,   24200,   206,
            32500,  41500,   50400,   61200,   315,
            73900,  87000,   101900,  118100,  435,
            159200, 204400,  248600,  320000,  600
        },

        new int[] {
            2400,   15500,   22800,   30000,   280,
            40400,  51500,   68600,   82200,   400,
            96900,  118000,  141900,  178100,  555,
            212200, 254400,  338600,  400000,  800
        },

        new int[] {
            3300,   20500,   28200,   37500,   600,
            50200,  64500,   80800,   99500,   850,
            115500, 145400,  188000,  210900,  1200,
            266600, 327500,  422600,  548500,  1500
        },

        new int[] {
            4800,   26500,   38800,   60200,   800,
            80200,  104500,  145500,  175000,  1000,
            205000, 258200,  300000,  345000,  1400,
            406600, 475000,  622600,  808500,  1850
        },

        new int[] {
            6400,   38500,   50900,   72500,   1000,
            108400, 149500,  205500,  268200,  1300,
            329500, 396600,  456000,  580900,  1800,
            638800, 815200,  992000,  1102200, 2600
        }
    };

    /// <summary>
    /// Skin prices indexed [idWp][current level], 10 per skin for the cap of 10. Only index 0, the
    /// first purchase, is paid in gems; every later level is paid in coins.
    /// </summary>
    private int[][] priceSkin = new int[14][]
    {
        new int[] {
            100,     1500,    3800,    6400,    9400,
            12800,   18400,   23800,   29800,    36000
        },

        new int[] {
            205,     2500,    4200,    7000,    10000,
            13800,   19000,   26900,   36800,    48000
        },

        new int[] {
            350,     4000,    6000,    9000,    12600,
            17500,   24000,   34800,   45600,    60000
        },

        new int[] {
            600,     7000,    9500,    14000,   19500,
            25800,   34000,   46500,   62000,    80000
        },

        new int[] {
            900,    11500,   15000,   19500,   27000,
            37600,  49200,   66600,   84600,   110000
        },

        new int[] {
            1250,   16000,   20000,   25600,   35200,
            48800,  69400,   92800,  120700,   160000
        },

        new int[] {
            1600,   24000,   30500,   40400,   58000,
            75500,  95500,  135800,  182400,   220000
        },

        new int[] {
            2000,   36000,   48000,   62700,   80900,
            116300,149200,  200000,  250000,   320000
        },

        new int[] {
            2800,   50000,   64000,   90000,  115400,
            148800,182000,  230000,  300000,   400000
        },

        new int[] {
            3800,   70000,   88000,  120000,  155000,
            208000,255000,  320000,  400000,   550000
        },

        new int[] {
            5000,  100000,  150000,  210000,  320000,
            480000,670000,  800000, 1000000,  1200000
        },

        new int[] {
            6200,  120000,  168000,  240000,  385000,
            528000,765000,  920000, 1100000,  1400000
        },

        new int[] {
            8000,  150000,  190000,  290000,  440000,
            590000,800000, 1000000, 1350000,  1800000
        },

        new int[] {
            10500, 200000,  280000,  400000,  580000,
            780000,1200000,1500000,  1900000,  2400000
        }
    };

    /// <summary>
    /// Frame sprites chosen by level/5, so each block of five levels shares a frame; the weapon
    /// after-card reaches index 5 at level 24 through (24+1)/5.
    /// </summary>
    private string[] nameFrame = new string[7] { "khung-1", "khung-2", "khung-3", "khung-4", "khung-5", "khung-6", "khung-6" };
    /// <summary>
    /// Gun image per idWp; the gun image does not change with level, only its frame does.
    /// </summary>
    private string[] nameSpriteGun = new string[10] {"pistol","mp5","shootgun","sniper","laze","phao","ghita","machineGun","elecgun","ball"};
    /// <summary>
    /// Skin image per idWp, one for each of the 14 skin price rows.
    /// </summary>
    private string[] nameSpriteSkin = new string[14] {"iron", "hittle", "uncle Ho", "daxua", "santa", "hentai", "songoku", "sparta",
    "New","bufano", "icondeath","chrismast","samurai","assember"};
    private string[] nameSprite3IconInfoWp = new string[3]{"attack","crit","att speed"};
    private string[] nameSprite3IconInfoSkin = new string[3]{"attack","heath","dodge"};
    private string[] nameSprite4IconInfoGun = new string[4]{"attack","crit","att speed","numberbullet"};
    /// <summary>
    /// Icon for the fourth weapon stat slot per idWp, drawn next to the Data.EffChanceWp value.
    /// </summary>
    private string[] nameSpriteLastIconInfoWp = new string[11]{"attack","stun","slow","fire","ice","stun","ice","stun","slow","ice","stun"};
    /// <summary>
    /// Fourth-slot icon per skin, drawn next to the Data.specialSkin value or, for skin 0, the
    /// showatkspeedShop value.
    /// </summary>
    private string[] nameSpriteLastIconInfoSkin = new string[14]{"att speed","crit","heath","heath","crit","attack","attack","heath","attack","heath","attack","heath","attack","heath"};
    /// <summary>
    /// Fourth-stat value for skin 0, used in place of Data.specialSkin and indexed like the Data
    /// arrays. Its 10 entries cover the level indices used while the skin is below the cap of 10.
    /// </summary>
    private float[] showatkspeedShop=new float[10]{0.1f,0.1f,0.1f,0.2f,0.2f,0.3f,0.3f,0.4f,0.4f
    ,0.5f};
    // Use this for initialization
    void Start () {
        // Start small so that DOScale can pop the board up to full size over half a second with
        // the overshooting OutBack ease.
        board.transform.localScale=new Vector3(0.1f,0.1f,0.1f);
        board.transform.DOScale(Vector3.one,0.5f).SetEase(Ease.OutBack);
        // Fill the panel for the item kind; any other type value leaves the prefab's default
        // content.
        if(type==0)
        {
            SetUpgradeWeapon();

        }
        else if(type==1)
        {
            SetUpgradeGun();

        }
        else if(type==2)
        {
            SetUpgradeSkin();

        }
         // During the early tutorial steps, put a pointer on the upgrade button.
         if(GameManager.Tutorial<3)
        {
            tutorial1();
        }
    }
    private void tutorial1()
    {
        // Loads the Tutorial prefab from Resources and parents it to the upgrade button at z -2,
        // so it sits in front of the button. The instance is kept in tu so that upgrade and close
        // can move or destroy it.
        tu=Instantiate(Resources.Load("Tutorial")) as GameObject;
        tu.transform.parent=btnUpgrade.gameObject.transform;
        tu.transform.localPosition=new Vector3(0,0,-2);
        tu.transform.localScale=Vector3.one ;
        // The pointer's controller is given this dialog as its target.
        tu.GetComponent<TutorialController>()._target=gameObject;

    }
    public void OnclickClose()
    {
        AudioController.Instance.SoundButtonAll();
        // Disable the collider first so that repeated taps during the 0.5 s shrink cannot queue
        // Delete more than once.
        btnclose.enabled=false;
        // Delete runs only when the shrink tween completes, so the dialog stays on screen while it
        // animates out.
        board.transform.DOScale(new Vector3(0.1f,0.1f,0.1f),0.5f).SetEase(Ease.InBack).OnComplete(Delete);
        // The pointer is removed at once rather than when the dialog is destroyed.
        if(tu!=null)
        {
            Destroy(tu);
        }
    }
    void Delete()
    {
        // OnclickUpgrade leaves Tutorial at 2 after the tutorial weapon purchase and at 3 after
        // the tutorial gun purchase. Closing then starts the gun tutorial after weapons, or the
        // skin tutorial after guns.
        if(GameManager.Tutorial==2)
        {
            Upgrade.GetComponent<ShopWeaponController>().StartTutorialGun();
        }
        else if(GameManager.Tutorial==3)
        {
            Upgrade.GetComponent<ShopGunController>().StartTutorialSkin();
        }
        Destroy(this.gameObject);
    }
    public void OnclickUpgrade()
    {
        AudioController.Instance.SoundButtonAll();

        // Weapon path: the cap is 20 for weapon 0 and 25 for the others; at the cap nothing is
        // charged and only the tutorial step at the end runs.
        if(type==0)
        {
            if((GameManager.levelWeapon[idWp]< 20&&idWp==0)||(GameManager.levelWeapon[idWp]<25&&idWp!=0))
            {
                // Below level 20 the currency is gems or coins; levels 20 to 24, reachable only
                // for weapons other than 0, are paid in medals.
                if(GameManager.levelWeapon[idWp]<20)
                {
                    // Gems for the first buy at level 0 and for each evolve step, where the next
                    // level is a multiple of 5: levels 4, 9, 14 and 19.
                    if((GameManager.levelWeapon[idWp]+1)%5 == 0||GameManager.levelWeapon[idWp]==0)
                    {
                        // The price is read at the current level, before SetWeapon increments it.
                        if(GameManager.totalGem>=priceWp[idWp][GameManager.levelWeapon[idWp]])
                        {
                            GameManager.totalGem-=priceWp[idWp][GameManager.levelWeapon[idWp]];
                            // The button effect plays for evolve steps but not for the first
                            // purchase.
                            if(GameManager.levelWeapon[idWp]>0)
                            {
                                InstanceEffBtn();
                            }
                            // SetWeapon raises the level and may Destroy this dialog at the cap;
                            // Unity destroys objects at the end of the frame, so the rest of this
                            // method still runs.
                            SetWeapon();
                            // The level has already been incremented, so a value below 2 means
                            // this was the first purchase, and the new weapon is equipped.
                            if(GameManager.levelWeapon[idWp]<2)
                            {
                                Upgrade.GetComponent<ShopWeaponController>().SetEquipWeapon(idWp);

                            }
                            // Mission slot 9 goes up by one for each successful purchase or
                            // upgrade, in every currency branch of every kind.
                            GameManager.progressMission[9]+=1;

                        }
                        else
                        {   
                            // Not enough gems: play the error sound and let the shop controller
                            // react through ChangeGem.
                            AudioController.Instance.SoundError();
                            Upgrade.GetComponent<ShopWeaponController>().ChangeGem();
                        }
                    }
                    else{
                        // Coin path for ordinary levels; example: weapon 1 at level 1 costs
                        // priceWp[1][1]=2500 coins.
                        if(GameManager.totalCoin>=priceWp[idWp][GameManager.levelWeapon[idWp]])
                        {
                            GameManager.totalCoin-=priceWp[idWp][GameManager.levelWeapon[idWp]];
                            InstanceEffBtn();
                            SetWeapon();
                            GameManager.progressMission[9]+=1;
                        }
                        else
                        {
                            AudioController.Instance.SoundError();
                            Upgrade.GetComponent<ShopWeaponController>().ChangeCoin();
                        }
                    }
                }
                else
                {
                    // Medal path; a shortfall only plays the error sound, with no shop controller
                    // call.
                    if(GameManager.totalMedal>=priceWp[idWp][GameManager.levelWeapon[idWp]])
                    {
                        GameManager.totalMedal-=priceWp[idWp][GameManager.levelWeapon[idWp]];
                        InstanceEffBtn();
                        SetWeapon();
                        GameManager.progressMission[9]+=1;
                    }
                    else
                    {
                        AudioController.Instance.SoundError();
                    }
                }
            }
        }
        else if(type==1)
        {
            // The gun path follows the weapon path, with a single cap of 20 and no medal tier.
            if(GameManager.levelGun[idWp]<20)
            {
                if((GameManager.levelGun[idWp]+1)%5 == 0||GameManager.levelGun[idWp]==0)
                {
                    if(GameManager.totalGem>=priceGun[idWp][GameManager.levelGun[idWp]])
                    {
                        // The price is read at the current level, before SetGun increments it.
                        GameManager.totalGem-=priceGun[idWp][GameManager.levelGun[idWp]];
                        if(GameManager.levelGun[idWp]>0)
                        {
                            InstanceEffBtn();
                        }
                        SetGun();
                        // The level has already been incremented here, so a value below 2 marks
                        // the first purchase, which equips the gun.
                        if(GameManager.levelGun[idWp]<2)
                        {
                            Upgrade.GetComponent<ShopGunController>().SetEquipGun(idWp);

                        }
                        GameManager.progressMission[9]+=1;

                    }
                    else
                    {
                        AudioController.Instance.SoundError();
                        Upgrade.GetComponent<ShopGunController>().ChangeGem();
                    }
                }
                else{
                    if(GameManager.totalCoin>=priceGun[idWp][GameManager.levelGun[idWp]])
                    {
                        GameManager.totalCoin-=priceGun[idWp][GameManager.levelGun[idWp]];
                        InstanceEffBtn();
                        SetGun();
                        GameManager.progressMission[9]+=1;
                    }
                    else
                    {
                        AudioController.Instance.SoundError();
                        Upgrade.GetComponent<ShopGunController>().ChangeCoin();
                    }
                }
            }
        }
        else 
        {
            // Skin path: the cap is 10, gems are used only for the first purchase, and coins
            // afterwards.
            if(GameManager.levelSkin[idWp]<10)
            {
                if(GameManager.levelSkin[idWp]==0)
                {
                    if(GameManager.totalGem>=priceSkin[idWp][GameManager.levelSkin[idWp]])
                    {
                        GameManager.totalGem-=priceSkin[idWp][GameManager.levelSkin[idWp]];
                        // First purchase: raise the level, then have ShopSkinController apply the
                        // skin; no button effect plays in this case.
                        SetSkin();
                        Upgrade.GetComponent<ShopSkinController>().SetSkin(idWp);
                        GameManager.progressMission[9]+=1;

                    }
                    else
                    {
                        AudioController.Instance.SoundError();
                        Upgrade.GetComponent<ShopSkinController>().ChangeGem();
                    }
                }
                else{
                    if(GameManager.totalCoin>=priceSkin[idWp][GameManager.levelSkin[idWp]])
                    {
                        GameManager.totalCoin-=priceSkin[idWp][GameManager.levelSkin[idWp]];
                        InstanceEffBtn();
                        SetSkin();
                        GameManager.progressMission[9]+=1;
                    }
                    else
                    {
                        AudioController.Instance.SoundError();
                        Upgrade.GetComponent<ShopSkinController>().ChangeCoin();
                    }
                }
            }
        }

         // Runs after every branch, whether or not the purchase went through. While the pointer
         // exists and Tutorial is below 4, the step advances only when Tutorial equals type+1 (1
         // for weapon, 2 for gun, 3 for skin). The pointer is then re-parented onto the close
         // button.
         if(GameManager.Tutorial<4&&tu!=null)
        {
            if(GameManager.Tutorial==type+1)
            {
                GameManager.Tutorial++;
            }
            tu.transform.parent=btnclose.gameObject.transform;
            tu.transform.localPosition=new Vector3(0,0,-2);
        }
    }
    /// <summary>
    /// Raises the skin level and has ShopSkinController refresh its info for idWp. At level 10
    /// there is no next level to preview, so the dialog is destroyed; otherwise the panel is
    /// redrawn for the new level.
    /// </summary>
    void SetSkin()
    {
        GameManager.levelSkin[idWp]++;
        Upgrade.GetComponent<ShopSkinController>().SetAgainInfo(idWp);

        if(GameManager.levelSkin[idWp]==10)
        {
            Destroy(this.gameObject);
        }
        else
        {
            SetUpgradeSkin();

        }
    }
    /// <summary>
    /// Raises the weapon level and has ShopWeaponController refresh its info, then destroys the
    /// dialog at the cap or redraws the panel.
    /// </summary>
    void SetWeapon()
    {
        GameManager.levelWeapon[idWp]++;
        Upgrade.GetComponent<ShopWeaponController>().SetAgainInfo(idWp);
        // Weapon 0 tops out at 20 and the others at 25, matching their priceWp row lengths.
        if(idWp==0)
        {
            if(GameManager.levelWeapon[idWp]==20)
            {
                Destroy(this.gameObject);
            }
            else
            {
                SetUpgradeWeapon();

            }
        }
        else
        {
            if(GameManager.levelWeapon[idWp]==25)
            {
                Destroy(this.gameObject);
            }
            else
            {
                SetUpgradeWeapon();

            }
        } 
    }
    /// <summary>
    /// Raises the gun level, refreshes ShopGunController, and destroys the dialog at 20 or redraws
    /// the panel for the next step.
    /// </summary>
    void SetGun()
    {
        GameManager.levelGun[idWp]++;
        Upgrade.GetComponent<ShopGunController>().SetAgainInfo(idWp);

        if(GameManager.levelGun[idWp]==20)
        {
            Destroy(this.gameObject);
        }
        else
        {
            SetUpgradeGun();

        }
    }
    /// <summary>
    /// Draws the panel for the current weapon level; the price shown is the one OnclickUpgrade will
    /// charge at this level.
    /// </summary>
    private void SetUpgradeWeapon()
    {
        textMeshPrice.text=priceWp[idWp][GameManager.levelWeapon[idWp]].ToString();
        textMeshPrice.Commit();
        // Level 0 shows one centred card with the level-1 stats (Data index 0) as a purchase
        // preview and no after card.
        if(GameManager.levelWeapon[idWp]==0)
        {
            Next.SetActive(false);
            FrameItemNow.gameObject.transform.localPosition=new Vector3(0,1.4f,0);
            FrameItemNow.SetSprite(nameFrame[0]);
            SpriteItemNow.SetSprite(GameManager.nameSpriteWeapon[idWp][0]);
            textMeshLevelNow.text="Lv.1";
            textMeshLevelNow.Commit();
            textMeshInfoNow[0].text=Data.damageWp[idWp][0].ToString();
            textMeshInfoNow[1].text=Data.critchanceWp[idWp][0].ToString()+"%";
            textMeshInfoNow[2].text=Data.atkSpeedWpShop[idWp][0].ToString();
            // Weapon 0 has no effect stat, so the text reads None and the icon is made fully
            // transparent.
            if(idWp==0)
            {
                textMeshInfoNow[3].text="None";
                spriteInfoNow[3].color=new Color(1,1,1,0);

            }
            else
            {
                textMeshInfoNow[3].text=Data.EffChanceWp[idWp][0].ToString()+"%";
                spriteInfoNow[3].color=new Color(1,1,1,1);
                spriteInfoNow[3].SetSprite(nameSpriteLastIconInfoWp[idWp]);
            }
            for(int i=0;i<nameSprite3IconInfoWp.Length;i++)
            {
                spriteInfoNow[i].SetSprite(nameSprite3IconInfoWp[i]);
            }
            // Green Buy button with the gem icon, matching the gem branch OnclickUpgrade takes at
            // level 0.
            btnUpgrade.SetSprite("Btn_green");
            textMeshUpgrade.text="Buy";
            textMeshUpgrade.Commit();
            spriteCoinAndGem.SetSprite("gem");
        }
        else
        {
            // Two-card layout: the current card moves left to x=-1.5 and Next, between the cards,
            // is shown.
            Next.SetActive(true);
            FrameItemNow.gameObject.transform.localPosition=new Vector3(-1.5f,1.4f,0);
            SetTextInfoWeapon();
            int now,af;
            // Stage indices come from integer division. At level 4, now is 0 and af is 1, so the
            // after card shows the next evolution image and frame; at level 6 both are 1.
            now=GameManager.levelWeapon[idWp]/5;
            af=(GameManager.levelWeapon[idWp]+1)/5;
            SpriteItemNow.SetSprite(GameManager.nameSpriteWeapon[idWp][now]);
            FrameItemNow.SetSprite(nameFrame[now]);
            SpriteItemAfter.SetSprite(GameManager.nameSpriteWeapon[idWp][af]);
            FrameItemAfter.SetSprite(nameFrame[af]);
            btnUpgrade.SetSprite("Btn_blue");
            // Label and currency icon follow OnclickUpgrade: below level 20, evolve steps show
            // gems and the others coins. From level 20 the icon is always the medal, while the
            // label still reads Evolve at level 24.
            if(GameManager.levelWeapon[idWp]<20)
            {
                if((GameManager.levelWeapon[idWp]+1)%5==0)
                {
                textMeshUpgrade.text="Evolve";
                spriteCoinAndGem.SetSprite("gem");
                }
                else
                {
                    textMeshUpgrade.text="Upgrade";
                    spriteCoinAndGem.SetSprite("coin copy");
                }
            }
            else
            {
                 if((GameManager.levelWeapon[idWp]+1)%5==0)
                {
                textMeshUpgrade.text="Evolve";
                }
                else
                {
                    textMeshUpgrade.text="Upgrade";
                }
                 spriteCoinAndGem.SetSprite("medal");
            }
            textMeshUpgrade.Commit();
        }
    }
    /// <summary>
    /// Fills both cards: Now uses Data index level-1 and After uses index level. Example: at level
    /// 3 the cards read Lv.3 with index 2 and Lv.4 with index 3. It needs level of at least 1,
    /// which holds because SetUpgradeWeapon calls it only in its non-zero branch.
    /// </summary>
    private void SetTextInfoWeapon()
    {
        textMeshLevelNow.text="Lv."+GameManager.levelWeapon[idWp].ToString();
        textMeshLevelNow.Commit();
        textMeshLevelAfter.text="Lv."+(GameManager.levelWeapon[idWp]+1).ToString();
        textMeshLevelAfter.Commit();

        textMeshInfoNow[0].text=Data.damageWp[idWp][GameManager.levelWeapon[idWp]-1].ToString();
        textMeshInfoNow[1].text=Data.critchanceWp[idWp][GameManager.levelWeapon[idWp]-1].ToString()+"%";
        textMeshInfoNow[2].text=Data.atkSpeedWpShop[idWp][GameManager.levelWeapon[idWp]-1].ToString();

        textMeshInfoAfter[0].text=Data.damageWp[idWp][GameManager.levelWeapon[idWp]].ToString();
        textMeshInfoAfter[1].text=Data.critchanceWp[idWp][GameManager.levelWeapon[idWp]].ToString()+"%";
        textMeshInfoAfter[2].text=Data.atkSpeedWpShop[idWp][GameManager.levelWeapon[idWp]].ToString();
        // Weapon 0 shows no effect stat on either card.
        if(idWp==0)
        {
            textMeshInfoNow[3].text="None";
            textMeshInfoAfter[3].text="None";
            spriteInfoNow[3].color=new Color(1,1,1,0);
            spriteInfoAfter[3].color=new Color(1,1,1,0);

        }
        else
        {
            textMeshInfoNow[3].text=Data.EffChanceWp[idWp][GameManager.levelWeapon[idWp]-1].ToString()+"%";
            textMeshInfoAfter[3].text=Data.EffChanceWp[idWp][GameManager.levelWeapon[idWp]].ToString()+"%";
            spriteInfoNow[3].color=new Color(1,1,1,1);
            spriteInfoAfter[3].color=new Color(1,1,1,1);
            spriteInfoNow[3].SetSprite(nameSpriteLastIconInfoWp[idWp]);
            spriteInfoAfter[3].SetSprite(nameSpriteLastIconInfoWp[idWp]);

        }
        // The same three icons go on both cards; slot 3 was set above.
        for(int i=0;i<nameSprite3IconInfoWp.Length;i++)
        {
            spriteInfoNow[i].SetSprite(nameSprite3IconInfoWp[i]);
            spriteInfoAfter[i].SetSprite(nameSprite3IconInfoWp[i]);

        }
    }
    /// <summary>
    /// Same layout rules as SetUpgradeWeapon, but the gun image is fixed per idWp and only the
    /// frame changes with level/5. All four stat slots, including the bullet count, come from the
    /// Data gun arrays.
    /// </summary>
    private void SetUpgradeGun()
    {
        textMeshPrice.text=priceGun[idWp][GameManager.levelGun[idWp]].ToString();
        textMeshPrice.Commit();
        if(GameManager.levelGun[idWp]==0)
        {
            Next.SetActive(false);
            FrameItemNow.gameObject.transform.localPosition=new Vector3(0,1.4f,0);
            FrameItemNow.SetSprite(nameFrame[0]);
            SpriteItemNow.SetSprite(nameSpriteGun[idWp]);
            textMeshLevelNow.text="Lv.1";
            textMeshLevelNow.Commit();
            textMeshInfoNow[0].text=Data.damageGun[idWp][0].ToString();
            textMeshInfoNow[1].text=Data.critchanceGun[idWp][0].ToString()+"%";
            textMeshInfoNow[2].text=Data.atkSpeedGunShop[idWp][0].ToString();
            textMeshInfoNow[3].text=Data.numberBulletGun[idWp][0].ToString();
            for(int i=0;i<nameSprite4IconInfoGun.Length;i++)
            {
                spriteInfoNow[i].SetSprite(nameSprite4IconInfoGun[i]);
            }
            btnUpgrade.SetSprite("Btn_green");
            textMeshUpgrade.text="Buy";
            textMeshUpgrade.Commit();
            spriteCoinAndGem.SetSprite("gem");
        }
        else
        {
            Next.SetActive(true);
            FrameItemNow.gameObject.transform.localPosition=new Vector3(-1.5f,1.4f,0);
            SetTextInfoGun();
            SpriteItemNow.SetSprite(nameSpriteGun[idWp]);
            SpriteItemAfter.SetSprite(nameSpriteGun[idWp]);
            int now,af;
            now=GameManager.levelGun[idWp]/5;
            af=(GameManager.levelGun[idWp]+1)/5;
            FrameItemNow.SetSprite(nameFrame[now]);
            FrameItemAfter.SetSprite(nameFrame[af]);
            btnUpgrade.SetSprite("Btn_blue");
            // Gem icon and the Evolve label when the next level is a multiple of 5, matching the
            // gun currency test in OnclickUpgrade.
            if((GameManager.levelGun[idWp]+1)%5==0)
            {
                textMeshUpgrade.text="Evolve";
                spriteCoinAndGem.SetSprite("gem");
            }
            else
            {
                textMeshUpgrade.text="Upgrade";
                spriteCoinAndGem.SetSprite("coin copy");
            }
            textMeshUpgrade.Commit();
        }
    }
    /// <summary>
    /// Same indexing as SetTextInfoWeapon: current stats at level-1 and next stats at level, so the
    /// level must be at least 1.
    /// </summary>
    private void SetTextInfoGun()
    {
        textMeshLevelNow.text="Lv."+GameManager.levelGun[idWp].ToString();
        textMeshLevelNow.Commit();
        textMeshLevelAfter.text="Lv."+(GameManager.levelGun[idWp]+1).ToString();
        textMeshLevelAfter.Commit();

        textMeshInfoNow[0].text=Data.damageGun[idWp][GameManager.levelGun[idWp]-1].ToString();
        textMeshInfoNow[1].text=Data.critchanceGun[idWp][GameManager.levelGun[idWp]-1].ToString()+"%";
        textMeshInfoNow[2].text=Data.atkSpeedGunShop[idWp][GameManager.levelGun[idWp]-1].ToString();
        textMeshInfoNow[3].text=Data.numberBulletGun[idWp][GameManager.levelGun[idWp]-1].ToString();

        textMeshInfoAfter[0].text=Data.damageGun[idWp][GameManager.levelGun[idWp]].ToString();
        textMeshInfoAfter[1].text=Data.critchanceGun[idWp][GameManager.levelGun[idWp]].ToString()+"%";
        textMeshInfoAfter[2].text=Data.atkSpeedGunShop[idWp][GameManager.levelGun[idWp]].ToString();
        textMeshInfoAfter[3].text=Data.numberBulletGun[idWp][GameManager.levelGun[idWp]].ToString();

        for(int i=0;i<nameSprite4IconInfoGun.Length;i++)
        {
            spriteInfoNow[i].SetSprite(nameSprite4IconInfoGun[i]);
            spriteInfoAfter[i].SetSprite(nameSprite4IconInfoGun[i]);
        }
    }
    
    /// <summary>
    /// Skins always use the first frame and have no evolve step. Level 0 shows a centred purchase
    /// card, and higher levels show a two-card coin upgrade.
    /// </summary>
    private void SetUpgradeSkin()
    {

        textMeshPrice.text=priceSkin[idWp][GameManager.levelSkin[idWp]].ToString();
        textMeshPrice.Commit();
        FrameItemNow.SetSprite(nameFrame[0]);
        if(GameManager.levelSkin[idWp]==0)
        {
            Next.SetActive(false);
            FrameItemNow.gameObject.transform.localPosition=new Vector3(0,1.4f,0);
            SpriteItemNow.SetSprite(nameSpriteSkin[idWp]);
            textMeshLevelNow.text="Lv.1";
            textMeshLevelNow.Commit();
            textMeshInfoNow[0].text=Data.damageSkin[idWp][0].ToString();
            textMeshInfoNow[1].text=Data.hpSkin[idWp][0].ToString();
            textMeshInfoNow[2].text=Data.dodgeSkin[idWp][0].ToString()+"%";
            // Skin 0 takes its fourth stat from showatkspeedShop rather than Data.specialSkin.
            if(idWp!=0)
            {
                textMeshInfoNow[3].text=Data.specialSkin[idWp][0].ToString()+"%";
                
            }
            else
            {
                textMeshInfoNow[3].text=showatkspeedShop[0].ToString()+"%";

            }
            for(int i=0;i<nameSprite3IconInfoSkin.Length;i++)
            {
                spriteInfoNow[i].SetSprite(nameSprite3IconInfoSkin[i]);
            }
            // The fourth icon depends on the skin and comes from nameSpriteLastIconInfoSkin.
            spriteInfoNow[3].SetSprite(nameSpriteLastIconInfoSkin[idWp]);

            btnUpgrade.SetSprite("Btn_green");
            textMeshUpgrade.text="Buy";
            textMeshUpgrade.Commit();
            spriteCoinAndGem.SetSprite("gem");
        }
        else
        {
            Next.SetActive(true);
            FrameItemNow.gameObject.transform.localPosition=new Vector3(-1.5f,1.4f,0);
            SpriteItemNow.SetSprite(nameSpriteSkin[idWp]);
            SpriteItemAfter.SetSprite(nameSpriteSkin[idWp]);
            SetTextInfoSkin();
            btnUpgrade.SetSprite("Btn_blue");
            // Every skin level after the first buy is priced in coins, so the label never reads
            // Evolve.
            textMeshUpgrade.text="Upgrade";
            spriteCoinAndGem.SetSprite("coin copy");

            textMeshUpgrade.Commit();
        }
    }
    /// <summary>
    /// The current card uses index level-1 and the next card index level. SetSkin destroys the
    /// dialog at level 10, so after a purchase the next index stays at most 9, within the 10-entry
    /// tables.
    /// </summary>
    private void SetTextInfoSkin()
    {
        textMeshLevelNow.text="Lv."+GameManager.levelSkin[idWp].ToString();
        textMeshLevelNow.Commit();
        textMeshLevelAfter.text="Lv."+(GameManager.levelSkin[idWp]+1).ToString();
        textMeshLevelAfter.Commit();

        textMeshInfoNow[0].text=Data.damageSkin[idWp][GameManager.levelSkin[idWp]-1].ToString();
        textMeshInfoNow[1].text=Data.hpSkin[idWp][GameManager.levelSkin[idWp]-1].ToString();
        textMeshInfoNow[2].text=Data.dodgeSkin[idWp][GameManager.levelSkin[idWp]-1].ToString()+"%";
        if(idWp!=0)
        {
            textMeshInfoNow[3].text=Data.specialSkin[idWp][GameManager.levelSkin[idWp]-1].ToString()+"%";
        }
        else
        {
            textMeshInfoNow[3].text=showatkspeedShop[GameManager.levelSkin[idWp]-1].ToString();
        }
        textMeshInfoAfter[0].text=Data.damageSkin[idWp][GameManager.levelSkin[idWp]].ToString();
        textMeshInfoAfter[1].text=Data.hpSkin[idWp][GameManager.levelSkin[idWp]].ToString();
        textMeshInfoAfter[2].text=Data.dodgeSkin[idWp][GameManager.levelSkin[idWp]].ToString()+"%";
        if(idWp!=0)
        {
            textMeshInfoAfter[3].text=Data.specialSkin[idWp][GameManager.levelSkin[idWp]].ToString()+"%";

        }
        else
        {
            textMeshInfoAfter[3].text=showatkspeedShop[GameManager.levelSkin[idWp]].ToString();

        }

        for(int i=0;i<nameSprite3IconInfoSkin.Length;i++)
        {
            spriteInfoNow[i].SetSprite(nameSprite3IconInfoSkin[i]);
            spriteInfoAfter[i].SetSprite(nameSprite3IconInfoSkin[i]);
        }
        spriteInfoNow[3].SetSprite(nameSpriteLastIconInfoSkin[idWp]);
            spriteInfoAfter[3].SetSprite(nameSpriteLastIconInfoSkin[idWp]);

    }
    /// <summary>
    /// Spawns two copies of the Eff/EffBtn prefab from Resources, one centred on each card frame.
    /// Callers run it before the level is raised, and the effects stay parented to the frames while
    /// the panel is redrawn.
    /// </summary>
    void InstanceEffBtn()
    {
        var obj=Instantiate(Resources.Load("Eff/EffBtn")) as GameObject;
        obj.transform.parent=FrameItemNow.transform;
		obj.transform.localPosition=Vector3.zero;
        obj=Instantiate(Resources.Load("Eff/EffBtn")) as GameObject;
        obj.transform.parent=FrameItemAfter.transform;
		obj.transform.localPosition=Vector3.zero;


    }



}
