// Online co-op defense over the in-process Photon server: the lobby (J29) and the game (J30).
using System.IO;
using System.Linq;
using HedgehogTeam.EasyTouch;
using Spine.Unity;
using TMPro;
using UnityEngine;
using Xunit;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class CoopTests : GameTest
{
    /// <summary>
    /// Enemy types that fight at close range; the shooters tested below are types 2, 3, 6, 7 and 9.
    /// </summary>
    static readonly int[] Melee = { 0, 1, 4, 5, 8 };

    /// <summary>
    /// Moves along x only, keeping the object's height and setting z to 0.
    /// </summary>
    static void Place(GameObject g, float x) => g.transform.position = new Vector3(x, g.transform.position.y, 0);
    static Spine.AnimationState Anim(GameObject g) => g.GetComponentInChildren<SkeletonAnimation>().state;
    static string Text(string name) => GameObject.Find(name).GetComponent<tk2dTextMesh>().text;
    /// <summary>
    /// An enemy's health clip moves right as it is hurt, so a value above 0 means damage; the
    /// player's clip moves the other way, below 0.
    /// </summary>
    static float Hurt(GameObject enemy) => enemy.GetComponent<EnemyPUN>().ClipHealthEnemy.ClipRect.x;
    /// <summary>
    /// Returns the first enemy in GameManager.AllEnemy whose type is in types; First throws if the
    /// wave has none.
    /// </summary>
    static GameObject Enemy(params int[] types) => GameManager.AllEnemy.First(e => types.Contains(e.GetComponent<EnemyPUN>().typeOfEnemy));

    /// <summary>A level-30 player in a room with a friend; the lobby's LoadDefenseMultiplayer loads the game, which
    /// spawns the player and the first wave. Sounds are off (the audio clips are placeholders).</summary>
    static PlayerPUN StartGame(int idWp = 0)
    {
        // A fixed seed draws the same wave on every run, so counts such as the 12 enemies of wave
        // 1 repeat.
        Random.InitState(3);
        Scene("S\n  Audio\n    +AudioController");
        GameManager.levelPlayer = 30;
        GameManager.Tutorial = 5;
        GameManager.key_sound = 0;
        GameManager.idWp = idWp;
        GameManager.levelWeapon[idWp] = 1;
        // One frame after each call lets the in-process Photon server answer: first connected,
        // then in the two-player room as its creator and master.
        PhotonNetwork.ConnectUsingSettings("defense_1.0");
        EngineLoop.RunFrames(1);
        PhotonNetwork.CreateRoom("Room 001", new RoomOptions { MaxPlayers = 2 }, TypedLobby.Default);
        EngineLoop.RunFrames(1);
        // The friend fills the room before the game scene loads; 8 s let it spawn the player and
        // the first wave.
        PhotonServer.AddPlayer("Friend");
        PhotonNetwork.LoadLevel("GameDefenseMultiplayer");
        EngineLoop.RunSeconds(8f);
        PlayerPUN player = DefensePUN.instance.playerPUN;
        // The player stands at x = 6, and the tests put melee enemies at 7, within reach.
        Place(player.gameObject, 6);
        return player;
    }

    [Fact]
    public void J29_LobbyListsJoinsLeavesCreatesAndStartsWhenBothAreReady()
    {
        GameManager.userName = "Me";
        // Room 001 has 1 of 2 players and Room 002 is full (2 of 2); the lobby keys its items by
        // RoomNumber.
        PhotonServer.AddRoom("Room 001", new Hashtable { { "RoomNumber", 1 }, { "RoomOwner", "Ann" } }, 1, 2);
        PhotonServer.AddRoom("Room 002", new Hashtable { { "RoomNumber", 2 }, { "RoomOwner", "Bob" } }, 2, 2);
        var lobby = Object.Instantiate(Resources.Load<GameObject>("SelectMap/SystemDefense")).GetComponent<SystemDefenseOnline>();
        // Three frames let the lobby connect and list the rooms.
        EngineLoop.RunFrames(3);
        Assert.Equal(new[] { 1, 2 }, lobby.items.Keys.OrderBy(k => k));
        Assert.Equal("Room 001", lobby.items[1].GetComponentsInChildren<TextMeshPro>()[0].text);
        Assert.Equal("Ann", lobby.items[1].GetComponentsInChildren<TextMeshPro>()[1].text);
        Assert.True(lobby.items[1].GetComponent<BoxCollider>().enabled);
        // A full room's item has its collider off, so it cannot be tapped.
        Assert.False(lobby.items[2].GetComponent<BoxCollider>().enabled);

        Tap(lobby.items[1].gameObject);
        EngineLoop.RunFrames(3);
        Assert.Equal("Room 001", PhotonNetwork.room.Name);
        Assert.False(PhotonNetwork.isMasterClient);
        // Joining as the second player gives Index 1 and leaves the room's owner as master.
        Assert.Equal(1, PhotonNetwork.player.CustomProperties["Index"]);

        Game.Tap("LeftRoom");
        EngineLoop.RunFrames(4);
        Assert.Null(PhotonNetwork.room);
        // Both rooms are still listed after leaving.
        Assert.Equal(2, lobby.items.Count);

        Game.Tap("OnClickCreateRoom");
        EngineLoop.RunFrames(3);
        // A new room takes the number after the highest listed one (2), so it is Room 003, owned
        // by its creator, who is master.
        Assert.Equal("Room 003", PhotonNetwork.room.Name);
        Assert.Equal("Me", PhotonNetwork.room.CustomProperties["RoomOwner"]);
        Assert.True(PhotonNetwork.isMasterClient);
        Game.Tap("LeftRoom");
        EngineLoop.RunFrames(4);
        Assert.Null(PhotonNetwork.room);
        // Creating again after leaving gives Room 003 once more, so the room this client left is
        // not among the listed ones.
        Game.Tap("OnClickCreateRoom");
        EngineLoop.RunFrames(3);
        Assert.Equal("Room 003", PhotonNetwork.room.Name);

        // The friend joins as Index 1, not ready.
        PhotonPlayer friend = PhotonServer.AddPlayer("Friend", new Hashtable { { "Index", 1 }, { "Ready", false } });
        EngineLoop.RunFrames(2);
        // Inside a room the same button marks me ready, but the game waits for the friend, so no
        // scene loads yet.
        Game.Tap("OnClickCreateRoom");
        EngineLoop.RunFrames(3);
        Assert.Equal(true, PhotonNetwork.player.CustomProperties["Ready"]);
        Assert.Equal("", Game.Scene);

        // Once both players are ready the game loads and the room closes to newcomers.
        friend.SetCustomProperties(new Hashtable { { "Ready", true } });
        EngineLoop.RunFrames(3);
        Assert.Equal("GameDefenseMultiplayer", Game.Scene);
        Assert.False(PhotonNetwork.room.IsOpen);
        // Requires that EngineLoop recorded no exceptions over the whole run.
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J29_ANewRoomTakesTheNumberAfterTheHighestListedOne()
    {
        // With rooms 1 and 3 listed, the new room takes 4, one past the highest, not the free
        // number 2.
        PhotonServer.AddRoom("Room 001", new Hashtable { { "RoomNumber", 1 }, { "RoomOwner", "Ann" } }, 1, 2);
        PhotonServer.AddRoom("Room 003", new Hashtable { { "RoomNumber", 3 }, { "RoomOwner", "Bob" } }, 1, 2);
        Object.Instantiate(Resources.Load<GameObject>("SelectMap/SystemDefense"));
        EngineLoop.RunFrames(3);
        Game.Tap("OnClickCreateRoom");
        EngineLoop.RunFrames(3);
        Assert.Equal("Room 004", PhotonNetwork.room?.Name);
        Assert.Equal(4, PhotonNetwork.room.CustomProperties["RoomNumber"]);
    }

    [Fact]
    public void J30_CoopPlayerFightsAWaveDrinksAPotionLosesTheCastleAndGoesHome()
    {
        // A request to freegeoip.net/json maps to this file under the server folder, and its
        // country code becomes the flag sprite in lower case.
        Directory.CreateDirectory(Path.Combine(ServerDir, "freegeoip.net"));
        File.WriteAllText(Path.Combine(ServerDir, "freegeoip.net", "json"), "{\"country_code\":\"VN\"}");
        // Two potions for the health taps below.
        GameManager.totalHP = 2;
        PlayerPUN player = StartGame();
        Assert.Equal(player.gameObject, GameObject.FindGameObjectWithTag("Player"));
        Assert.Equal("vn", player.flagController.sprFlag.spriteName);
        Assert.Equal("Wave 1", Text("txtWave"));
        Assert.Equal(12, GameManager.AllEnemy.Count);

        GameObject enemy = Enemy(Melee);
        Place(enemy, 7);
        EngineLoop.RunFrames(1);
        // Pressing the button starts the attack, but damage lands only when the Spine "attack"
        // event is raised, which is done here by hand.
        EasyTouch.TouchDown(GameObject.Find("BtnAttack"));
        EngineLoop.RunFrames(1);
        Anim(player.gameObject).RaiseEvent("attack");
        Assert.True(Hurt(enemy) > 0);
        // Raises the enemy's own attack event until the player's clip moves, at most five times.
        for (int i = 0; i < 5 && player.clipHealth.ClipRect.x == 0; i++) Anim(enemy).RaiseEvent("attack");
        Assert.True(player.clipHealth.ClipRect.x < 0);

        // A potion restores full health (clip back to 0), and the potion label drops from 2 to 1.
        Game.Tap("OnClickHealth");
        Assert.Equal(0, player.clipHealth.ClipRect.x);
        Assert.Equal("1", player.textmeshHP.text);
        // A second tap at full health leaves totalHP at 1.
        Game.Tap("OnClickHealth");
        Assert.Equal(1, GameManager.totalHP);

        // Gathers the whole wave at x = 7, within the player's reach; up to 400 swings kill it.
        foreach (var e in GameManager.AllEnemy) Place(e, 7);
        for (int i = 0; i < 400 && GameManager.AllEnemy.Any(e => !e.GetComponent<EnemyPUN>().isdeath); i++)
            Anim(player.gameObject).RaiseEvent("attack");
        // Wave 2 begins within 4 s after the last kill.
        EngineLoop.RunSeconds(4f);
        Assert.Equal("Wave 2", Text("txtWave"));

        EngineLoop.RunSeconds(4f);
        // The player moves off to x = -10, so only the castle is in reach of the melee enemy at x
        // = 2. The castle falls, and 4.5 s later the lose screen is up.
        Place(player.gameObject, -10);
        enemy = Enemy(Melee);
        Place(enemy, 2);
        EngineLoop.RunFrames(1);
        var castle = Object.FindObjectOfType<CastlePUN>();
        for (int i = 0; i < 3000 && castle.curHpMax > 0; i++) Anim(enemy).RaiseEvent("attack");
        EngineLoop.RunSeconds(4.5f);
        var lose = Object.FindObjectOfType<SystemLoseGameDefense>();
        // The lose screen shows wave "1" and the medals from GameManager.medalDrop.
        Assert.Equal("1", lose.textMeshWave.text);
        Assert.Equal(GameManager.medalDrop.ToString(), lose.textMeshmedal.text);

        Game.Tap("OnclickHome");
        // Going home reaches the Shop within 10 s and leaves the room.
        Assert.True(Game.RunUntilScene("Shop", 10));
        Assert.Null(PhotonNetwork.room);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J30_DropsFillTheSharedDiamondsThatPayTowerAndTurretUpgrades()
    {
        GameManager.totalDiamond = 9;
        PlayerPUN player = StartGame();
        // the master's drop roll after a kill sends these
        var defense = DefensePUN.instance;
        // Each drop spawns at (5, -2), next to the player, under a newly allocated view ID.
        defense.photonView.RPC("DropMedal", PhotonTargets.All, new Vector3(5, -2, 0), PhotonNetwork.AllocateViewID());
        defense.photonView.RPC("DropDiamond", PhotonTargets.All, new Vector3(5, -2, 0), PhotonNetwork.AllocateViewID());
        var medal = Object.FindObjectOfType<MedalPUN>();
        // Only the medal gets a pickup call. 2.5 s later it is gone and counted, while the diamond
        // is counted without one: 9 + 1 = 10.
        player.SendMessage("OnTriggerEnter2D", medal.GetComponent<Collider2D>());
        EngineLoop.RunSeconds(2.5f);
        Assert.True(medal == null);
        Assert.Equal(1, GameManager.totalMedal);
        Assert.Equal("10", Text("txtDiamond"));

        // Five tower upgrades spend all 10 diamonds and reach level 5; the tower then has turret
        // Gun0 but not Gun1.
        Game.Tap("OnClickOpen");
        for (int i = 0; i < 5; i++) Game.Tap("OnClickUpgradeCastle");
        EngineLoop.RunFrames(1);
        Assert.Equal("Tower level 5", Text("textMeshLevelTower"));
        Assert.Equal(0, GameManager.totalDiamond);
        Assert.NotNull(GameObject.Find("Gun0"));
        Assert.Null(GameObject.Find("Gun1"));

        // The first turret tap, at 0 diamonds, shows Lv 1. One dropped diamond then pays the step
        // to Lv 2, leaving 0.
        Game.Tap("OnclickUpgrade");
        Assert.Equal("Lv 1", Text("textMeshLevel"));
        defense.photonView.RPC("DropDiamond", PhotonTargets.All, new Vector3(5, -2, 0), PhotonNetwork.AllocateViewID());
        EngineLoop.RunSeconds(2f);
        Game.Tap("OnclickUpgrade");
        Assert.Equal("Lv 2", Text("textMeshLevel"));
        Assert.Equal("0", Text("txtDiamond"));

        // 0.3 s after the first enemy moves to x = 8 a turret bullet exists. Its hit hurts the
        // enemy, and the bullet is destroyed by the next frame.
        GameObject enemy = GameManager.AllEnemy[0];
        Place(enemy, 8);
        EngineLoop.RunSeconds(0.3f);
        var bullet = Object.FindObjectOfType<BulletPUN>();
        bullet.SendMessage("OnTriggerEnter2D", enemy.GetComponent<Collider2D>());
        Assert.True(Hurt(enemy) > 0);
        EngineLoop.RunFrames(1);
        Assert.True(bullet == null);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J30_ATurretUpgradeCostsThePriceOnItsLabel()
    {
        // After 4 tower upgrades and turret upgrades to Lv 5, the 26 diamonds leave exactly the 6
        // on the price label. Paying leaves 0, so the shown price is the one charged.
        GameManager.totalDiamond = 26;
        StartGame();
        Game.Tap("OnClickOpen");
        for (int i = 0; i < 4; i++) Game.Tap("OnClickUpgradeCastle");
        EngineLoop.RunFrames(1);
        for (int i = 0; i < 4; i++) Game.Tap("OnclickUpgrade");
        Assert.Equal("Lv 5", Text("textMeshLevel"));
        Assert.Equal("6", Text("textMeshprice"));
        Game.Tap("OnclickUpgrade");
        Assert.Equal("Lv 6", Text("textMeshLevel"));
        Assert.Equal("0", Text("txtDiamond"));
    }

    [Fact]
    public void J30_TurretsOfAFullTowerShootByThemselves()
    {
        // 435 diamonds buy 29 tower upgrades, which bring all six turrets Gun0 to Gun5.
        GameManager.totalDiamond = 435;
        StartGame();
        Game.Tap("OnClickOpen");
        for (int i = 0; i < 29; i++) Game.Tap("OnClickUpgradeCastle");
        Assert.Equal(6, Enumerable.Range(0, 6).Count(i => GameObject.Find("Gun" + i) != null));

        // The wave is sent to x = 18 and one enemy brought to x = 5; within two frames the turrets
        // have slowed it and hurt it.
        foreach (var e in GameManager.AllEnemy) Place(e, 18);
        GameObject enemy = GameManager.AllEnemy[0];
        var enemyPUN = enemy.GetComponent<EnemyPUN>();
        float speed = enemyPUN.speed;
        Place(enemy, 5);
        EngineLoop.RunFrames(2);
        Assert.True(enemyPUN.speed < speed);
        Assert.True(Hurt(enemy) > 0);
        // a cannon shell bursts at its first hit and is gone
        int shellId = PhotonNetwork.AllocateViewID();
        // The shell is fired by RPC with a fresh view ID so that PhotonView.Find can fetch it. Its
        // first hit destroys it by the next frame, and 6 s more of turret fire kill the enemy.
        GameObject.Find("Gun5").GetPhotonView().RPC("SetWayBullet", PhotonTargets.All, enemy.transform.position, shellId);
        GameObject shell = PhotonView.Find(shellId).gameObject;
        shell.SendMessage("OnTriggerEnter2D", enemy.GetComponent<Collider2D>());
        EngineLoop.RunFrames(1);
        Assert.True(shell == null);
        EngineLoop.RunSeconds(6f);
        Assert.True(enemyPUN.isdeath);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J30_TheFriendWhoIsNotTheMasterDrinksAPotionAndLeavesTheLaserToTheMaster()
    {
        // 190 diamonds buy 19 tower upgrades, enough for the Gun3 used below; the enemies wait far
        // off at x = 18.
        GameManager.totalDiamond = 190;
        GameManager.totalHP = 1;
        StartGame();
        Game.Tap("OnClickOpen");
        for (int i = 0; i < 19; i++) Game.Tap("OnClickUpgradeCastle");
        foreach (var e in GameManager.AllEnemy) Place(e, 18);
        // The friend becomes master, and one frame later this client is not.
        PhotonNetwork.SetMasterClient(PhotonNetwork.playerList[1]);
        EngineLoop.RunFrames(1);
        Assert.False(PhotonNetwork.isMasterClient);

        // A client that is not master still spends its own potion: totalHP goes from 1 to 0.
        Game.Tap("OnClickHealth");
        Assert.Equal(0, GameManager.totalHP);

        // the master's laser shot reaches this client, which sends none of its own
        GameObject enemy = GameManager.AllEnemy[0];
        Place(enemy, 8);
        // The laser RPC arrives as the master's shot and hurts the enemy at once; three frames
        // later the damage is unchanged.
        GameObject.Find("Gun3").GetPhotonView().RPC("Attack", PhotonTargets.All, enemy.GetPhotonView().viewID);
        float hurt = Hurt(enemy);
        Assert.True(hurt > 0);
        EngineLoop.RunFrames(3);
        Assert.Equal(hurt, Hurt(enemy));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J30_EnemyBulletsHitThePlayerAndTheCastle()
    {
        PlayerPUN player = StartGame();
        // A shooter type, whose attack event creates an enemy bullet.
        GameObject shooter = Enemy(2, 3, 6, 7, 9);
        Place(shooter, 9);
        EngineLoop.RunFrames(1);
        Anim(shooter).RaiseEvent("attack");
        var bullet = Object.FindObjectOfType<BulletEnemyPUN>();
        // Each round sends the current bullet's hit to the player until the clip moves, at most
        // five times.
        for (int i = 0; i < 5 && player.clipHealth.ClipRect.x == 0; i++)
            Object.FindObjectOfType<BulletEnemyPUN>().SendMessage("OnTriggerEnter2D", player.GetComponent<Collider2D>());
        Assert.True(player.clipHealth.ClipRect.x < 0);

        var castle = Object.FindObjectOfType<CastlePUN>();
        // A new shot hits the castle and lowers its HP below the maximum; the first bullet is gone
        // a frame later.
        Anim(shooter).RaiseEvent("attack");
        Object.FindObjectOfType<BulletEnemyPUN>().SendMessage("OnTriggerEnter2D", castle.GetComponent<Collider2D>());
        Assert.True(castle.curHpMax < castle.HpMax);
        EngineLoop.RunFrames(1);
        Assert.True(bullet == null);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J30_SkillsCoolDownAndStrikeThroughTheirSkillObjects()
    {
        // Tests weapons 8, 4, 10 and 9: weapon 8 uses Skill2 and the others Skill3. Game.Reset
        // clears the previous round before each new game.
        foreach (int idWp in new[] { 8, 4, 10, 9 })
        {
            Game.Reset();
            PlayerPUN player = StartGame(idWp);
            GameObject enemy = Enemy(Melee);
            Place(enemy, 7);
            EngineLoop.RunFrames(1);
            string skill = idWp == 8 ? "Skill2" : "Skill3";
            Tap(GameObject.Find(skill));
            EngineLoop.RunFrames(1);
            // A used skill's button has its collider off during the cooldown; 15 s later it is on
            // again.
            Assert.False(GameObject.Find(skill).GetComponent<BoxCollider>().enabled);
            // Weapon 4's skill deals damage on the "attackS" event, the others on "attack".
            Anim(player.gameObject).RaiseEvent(idWp == 4 ? "attackS" : "attack");
            EngineLoop.RunFrames(1);
            // Skill objects that strike through a trigger get their hit by hand: Skill2Scythe for
            // 8, Skill3Xoay for 4, the right-hand Skill3WhipSword for 10. Weapon 9 has none and
            // hurts the enemy without a call, then more over the next second.
            Component strike = idWp == 8 ? Object.FindObjectOfType<Skill2Scythe>()
                : idWp == 4 ? Object.FindObjectOfType<Skill3Xoay>()
                : idWp == 10 ? Object.FindObjectsOfType<Skill3WhipSword>().Single(w => w.isRight) : null;
            strike?.SendMessage("OnTriggerEnter2D", enemy.GetComponent<Collider2D>());
            Assert.True(Hurt(enemy) > 0, "weapon " + idWp);
            if (idWp == 4) Assert.Equal("xoay1", strike.GetComponent<tk2dSprite>().spriteName);
            if (idWp == 9)
            {
                float hurt = Hurt(enemy);
                EngineLoop.RunSeconds(1f);
                Assert.True(Hurt(enemy) > hurt);
            }
            EngineLoop.RunSeconds(15f);
            Assert.True(GameObject.Find(skill).GetComponent<BoxCollider>().enabled);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }

    [Fact]
    public void J30_ALevelUpFillsTheFullHealthAndASecondBurnBurnsAgain()
    {
        PlayerPUN player = StartGame();
        // The enemies go far off to x = -18, so only the test's own hit lands.
        foreach (var e in GameManager.AllEnemy) Place(e, -18);
        GameManager.levelPlayer++;
        // After the level up, a 20000 hit takes less than half of the clip.
        player.LevelUp();
        player.getHit_Enemy(20000, null);
        Assert.True(player.clipHealth.ClipRect.x > -0.5f);

        // The first burn runs its course within 10 s; a second burn must lower health again by
        // more than 0.05 within 3.5 s.
        player.FireBurn();
        EngineLoop.RunSeconds(10f);
        float health = player.clipHealth.ClipRect.x;
        player.FireBurn();
        EngineLoop.RunSeconds(3.5f);
        Assert.True(player.clipHealth.ClipRect.x < health - 0.05f);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J30_WithoutItsLocationThePlayerIsStillNamed()
    {
        // No geolocation file is written here, unlike the castle test, so the name must appear
        // without a country.
        GameManager.userName = "Me";
        PlayerPUN player = StartGame();
        Assert.Equal("Me", player.txtPlayerName.text);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
