/*
 * Drives the GamePlay scene through StageHost. It loads a stage with its spawner's waves cancelled
 * unless asked for, places enemy prefabs by id and registers them in GameManager.AllEnemy, touches
 * the attack or gun button, and runs frames. Tests then read animation names, enemy
 * HealthMaxEnemy, the player's Health and GameManager counters. These cover combat, enemy
 * behaviours, loot, bosses, pause and the win and lose screens. Player Health is the health clip's
 * rect x plus one, and the tests treat a drop below 1 as damage taken.
 */
using System.Linq;
using HedgehogTeam.EasyTouch;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Plays the host in the stage and defense scenes: the scene as the game loads it, enemies placed as
/// their spawner would, taps on the attack buttons, and frames in which bodies move, touch and animate.</summary>
static class StageHost
{
    /// <summary>The scene as the game loads it; its own enemies held back unless the test wants its waves.</summary>
    public static PlayerController Scene(string name, int stage = 0, bool waves = false)
    {
        GameManager.stage = stage;
        // A scene named Audio holding an AudioController is loaded before the stage scene itself.
        PrefabFile.LoadScene("S\n  Audio\n    +AudioController", "Audio");
        SceneManager.LoadScene(name);
        // The stage number must be set before loading, and two frames pass so the scene's objects
        // exist before the lookups.
        EngineLoop.RunFrames(2);
        // Cancelling the pending SpawnEnemies invoke keeps waves out, so each enemy in the test is
        // one it placed itself.
        if (!waves) Object.FindObjectOfType<UIGamePlayController>().CancelInvoke("SpawnEnemies");
        return Object.FindObjectOfType<PlayerController>();
    }

    public static EnemyController Enemy(int id, float x)
    {
        // The prefab comes from Resources under Enemy/<id> and is placed at y -2.2, the same y the
        // tests give the player. Adding it to AllEnemy puts it in the list a later test expects to
        // be empty once all enemies are dead.
        var enemy = (GameObject)Object.Instantiate(Resources.Load("Enemy/" + id), new Vector3(x, -2.2f, 0), Quaternion.identity);
        GameManager.AllEnemy.Add(enemy);
        return enemy.GetComponent<EnemyController>();
    }

    public static Spine.AnimationState Anim(Component c) => c.GetComponentInChildren<SkeletonAnimation>().state;
    public static string AnimName(Component c) => c.GetComponentInChildren<SkeletonAnimation>().AnimationName;

    /// <summary>A touch on the attack (0) or gun (1) button; -1 touches elsewhere.</summary>
    public static void Touch(int button) => EasyTouch.TouchDown(button < 0 ? null
        : Object.FindObjectsOfType<Spine.BtnAttackController>().First(b => b.typeOFBtn == button).gameObject);

    /// <summary>
    /// Calls OnTriggerEnter2D on the target directly with the other object's Collider2D, without
    /// moving the two bodies into contact.
    /// </summary>
    public static void Trigger(GameObject target, Component other) => target.SendMessage("OnTriggerEnter2D", other.GetComponent<Collider2D>());

    /// <summary>
    /// A rect x of 0 reads as 1, and the tests treat lower values as damage taken.
    /// </summary>
    public static float Health(PlayerController player) => player.clipHealth.ClipRect.x + 1;

    public static T[] All<T>() where T : Object => Object.FindObjectsOfType<T>();

    /// <summary>
    /// A single hit of 250000000 damage, used to finish enemies and bosses in one call.
    /// </summary>
    public static void Kill(EnemyController enemy) => enemy.Hit_Player(250000000, 20, false, false);

    /// <summary>A boss kill: the stage is won and the win screen comes up.</summary>
    public static SystemWinController Win()
    {
        // Enemy 41 is placed at x 3 and given 0.4 s before the kill. The win screen is looked up
        // 4.1 s later.
        var boss = Enemy(41, 3);
        EngineLoop.RunSeconds(0.4f);
        Kill(boss);
        EngineLoop.RunSeconds(4.1f);
        return Object.FindObjectOfType<SystemWinController>();
    }

    /// <summary>
    /// Searches all descendants by name, for example the "EffFire(Clone)" effect attached under an
    /// enemy or the player.
    /// </summary>
    public static bool Has(Component c, string child) => c.GetComponentsInChildren<Transform>().Any(t => t.name == child);
}

