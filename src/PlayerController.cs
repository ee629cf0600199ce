/*
 * The player in a level. Start reads the chosen weapon, gun, skin, pet, level and talents from
 * GameManager and Data into health, damage, ammo and attack speeds, and Update clamps the
 * position, walks while a move is held and keeps the ammo text current. Button presses only start
 * Spine animations; the animation events deal the damage to enemies and columns in front, taken
 * from the shared lists GameManager.AllEnemy and AllColumn. Pickups, burns, stun, slow, buffs and
 * the shield are timed with Invoke and CancelInvoke, and several of them set shared GameManager
 * flags.
 */
using UnityEngine;
using Spine;
using Spine.Unity;

public class PlayerController : MonoBehaviour
{
    bool isGun = false;
    bool isFocus = false;
    bool isDeath = false;
    bool isDef = false;
    bool isFire = false;
    bool isSock = false;
    bool isSlow = false;
    bool isright = true;
    /// <summary>
    /// -1 while no move is held, otherwise 0 for left and 1 for right; walking only tests for -1.
    /// </summary>
    int Run = -1;
    int idWp = 0;
    int idGun = 0;
    int numberAttack = 0;
    int countBullet = 0;
    int countFire = 0;
    int countF = 0;
    int damagePlayerWp = 0;
    int damagePlayerGun = 0;
    int dodge = 0;
    int maxEff = 0;
    int hpEnemyDie = 0;
    /// <summary>
    /// HealthMaxPlayer holds the current health and currentHealth the maximum: SetHealth clamps the
    /// first to the second.
    /// </summary>
    float HealthMaxPlayer = 0;
    float currentHealth = 0;
    float maxBulletGun = 0;
    float atkSpeedWp = 0;
    float atkSpeedGun = 0;
    float cdGun;
    float speed = 4f;
    float[] distanceWp = { 1.5f, 1.6f, 2f, 1.8f, 1.6f, 2f, 2.2f, 2.2f, 2f, 2.8f, 2f };
    /// <summary>
    /// Base seconds to reload one bullet for each gun, before the reload talent shortens it.
    /// </summary>
    float[] timeCdgun = { 1.5f, 1.2f, 4f, 7f, 1.5f, 1.8f, 1.5f, 0.6f, 1.5f, 3.5f };
    SkeletonAnimation skeletonAnimationHead;
    GameObject effFire;
    GameObject effSock;
    GameObject effSlow;
    GameObject shieldBlock;
    /// <summary>
    /// Where the player stood when the shield went up; Update keeps the player within 2.6 units of
    /// it while GameManager.isBlock is set.
    /// </summary>
    Vector3 posShield;

    //Player: weapon and gun models
    public GameObject[] playerchild = new GameObject[2];
    public tk2dTextMesh textMeshlevelPlayer;
    public tk2dTextMesh textMeshBullet;
    public tk2dClippedSprite clipHealth;
    public Rigidbody2D rigi;
    public CameraFollow CMR;
    public UIGamePlayController _UIGamePlay;
    public ComBoController combo;
    public GameObject bullet1;
    public GameObject bullet2;
    public GameObject tmC;
    public GameObject tmG;
    public GameObject blood;
    public GameObject bloodForce;
    public GameObject effAtk;
    public GameObject effDef;
    public GameObject bigShieldBlock;

    void Start()
    {
        idWp = GameManager.idWp;
        idGun = GameManager.idGun;
        // SetDataPlayer must run first, because the lines below read the ammo, health and attack
        // speeds it sets.
        SetDataPlayer();
        SetCrrAttackSpeed();
        playerchild[1].SetActive(false);
        // OnPlayer subscribes to the animation of the active child, which at this point is the
        // weapon model.
        OnPlayer();
        SettextLevel();
        countBullet = (int)maxBulletGun;
        // With 1.5 s and a talent value of 20, cdGun = 1.5 - 1.5 * 20 / 100 = 1.2 s per bullet.
        cdGun = timeCdgun[idGun] - ((timeCdgun[idGun] * Data.TalentGun[2][GameManager.levelTalentGun[2]]) / 100);
        // Health given back on each kill, a talent percentage of the maximum: 5000 with 4 gives
        // 200.
        hpEnemyDie = (int)((currentHealth * Data.TalentGun[5][GameManager.levelTalentGun[5]]) / 100);
        Invoke("TinhBullet", 1f);
    }

