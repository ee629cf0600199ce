using System.Linq;
using HedgehogTeam.EasyTouch;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Plays the host in the stage and defense scenes: the scene as the game loads it, enemies placed as
/// their spawner would, taps on the attack buttons, Spine events and trigger messages.</summary>
static class Play
{
    public static PlayerController Scene(string name, int stage = 0)
    {
        GameManager.stage = stage;
        PrefabFile.LoadScene("S\n  Audio\n    +AudioController", "Audio");
        SceneManager.LoadScene(name);
        EngineLoop.RunFrames(2);
        return Object.FindObjectOfType<PlayerController>();
    }

    public static EnemyController Enemy(int id, float x)
    {
        var enemy = (GameObject)Object.Instantiate(Resources.Load("Enemy/" + id), new Vector3(x, 0, 0), Quaternion.identity);
        GameManager.AllEnemy.Add(enemy);
        return enemy.GetComponent<EnemyController>();
    }

    public static Spine.AnimationState Anim(Component c) => c.GetComponentInChildren<SkeletonAnimation>().state;
    public static string AnimName(Component c) => c.GetComponentInChildren<SkeletonAnimation>().AnimationName;

    /// <summary>A touch on the attack (0) or gun (1) button; -1 touches elsewhere.</summary>
    public static void Touch(int button) => EasyTouch.TouchDown(button < 0 ? null
        : Object.FindObjectsOfType<Spine.BtnAttackController>().First(b => b.typeOFBtn == button).gameObject);

    public static void Trigger(GameObject target, Component other) => target.SendMessage("OnTriggerEnter2D", other.GetComponent<Collider2D>());

    public static float Health(PlayerController player) => player.clipHealth.ClipRect.x + 1;

    public static T[] All<T>() where T : Object => Object.FindObjectsOfType<T>();

    public static void Kill(EnemyController enemy) => enemy.Hit_Player(250000000, 20, false, false);

    public static bool Has(Component c, string child) => c.GetComponentsInChildren<Transform>().Any(t => t.name == child);
}

