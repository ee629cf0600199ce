/*
 * Tests the hub's weapon, gun, skin, pet, coin/gem and talent shops by tapping their buttons.
 * HubScene is text built from Buttons, Paths, Panel and Players. Each list field names child paths
 * such as /Shop/Weapon/B3, and each generated button carries an IndexController index plus a
 * tk2dUIItem that sends its click message to the panel. Shop() builds that scene with Tutorial and
 * countPack preset and keeps the SelectMapController in hub, so tests can check its coin and gem
 * text colors after a failed payment. Dialog() taps an upgrade button and returns the
 * DialogUpgradeController that appears.
 */
using System.Linq;
using Spine.Unity;
using UnityEngine;
using Xunit;

public class ShopTests : GameTest
{
    // Tappable buttons name0..name{n-1} (sprite, collider, index, item sending the message to target).
    static string Buttons(string target, string name, int n, string message, string indent) =>
        string.Concat(Enumerable.Range(0, n).Select(i => $"{indent}{name}{i}\n{indent}  +tk2dSprite\n{indent}  +BoxCollider\n" +
            $"{indent}  +IndexController\n{indent}    index = {i}\n{indent}  +tk2dUIItem\n{indent}    sendMessageTarget = {target}\n" +
            $"{indent}    SendMessageOnClickMethodName = \"{message}\"\n"));

    /// <summary>
    /// A bracketed list of numbered paths: Paths("/Shop/Tab", 3) gives "[/Shop/Tab0, /Shop/Tab1,
    /// /Shop/Tab2]". These match the children that Buttons names with the same prefix.
    /// </summary>
    static string Paths(string prefix, int n) => "[" + string.Join(", ", Enumerable.Range(0, n).Select(i => prefix + i)) + "]";

    // A shop panel of n items: its item buttons B (message click), upgrade buttons U and n-long text lists.
    static string Panel(string name, string script, int n, string items, string click, string lists, string players) =>
        $"    {name} inactive\n      +{script}\n        ShopCon = /Shop\n        {items} = {Paths($"/Shop/{name}/B", n)}\n" +
        $"        btnUpgrade = {Paths($"/Shop/{name}/U", n)}\n{players}" +
        string.Concat(lists.Split(' ').Select(f => $"        {f} = [{n}]\n")) +
        Buttons($"/Shop/{name}", "B", n, click, "      ") + Buttons($"/Shop/{name}", "U", n, "OnclickUpgrade", "      ");

    /// <summary>
    /// A group of n preview bodies P0 to P{n-1}. Each has a SkeletonAnimation, an EquipmentClothes
    /// and eight attachment entries whose slot1 field runs from slot0 to slot7.
    /// </summary>
    static string Players(string name, int n) => $"    {name}\n" +
        string.Concat(Enumerable.Range(0, n).Select(i => $"      P{i}\n        +SkeletonAnimation\n        +EquipmentClothes\n" +
            "          attachments = [" + string.Join(", ", Enumerable.Range(0, 8).Select(k => "{slot1 = slot" + k + "}")) + "]\n"));