    void SetDataPlayer()
    {
        float healthSkin = 0;
        float percentHp = 0;
        float percentatkSpeed = 0;
        int damageSkin = 0;
        int percentDmg = 0;
        // A negative idSkin means no skin, so no skin damage, health or special percentage is
        // added.
        if (GameManager.idSkin >= 0)
        {
            int levelSkin = GameManager.levelSkin[GameManager.idSkin] - 1;
            dodge = Data.dodgeSkin[GameManager.idSkin][levelSkin] + (int)Data.TalentDef[9][GameManager.levelTalentDef[9]];
            damageSkin = Data.damageSkin[GameManager.idSkin][levelSkin];
            healthSkin = Data.hpSkin[GameManager.idSkin][levelSkin];
            // Each skin's special value is an attack speed, health or damage percentage, depending
            // on the skin; skins not listed get none.
            switch (GameManager.idSkin)
            {
                case 0:
                    percentatkSpeed = Data.specialSkin[0][levelSkin];
                    break;
                case 2: case 3: case 7: case 9: case 11:
                    percentHp = Data.specialSkin[GameManager.idSkin][levelSkin];
                    break;
                case 5: case 6: case 8: case 10: case 12:
                    percentDmg = Data.specialSkin[GameManager.idSkin][levelSkin];
                    break;
            }
        }
        if (GameManager.idPet == 1)
        {
            percentHp += 30;
        }
        else if (GameManager.idPet == 2)
        {
            percentDmg += 20;
        }
        else if (GameManager.idPet == 3)
        {
            percentDmg += 30;
        }
        // At level 4, 500 * 4^1.4 is about 3482, so without a skin health starts at 2000 + 3482 =
        // 5482.
        currentHealth = 2000 + (int)(500 * Mathf.Pow(GameManager.levelPlayer, 1.4f)) + healthSkin;
        // The percentages compound, each rounded down: 5482 with 30 percent becomes 5482 + 1644 =
        // 7126, and the talent percentage then applies to 7126.
        currentHealth = currentHealth + (int)((currentHealth * percentHp) / 100);
        currentHealth = currentHealth + (int)((currentHealth * Data.TalentDef[3][GameManager.levelTalentDef[3]]) / 100);
        HealthMaxPlayer = currentHealth;
        int damagePlayer = 50 + (GameManager.levelPlayer * 50) + damageSkin;
        // A gun at level 0 is raised to level 1 in GameManager, so the table index below is not
        // -1.
        if (GameManager.levelGun[idGun] == 0)
        {
            GameManager.levelGun[idGun] = 1;
        }
        float dameGun = Data.damageGun[idGun][GameManager.levelGun[idGun] - 1];
        // At level 4, no skin, table damage 100 and a talent value of 10: 250 + 100 + 10 = 360,
        // and a 20 percent pet bonus then gives 432.
        damagePlayerGun = damagePlayer + (int)dameGun + (int)((dameGun * Data.TalentGun[0][GameManager.levelTalentGun[0]]) / 100);
        damagePlayerGun = damagePlayerGun + ((damagePlayerGun * percentDmg) / 100);
        if (idGun == 3)
        {
            damagePlayerGun = damagePlayerGun * 3;
        }
        // The weapon level is used without the gun's guard, so it must already be at least 1.
        float dameWp = Data.damageWp[idWp][GameManager.levelWeapon[idWp] - 1];
        damagePlayerWp = damagePlayer + (int)dameWp + (int)((dameWp * Data.TalentWp[0][GameManager.levelTalentWp[0]]) / 100);
        damagePlayerWp = damagePlayerWp + ((damagePlayerWp * percentDmg) / 100);
        maxBulletGun = Data.numberBulletGun[idGun][GameManager.levelGun[idGun] - 1];
        maxEff = Data.EffChanceWp[idWp][GameManager.levelWeapon[idWp] - 1];
        // Attack speeds become animation time scales: a table value of 100 plus skin 0's 20 gives
        // 1.2, playing attacks 20 percent faster.
        atkSpeedWp = (Data.atkSpeedWp[idWp][GameManager.levelWeapon[idWp] - 1] + percentatkSpeed) / 100;
        atkSpeedGun = (Data.atkSpeedGun[idGun][GameManager.levelGun[idGun] - 1] + percentatkSpeed) / 100;
    }