public class StageTests : GameTest
{
    [Fact]
    public void J21_ThePlayerHitsWhatIsAheadWithTheWeaponAndTheGun()
    {
        GameManager.levelTalentWp[7] = 1;
        var player = Play.Scene("GamePlay", 100);
        player.transform.position = new Vector3(5, 0, 0);
        var near = Play.Enemy(0, 6);
        var far = Play.Enemy(0, 8);
        var behind = Play.Enemy(0, 4);
        EngineLoop.RunSeconds(0.4f);
        float hp = near.HealthMaxEnemy;
        Assert.Equal(3, Find<CameraFollow>().transform.position.x, 3);

        Play.Touch(0);
        Assert.Equal("attack1", Play.AnimName(player));
        Play.Anim(player).RaiseEvent("attack");
        Assert.True(near.HealthMaxEnemy < hp);
        Assert.Equal(far.HealthMaxEnemy, behind.HealthMaxEnemy);
        Assert.True(GameManager.isCR);
        Assert.Equal("1", player.combo.textMeshNumberCombo.text);
        Play.Anim(player).RaiseEvent("chuyen");
        Play.Touch(0);
        Assert.Equal("attack2", Play.AnimName(player));
        Play.Anim(player).RaiseEvent("attack1");
        Assert.Equal("hit2", Play.AnimName(near));
        Play.Anim(player).RaiseEvent("attack2");
        EngineLoop.RunFrames(3);
        Assert.NotEqual(new Vector3(3, 0, -10), Find<CameraFollow>().transform.position);

        Play.Touch(1);
        Assert.False(player.playerchild[0].activeSelf);
        Play.Anim(player).RaiseEvent("attack");
        var bullet = Find<BulletController>();
        Assert.Equal(0, bullet.type);
        hp = far.HealthMaxEnemy;
        Play.Trigger(bullet.gameObject, far);
        EngineLoop.Step();
        Assert.True(far.HealthMaxEnemy < hp);
        Assert.Null(Find<BulletController>());
        Assert.Equal("7 / 8", player.textMeshBullet.text);
        EngineLoop.RunSeconds(3.1f);
        Assert.False(GameManager.isCR);
        Assert.Equal("8 / 8", player.textMeshBullet.text);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J21_WeaponEffectsAndAHeldGunStopWhenTheTouchLeaves()
    {
        GameManager.idWp = 3;
        GameManager.levelWeapon[3] = 25;
        GameManager.idGun = 8;
        GameManager.levelGun[8] = 1;
        var player = Play.Scene("GamePlay", 100);
        var enemy = Play.Enemy(0, 1);
        EngineLoop.RunSeconds(0.4f);
        for (int i = 0; i < 30 && !Play.Has(enemy, "EffFire(Clone)"); i++)
            Play.Anim(player).RaiseEvent("attack");
        Assert.True(Play.Has(enemy, "EffFire(Clone)"));

        Play.Touch(1);
        Assert.Equal("attack1", Play.AnimName(player));
        float hp = enemy.HealthMaxEnemy;
        Play.Anim(player).RaiseEvent("attack");
        Play.Anim(player).RaiseEvent("attack");
        Assert.True(enemy.HealthMaxEnemy < hp);
        Assert.Null(Find<BulletController>());
        Play.Touch(-1);
        Assert.Equal("idle", Play.AnimName(player));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J22_EnemiesChaseAttackShootSplitExplodeAndTheWitchCagesAndHeals()
    {
        GameManager.idSkin = -1;
        var player = Play.Scene("GamePlay", 5);
        var melee = Play.Enemy(0, 1);
        var gunner = Play.Enemy(2, 5);
        EngineLoop.RunSeconds(1.7f);
        Assert.True(gunner.rigi.velocity.x < 0);
        Assert.Equal("attack1", Play.AnimName(melee));
        Play.Anim(melee).RaiseEvent("attack");
        float hp = Play.Health(player);
        Assert.True(hp < 1);
        Play.Anim(gunner).RaiseEvent("attack");
        Play.Trigger(Find<BulletController>().gameObject, player);
        Assert.True(Play.Health(player) < hp);
        hp = Play.Health(player);
        EngineLoop.RunSeconds(1.1f);
        Assert.True(Play.Health(player) < hp);

        var giant = Play.Enemy(19, 2);
        EngineLoop.RunSeconds(0.4f);
        Play.Kill(giant);
        EngineLoop.RunSeconds(1.1f);
        Assert.True(giant == null);
        Assert.Equal(new[] { 20, 21 }, Play.All<EnemyController>().Select(e => e.typeOfEnemy).Where(t => t > 2).OrderBy(t => t));

        var kamikaze = Play.Enemy(11, 3);
        EngineLoop.RunSeconds(0.4f);
        kamikaze.Hit_Player((int)kamikaze.HealthMaxEnemy / 2, 20, false, false);
        EngineLoop.RunSeconds(1.5f);
        Assert.Equal("attack2", Play.AnimName(kamikaze));
        hp = Play.Health(player);
        Play.Anim(kamikaze).RaiseEvent("attack");
        EngineLoop.Step();
        Assert.True(kamikaze == null);
        Assert.True(Play.Health(player) < hp);

        Play.Anim(player).RaiseEvent("attack");
        var witch = Play.Enemy(18, 4);
        EngineLoop.RunSeconds(0.7f);
        Assert.Equal("attack1", Play.AnimName(witch));
        Play.Anim(witch).RaiseEvent("attack");
        Assert.True(GameManager.isBlock);
        hp = melee.HealthMaxEnemy;
        EngineLoop.RunSeconds(1.6f);
        Assert.Equal("attack2", Play.AnimName(witch));
        Play.Anim(witch).RaiseEvent("attack");
        Assert.True(melee.HealthMaxEnemy > hp);
        EngineLoop.RunSeconds(8.5f);
        Assert.False(GameManager.isBlock);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