    // The hub's objects that the shops use, as the Shop scene holds them.
    static readonly string HubScene = "Hub\n  Audio\n    +AudioController\n" +
        "  SelectMap\n    +SelectMapController\n      Shop = /Shop\n      systemTalent = /Talent\n" +
        "      btnSound = /SelectMap/Sound\n      btnMusic = /SelectMap/Music\n      btnLanguage = /SelectMap/Language\n" +
        "    Sound\n      +tk2dSprite\n    Music\n      +tk2dSprite\n    Language\n      +tk2dSprite\n" +
        "  Talent\n    +SkillTreeController\n      btnAll = [/Talent/T0, /Talent/T1]\n      systemTalentAll = [2]\n" + Buttons("/Talent", "T", 2, "OnclickBtnAll", "    ") +
        "  Shop\n    +ShopController\n      btnShopAll = " + Paths("/Shop/Tab", 4) +
        "\n      systemShopAll = [/Shop/Weapon, /Shop/Gun, /Shop/Skin, /Shop/Pet]\n      PlayerGunAndWp = [/Shop/PlayerWp, /Shop/PlayerGun]\n" +
        "      Pets = " + Paths("/Shop/Fly", 4) + "\n      selectMapCon = /SelectMap\n      textMeshTitle = [4]\n      textMeshInfo = [6]\n" +
        Buttons("/Shop", "Tab", 4, "OnclickBtnShopAll", "    ") +
        string.Concat(Enumerable.Range(0, 4).Select(i => $"    Fly{i}\n      +PetShopController\n")) +
        Players("PlayerWp", 11) + Players("PlayerGun", 10) +
        Panel("Weapon", "ShopWeaponController", 11, "btnWeapon", "OnclickWeapon",
            "textMeshUpgrade TextMeshName textMeshDmg textMeshCrit textMeshAtkSpeed textMeshEff clipUpgrade spriteIcon spriteFrame",
            $"        playerWp = {Paths("/Shop/PlayerWp/P", 11)}\n") +
        Panel("Gun", "ShopGunController", 10, "btnGun", "OnclickWeapon",
            "textMeshUpgrade TextMeshName textMeshDmg textMeshCrit textMeshAtkSpeed textMeshBullet clipUpgrade spriteFrame",
            $"        playerGun = {Paths("/Shop/PlayerGun/P", 10)}\n") +
        Panel("Skin", "ShopSkinController", 14, "btnSkin", "OnclickSkin",
            "textMeshUpgrade TextMeshName textMeshDmg textMeshHp textMeshDodge textMeshSpecial clipUpgrade",
            $"        playerWp = {Paths("/Shop/PlayerWp/P", 11)}\n        playerGun = {Paths("/Shop/PlayerGun/P", 10)}\n") +
        "    Pet inactive\n      +ShopPetAndHpController\n        ShopCon = /Shop\n        btnBuyEquip = " + Paths("/Shop/Pet/B", 4) +
        "\n        btnPet = [4]\n        textMeshPrice = [4]\n        textMeshBuyEquip = [4]\n" +
        Buttons("/Shop/Pet", "B", 4, "OnclickBuyEquipPet", "      ") +
        "      Hp\n        +tk2dUIItem\n          sendMessageTarget = /Shop/Pet\n          SendMessageOnClickMethodName = \"OnclickBuyHp\"\n";

    /// <summary>
    /// Set by each Shop() call. Tests read its coin and gem text colors and its systemTalent panel.
    /// </summary>
    SelectMapController hub;

    ShopController Shop()
    {
        // Set before the scene text is built, so these values are already in place when the hub's
        // controllers run.
        GameManager.Tutorial = 5;
        GameManager.countPack = 1;
        Scene(HubScene);
        // One engine step runs before the lookups, so the tests get the live controllers of the
        // scene just built.
        EngineLoop.Step();
        hub = Find<SelectMapController>();
        return Find<ShopController>();
    }


    static DialogUpgradeController Dialog(GameObject upgradeButton)
    {
        // The lookup waits one step after the tap, so a dialog created in response to the tap is
        // found.
        Tap(upgradeButton);
        EngineLoop.Step();
        return Find<DialogUpgradeController>();
    }

    /// <summary>
    /// A failed payment is detected by a GameObject named "Audio: Error" being present in the
    /// scene.
    /// </summary>
    static bool ErrorSounded() => GameObject.Find("Audio: Error") != null;