    void SettextLevel()
    {
        textMeshlevelPlayer.text = GameManager.levelPlayer.ToString();
        textMeshlevelPlayer.Commit();
    }

    void TinhBullet()
    {
        if (countBullet < maxBulletGun)
        {
            countBullet += 1;
        }
        // Reloading goes on for the life of the object; a full clip only skips the increment.
        Invoke("TinhBullet", cdGun);
    }

    void Update()
    {
        // While the shield is up the player stays near it, otherwise within the level's x bounds
        // of -12 to 18.
        if (GameManager.isBlock)
        {
            transform.position = new Vector3(Mathf.Clamp(transform.position.x, posShield.x - 2.6f, posShield.x + 2.6f), transform.position.y, transform.position.z);
        }
        else
        {
            transform.position = new Vector3(Mathf.Clamp(transform.position.x, -12f, 18f), transform.position.y, transform.position.z);
        }
        textMeshBullet.text = countBullet + " / " + maxBulletGun.ToString();
        textMeshBullet.Commit();
        // held: walks the way it faces, between its blows
        bool walk = Run != -1 && !isDeath && !isSock && (skeletonAnimationHead.AnimationName == "idle" || skeletonAnimationHead.AnimationName == "run");
        // Vertical velocity is kept, so only the horizontal walk is set here.
        rigi.velocity = new Vector2(walk ? (isright ? speed : -speed) : 0, rigi.velocity.y);
        skeletonAnimationHead.skeleton.flipX = !isright;
        if (walk)
        {
            SetAnim("run", true);
        }
        else if (skeletonAnimationHead.AnimationName == "run")
        {
            SetAnim("idle", true);
        }
    }

    public void MoveLeft()
    {
        OnMoveJoy(Vector2.left);
    }
    public void MoveRight()
    {
        OnMoveJoy(Vector2.right);
    }
    public void OnMoveJoy(Vector2 _vec)
    {
        // An x of exactly 0 counts as facing right.
        Run = _vec.x < 0 ? 0 : 1;
        isright = _vec.x >= 0;
        // Any move ends a held gun shot.
        Gun6();
    }
    public void OnStopPlayer()
    {
        Run = -1;
    }

    void SetAnim(string nameAnim, bool loop)
    {
        // Restarting only on a new name keeps a looping run or idle from restarting each frame.
        if (skeletonAnimationHead.AnimationName != nameAnim)
        {
            skeletonAnimationHead.state.SetAnimation(0, nameAnim, loop);
        }
    }

    public void OnclickAttack()
    {
        if (!isDeath && !isSock)
        {
            if (isGun)
            {
                ChangeSDA(false);
            }
            // numberAttack picks attack1 to attack4. A press during the same attack does nothing,
            // since the name is unchanged until a "chuyen" event moves the combo on.
            SetAnim("attack" + (numberAttack + 1), false);
        }
    }
    public void OnclickGun()
    {
        if (!isDeath && !isSock)
        {
            if (!isGun)
            {
                ChangeSDA(true);
            }
            // Guns 6 and 8 fire while held: attack1 loops and each attack event hits directly
            // instead of firing a bullet, until Gun6 or an empty clip stops it.
            isFocus = idGun == 6 || idGun == 8;
            SetAnim("attack1", isFocus);
            if (GameManager.Tutorial == 0)
            {
                GameManager.Tutorial = 1;
            }
        }
    }
    // the touch left the gun button: a held gun stops
    public void Gun6()
    {
        if (isFocus)
        {
            isFocus = false;
            SetAnim("idle", true);
        }
    }

