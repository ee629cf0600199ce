/*
 * Plays defense matches through the StageHost and EngineLoop harness: enemies are spawned at
 * chosen x positions and time is advanced in seconds. Animation events and trigger contacts are
 * raised by hand instead of waiting for their own timing. Each test ends by asserting that no
 * frame threw an exception.
 */
using System.Linq;
using Spine.Unity;
using UnityEngine;
using Xunit;

public class DefenseTests : GameTest
{
    /// <summary>An enemy of the defense waves, set up as its spawner does.</summary>
    static EnemyController Enemy(float x, float hp = 1, float dmg = 1)
    {
        // The spawn call gives no defense stats, so SetDataDefense supplies them. The default of 1
        // keeps ordinary spawns weak, and tests pass 1000 hit points or 10000 damage where an
        // enemy must outlive gunfire or end the match.
        var enemy = StageHost.Enemy(0, x);
        enemy.SetDataDefense(hp, dmg, 1);
        return enemy;
    }

    [Fact]
    public void J28_EnemiesGoForTheNearerTargetTurretsShootDiamondsPayUpgradesAndTheTowerFalls()
    {
        GameManager.idSkin = -1;
        var player = StageHost.Scene("GameDefense");
        var tower = Find<MyTowerController>();
        Assert.True(GameManager.isDefense);
        // x = 1 is by the tower and x = -7 is by the player. After 1.7 seconds each attack is
        // raised, and both the tower's and the player's health must drop, so each enemy struck the
        // target nearer to it.
        var atTower = Enemy(1);
        var atPlayer = Enemy(-7);
        EngineLoop.RunSeconds(1.7f);
        StageHost.Anim(atTower).RaiseEvent("attack");
        StageHost.Anim(atPlayer).RaiseEvent("attack");
        Assert.True(tower.curHpMax < tower.HpMax);
        Assert.True(StageHost.Health(player) < 1);

        Game.Tap("OnclickUpgradeTower");
        Assert.Equal("Lv 1", tower.textMeshLevelTowerBtn.text);
        // Seeding Random fixes what the 40 kills drop. A second later the diamond total must be
        // above zero, with no type 2 drop left in the scene.
        Random.InitState(1);
        var crowd = Enumerable.Range(0, 40).Select(i => Enemy(3)).ToArray();
        EngineLoop.RunSeconds(0.4f);
        foreach (var e in crowd) StageHost.Kill(e);
        EngineLoop.RunSeconds(1);
        Assert.True(GameManager.totalDiamond > 0);
        Assert.DoesNotContain(StageHost.All<CoinDrop>(), c => c.type == 2);
        // Exactly 435 diamonds must pay for the 29 upgrades from Lv 1 to Lv 30 with none left
        // over. Below, 16 must pay for five gun upgrades to Lv 6. Any change to these prices
        // breaks the assertions.
        GameManager.totalDiamond = 435;
        for (int i = 0; i < 29; i++) Game.Tap("OnclickUpgradeTower");
        Assert.Equal(("Lv 30", 0), (tower.textMeshLevelTowerBtn.text, GameManager.totalDiamond));
        // By Lv 30 every gun in systemGun must be active.
        Assert.All(tower.systemGun, g => Assert.True(g.activeSelf));
        EngineLoop.Step();
        GameManager.totalDiamond = 16;
        for (int i = 0; i < 5; i++) tower.systemGun[0].SendMessage("OnclickUpgrade");
        Assert.Equal(("Lv 6", 0), (tower.systemGun[0].GetComponent<NormalGun>().textMeshLevel.text, GameManager.totalDiamond));

        // With 1000 hit points this enemy outlives half a second of basic fire, long enough to
        // show damage, slowing and type 0 bullets.
        var tough = Enemy(1.5f, 1000);
        float full = tough.HealthMaxEnemy, speed = tough.speed;
        EngineLoop.RunSeconds(0.5f);
        Assert.True(tough.HealthMaxEnemy < full);
        Assert.True(tough.speed < speed);
        Assert.Contains(StageHost.All<BulletDefense>(), b => b.type == 0);
        // Guns 4 and 5 are fired by raising their attack events, and each must leave exactly one
        // bullet of its type, since Single throws otherwise. On contact, type 1 spawns an Explode
        // and type 2 pushes the enemy to a larger x.
        StageHost.Anim(tower.systemGun[4].transform).RaiseEvent("attack");
        StageHost.Trigger(StageHost.All<BulletDefense>().Single(b => b.type == 1).gameObject, tough);
        Assert.NotNull(Find<Spine.Explode>());
        EngineLoop.RunSeconds(4.7f);
        Assert.NotNull(GameObject.Find("Lighting(Clone)"));
        Assert.Equal("attack", StageHost.AnimName(tower.systemGun[5].transform));
        StageHost.Anim(tower.systemGun[5].transform).RaiseEvent("attack");
        float x = tough.transform.position.x;
        StageHost.Trigger(StageHost.All<BulletDefense>().Single(b => b.type == 2).gameObject, tough);
        EngineLoop.RunSeconds(0.6f);
        Assert.True(tough.transform.position.x > x);

        // The player picks up one medal, then an enemy with 10000 damage hits the tower. 4.1
        // seconds later both the loss screen and GameManager.totalMedal must show that one medal.
        var medal = (GameObject)Object.Instantiate(Resources.Load("medal"));
        StageHost.Trigger(player.gameObject, medal.transform);
        var brute = Enemy(1, 1000, 10000);
        EngineLoop.RunSeconds(1.7f);
        StageHost.Anim(brute).RaiseEvent("attack");
        EngineLoop.RunSeconds(4.1f);
        Assert.Equal("1", Find<SystemLoseGameDefense>().textMeshmedal.text);
        Assert.Equal(1, GameManager.totalMedal);

        Game.Tap("OnclickPause");
        Game.Tap("OnclickReplay");
        EngineLoop.Step();
        Assert.Equal("LoadingShop", Game.Scene);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J28_WavesComeFromBothSidesUnderTheirBannerAndTheLoseScreenShowsTheWaveReached()
    {
        StageHost.Scene("GameDefense", 0, waves: true);
        EngineLoop.RunSeconds(1.1f);
        var banner = Find<NewWave>();
        EngineLoop.RunSeconds(1);
        Assert.Equal("1", banner.textMeshWave.text);
        Assert.True(Game.RunUntil(() => GameManager.AllEnemy.Count == 2, 5));
        // The first wave comes from both ends: one enemy left of x = -9 and one right of x = 15.
        Assert.Contains(GameManager.AllEnemy, e => e.transform.position.x < -9);
        Assert.Contains(GameManager.AllEnemy, e => e.transform.position.x > 15);
        // Every poll kills all living enemies, so the loop ends only when a NewWave other than the
        // first banner exists, and that banner must be wave 2.
        Assert.True(Game.RunUntil(() =>
        {
            foreach (var e in StageHost.All<EnemyController>().Where(e => !e.isdeath)) StageHost.Kill(e);
            return Find<NewWave>() != null && Find<NewWave>() != banner;
        }, 60));
        Assert.Equal(2, Find<NewWave>().numberWave);
        // int.MaxValue damage ends the match whatever the tower's hit points are.
        Find<MyTowerController>().GetHit(int.MaxValue);
        EngineLoop.RunSeconds(4.1f);
        Assert.Equal("2", Find<SystemLoseGameDefense>().textMeshWave.text);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void J33_SmallComponentsSpinBlinkFollowCountAndHit()
    {
        GameManager.levelWeapon[3] = 12;
        GameManager.levelWeapon[6] = 12;
        GameManager.idGun = 9;
        var player = StageHost.Scene("GamePlay");
        var enemy = StageHost.Enemy(0, 3);
        // Root objects land in o in the order written: 0 Spin, 1 Text, 2 Dot, 3 Eff, 4 Shield, 5
        // Spiral, 6 Counter, 7 Pet, 8 Hit, 9 Weapon.
        var o = Scene("S\n  Spin\n    +EndlessRotate\n  Text\n    +MeshRenderer\n    +SetLayerTextMesh\n      layer = \"UI\"\n      order = 5\n"
            + "  Dot\n    +tk2dSprite\n    +PointRedController\n  Eff\n    +tk2dSpriteAnimator\n    +Completetk2dAnim\n      anim = /Eff\n"
            + "  Shield\n    +SkeletonAnimation\n    +ShieldSkillController\n      skeletonShield = /Shield\n  Spiral at=(2,2)\n    +TestLocal\n"
            + "  Counter\n    +TestScript\n  Pet at=(5,0)\n    +PetBuffController\n  Hit\n    +Vacham\n      damage = 100\n"
            + "  Weapon\n    +SkeletonAnimation\n    +EquipmentWeapon\n      typeOfWeapon = 3");
        Find<Spine.EquipmentWeapon>().attachments = new[] { new Spine.EquipmentWeapon.SlotRegionPair { slot1 = "wp", region = new[] { "a", "b", "c" } } };
        EngineLoop.RunSeconds(0.4f);
        Assert.Equal(("UI", 5), (o[1].GetComponent<MeshRenderer>().sortingLayerName, o[1].GetComponent<MeshRenderer>().sortingOrder));
        Assert.Equal(1, o[2].GetComponent<tk2dSprite>().color.a);
        EngineLoop.RunSeconds(0.2f);
        // Dot blinks: it is opaque at 0.4 seconds and fully transparent at 0.6.
        Assert.Equal(0, o[2].GetComponent<tk2dSprite>().color.a);
        Assert.Equal("k3", o[4].GetComponent<SkeletonAnimation>().skeleton.Skin.Name);
        Assert.Equal("c", o[9].GetComponent<SkeletonAnimation>().skeleton.FindSlot("wp").Attachment.Name);
        float hp = enemy.HealthMaxEnemy;
        StageHost.Trigger(o[8], enemy);
        Assert.True(enemy.HealthMaxEnemy < hp);
        hp = enemy.HealthMaxEnemy;
        StageHost.Touch(1);
        StageHost.Anim(player).RaiseEvent("attack");
        var bullet = Find<BulletController>();
        bullet.transform.position = enemy.transform.position;
        StageHost.Trigger(bullet.gameObject, enemy);
        EngineLoop.Step();
        Assert.True(enemy.HealthMaxEnemy < hp);
        Find<UIGamePlayController>().SetCombo(3);
        Assert.Equal("Triple_kill", Find<ComboNoti>()._icon.spriteName);
        Input.mouseDown = true;
        EngineLoop.RunSeconds(3.4f);
        Assert.NotEqual(Quaternion.identity, o[0].transform.rotation);
        // o[3] == null relies on Unity's equality for destroyed objects, so Eff must be destroyed
        // by now.
        Assert.True(o[3] == null);
        Assert.Null(Find<CompleteAnim>());
        Assert.Null(Find<ComboNoti>());
        Assert.True(Vector3.Distance(o[5].transform.position, new Vector3(2, 2, 0)) > 1);
        Assert.InRange(int.Parse(o[6].GetComponent<TestScript>().txt1.text), 1000, 9999);
        Assert.True(o[7].transform.position.x < 2);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
