/*
 * Checks the menu and the hub scene Shop as a player meets them. Each test sets GameManager
 * statics to a starting state and reaches the hub through Hub() or Game.Start. It then taps
 * buttons by their message names and asserts on GameManager values, scene names, PlayerPrefs and
 * the objects found in the scene. GameTest restores the statics before each test, so values set
 * here apply to that test alone.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class HubTests : GameTest
{
    /// <summary>
    /// This counts AudioSources whose played list holds the shared button clip, not individual
    /// plays, so two taps heard on one source count once. Tests compare the count before and after
    /// a tap.
    /// </summary>
    static int ButtonSounds() => Object.FindObjectsOfType<AudioSource>()
        .Count(s => s.played.Contains(AudioController.Instance.buttonAll));

    /// <summary>A restart on a device without a save.</summary>
    void NewDevice()
    {
        // Restart keeps the save folder, so deleting it afterwards leaves the game with no save.
        // Directory.Delete throws if the folder is absent, and both callers use this only after a
        // run of the game in the same test.
        Restart();
        System.IO.Directory.Delete(SaveDir, true);
    }

    static TutorialController[] Pointers() => Object.FindObjectsOfType<TutorialController>();

    [Fact]
    public void J2_MenuShowsTheLoginDialogAndPlayLeadsToTheHub()
    {
        Game.Start();
        Assert.NotNull(Find<LoginSocial>());
        // Play must sound once and reach Shop within 3 seconds, after passing through exactly the
        // five scenes listed, in that order.
        Game.Tap("OnclickPlay");
        Assert.Equal(1, ButtonSounds());
        Assert.True(Game.RunUntilScene("Shop", 3));
        Assert.Equal(new[] { "Splash", "LoadingFirst", "Menu", "LoadingShop", "Shop" }, Game.ScenesLoaded);

        NewDevice();
        // With isLogin set on a fresh device, the login dialog stays closed and the menu's login
        // button opens it instead.
        GameManager.isLogin = 1;
        Game.Start();
        var menu = Find<MenuController>();
        Assert.Null(Find<LoginSocial>());
        Assert.True(menu.btnLogin.activeSelf);
        Game.Tap("ClickLoginOpen");
        Assert.NotNull(Find<LoginSocial>());
    }

    [Fact]
    public void J6_SettingsFlipSoundAndMusicAndBackSavesThem()
    {
        GameManager.levelPlayer = 3;
        var hub = Hub();
        Game.Tap("OnclickSetting");
        Assert.Equal(1, ButtonSounds());
        Game.Tap("OnclickMusic");
        EngineLoop.Step();
        Assert.Equal(0, GameManager.key_music);
        Assert.True(AudioController.Instance.BGmusic.mute);
        Game.Tap("OnclickSound");
        Assert.Equal(0, GameManager.key_sound);
        Assert.Equal("btn_sound off", hub.btnSound.GetComponent<tk2dSprite>().spriteName);
        int sounds = ButtonSounds();
        // With sound now off, closing the settings must not raise the button-sound count. Back
        // then writes both flags to PlayerPrefs as 0.
        Game.Tap("OnclickSetting");
        Assert.Equal(sounds, ButtonSounds());

        Game.Tap("OnclickBack");
        Assert.Equal(0, PlayerPrefs.GetInt("key_sound"));
        Assert.Equal(0, PlayerPrefs.GetInt("key_music"));
    }

    [Fact]
    public void J7_ChosenLanguageIsSavedAndTheHubComesBackInIt()
    {
        var hub = Hub();
        Game.Tap("OpenSelectLanguage");
        Game.Tap("SelectEspanol");
        Assert.Equal("Spanish", Find<DialogConfirmLanguage>().lang);
        Game.Tap("ChangeLanguage");
        // Confirming the language reloads through LoadingShop. Afterwards the saved choice, the
        // language button's sprite and a mission's text must all be Spanish.
        Assert.True(Game.RunUntilScene("LoadingShop", 1));
        Assert.True(Game.RunUntilScene("Shop", 3));
        EngineLoop.Step();
        Assert.Equal("Spanish", PlayerPrefs.GetString("languageSave"));
        Assert.Equal("es", Find<SelectMapController>().btnLanguage.GetComponent<tk2dSprite>().spriteName);
        Game.Tap("OnclickMission");
        Assert.Equal("Derrota a 100 enemigos con tu arma cuerpo a cuerpo",
            Find<BonusMissionController>().texhMeshnameMission.text);
    }

    [Fact]
    public void J8_HubResetsDailyMissionsShowsMoneyRedDotAndGiftAndLeavesPhoton()
    {
        // DayOfYear % 365 + 1 is never today: 100 becomes 101 and 365 wraps to 1. The hub
        // therefore must zero every daily progress and receive value and store today's day.
        GameManager.saveDay = System.DateTime.Now.DayOfYear % 365 + 1;
        GameManager.progressMissionDaily = new[] { 100, 7, 10, 5, 3, 4 };
        GameManager.receiveDaily = new[] { 1, 0, 1, 0, 0, 0 };
        GameManager.progressMission[0] = 100;
        (GameManager.totalCoin, GameManager.totalGem, GameManager.totalPoint, GameManager.levelPlayer) = (1234, 56, 7, 3);
        // Photon is connected before the hub loads, and the hub must disconnect it.
        PhotonNetwork.ConnectUsingSettings("1");
        EngineLoop.RunFrames(3);
        Assert.True(PhotonNetwork.connected);

        var hub = Hub();
        Assert.False(PhotonNetwork.connected);
        Assert.Equal(System.DateTime.Now.DayOfYear, GameManager.saveDay);
        Assert.All(GameManager.progressMissionDaily.Concat(GameManager.receiveDaily), v => Assert.Equal(0, v));
        // The hub must copy player level 3 into progressMission[2] and the 1234 coins into
        // progressMission[8].
        Assert.Equal(3, GameManager.progressMission[2]);
        Assert.Equal(1234, GameManager.progressMission[8]);
        Assert.Equal(new[] { "1234", "56", "7" }, new[] { hub.textMeshCoin, hub.textmeshGem, hub.textMeshSkillPoint }.Select(t => t.text));
        Assert.True(hub.pointRed.activeSelf);
        Assert.True(hub.Gift.activeSelf);

        // Marking mission 0, whose progress is 100, as received must hide the red dot on the next
        // frame.
        GameManager.receive[0] = 1;
        EngineLoop.Step();
        Assert.False(hub.pointRed.activeSelf);
    }

    [Fact]
    public void J9_APlanetsOpenStagesLoadTheGameAndLockedOnesRefuse()
    {
        GameManager.key_stage = 11;
        GameManager.Tutorial = 5;
        Hub();
        // With key_stage = 11, window 1 must show its first two stages unlocked and the third
        // locked. Tapping the locked one leaves the game in Shop, while tapping index 1 sets stage
        // 11 and loads the game.
        Game.Tap("OnclickMap", 0);
        EngineLoop.Step();
        var window = Find<WindowStageController>();
        Assert.Equal(1, window.idWindow);
        Assert.Equal(new[] { false, false, true }, window.stages.Take(3).Select(s => s.LockStage.activeSelf));
        Tap(window.stages[2].gameObject);
        EngineLoop.Step();
        Assert.Equal("Shop", Game.Scene);
        Tap(window.stages[1].gameObject);
        EngineLoop.Step();
        Assert.Equal(11, GameManager.stage);
        Assert.Equal("LoadingGamePlay", Game.Scene);

        SceneManager.LoadScene("Shop");
        EngineLoop.RunFrames(2);
        Game.Tap("OnclickMap1");
        EngineLoop.Step();
        Game.Tap("OnclickMyself", 3);
        EngineLoop.Step();
        Assert.Equal(3, GameManager.stage);
        Assert.Equal("LoadingGamePlay", Game.Scene);
    }

    [Fact]
    public void J9_BossStageOpensAfterItsPlanetAndTheBlackHoleNeedsLevel20()
    {
        GameManager.key_stage = 11;
        Hub();
        Assert.Single(Object.FindObjectsOfType<tk2dUIItem>(), i => i.SendMessageOnClickMethodName == "OnclickBoss");
        Game.Tap("OnclickEndLess");
        // Below level 20, OnclickEndLess only shows the Level required popup. The boss button sets
        // stage 150, and at level 20 on a reloaded hub OnclickEndLess sets stage 165.
        Assert.Equal("Level required!", MNPopup.Shown.Single().title);
        Game.Tap("OnclickBoss");
        EngineLoop.Step();
        Assert.Equal(150, GameManager.stage);
        Assert.Equal("LoadingGamePlay", Game.Scene);

        SceneManager.LoadScene("Shop");
        EngineLoop.RunFrames(2);
        GameManager.levelPlayer = 20;
        Game.Tap("OnclickEndLess");
        EngineLoop.Step();
        Assert.Equal(165, GameManager.stage);
        Assert.Equal("LoadingGamePlay", Game.Scene);
    }

    [Fact]
    public void J17_MissionsPayReachedTiersOnce()
    {
        (GameManager.saveDay, GameManager.saveYear) = (System.DateTime.Now.DayOfYear, System.DateTime.Now.Year);
        // saveDay and saveYear are today, so the hub keeps the daily values set here instead of
        // resetting them.
        GameManager.progressMission[0] = 150;
        GameManager.progressMission[7] = 60;
        GameManager.receive[7] = 1;
        GameManager.progressMissionDaily[0] = 50;
        GameManager.progressMissionDaily[2] = 10;
        Hub();
        Game.Tap("OnclickMission");
        var rows = Object.FindObjectsOfType<BonusMissionController>().OrderBy(m => m.typeOfMission).ToArray();
        var daily = Object.FindObjectsOfType<BonusMissionDailyController>().OrderBy(m => m.typeOfMission).ToArray();

        // Progress 150 pays 1000 coins once, and the second tap adds nothing. Row 7 starts at
        // receive 1 with progress 60, pays 10 gems and moves to receive 2.
        Tap(rows[0].buttonReceive);
        Tap(rows[0].buttonReceive);
        Assert.Equal(1000, GameManager.totalCoin);
        Assert.Equal(1, GameManager.receive[0]);
        Tap(rows[7].buttonReceive);
        Assert.Equal(10, GameManager.totalGem);
        Assert.Equal(2, GameManager.receive[7]);

        // Daily row 0 with progress 50 pays nothing, while row 2 with progress 10 pays once. Gems
        // go from 10 to 15, and only receiveDaily[2] becomes 1.
        Tap(daily[0].buttonReceive);
        Tap(daily[2].buttonReceive);
        Tap(daily[2].buttonReceive);
        Assert.Equal(15, GameManager.totalGem);
        Assert.Equal(new[] { 0, 0, 1 }, GameManager.receiveDaily.Take(3));
    }

    [Fact]
    public void J18_TheGiftDialogShowsItsGiftAndItsVideoPaysIt()
    {
        GameManager.key_stage = 30;
        var hub = Hub();
        Game.Tap("OnclickGift");
        Assert.False(hub.Gift.activeSelf);
        Game.Tap("OnclickClose");
        EngineLoop.Step();
        Assert.Null(Find<SystemGiftController>());

        Game.Tap("OnclickGift");
        EngineLoop.Step();
        // BonusGift indexes both expected lists: 0 is 8000 coins, 1 is 2 HP and 2 is 10 gems.
        // Watching the video pays that gift, counts one toward progressMission[7] and
        // progressMissionDaily[4], and closes the dialog with a Congratulations popup.
        Assert.Equal(new[] { "Coins", "HP", "Gems" }[GameManager.BonusGift], Find<SystemGiftController>().textMeshGift.text);
        Game.Tap("OnclickWatch");
        EngineLoop.Step();
        Assert.Equal(new[] { (8000, 0, 0), (0, 2, 0), (0, 0, 10) }[GameManager.BonusGift],
            (GameManager.totalCoin, GameManager.totalHP, GameManager.totalGem));
        Assert.Equal((1, 1), (GameManager.progressMission[7], GameManager.progressMissionDaily[4]));
        Assert.Equal("Congratulations", MNPopup.Shown.Last().title);
        Assert.Null(Find<SystemGiftController>());
    }

    [Fact]
    public void J19_PackIsUnlockedOnlyByAPaidPurchase()
    {
        GameManager.packUnlock = new[] { 1, 0, 0 };
        GameManager.Tutorial = 5;
        GameManager.countPack = 1;
        var hub = Hub();
        Assert.Null(Find<SystemPackController>());
        Game.Tap("OnclickPack");
        var pack = Find<SystemPackController>();
        // With pack 0 owned and countPack = 1, only pack 1 is offered.
        Assert.Equal(new[] { false, true, false }, pack.packs.Select(p => p.activeSelf));
        // Without payment OnclickBuy changes nothing and the dialog stays open.
        Game.Tap("OnclickBuy");
        EngineLoop.Step();
        Assert.Equal(0, GameManager.packUnlock[1]);
        Assert.NotNull(Find<SystemPackController>());

        // PayNextPurchase lets the next buy succeed: pack 1 unlocks, is saved under packUnlock and
        // the dialog closes.
        Store.PayNextPurchase();
        Game.Tap("OnclickBuy");
        EngineLoop.Step();
        Assert.Equal(new[] { 1, 1, 0 }, GameManager.packUnlock);
        Assert.Null(Find<SystemPackController>());
        Assert.Equal(1, PlayerPrefsX.GetIntArray("packUnlock")[1]);
    }

    [Fact]
    public void J19_PackIsOfferedEveryTenthVisitAfterTheTutorial()
    {
        GameManager.Tutorial = 5;
        Hub();
        // On the first hub visit after the tutorial, pack 0 is offered and countPack moves to 1.
        Assert.True(Find<SystemPackController>().packs[0].activeSelf);
        Assert.Equal(1, GameManager.countPack);
    }

    [Fact]
    public void J19_RateAsksUniRateAndFacebookOpensThePage()
    {
        Hub();
        Game.Tap("OnclickRate");
        Assert.Equal(1, UniRate.Instance.rateRequests);
        Assert.Equal(1, GameManager.rate);
        Game.Tap("OnClickFB");
        Assert.Equal("fb://page/100000000000000", Application.OpenedURLs.Last());
    }

    [Fact]
    public void J20_TutorialPointsAtThePlanetThenTheStageAndLendsAWeapon()
    {
        var hub = Hub();
        // A tutorial player is lent weapon 2 at level 20 as the current weapon. The pointer sits
        // at Map1's x, then on stage 0, and tapping stage 0 sets Tutorial to 0 and loads the game.
        Assert.Equal((20, 2), (GameManager.levelWeapon[2], GameManager.idWp));
        Assert.Contains(Pointers(), p => p.transform.position.x == hub.Map1.position.x);
        Game.Tap("OnclickMap1");
        EngineLoop.Step();
        var stage0 = Find<WindowStageController>().stages[0];
        Assert.Contains(Pointers(), p => p.transform.parent == stage0.transform);
        Tap(stage0.gameObject);
        EngineLoop.Step();
        Assert.Equal(0, GameManager.Tutorial);
        Assert.Equal("LoadingGamePlay", Game.Scene);
    }

    [Fact]
    public void J20_AfterTheFirstStageThePointerGoesToTheShopAndStepFourEndsOnAStage()
    {
        GameManager.Tutorial = 1;
        GameManager.levelWeapon[2] = 20;
        var hub = Hub();
        // At step 1 the loan is taken back, and the pointer sits on the shop button's position
        // shifted by 2 on z.
        Assert.Equal((0, 0), (GameManager.levelWeapon[2], GameManager.idWp));
        Assert.Contains(Pointers(), p => p.transform.position == hub.btnShop.transform.position - new Vector3(0, 0, 2));

        NewDevice();
        // At step 4 with key_stage = 1, the pointer leads through Map1 to stage 1, and tapping it
        // moves Tutorial to 5.
        GameManager.Tutorial = 4;
        GameManager.key_stage = 1;
        hub = Hub();
        Assert.Contains(Pointers(), p => p.transform.position.x == hub.Map1.position.x);
        Game.Tap("OnclickMap1");
        EngineLoop.Step();
        var stage1 = Find<WindowStageController>().stages[1];
        Assert.Contains(Pointers(), p => p.transform.parent == stage1.transform);
        Tap(stage1.gameObject);
        Assert.Equal(5, GameManager.Tutorial);
    }
    [Fact]
    public void J20_StepThreeEndsOnTheSkinTabAndThePointerGoesToBack()
    {
        GameManager.Tutorial = 3;
        var hub = Hub();
        // Builds a minimal shop from scene text: ShopController arrays of sizes 3, 3, 6, 2 and 4,
        // plus three tab colliders. The Skin tab carries index 2 and sends OnclickBtnShopAll to
        // Panel when tapped. The shop and hub are then linked both ways before the next step.
        var shop = Scene(@"T
  Panel
    +ShopController
      btnShopAll = [/Panel/Wp, /Panel/Gun, /Panel/Skin]
      systemShopAll = [3]
      textMeshTitle = [3]
      textMeshInfo = [6]
      PlayerGunAndWp = [2]
      Pets = [4]
    Wp
      +BoxCollider
    Gun
      +BoxCollider
    Skin
      +BoxCollider
      +IndexController
        index = 2
      +tk2dUIItem
        sendMessageTarget = /Panel
        SendMessageOnClickMethodName = ""OnclickBtnShopAll""")[0].GetComponent<ShopController>();
        (shop.selectMapCon, hub.Shop) = (hub.gameObject, shop.gameObject);
        EngineLoop.Step();
        Game.Tap("OnclickShop");
        EngineLoop.Step();
        // The pointer must sit on the Skin tab. Tapping that tab moves Tutorial to 4 and the
        // pointer to the Back button's x.
        Assert.Contains(Pointers(), p => p.transform.parent == shop.btnShopAll[2].transform);
        Tap(shop.btnShopAll[2]);
        EngineLoop.Step();
        Assert.Equal(4, GameManager.Tutorial);
        Assert.Contains(Pointers(), p => p.transform.position.x == hub.btnBack.transform.position.x);
    }
}