    void ChangeSDA(bool gun)
    {
        // Handlers come off the old model's animation before the swap, because OnPlayer subscribes
        // to whichever child is active afterwards; otherwise the hidden model would keep its
        // handlers.
        DisPlayer();
        isGun = gun;
        numberAttack = 0;
        playerchild[0].SetActive(!gun);
        playerchild[1].SetActive(gun);
        OnPlayer();
    }
    void OnPlayer()
    {
        skeletonAnimationHead = GetComponentInChildren<SkeletonAnimation>();
        skeletonAnimationHead.state.Complete += AnimationComplete;
        skeletonAnimationHead.state.Event += ActiveSkill;
    }
    void DisPlayer()
    {
        skeletonAnimationHead.state.Complete -= AnimationComplete;
        skeletonAnimationHead.state.Event -= ActiveSkill;
    }

    void AnimationComplete(TrackEntry entry)
    {
        // A held gun keeps looping; any other finished animation except idle resets the combo and
        // returns to idle.
        if (!isDeath && !isFocus && entry.animation.name != "idle")
        {
            numberAttack = 0;
            SetAnim("idle", true);
        }
    }

    void ActiveSkill(TrackEntry entry, Spine.Event e)
    {
        if (e.Data.name == "chuyen")
        {
            // The combo stops at 3, so attack4 is the last one.
            if (numberAttack < 3)
            {
                numberAttack++;
            }
        }
        else if (isGun)
        {
            if (e.Data.name == "attack")
            {
                if (countBullet > 0)
                {
                    countBullet--;
                    if (isFocus)
                    {
                        HitEnemyBefore(6f, 0, damagePlayerGun);
                    }
                    else
                    {
                        ShowBullet();
                    }
                }
                else
                {
                    // An empty clip plays an error sound and ends a held shot.
                    AudioController.Instance.SoundErrorGun();
                    Gun6();
                }
            }
        }
        else if (e.Data.name == "attack" || e.Data.name == "attack1" || e.Data.name == "attack2")
        {
            // attack: a hit, attack1: the enemy flies up, attack2: the enemy falls down and the camera shakes
            int way = e.Data.name == "attack" ? 0 : (e.Data.name == "attack1" ? 1 : 2);
            HitEnemyBefore(distanceWp[idWp], way, damagePlayerWp);
            if (way == 2)
            {
                CMR.ShakeCamera();
            }
        }
    }

    void ShowBullet()
    {
        AudioController.Instance.SoundGun1();
        // Gun 3 fires bullet2 (its damage was tripled), 0.8 units ahead and up, pushed with 550
        // the way the player faces.
        GameObject bullet = Instantiate(idGun == 3 ? bullet2 : bullet1, transform.position + new Vector3(isright ? 0.8f : -0.8f, 0.8f, 0), Quaternion.identity);
        bullet.GetComponent<Rigidbody2D>().AddForce((isright ? Vector2.right : -Vector2.right) * 550);
        bullet.transform.localScale = new Vector3(isright ? -1 : 1, 1, 1);
        bullet.GetComponent<BulletController>().damageBullet = damagePlayerGun;
        // Gun 7's bullets keep the type set on their prefab.
        if (idGun != 7)
        {
            bullet.GetComponent<BulletController>().type = idGun;
        }
    }

    // what is ahead, the way the player faces, within reach
    bool InFront(GameObject target, float distanceCanAttack)
    {
        float ahead = isright ? target.transform.position.x - transform.position.x : transform.position.x - target.transform.position.x;
        // Facing right at x = 0 with reach 2, a target at 1.5 is hit; one at -0.5 or 2 is not.
        return ahead >= 0 && ahead < distanceCanAttack;
    }
    void HitEnemyBefore(float distanceCanAttack, int way, int damage)
    {
        // The loops run over copies, so the lists may change during the hits, and every target in
        // reach is hit.
        foreach (GameObject enemy in GameManager.AllEnemy.ToArray())
        {
            if (enemy && InFront(enemy, distanceCanAttack))
            {
                enemy.GetComponent<EnemyController>().Hit_Player(damage, way, isGun, false);
                CheckEffWhenAttack(enemy.GetComponent<EnemyController>());
            }
        }
        foreach (GameObject column in GameManager.AllColumn.ToArray())
        {
            if (column && InFront(column, distanceCanAttack))
            {
                column.GetComponent<Rocket>().getHit(isGun, false);
            }
        }
    }