public class StageTests : GameTest
{
    [Fact]
    public void J21_TheStageSendsWavesOfItsMapsEnemiesFromTheRightThenItsBossWhoseKillWins()
    {
        // Stage 3 runs with its waves on. Each live regular enemy (type below 31) is killed as
        // soon as it is seen and must be at x > 9, so it entered from the right. The loop stops
        // once an enemy of type 31 or above appears, within 60 s.
        StageHost.Scene("GamePlay", 3, waves: true);
        EnemyController boss = null;
        var seen = new System.Collections.Generic.HashSet<EnemyController>();
        Assert.True(Game.RunUntil(() =>
        {
            foreach (var e in StageHost.All<EnemyController>().Where(e => !e.isdeath && e.typeOfEnemy < 31))
            {
                seen.Add(e);
                Assert.True(e.transform.position.x > 9);
                StageHost.Kill(e);
            }
            boss = StageHost.All<EnemyController>().FirstOrDefault(e => e.typeOfEnemy >= 31);
            return boss != null;
        }, 60));
        Assert.Equal(31, boss.typeOfEnemy);
        // Between 12 and 30 distinct regular enemies, all of types 0 to 9, come before the boss.
        Assert.InRange(seen.Count, 12, 30);
        Assert.All(seen, e => Assert.InRange(e.typeOfEnemy, 0, 9));
        EngineLoop.RunSeconds(0.4f);
        StageHost.Kill(boss);
        EngineLoop.RunSeconds(4.1f);
        // After the boss dies, the win screen and GameManager.countEnemy both show 13 kills.
        Assert.Equal("13", Find<SystemWinController>().textMeshKill.text);
        Assert.Equal(13, GameManager.countEnemy);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J21_ThePlayerHitsWhatIsAheadWithTheComboAndTheGun()
    {
        GameManager.levelTalentWp[7] = 1;
        Random.InitState(4); // the first blow is no crit, the second is
        // Stage 10 with talent 7. The player is moved to x 5, with enemies at 6 (near), 9 (far)
        // and 4 (behind).
        var player = StageHost.Scene("GamePlay", 10);
        player.transform.position = new Vector3(5, -2.2f, 0);
        var near = StageHost.Enemy(0, 6);
        var far = StageHost.Enemy(0, 9);
        var behind = StageHost.Enemy(0, 4);
        EngineLoop.RunSeconds(0.4f);
        float hp = near.HealthMaxEnemy;
        // The camera rests at x 3 before the combo and has moved by its end.
        Assert.Equal(3, Find<CameraFollow>().transform.position.x, 3);

        StageHost.Touch(0);
        Assert.Equal("attack1", StageHost.AnimName(player));
        EngineLoop.RunSeconds(0.55f);
        Assert.True(near.HealthMaxEnemy < hp);
        // Only the near enemy ahead loses health from the first blow. The far one is out of reach
        // and the one behind is on the wrong side.
        Assert.Equal((hp, hp), (far.HealthMaxEnemy, behind.HealthMaxEnemy));
        Assert.False(GameManager.isCR);
        // After the first blow the combo counter reads 1 while numberDmgCombo is still 0.
        Assert.Equal(("1", 0), (player.combo.textMeshNumberCombo.text, GameManager.numberDmgCombo));
        EngineLoop.RunSeconds(0.25f);
        StageHost.Touch(0);
        Assert.Equal("attack2", StageHost.AnimName(player));
        EngineLoop.RunSeconds(0.8f);
        Assert.True(GameManager.isCR);
        StageHost.Touch(0);
        EngineLoop.RunSeconds(0.55f);
        Assert.Equal("hit2", StageHost.AnimName(near));
        EngineLoop.RunSeconds(0.25f);
        StageHost.Touch(0);
        EngineLoop.RunSeconds(0.55f);
        Assert.NotEqual(3, Find<CameraFollow>().transform.position.x, 3);

        // The gun tap hides playerchild[0] and sets Tutorial to 1. Its shot lowers near and far
        // together and leaves no BulletController object behind.
        StageHost.Touch(1);
        Assert.False(player.playerchild[0].activeSelf);
        Assert.Equal(1, GameManager.Tutorial);
        hp = near.HealthMaxEnemy + far.HealthMaxEnemy;
        EngineLoop.RunSeconds(0.8f);
        Assert.True(near.HealthMaxEnemy + far.HealthMaxEnemy < hp);
        Assert.Null(Find<BulletController>());
        EngineLoop.RunSeconds(3.1f);
        Assert.False(GameManager.isCR);
        // 3.1 s later isCR is false again and the bullet text reads 8 / 8.
        Assert.Equal("8 / 8", player.textMeshBullet.text);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J21_ThePlayerWalksToAnEnemyOnItsLeftTurnsAndHitsIt()
    {
        // The enemy waits at x -4, left of the player.
        var player = StageHost.Scene("GamePlay", 10);
        var enemy = StageHost.Enemy(0, -4);
        Game.Tap("MoveLeft");
        EngineLoop.RunSeconds(0.5f);
        Assert.True(player.transform.position.x < -1.5f);
        // Running left for 0.5 s takes the player below x -1.5, playing run with a flipped
        // skeleton.
        Assert.Equal(("run", true), (StageHost.AnimName(player), player.GetComponentInChildren<SkeletonAnimation>().skeleton.flipX));
        Game.Tap("OnStopPlayer");
        EngineLoop.Step();
        Assert.Equal("idle", StageHost.AnimName(player));
        float x = player.transform.position.x, hp = enemy.HealthMaxEnemy;
        StageHost.Touch(0);
        EngineLoop.RunSeconds(0.5f);
        Assert.True(enemy.HealthMaxEnemy < hp);
        // After stopping, the attack hurts the enemy without changing the player's x.
        Assert.Equal(x, player.transform.position.x, 3);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J21_WeaponEffectsAndAHeldGunStopWhenTheTouchLeaves()
    {
        // Weapon 3 at level 25 and gun 8 at level 1. Attacks repeat, up to 30 times, until a fire
        // effect appears on the enemy.
        GameManager.idWp = 3;
        GameManager.levelWeapon[3] = 25;
        GameManager.idGun = 8;
        GameManager.levelGun[8] = 1;
        var player = StageHost.Scene("GamePlay", 10);
        var enemy = StageHost.Enemy(0, 1);
        for (int i = 0; i < 30 && !StageHost.Has(enemy, "EffFire(Clone)"); i++)
        {
            StageHost.Touch(0);
            EngineLoop.RunSeconds(0.55f);
        }
        Assert.True(StageHost.Has(enemy, "EffFire(Clone)"));

        // Holding the gun plays attack1 and keeps damaging the enemy for 1.6 s with no
        // BulletController left. A touch elsewhere (-1) returns the player to idle.
        StageHost.Touch(1);
        Assert.Equal("attack1", StageHost.AnimName(player));
        float hp = enemy.HealthMaxEnemy;
        EngineLoop.RunSeconds(1.6f);
        Assert.True(enemy.HealthMaxEnemy < hp);
        Assert.Null(Find<BulletController>());
        StageHost.Touch(-1);
        Assert.Equal("idle", StageHost.AnimName(player));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J22_EnemiesChaseAttackShootSplitExplodeAndTheWitchCagesAndHeals()
    {
        // No skin and player level 20. A melee enemy 0 stands at x 1 and a gunner, enemy 2, at x
        // 5.
        GameManager.idSkin = -1;
        GameManager.levelPlayer = 20;
        var player = StageHost.Scene("GamePlay", 5);
        var melee = StageHost.Enemy(0, 1);
        var gunner = StageHost.Enemy(2, 5);
        EngineLoop.RunSeconds(1);
        // The gunner is moving left after a second. The melee enemy then attacks and the player's
        // Health drops below 1.
        Assert.True(gunner.rigi.velocity.x < 0);
        EngineLoop.RunSeconds(1.1f);
        Assert.Equal("attack1", StageHost.AnimName(melee));
        float hp = StageHost.Health(player);
        Assert.True(hp < 1);
        EngineLoop.RunSeconds(1.2f);
        // A fire effect appears on the player and keeps lowering Health over the next 1.1 s.
        Assert.True(StageHost.Has(player, "EffFire(Clone)"));
        Assert.True(StageHost.Health(player) < hp);
        hp = StageHost.Health(player);
        EngineLoop.RunSeconds(1.1f);
        Assert.True(StageHost.Health(player) < hp);

        var giant = StageHost.Enemy(19, 2);
        EngineLoop.RunSeconds(0.4f);
        StageHost.Kill(giant);
        EngineLoop.RunSeconds(1.1f);
        Assert.True(giant == null);
        // Enemy 19 splits on death. Once it is gone, the only enemies with a type above 2 are one
        // of type 20 and one of type 21.
        Assert.Equal(new[] { 20, 21 }, StageHost.All<EnemyController>().Select(e => e.typeOfEnemy).Where(t => t > 2).OrderBy(t => t));

        var kamikaze = StageHost.Enemy(11, 3);
        EngineLoop.RunSeconds(0.4f);
        // Enemy 11 takes half its health in one hit. Within 2 s it has destroyed itself and hurt
        // the player.
        kamikaze.Hit_Player((int)kamikaze.HealthMaxEnemy / 2, 20, false, false);
        hp = StageHost.Health(player);
        EngineLoop.RunSeconds(2);
        Assert.True(kamikaze == null);
        Assert.True(StageHost.Health(player) < hp);

        StageHost.Touch(0);
        var witch = StageHost.Enemy(18, 4);
        EngineLoop.RunSeconds(0.7f);
        // Enemy 18 first plays attack1, which sets GameManager.isBlock.
        Assert.Equal("attack1", StageHost.AnimName(witch));
        EngineLoop.RunSeconds(0.5f);
        Assert.True(GameManager.isBlock);
        hp = StageHost.All<EnemyController>().Sum(e => e.HealthMaxEnemy);
        EngineLoop.RunSeconds(1.6f);
        Assert.Equal("attack2", StageHost.AnimName(witch));
        EngineLoop.RunSeconds(0.5f);
        // Its attack2 raises the summed health of all enemies. isBlock is cleared within 10 s of
        // its death.
        Assert.True(StageHost.All<EnemyController>().Sum(e => e.HealthMaxEnemy) > hp);
        StageHost.Kill(witch);
        EngineLoop.RunSeconds(10);
        Assert.False(GameManager.isBlock);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J23_KillsCountGiveExpAndDropLootThatFliesToThePlayerAndIsPickedUp()
    {
        // Exp 9 plus one kill is expected to lift the player to level 2, with Exp 0 and one skill
        // point.
        GameManager.Exp = 9;
        var player = StageHost.Scene("GamePlay");
        var enemy = StageHost.Enemy(0, 1);
        var shot = StageHost.Enemy(0, -6);
        EngineLoop.RunSeconds(0.4f);
        float hp = enemy.HealthMaxEnemy;
        StageHost.Touch(0);
        EngineLoop.RunSeconds(0.55f);
        // The floating damage text shows exactly the health lost to the first blow.
        Assert.Equal((hp - enemy.HealthMaxEnemy).ToString(), Find<TextmeshBlood>().textMesh.text);
        for (int i = 0; i < 10 && !enemy.isdeath; i++)
        {
            StageHost.Touch(0);
            EngineLoop.RunSeconds(0.55f);
        }
        // The melee kill counts once into mission 0 and once into daily mission 0.
        Assert.Equal((1, 1), (GameManager.progressMission[0], GameManager.progressMissionDaily[0]));
        Assert.Equal((2, 0, 1), (GameManager.levelPlayer, GameManager.Exp, GameManager.totalPoint));
        Assert.Equal("2", player.textMeshlevelPlayer.text);
        // Moving left then stopping aims the gun shots at the enemy at x -6, whose death counts
        // into mission 1.
        Game.Tap("MoveLeft");
        Game.Tap("OnStopPlayer");
        for (int i = 0; i < 8 && !shot.isdeath; i++)
        {
            StageHost.Touch(1);
            EngineLoop.RunSeconds(1.05f);
        }
        Assert.Equal(1, GameManager.progressMission[1]);
        EngineLoop.RunSeconds(2.5f);
        Assert.True(enemy == null);
        Assert.Empty(GameManager.AllEnemy);

        // Seeded with 1, 200 enemies die at once. After 7.1 s totalCoin is positive and equals
        // coinDrop, and the items still lying around are at alpha 0.6.
        UnityEngine.Random.InitState(1);
        var crowd = Enumerable.Range(0, 200).Select(i => StageHost.Enemy(0, 2)).ToArray();
        EngineLoop.RunSeconds(0.4f);
        foreach (var e in crowd) StageHost.Kill(e);
        EngineLoop.RunSeconds(7.1f);
        Assert.True(GameManager.totalCoin > 0);
        Assert.Equal(GameManager.coinDrop, GameManager.totalCoin);
        var items = StageHost.All<DestroyItemController>();
        Assert.All(items, i => Assert.Equal(0.6f, i.GetComponent<tk2dSprite>().color.a));
        // Triggering a gem and an item on the player picks both up. totalGem then equals gemDrop,
        // and the item turns on effDef or sets isDmg.
        StageHost.Trigger(player.gameObject, StageHost.All<CoinDrop>().First(c => c.CompareTag("Gem")));
        StageHost.Trigger(player.gameObject, items[0]);
        Assert.Equal(GameManager.gemDrop, GameManager.totalGem);
        Assert.True(GameManager.totalGem > 0);
        Assert.True(player.effDef.activeSelf || GameManager.isDmg);
        EngineLoop.RunSeconds(3);
        // Items left unpicked are gone 3 s later.
        Assert.Empty(StageHost.All<DestroyItemController>());
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J24_TheTwinBossesBurnTheGroundReviveEachOtherAndWinTogether()
    {
        // Stage 154, no skin, player level 300. Placing boss 45 brings exactly one Boss452 within
        // a step.
        GameManager.idSkin = -1;
        GameManager.levelPlayer = 300;
        var player = StageHost.Scene("GamePlay", 154);
        var boss = StageHost.Enemy(45, 1.5f);
        EngineLoop.Step();
        var twin = StageHost.All<Boss452>().Single();
        EngineLoop.RunSeconds(0.4f);
        StageHost.Kill(twin);
        EngineLoop.RunSeconds(22.5f);
        // Killed alone, the twin is alive again 22.5 s later, with its collider enabled and a
        // non-kinematic body.
        Assert.False(twin.isdeath);
        Assert.Equal((true, false), (twin.GetComponent<Collider2D>().enabled, twin.rigi.isKinematic));
        // A FireBurnBoss452 appears within 20 s and lowers the player's Health within 1.1 s.
        Assert.True(Game.RunUntil(() => Find<FireBurnBoss452>() != null, 20));
        float hp = StageHost.Health(player);
        EngineLoop.RunSeconds(1.1f);
        Assert.True(StageHost.Health(player) < hp);

        StageHost.Kill(twin);
        StageHost.Kill(boss);
        EngineLoop.RunSeconds(4.1f);
        // Killing both twins wins stage 154, shown as Boss 5. bonusStage[154] becomes 1 while
        // key_stage stays 0.
        Assert.Equal("Boss 5 Complete", Find<SystemWinController>().textMeshStage.text);
        Assert.Equal(1, GameManager.bonusStage[154]);
        Assert.Equal(0, GameManager.key_stage);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J24_BossTotemsFallAndBreakAndEggsBite()
    {
        GameManager.idSkin = -1;
        GameManager.levelPlayer = 300;
        // Stage 150: boss 41 must put a column into GameManager.AllColumn within 40 s. The boss is
        // then removed so only the column remains.
        var player = StageHost.Scene("GamePlay", 150);
        var totemBoss = StageHost.Enemy(41, 3);
        Assert.True(Game.RunUntil(() => GameManager.AllColumn.Count > 0, 40));
        Object.Destroy(totemBoss.gameObject);
        EngineLoop.RunSeconds(0.6f);
        var totem = GameManager.AllColumn.First();
        // Moved one unit right of the player, the column breaks after six attacks.
        totem.transform.position = player.transform.position + Vector3.right;
        for (int i = 0; i < 6; i++)
        {
            StageHost.Touch(0);
            EngineLoop.RunSeconds(1.05f);
        }
        EngineLoop.RunSeconds(1.1f);
        Assert.True(totem == null);

        // Boss 43 must lay an EggController within 30 s. Moved beside the player, the egg plays
        // attack within 6 s and then lowers the player's Health.
        var eggBoss = StageHost.Enemy(43, player.transform.position.x + 1);
        Assert.True(Game.RunUntil(() => Find<EggController>() != null, 30));
        Object.Destroy(eggBoss.gameObject);
        EngineLoop.RunSeconds(0.6f);
        var egg = Find<EggController>();
        egg.transform.position = player.transform.position + Vector3.right;
        Assert.True(Game.RunUntil(() => StageHost.AnimName(egg) == "attack", 6));
        float hp = StageHost.Health(player);
        EngineLoop.RunSeconds(0.55f);
        Assert.True(StageHost.Health(player) < hp);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J25_PauseStopsTimeUntilContinueGivesTheJoystickBack()
    {
        StageHost.Scene("GamePlay", 7);
        var ui = Find<UIGamePlayController>();
        Game.Tap("OnclickPause");
        // Pausing sets timeScale to 0 and hides the joystick. The sound and music toggles set both
        // keys to 0 while paused.
        Assert.Equal(0, Time.timeScale);
        Assert.False(ui.joystick.activeSelf);
        Game.Tap("OnclickSound");
        Game.Tap("OnclickMusic");
        Assert.Equal((0, 0), (GameManager.key_sound, GameManager.key_music));
        Game.Tap("OnclickContinue");
        EngineLoop.RunSeconds(0.3f);
        // Continue brings back timeScale 1 and the joystick within 0.3 s and removes the
        // SystemPause panel.
        Assert.Equal((1f, true), (Time.timeScale, ui.joystick.activeSelf));
        Assert.Null(Find<Spine.SystemPause>());

        Game.Tap("OnclickPause");
        // Replay must restore stage 7 even though GameManager.stage was set to 0, and it goes
        // through LoadingGamePlay.
        GameManager.stage = 0;
        Game.Tap("OnclickReplay");
        EngineLoop.Step();
        Assert.Equal(("LoadingGamePlay", 7), (Game.Scene, GameManager.stage));
    }

    [Fact]
    public void J26_AWinUnlocksTheNextStageWithTheFirstClearBonusThenReplaysForLess()
    {
        // First clear with key_stage 9. The screen says Stage 10, key_stage moves to 10 and is
        // saved, bonusStage[9] becomes 1, and 5000 coins plus 45 gems are paid (5045).
        GameManager.key_stage = 9;
        StageHost.Scene("GamePlay", 9);
        var win = StageHost.Win();
        Assert.Equal("Stage 10 Complete", win.textMeshStage.text);
        Assert.Equal((10, 1, 10), (GameManager.key_stage, GameManager.bonusStage[9], PlayerPrefs.GetInt("key_stage")));
        Assert.Equal(("5000", "45", 5045), (win.textMeshCoin.text, win.textMeshGem.text, GameManager.totalCoin + GameManager.totalGem));
        EngineLoop.RunSeconds(2.1f);
        // 2.1 s after the win the screen's skeleton is back at idle.
        Assert.Equal("idle", StageHost.AnimName(win));

        Game.Tap("OnclickReplay");
        EngineLoop.Step();
        Assert.True(Game.RunUntilScene("GamePlay", 5));
        win = StageHost.Win();
        // A replay win of the same stage pays only 1250 coins and 7 gems and leaves key_stage at
        // 10. Next then loads stage 10 through LoadingGamePlay.
        Assert.Equal(("1250", "7", 10), (win.textMeshCoin.text, win.textMeshGem.text, GameManager.key_stage));
        Game.Tap("OnclickNext");
        EngineLoop.Step();
        Assert.Equal(("LoadingGamePlay", 10), (Game.Scene, GameManager.stage));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J18_TheWinScreenBonusIsPaidAgainAfterARewardVideo()
    {
        Game.Start();
        StageHost.Scene("GamePlay", 3);
        var win = StageHost.Win();
        // The stage 3 win pays 2600 coins and 15 gems.
        Assert.Equal((2600, 15), (GameManager.totalCoin, GameManager.totalGem));
        Game.Tap("OnclickX2");
        EngineLoop.RunFrames(2);
        // OnclickX2 pays the same bonus again, giving 5200 and 30, updates the coin text and hides
        // the button.
        Assert.Equal((5200, 30, "5200"), (GameManager.totalCoin, GameManager.totalGem, win.textMeshCoin.text));
        Assert.False(win._btnX2.activeSelf);
    }

    [Fact]
    public void J27_ThePlayerFallsAndTheLoseScreenOffersRetryAndHome()
    {
        GameManager.idSkin = -1;
        // Stage 100 is shown as Stage 101 Failed. Raising the enemy's attack event by hand makes
        // the player fall and sets isStop.
        var player = StageHost.Scene("GamePlay", 100);
        for (int life = 0; life < 2; life++)
        {
            // The player is looked up again each life, because Replay loads GamePlay anew.
            player = Find<PlayerController>();
            var enemy = StageHost.Enemy(0, 1);
            EngineLoop.RunSeconds(1.7f);
            StageHost.Anim(enemy).RaiseEvent("attack");
            Assert.Equal(("fall", true), (StageHost.AnimName(player), GameManager.isStop));
            EngineLoop.RunSeconds(4.1f);
            Assert.Equal("Stage 101 Failed", Find<SystemLoseController>().textMeshStage.text);
            // The first loss retries into GamePlay and the second goes Home to LoadingShop, each
            // within 5 s.
            Game.Tap(life == 0 ? "OnclickReplay" : "OnclickHome");
            EngineLoop.Step();
            Assert.True(Game.RunUntilScene(life == 0 ? "GamePlay" : "LoadingShop", 5));
        }
        Assert.Empty(EngineLoop.Exceptions);
    }
}