    [Fact]
    public void J10_ShopSlidesInShowsStatsWithSkinPetAndTalentBonusesAndBackSaves()
    {
        // Skin 5 at level 2, pet 3 at level 1 and three talent levels are set before the shop
        // opens. The six info texts that follow are expected with these bonuses included.
        GameManager.idSkin = 5;
        GameManager.levelSkin[5] = 2;
        GameManager.idPet = 3;
        GameManager.levelPet[3] = 1;
        GameManager.levelTalentWp[0] = 2;
        GameManager.levelTalentDef[3] = 1;
        GameManager.levelTalentDef[9] = 1;
        var shop = Shop();
        Game.Tap("OnclickShop");
        EngineLoop.RunSeconds(0.6f);
        // The panel ends at local y 0.2 after 0.6 s, with the weapon panel open. Pets[3] is shown
        // because idPet is 3, while Pets[0] is hidden.
        Assert.Equal(0.2f, shop.transform.localPosition.y, 3);
        Assert.True(shop.systemShopAll[0].activeSelf && shop.Pets[3].activeSelf && !shop.Pets[0].activeSelf);
        Assert.Equal(new[] { "230", "15%", "1", "3045", "4%", "None" }, shop.textMeshInfo.Select(t => t.text));

        Tap(shop.btnShopAll[1]);
        Assert.True(shop.systemShopAll[1].activeSelf && !shop.systemShopAll[0].activeSelf && shop.PlayerGunAndWp[1].activeSelf);
        // On the gun tab, the first two stats become 220 and 13%, and the last field changes from
        // None to 8.
        Assert.Equal(new[] { "220", "13%", "1", "3045", "4%", "8" }, shop.textMeshInfo.Select(t => t.text));

        Game.Tap("OnclickBack");
        EngineLoop.RunSeconds(0.8f);
        // Back slides the shop down to local y -12 and saves idSkin 5 to PlayerPrefs.
        Assert.Equal(-12f, shop.transform.localPosition.y, 3);
        Assert.Equal(5, PlayerPrefs.GetInt("idSkin"));
        Game.Tap("OnclickTalent");
        EngineLoop.RunSeconds(0.6f);
        Assert.Equal(0.2f, hub.systemTalent.transform.localPosition.y, 3);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J11_WeaponIsBoughtWithGemsUpgradedWithCoinsAndEquipped()
    {
        // With 1000 gems, buying weapon 3 costs 700 gems (1000 -> 300) and equips it. The next
        // level is then priced 5300 coins.
        GameManager.totalGem = 1000;
        Shop();
        var weapons = Find<ShopWeaponController>();
        var dialog = Dialog(weapons.btnUpgrade[3]);
        Assert.Equal(("Buy", "700"), (dialog.textMeshUpgrade.text, dialog.textMeshPrice.text));
        Tap(dialog.btnUpgrade.gameObject);
        Assert.Equal((1, 3, 300), (GameManager.levelWeapon[3], GameManager.idWp, GameManager.totalGem));
        Assert.Equal(("Upgrade", "5300"), (dialog.textMeshUpgrade.text, dialog.textMeshPrice.text));

        Tap(dialog.btnUpgrade.gameObject);
        Assert.Equal(1, GameManager.levelWeapon[3]);
        // The coin upgrade fails here: the level stays 1, the error sound plays and the hub coin
        // text turns red.
        Assert.True(ErrorSounded());
        Assert.Equal(Color.red, hub.textMeshCoin.color);
        EngineLoop.RunSeconds(0.3f);
        // Within 0.3 s the coin text returns to cyan (0, 1, 1, 1).
        Assert.Equal(new Color(0, 1, 1, 1), hub.textMeshCoin.color);

        GameManager.totalCoin = 6000;
        Tap(dialog.btnUpgrade.gameObject);
        // With 6000 coins the 5300 upgrade succeeds (6000 - 5300 = 700), and the weapon's label
        // shows the new level.
        Assert.Equal((2, 700), (GameManager.levelWeapon[3], GameManager.totalCoin));
        Assert.Equal("DOUBLE BLADE  LV 2", weapons.TextMeshName[3].text);
        // Tapping item button B0 switches idWp to 0 without opening a dialog.
        Tap(weapons.btnWeapon[0]);
        Assert.Equal(0, GameManager.idWp);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J11_EvolvingCostsGemsThenMedalsAndTheLastLevelClosesTheDialog()
    {
        // Weapon 1 at level 4 evolves for gems: 50 -> 7, so the cost is 43. Weapon 2 at level 24
        // evolves to 25 for medals: 12 -> 0.
        GameManager.levelWeapon[1] = 4;
        GameManager.levelWeapon[2] = 24;
        GameManager.totalGem = 50;
        GameManager.totalMedal = 12;
        Shop();
        var weapons = Find<ShopWeaponController>();
        var dialog = Dialog(weapons.btnUpgrade[1]);
        Assert.Equal(("Evolve", "gem"), (dialog.textMeshUpgrade.text, dialog.spriteCoinAndGem.spriteName));
        Tap(dialog.btnUpgrade.gameObject);
        Assert.Equal((5, 7), (GameManager.levelWeapon[1], GameManager.totalGem));
        Tap(dialog.btnclose.gameObject);
        // The closing dialog takes time: it is gone only after 0.6 s.
        EngineLoop.RunSeconds(0.6f);
        Assert.Null(Find<DialogUpgradeController>());

        dialog = Dialog(weapons.btnUpgrade[2]);
        Assert.Equal("medal", dialog.spriteCoinAndGem.spriteName);
        Tap(dialog.btnUpgrade.gameObject);
        EngineLoop.Step();
        // Reaching level 25 closes the dialog on the next step. The row then reads MAX and its
        // upgrade collider is off, so it can't be tapped again.
        Assert.Equal((25, 0), (GameManager.levelWeapon[2], GameManager.totalMedal));
        Assert.Null(Find<DialogUpgradeController>());
        Assert.Equal("MAX", weapons.textMeshUpgrade[2].text);
        Assert.False(weapons.btnUpgrade[2].GetComponent<BoxCollider>().enabled);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J12_GunIsBoughtEquippedAndEvolvesToTheMaxLevel20()
    {
        // With 300 gems, gun 2 costs 250 (300 -> 50) and is equipped. Gun 5 sits at level 19, one
        // below the top level of 20.
        GameManager.totalGem = 300;
        GameManager.levelGun[5] = 19;
        var shop = Shop();
        Tap(shop.btnShopAll[1]);
        var guns = Find<ShopGunController>();
        var dialog = Dialog(guns.btnUpgrade[2]);
        Tap(dialog.btnUpgrade.gameObject);
        Assert.Equal((1, 2, 50), (GameManager.levelGun[2], GameManager.idGun, GameManager.totalGem));
        // Tapping gun button B0 switches idGun back to 0 while the dialog is still open.
        Tap(guns.btnGun[0]);
        Assert.Equal(0, GameManager.idGun);
        Tap(dialog.btnclose.gameObject);
        EngineLoop.RunSeconds(0.6f);

        dialog = Dialog(guns.btnUpgrade[5]);
        Tap(dialog.btnUpgrade.gameObject);
        // 50 gems are not enough to evolve gun 5. The level stays 19, and the gem text, not the
        // coin text, turns red.
        Assert.Equal((19, 50), (GameManager.levelGun[5], GameManager.totalGem));
        Assert.True(ErrorSounded());
        Assert.Equal(Color.red, hub.textmeshGem.color);
        GameManager.totalGem = 600;
        Tap(dialog.btnUpgrade.gameObject);
        EngineLoop.Step();
        // With 600 gems the evolve spends all of them. Level 20 closes the dialog and marks the
        // row MAX.
        Assert.Equal((20, 0), (GameManager.levelGun[5], GameManager.totalGem));
        Assert.Null(Find<DialogUpgradeController>());
        Assert.Equal("MAX", guns.textMeshUpgrade[5].text);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J13_SkinIsPreviewedBoughtAndEquippedWithItsClothes()
    {
        // With 300 gems, skin 1 costs 205 (300 -> 95) and is equipped at once.
        GameManager.totalGem = 300;
        var shop = Shop();
        var skins = shop.systemShopAll[2].GetComponent<ShopSkinController>();
        var clothes = skins.playerWp[0].GetComponent<EquipmentClothes>();
        Tap(shop.btnShopAll[2]);
        // The preview skeleton belongs to the first weapon body, so the clothes can be checked
        // through its slot attachments.
        var skeleton = clothes.GetComponent<SkeletonRenderer>().Skeleton;
        Assert.Equal("Clothes/1Iron/Iron_Head", skeleton.FindSlot("slot0").Attachment.Name);

        // Tapping a skin only previews it: slot0's attachment changes and slot2 is emptied, but
        // idSkin stays 0.
        Tap(skins.btnSkin[1]);
        Assert.Equal("Clothes/2Hitle/Hitle_Head", skeleton.FindSlot("slot0").Attachment.Name);
        Assert.Null(skeleton.FindSlot("slot2").Attachment);
        Assert.Equal(0, GameManager.idSkin);
        var dialog = Dialog(skins.btnUpgrade[1]);
        Tap(dialog.btnUpgrade.gameObject);
        Assert.Equal((1, 1, 95), (GameManager.levelSkin[1], GameManager.idSkin, GameManager.totalGem));
        // The second upgrade leaves skin 1 at level 1 and turns the hub coin text red.
        Tap(dialog.btnUpgrade.gameObject);
        Assert.Equal(1, GameManager.levelSkin[1]);
        Assert.Equal(Color.red, hub.textMeshCoin.color);

        // Tapping skin 0 equips it again and puts back its slot0 attachment.
        Tap(skins.btnSkin[0]);
        Assert.Equal(0, GameManager.idSkin);
        Assert.Equal("Clothes/1Iron/Iron_Head", skeleton.FindSlot("slot0").Attachment.Name);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J14_PetsAreBoughtWithGemsPet2OnlyInTheStoreAndHpPotionsCostLessWithTheTalent()
    {
        // With 1000 gems, pet 1 costs 800 (1000 -> 200). It is owned but not equipped (idPet -1)
        // until the button, now reading EQUIP, is tapped again.
        GameManager.totalGem = 1000;
        GameManager.levelTalentDef[10] = 2;
        var shop = Shop();
        Tap(shop.btnShopAll[3]);
        var pets = Find<Spine.ShopPetAndHpController>();
        Tap(pets.btnBuyEquip[1]);
        Assert.Equal((1, 200, -1), (GameManager.levelPet[1], GameManager.totalGem, GameManager.idPet));
        Assert.Equal("EQUIP", pets.textMeshBuyEquip[1].text);
        Tap(pets.btnBuyEquip[1]);
        Assert.Equal(1, GameManager.idPet);
        Assert.True(shop.Pets[1].activeSelf);
        // An equipped pet moves: its world y after 0.5 s differs from its y right after equipping.
        float y = shop.Pets[1].transform.position.y;
        EngineLoop.RunSeconds(0.5f);
        Assert.NotEqual(y, shop.Pets[1].transform.position.y);

        Tap(pets.btnBuyEquip[2]);
        // Tapping pet 2 changes neither its level nor the 200 gems. Pet 0 fails with the error
        // sound and a red gem text.
        Assert.Equal((0, 200), (GameManager.levelPet[2], GameManager.totalGem));
        Tap(pets.btnBuyEquip[0]);
        Assert.Equal(0, GameManager.levelPet[0]);
        Assert.True(ErrorSounded());
        Assert.Equal(Color.red, hub.textmeshGem.color);

        // With levelTalentDef[10] at 2, an hp potion is priced 13 gems. Buying one takes 200 ->
        // 187 and shows a count of 1.
        Assert.Equal("13", pets.TextMeshPriceHp.text);
        Game.Tap("OnclickBuyHp");
        Assert.Equal((1, 187, "1"), (GameManager.totalHP, GameManager.totalGem, pets.textMeshHP.text));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J15_CoinsAndGemsAreAddedOnlyWhenTheStorePays()
    {
        GameManager.totalCoin = 5;
        Shop();
        Game.Tap("OnclickShopCoinGem");
        EngineLoop.Step();
        // These three taps come without a paid purchase and must add nothing.
        // Store.PayNextPurchase is then called before each of the two paid taps.
        Game.Tap("OnclickBuyCoin", 1);
        Game.Tap("OnclickBuyGem", 3);
        Assert.Equal((5, 0), (GameManager.totalCoin, GameManager.totalGem));

        Store.PayNextPurchase();
        Game.Tap("OnclickBuyGem", 2);
        Store.PayNextPurchase();
        Game.Tap("OnclickBuyCoin", 0);
        // Gem pack 2 gives 1350 gems and coin pack 0 gives 10000 coins (5 + 10000 = 10005). The
        // new gem total is also written to PlayerPrefs.
        Assert.Equal((10005, 1350), (GameManager.totalCoin, GameManager.totalGem));
        Assert.Equal(1350, PlayerPrefs.GetInt("totalGem"));
        Game.Tap("OnclickClose");
        EngineLoop.RunSeconds(0.6f);
        // Close removes the ShopCoinGemController within 0.6 s.
        Assert.Null(Find<ShopCoinGemController>());
        Assert.Empty(EngineLoop.Exceptions);
    }

    /// <summary>The talent panel of scene Shop, slid in by OnclickTalent.</summary>
    static SkillTreeController Talents()
    {
        // The tree is taken from the hub's systemTalent before the tap that slides it into view.
        var tree = Hub().systemTalent.GetComponent<SkillTreeController>();
        Game.Tap("OnclickTalent");
        EngineLoop.RunSeconds(0.6f);
        Assert.Equal(0.2f, tree.transform.localPosition.y, 3);
        return tree;
    }

    [Fact]
    public void J16_TalentIsUpgradedWithPointsAndCoinsAndOpensTheNextOne()
    {
        // Player level 5, one point and 10000 coins. Fury costs one point and 4200 coins (10000 ->
        // 5800), goes from 0/5 to 1/5, and removes the lock image from the next talent.
        GameManager.levelPlayer = 5;
        GameManager.totalPoint = 1;
        GameManager.totalCoin = 10000;
        var tree = Talents();
        var fury = tree.talentWp[0].GetComponent<TalentController>();
        var cleave = tree.talentWp[1].GetComponent<TalentController>();
        Assert.Equal("0/5", fury.textMeshLevel.text);
        Assert.True(cleave.imgLock.activeSelf);

        Tap(tree.talentWp[0]);
        var popup = Find<UpgradeTalent>();
        Assert.Equal(("Fury", "4200"), (popup.textMeshName.text, popup.textMeshPrice.text));
        // Before buying, the after-text shows the level 1 effect. Once bought, the now-text shows
        // the same effect.
        Assert.Equal("Increases weapon damage by 5%", popup.textMEshDesAfter.text);
        Tap(popup.btnUpgrade);
        Assert.Equal((1, 0, 5800), (GameManager.levelTalentWp[0], GameManager.totalPoint, GameManager.totalCoin));
        Assert.Equal("Increases weapon damage by 5%", popup.textMeshDesNow.text);
        Assert.Equal("1/5", fury.textMeshLevel.text);
        Assert.False(cleave.imgLock.activeSelf);

        // A second try with no point left keeps the level at 1 and turns the hub's skill point
        // text red.
        Tap(popup.btnUpgrade);
        Assert.Equal(1, GameManager.levelTalentWp[0]);
        Assert.Equal(Color.red, Find<SelectMapController>().textMeshSkillPoint.color);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J16_TalentAboveThePlayerLevelCannotBeUpgradedAndOnlyAnOwnedZodiacIsChosen()
    {
        GameManager.levelZodiac[2] = 1;
        var tree = Talents();
        // Talent 7 requires level 20. A player below it gets no upgrade button and a red
        // requirement line.
        Tap(tree.talentWp[7]);
        var popup = Find<UpgradeTalent>();
        Assert.False(popup.btnUpgrade.activeSelf);
        Assert.Equal(("Requires Level: 20", Color.red), (popup.txtRequiredLevel.text, popup.txtRequiredLevel.color));

        Tap(tree.btnAll[1]);
        Assert.True(tree.systemTalentAll[1].activeSelf);
        // Zodiac 0 is not owned, so idZodiac stays -1. Zodiac 2 was given level 1 and is chosen.
        Game.Tap("OnclickZodiac", 0);
        Assert.Equal(-1, GameManager.idZodiac);
        Game.Tap("OnclickZodiac", 2);
        Assert.Equal(2, GameManager.idZodiac);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