    void CheckEffWhenAttack(EnemyController ene)
    {
        // Only weapon hits roll for an effect, a maxEff percent chance; the weapon id picks stun,
        // slow, fire or ice, and other ids such as 0 add none.
        if (!isGun && Random.Range(0, 100) < maxEff)
        {
            switch (idWp)
            {
                case 1: case 5: case 7:
                    ene.Sock();
                    break;
                case 2: case 8:
                    ene.Slow();
                    break;
                case 3:
                    ene.Fire(damagePlayerWp);
                    break;
                case 4: case 6: case 9:
                    ene.Ice();
                    break;
            }
        }
    }

    /// <summary>
    /// Pickups by tag: coins and gems add to both this run's drop count and the totals, Def halves
    /// damage taken for 10 s, and Dmg sets GameManager.isDmg for 8 s.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Coin")
        {
            AudioController.Instance.SoundCoin();
            int coin = other.gameObject.GetComponent<CoinDrop>().numberCoin;
            GameObject text = Instantiate(tmC, transform.position + new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(0.4f, 0.8f), 0), Quaternion.identity);
            text.GetComponent<TextmeshBlood>().blood = coin;
            GameManager.coinDrop += coin;
            GameManager.totalCoin += coin;
            Destroy(other.gameObject);
        }
        else if (other.gameObject.tag == "Gem")
        {
            AudioController.Instance.SoundGem();
            Instantiate(tmG, transform.position + new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(0.4f, 0.8f), 0), Quaternion.identity);
            GameManager.gemDrop += 4;
            GameManager.totalGem += 4;
            Destroy(other.gameObject);
        }
        else if (other.gameObject.tag == "Medal")
        {
            AudioController.Instance.SoundGem();
            GameManager.medalDrop++;
            GameManager.totalMedal++;
            Destroy(other.gameObject);
        }
        else if (other.gameObject.tag == "Def")
        {
            AudioController.Instance.SoundItemDef();
            isDef = true;
            effDef.SetActive(true);
            // Cancelling first makes a new pickup restart the timer, so an earlier timer cannot
            // end the new buff.
            CancelInvoke("tangthu");
            Invoke("tangthu", 10f);
            Destroy(other.gameObject);
        }
        else if (other.gameObject.tag == "Dmg")
        {
            AudioController.Instance.SoundItemAttack();
            GameManager.isDmg = true;
            effAtk.SetActive(true);
            CancelInvoke("tangdamage");
            Invoke("tangdamage", 8f);
            Destroy(other.gameObject);
        }
    }
    void tangdamage()
    {
        GameManager.isDmg = false;
        effAtk.SetActive(false);
    }
    void tangthu()
    {
        effDef.SetActive(false);
        isDef = false;
    }

    public void getHit_Enemy(int damage, GameObject _Enemy)
    {
        if (isDeath)
        {
            return;
        }
        // 100 damage becomes 90 to 110; a TalentWp[3] value of 20 adds 20 / 200 = 10 percent, and
        // a TalentDef[0] value of 10 then removes 10 percent: 110 becomes 121, then 109.
        damage = (int)(damage * Random.Range(0.9f, 1.1f));
        damage += (int)((damage * Data.TalentWp[3][GameManager.levelTalentWp[3]]) / 200);
        damage -= (int)((damage * Data.TalentDef[0][GameManager.levelTalentDef[0]]) / 100);
        // dodge is a percent chance; a dodge shows Miss and makes the damage 0, which still passes
        // through SetHealth and the reflection.
        if (Random.Range(0, 100) < dodge)
        {
            damage = 0;
            Instantiate(Resources.Load("TextMeshMiss"), transform.position + new Vector3(Random.Range(-0.3f, 0.3f), Random.Range(1.8f, 2.8f), 0), Quaternion.identity);
        }
        else if (isDef)
        {
            damage /= 2;
        }
        SetHealth(HealthMaxPlayer - damage);
        // The defence talent reflects a percentage of the damage taken back to the attacker; burns
        // and ReturnDamage pass null, so nothing is reflected for them.
        if (GameManager.levelTalentDef[6] > 0 && _Enemy != null)
        {
            _Enemy.GetComponent<EnemyController>().Hit_Player((int)((damage * Data.TalentDef[6][GameManager.levelTalentDef[6]]) / 100), 20, false, false);
        }
        if (damage != 0)
        {
            GameObject text = Instantiate(blood, transform.position + new Vector3(Random.Range(-0.3f, 0.3f), Random.Range(1.8f, 2.8f), 0), Quaternion.identity);
            text.GetComponent<TextmeshBlood>().blood = damage;
            Instantiate(bloodForce, transform.position + new Vector3(Random.Range(-0.1f, 0.1f), Random.Range(0.4f, 0.8f), 0), Quaternion.Euler(0, 0, Random.Range(0, 360)));
        }
        // Once isDeath is set, later hits return at the top and the game is lost only once.
        if (HealthMaxPlayer <= 0)
        {
            isDeath = true;
            SetAnim("fall", false);
            _UIGamePlay.Lose();
        }
    }
    void SetHealth(float health)
    {
        // The clip's x runs from -1 at no health to 0 at full, so half health gives -0.5; isCrazy
        // holds below a fifth of the maximum once gun talent 7 is learned.
        HealthMaxPlayer = Mathf.Min(health, currentHealth);
        clipHealth.ClipRect = new Rect(HealthMaxPlayer / currentHealth - 1, 0, 1, 1);
        GameManager.isCrazy = HealthMaxPlayer < currentHealth / 5 && GameManager.levelTalentGun[7] > 0;
    }
    public void ReturnDamage(int damage)
    {
        // Integer arithmetic: 55 gives 5.
        getHit_Enemy(damage * 10 / 100, null);
    }
    public void AfterEnemyDie()
    {
        if (!isDeath)
        {
            SetHealth(HealthMaxPlayer + hpEnemyDie);
        }
    }
    public void AddExp()
    {
        GameManager.Exp++;
        // Level n needs n * 10 calls; Exp goes back to 0, so nothing is carried into the next
        // level.
        if (GameManager.Exp >= GameManager.levelPlayer * 10)
        {
            GameManager.Exp = 0;
            GameManager.levelPlayer++;
            LevelUp();
        }
    }
    void LevelUp()
    {
        AudioController.Instance.SoundLevelUp();
        SettextLevel();
        GameManager.totalPoint++;
        GameObject levelEff = (GameObject)Instantiate(Resources.Load("Eff/EffLevelUp"), transform.position + new Vector3(0, -0.4f, 0), Quaternion.identity);
        levelEff.transform.parent = transform;
        Destroy(levelEff, 0.8f);
        if (!isDeath)
        {
            // Stats are rebuilt for the new level and health refilled to the new maximum.
            SetDataPlayer();
            SetHealth(currentHealth);
        }
    }

    #region HIEU UNG BOI DEN
    public void Fire()
    {
        // Fire deals six ticks of a hundredth of max health every 0.5 s, and a new fire is ignored
        // while one burns.
        if (!isDeath && !isFire)
        {
            isFire = true;
            countFire = 0;
            Firerun();
            ShowEffFire();
        }
    }
    public void FireBurn()
    {
        // FireBurn deals ten ticks of a fiftieth each second, and a new call restarts the count.
        CancelInvoke("FireBurnRun");
        countF = 0;
        FireBurnRun();
        ShowEffFire();
    }
    void ShowEffFire()
    {
        if (effFire == null)
        {
            effFire = Instantiate(Resources.Load("Eff/EffFire")) as GameObject;
            effFire.transform.parent = transform;
            effFire.transform.localPosition = Vector3.zero;
        }
    }
    void FireBurnRun()
    {
        countF++;
        getHit_Enemy(BurnDamage(50), null);
        if (countF < 10)
        {
            Invoke("FireBurnRun", 1f);
        }
        else
        {
            End();
        }
    }
    void Firerun()
    {
        countFire++;
        getHit_Enemy(BurnDamage(100), null);
        if (countFire < 6)
        {
            Invoke("Firerun", 0.5f);
        }
        else
        {
            End();
        }
    }
    int BurnDamage(int part)
    {
        // With a maximum of 6000 and part 100, a tick is 60, less the TalentDef[5] percent: 20
        // gives 48.
        int dame = (int)(currentHealth / part);
        return dame - (int)((dame * Data.TalentDef[5][GameManager.levelTalentDef[5]]) / 100);
    }
    void End()
    {
        // Both burns share End and effFire, so whichever finishes first clears isFire and removes
        // the effect.
        isFire = false;
        if (effFire != null)
        {
            Destroy(effFire);
        }
    }
    public void Sock()
    {
        if (!isDeath && !isSock)
        {
            // Any slow ends first, so a slow timer cannot restore speed during the 2 second stun.
            CancelInvoke("EndSlow");
            EndSlow();
            isSock = true;
            effSock = Instantiate(Resources.Load("Eff/EffSock")) as GameObject;
            effSock.transform.parent = transform;
            effSock.transform.localPosition = new Vector3(0.06f, 0.8f, 0);
            skeletonAnimationHead.timeScale = 0;
            Invoke("EndSock", 2f);
        }
    }
    void EndSock()
    {
        isSock = false;
        SetCrrAttackSpeed();
        if (effSock != null)
        {
            Destroy(effSock);
        }
    }
    public void Slow()
    {
        if (!isDeath && !isSock && !isSlow)
        {
            isSlow = true;
            effSlow = Instantiate(Resources.Load("Eff/EffSlow")) as GameObject;
            effSlow.transform.parent = transform;
            effSlow.transform.localPosition = new Vector3(0.03f, 0.3f, 0);
            // This halves the active model's current scale, while EndSlow and EndSock reset both
            // models to their table speeds.
            skeletonAnimationHead.timeScale = skeletonAnimationHead.timeScale / 2;
            Invoke("EndSlow", 3f);
        }
    }
    void EndSlow()
    {
        isSlow = false;
        SetCrrAttackSpeed();
        if (effSlow != null)
        {
            Destroy(effSlow);
        }
    }
    void SetCrrAttackSpeed()
    {
        playerchild[0].GetComponent<SkeletonAnimation>().timeScale = atkSpeedWp;
        playerchild[1].GetComponent<SkeletonAnimation>().timeScale = atkSpeedGun;
    }
    #endregion

    public void DmgAfterCrit()
    {
        GameManager.isCR = true;
        CancelInvoke("EndCrit");
        // A new crit restarts the 3 second window.
        Invoke("EndCrit", 3f);
    }
    void EndCrit()
    {
        GameManager.isCR = false;
    }
    public void InstanceCombo()
    {
        combo.gameObject.SetActive(true);
        combo.ComBoIncrease();
    }
    public void InstanceShieldBlockPlayer()
    {
        // Only one shield exists at a time; a new one replaces the old and restarts its 10
        // seconds.
        if (shieldBlock != null)
        {
            Destroy(shieldBlock);
        }
        posShield = transform.position;
        shieldBlock = Instantiate(bigShieldBlock, new Vector3(posShield.x, -2, 0), Quaternion.identity);
        GameManager.isBlock = true;
        CancelInvoke("AfterBlockPlayer");
        Invoke("AfterBlockPlayer", 10f);
    }
    void AfterBlockPlayer()
    {
        GameManager.isBlock = false;
        if (shieldBlock != null)
        {
            Destroy(shieldBlock);
        }
    }
}
