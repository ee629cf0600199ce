/*
 * Drives the arena (player-versus-player) mode end to end through the game's own objects. It
 * covers the hub's arena dialog, gated by a server config answer, then the name check and the
 * entry fee. It then plays matches in scene GamePlayArena against remote players that the test
 * adds to the in-process Photon room. OpenHub writes or deletes the config answer for a level-10
 * player, and EnterArena and RemotePlayer place the local and remote fighters. Time moves only
 * through EngineLoop, so every wait below is simulated, and team-dependent checks are written for
 * both teams because the game picks the team at run time.
 */
using System.IO;
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ArenaTests : GameTest
{
    /// <summary>The hub of a level-10 player, reached with the game server's ArenaConfig answer (null: none).</summary>
    SelectMapController OpenHub(string arenaConfig)
    {
        string file = Path.Combine(ServerDir, "games.example/StickmanGhost2/ArenaConfig.php");
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        // With no answer wanted the file is deleted, so the request finds nothing; the
        // closed-arena test expects that to show as a network failure. File.Delete does nothing
        // when the file is already absent.
        if (arenaConfig == null) File.Delete(file);
        else File.WriteAllText(file, arenaConfig);
        GameManager.Tutorial = 5;
        GameManager.countPack = 1;
        // Level 10 opens the arena and level 9 is refused (last case of the closed-arena test), so
        // this is the lowest level that passes.
        GameManager.levelPlayer = 10;
        return Hub();
    }

    [Fact]
    public void J31_OpenArenaTakesAGoodNameAndTheCoinFee()
    {
        // 12,000 coins cover the coin fee: the end of the test expects 2,000 left, so the fee is
        // 10,000.
        GameManager.totalCoin = 12000;
        var map = OpenHub("1.0:1");
        // The arena label stays empty while the arena is open; "Closed" appears only for a closed
        // arena or a missing answer.
        Assert.Equal("", map.txtArena.text);
        Game.Tap("ShowPVPDialog");
        Assert.True(map.pvpDialog.activeSelf);

        // With no user name yet, choosing the coin mode opens the name dialog instead of paying.
        Game.Tap("ChoiceModeCoin");
        var enterName = map.pvpDialog.GetComponent<PVPModeDialog>()._EnterName.GetComponent<EnterName>();
        Assert.True(enterName.gameObject.activeSelf);
        enterName._txtEnterName.text = "Tester";
        Game.Tap("EnteredName");
        Assert.Equal("Tester", GameManager.userName);
        Assert.False(enterName.gameObject.activeSelf);

        // Now that the name is set, the same choice pays and moves on; one Step lets the scene
        // change take effect.
        Game.Tap("ChoiceModeCoin");
        EngineLoop.Step();
        Assert.Equal(2000, GameManager.totalCoin);
        // modePlay 0 marks the coin mode; the gem test expects 1.
        Assert.Equal(0, ArenaController.modePlay);
        Assert.Equal("GamePlayArena", Game.Scene);
    }

    [Fact]
    public void J31_ClosedArenaOldVersionNoServerOrLowLevelKeepTheDialogShut()
    {
        // Each tuple is (config answer, player level, popup title, arena label). An old version
        // ("0.9") and a low level leave the label empty, while a closed arena and a missing answer
        // both show "Closed".
        foreach (var (config, level, popup, txtArena) in new[] { ("1.0:0", 10, "Closed!", "Closed"),
            ("0.9:1", 10, "Update!", ""), (null, 10, "Network Connection Failed!", "Closed"), ("1.0:1", 9, "Level required!", "") })
        {
            // Restart gives each case a fresh game, so popups from the previous case are not
            // counted by Single below.
            Restart();
            var map = OpenHub(config);
            // Set after OpenHub, which sets level 10 itself, so the level-9 case really plays at
            // 9.
            GameManager.levelPlayer = level;
            Game.Tap("ShowPVPDialog");
            Assert.Equal(txtArena, map.txtArena.text);
            // Single also checks that the tap showed exactly one popup.
            Assert.Equal(popup, MNPopup.Shown.Single().title);
            Assert.False(map.pvpDialog.activeSelf);
        }
    }

    [Fact]
    public void J31_BadNamesAndShortFeesAreRefusedAndGemsPayTheGemFee()
    {
        var map = OpenHub("1.0:1");
        Game.Tap("ShowPVPDialog");
        // CloseDialog shuts the dialog without a choice, and it can be opened again.
        Game.Tap("CloseDialog");
        Assert.False(map.pvpDialog.activeSelf);
        Game.Tap("ShowPVPDialog");
        Game.Tap("ChoiceModeGem");
        var enterName = Find<EnterName>();
        // Three and fifteen letters fall outside 4 to 14, and "#" counts as a symbol. Each refusal
        // leaves the name empty and the dialog open for another try.
        foreach (var (name, message) in new[] { ("Abc", "between 4-14"), ("Abcdefghijklmno", "between 4-14"), ("Ab#cd", "symbols") })
        {
            enterName._txtEnterName.text = name;
            Game.Tap("EnteredName");
            Assert.Contains(message, MNPopup.Shown.Last().message);
            Assert.Equal("", GameManager.userName);
            Assert.True(enterName.gameObject.activeSelf);
        }
        enterName._txtEnterName.text = "Tester";
        Game.Tap("EnteredName");

        // One short of each fee: 10,000 coins and 30 gems are needed, as the passes below show.
        GameManager.totalCoin = 9999;
        GameManager.totalGem = 29;
        Game.Tap("ChoiceModeCoin");
        // A fee the player cannot pay turns its price text red; after the Step the game is on the
        // Shop scene with nothing spent.
        Assert.Equal(new Color(1, 0, 0, 1), map.textMeshCoin.color);
        Game.Tap("ChoiceModeGem");
        Assert.Equal(new Color(1, 0, 0, 1), map.textmeshGem.color);
        EngineLoop.Step();
        Assert.Equal((9999, 29, "Shop"), (GameManager.totalCoin, GameManager.totalGem, Game.Scene));

        // With exactly 30 gems the gem fee is taken in full and the coins are untouched; modePlay
        // 1 marks the gem mode.
        GameManager.totalGem = 30;
        Game.Tap("ChoiceModeGem");
        EngineLoop.Step();
        Assert.Equal((9999, 0, 1, "GamePlayArena"), (GameManager.totalCoin, GameManager.totalGem, ArenaController.modePlay, Game.Scene));
    }

    /// <summary>
    /// Team index 0 maps to Photon's blue team and any other value to red, matching the "team" byte
    /// that the remote players carry.
    /// </summary>
    static PunTeams.Team TeamOf(int team) => team == 0 ? PunTeams.Team.blue : PunTeams.Team.red;

    /// <summary>"Tester" enters scene GamePlayArena (sounds on) and is in a room half a second later.</summary>
    PlayerArena EnterArena()
    {
        // The scene gets an AudioController so that sounds play; the swing check in the first-blow
        // test relies on AudioSource.played.
        Scene("S\n  Audio\n    +AudioController");
        GameManager.userName = "Tester";
        SceneManager.LoadScene("GamePlayArena");
        // Half a second lets the arena connect, join or create a room, and spawn the local player
        // before Find looks for it.
        EngineLoop.RunSeconds(0.5f);
        return Find<PlayerArena>();
    }

    /// <summary>The arena player of a remote client, as its client creates and names it.</summary>
    static PlayerArena RemotePlayer(PhotonPlayer player, int team, float x)
    {
        // A plain Unity Instantiate, not PhotonNetwork.Instantiate, so the copy is set up by hand
        // below.
        var copy = Object.Instantiate(Resources.Load<GameObject>("Arena/Player"), new Vector3(x, -2.2f, 0), Quaternion.identity);
        var view = copy.GetComponent<PhotonView>();
        // Photon gives player N the view IDs from N*1000 upward, so the view counts as owned by
        // that player: player 2's first view is 2001.
        view.viewID = player.ID * 1000 + 1;
        // Both RPCs target all, so this client runs them on the copy at once, naming it and
        // setting its team.
        view.RPC("SetName", PhotonTargets.All, player.NickName, team);
        view.RPC("SetTeamCurrent", PhotonTargets.All, team);
        return copy.GetComponent<PlayerArena>();
    }

    [Fact]
    public void J32_ArenaMatchFromJoinToTheFlagWinAndBackToTheHub()
    {
        var me = EnterArena();
        var arena = Find<ArenaController>();
        Assert.True(PhotonNetwork.isMasterClient);
        Assert.Same(me, arena._playerController);
        Assert.Equal("Tester", me._namePlayer.text);
        // The game picks my team, so each check below is written for either value of mine.
        int mine = me.team, other = 1 - mine;
        Assert.Equal(TeamOf(mine), PhotonNetwork.player.GetTeam());

        // Ann joins my team and Bob the other, each paying 10,000 into the pot.
        PhotonServer.AddPlayer("Ann", new Hashtable { { "team", (byte)TeamOf(mine) } });
        var bob = PhotonServer.AddPlayer("Bob", new Hashtable { { "team", (byte)TeamOf(other) } });
        var pot = PhotonNetwork.room.CustomProperties;
        // Ann's and Bob's fees are added by hand to the room's pot, 10,000 on each key, on top of
        // what my entry put there.
        PhotonNetwork.room.SetCustomProperties(new Hashtable { { "MoneyTeamA", (int)pot["MoneyTeamA"] + 10000 }, { "MoneyTeamB", (int)pot["MoneyTeamB"] + 10000 } });
        var bobPlayer = RemotePlayer(bob, other, 5);

        // The clock runs, the team board fills, and at 9:55 a weapon box drops at each base; I walk onto the one at mine.
        EngineLoop.RunSeconds(4.2f);
        // 4.2 s on top of EnterArena's half second is about 5 s of play, and the ten-minute clock
        // shows 9:55.
        Assert.Equal("9:55", arena.timeArenaTxt.text);
        // team1Players shows red marks and team2Players blue ones; the three marks in all are Ann,
        // Bob and me.
        Assert.Equal(3, arena.team1Players.Count(s => s.spriteName == "redTeam") + arena.team2Players.Count(s => s.spriteName == "blueTeam"));
        EngineLoop.RunSeconds(1);
        foreach (var mineBox in Object.FindObjectsOfType<BoxWeapon>().Where(b => b.transform.position.x < 0 == (mine == 0)))
        {
            Game.Tap(mineBox.transform.position.x > me.transform.position.x ? "MoveRight" : "MoveLeft");
            Assert.True(Game.RunUntil(() => !mineBox.gameObject.activeSelf, 1));
            Game.Tap("OnStopPlayer");
        }
        // Only the box on the other half is left. Its indexWeapon names the child of my player
        // that is now active, and skill slot 2 shows, so the picked box gave me that weapon.
        var box = Object.FindObjectsOfType<BoxWeapon>().Single();
        Assert.Equal(mine == 0, box.transform.position.x > 0);
        string weapon = box.indexWeapon.ToString();
        Assert.True(arena.allSkill[2].activeSelf);
        Assert.Contains(me.transform.Cast<Transform>(), c => c.name.StartsWith(weapon) && c.gameObject.activeSelf);

        // I take the flag alone: it turns to my team with 90 s on its clock.
        me.transform.position = new Vector3(0, -2.2f, 0);
        // One Step lets the flag see me alone at x = 0.
        EngineLoop.Step();
        // The flag numbers teams its own way: team 1 owns it as 1 and team 0 as 2.
        int flagTeam = mine == 1 ? 1 : 2;
        Assert.Equal(flagTeam, Find<TargetController>().isTeam);
        Assert.Equal(flagTeam, arena.isTeam);

        // My attack kills Bob, whose client reports the kill; he respawns at his base 12 s later.
        me.transform.position = new Vector3(4, -2.2f, 0);
        bobPlayer.transform.position = new Vector3(5, -2.2f, 0);
        Game.Tap("MoveRight");
        Game.Tap("OnStopPlayer");
        Game.Tap("OnPlayerClickAttack");
        Assert.True(Game.RunUntil(() => bobPlayer.isDeath, 1));
        // Event 0 from Bob's client carries the victim's team, the victim's name and the killer's
        // view ID; the kill banner then shows Tester over Bob.
        PhotonServer.RaiseEvent(bob, 0, new[] { other.ToString(), "Bob", me.photonView.viewID.ToString() });
        EngineLoop.Step();
        var kill = Find<LayerKill>();
        Assert.Equal(("Tester", "Bob"), (kill.txtKiller.text, kill.txtVictim.text));
        Assert.Equal(1, arena._UIGamePlay.countKillArena);
        // 12.1 s covers the 12 s respawn; Bob comes back on his own half.
        EngineLoop.RunSeconds(12.1f);
        Assert.False(bobPlayer.isDeath);
        Assert.Equal(other == 0, bobPlayer.transform.position.x < 0);

        // At my base Bob's hits do me no harm; away from it they do.
        me.transform.position = new Vector3(mine == 0 ? -15 : 23, -2.2f, 0);
        // x = -15 (team 0) or 23 (team 1) is my base, where a 1000 hit leaves the health clip at
        // 0; at x = 10 the same hit moves it below 0.
        EngineLoop.Step();
        me.HitPlayerPVP(1000, bobPlayer.gameObject);
        Assert.Equal(0, me.clipHealth.ClipRect.x);
        me.transform.position = new Vector3(10, -2.2f, 0);
        EngineLoop.Step();
        me.HitPlayerPVP(1000, bobPlayer.gameObject);
        Assert.True(me.clipHealth.ClipRect.x < 0);

        // An emote shows over my head for 3 s.
        Game.Tap("ShowEmotion");
        // ShowEmotion opens the choice and MakeEmo picks emote "1".
        Game.Tap("MakeEmo");
        Assert.True(me._emo.gameObject.activeSelf);
        Assert.Equal("1", me._emo.spriteName);
        // 3.1 s passes the emote's 3 s.
        EngineLoop.RunSeconds(3.1f);
        Assert.False(me._emo.gameObject.activeSelf);

        // 90 s after the flag was taken my team wins and shares the 30,000 pot; the room closes.
        EngineLoop.RunSeconds(70);
        // Since the flag turned, 12.1 + 3.1 + 70 = 85.2 s have passed, plus the frames of the kill
        // and at most 1 s waiting for Bob's death, which is short of 90. Five more seconds pass
        // it.
        Assert.False(arena.isEnd);
        EngineLoop.RunSeconds(5);
        Assert.True(arena.isEnd);
        // My team of two (Ann and me) splits the 30,000 pot, 15,000 each.
        Assert.Equal(15000, ArenaController.coinBonus);
        Assert.False(PhotonNetwork.room.IsOpen);

        // Leaving Photon takes the player back to the Shop within two frames.
        PhotonNetwork.Disconnect();
        EngineLoop.RunFrames(2);
        Assert.Equal("Shop", Game.Scene);
    }

    [Fact]
    public void J32_RightAfterEnteringMyFirstBlowHitsWithMyWeapon()
    {
        var me = EnterArena();
        int other = 1 - me.team;
        var bobPlayer = RemotePlayer(PhotonServer.AddPlayer("Bob", new Hashtable { { "team", (byte)TeamOf(other) } }), other, 5);
        EngineLoop.RunSeconds(1);
        me.transform.position = new Vector3(4, -2.2f, 0);
        Game.Tap("OnPlayerClickAttack");
        Assert.True(Game.RunUntil(() => bobPlayer.clipHealth.ClipRect.x < 0, 1));
        // The attack event is handled once: one swing is heard (a second would be a second hit).
        Assert.Single(Object.FindObjectsOfType<AudioSource>(), s => s.played.Contains(AudioController.Instance.NoneAtk));
    }

    [Fact]
    public void J32_WhenAPlayerLeavesTheOthersStillCountAtTheFlag()
    {
        var me = EnterArena();
        int other = 1 - me.team;
        var ann = PhotonServer.AddPlayer("Ann", new Hashtable { { "team", (byte)TeamOf(me.team) } });
        var bobPlayer = RemotePlayer(PhotonServer.AddPlayer("Bob", new Hashtable { { "team", (byte)TeamOf(other) } }), other, 10);
        EngineLoop.RunSeconds(1);
        // Ann, on my team, leaves; two frames let the game handle her departure.
        PhotonServer.RemovePlayer(ann);
        EngineLoop.RunFrames(2);
        // Bob alone, 1.5 from the flag, turns it to his team, so Ann's leaving does not stop the
        // flag counting the players who remain.
        bobPlayer.transform.position = new Vector3(1.5f, -2.2f, 0);
        EngineLoop.Step();
        Assert.Equal(other == 1 ? 1 : 2, Find<TargetController>().isTeam);
    }

    [Fact]
    public void J32_TheOtherTeamRetakesTheFlagInFiveSecondsAndHoldingItMakesMeLose()
    {
        var me = EnterArena();
        var arena = Find<ArenaController>();
        int mine = me.team, other = 1 - mine;
        // We stand beside the flag (within 2 of it), so the box that drops on it each time it turns stays there.
        var bobPlayer = RemotePlayer(PhotonServer.AddPlayer("Bob", new Hashtable { { "team", (byte)TeamOf(other) } }), other, 1.5f);
        me.transform.position = new Vector3(1.5f, -2.2f, 0);
        EngineLoop.Step();
        var flag = Find<TargetController>();
        // With both teams in reach the flag stays neutral (0).
        Assert.Equal(0, flag.isTeam);

        // With me gone and nobody contesting it, the flag turns to Bob's team within one Step.
        me.transform.position = new Vector3(10, -2.2f, 0);
        EngineLoop.Step();
        Assert.Equal(other == 1 ? 1 : 2, flag.isTeam);
        me.transform.position = new Vector3(1.5f, -2.2f, 0);
        bobPlayer.transform.position = new Vector3(10, -2.2f, 0);
        // Retaking from the other team takes 5 s: the flag is still theirs at 4.9 s and mine by
        // 5.1 s.
        EngineLoop.RunSeconds(4.9f);
        Assert.Equal(other == 1 ? 1 : 2, flag.isTeam);
        EngineLoop.RunSeconds(0.2f);
        Assert.Equal(mine == 1 ? 1 : 2, flag.isTeam);

        me.transform.position = new Vector3(10, -2.2f, 0);
        bobPlayer.transform.position = new Vector3(1.5f, -2.2f, 0);
        // The same 5 s back to Bob's team.
        EngineLoop.RunSeconds(5.1f);
        Assert.Equal(other == 1 ? 1 : 2, flag.isTeam);
        EngineLoop.RunSeconds(1);
        // There is one box at x = 0 for each turn of the flag: to Bob, to me, and back to Bob.
        Assert.Equal(3, Object.FindObjectsOfType<BoxWeapon>().Count(b => b.transform.position.x == 0));
        // The last turn came about 5 s into the 5.1 s run, so 0.1 + 1 + 89 passes its 90 s clock.
        // The losing side gets no coin bonus.
        EngineLoop.RunSeconds(89);
        Assert.True(arena.isEnd);
        Assert.Equal(0, ArenaController.coinBonus);
        Assert.False(PhotonNetwork.room.IsOpen);
    }

    [Fact]
    public void J32_JoiningARunningMatchAddsMyFeeToItsPotAndLeavesTheMasterInCharge()
    {
        // A running room with one player, whose team A has paid 10,000 and team B nothing.
        PhotonServer.AddRoom("Arena12", new Hashtable { { "MoneyTeamA", 10000 }, { "MoneyTeamB", 0 } }, 1);
        var me = EnterArena();
        // EnterArena joins this room instead of creating one, so the player who made it stays
        // master.
        Assert.Equal(("Arena12", 2, false), (PhotonNetwork.room.Name, PhotonNetwork.room.PlayerCount, PhotonNetwork.isMasterClient));
        var pot = PhotonNetwork.room.CustomProperties;
        // My 10,000 fee lands on my team's key: MoneyTeamA for team 0 (20,000 in all) or
        // MoneyTeamB for team 1.
        Assert.Equal(me.team == 0 ? (20000, 0) : (10000, 10000), ((int)pot["MoneyTeamA"], (int)pot["MoneyTeamB"]));
        // This joining client finds no flag object.
        Assert.Null(Find<TargetController>());
    }
}
