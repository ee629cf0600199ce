/*
 * Drives one enemy in a 2D side-on fight. Each frame Update picks a target (the player, or in
 * defense mode whichever of player and tower is nearer along x), measures the horizontal gap, and
 * hands control to one routine chosen by typeOfEnemy. Those routines only set velocity, facing,
 * flags and Spine animations. The Spine Complete and Event callbacks registered in Start deal the
 * hits, fire the projectiles and reset the flags. Damage comes in through Hit_Player, Fire and
 * LightingHit, is scaled in Showblood, and once health reaches zero leads to the death effects,
 * drops, mission counters and EnemyKilled.
 */
using DG.Tweening;
using Spine;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyController : MonoBehaviour
{
    /// <summary>
    /// Looked up by the "Player" tag in OnEnable, FindPlayer and ChangeTarget. Many attack helpers
    /// read it directly even in defense mode, where _target may be the tower.
    /// </summary>
    protected GameObject player;
    protected GameObject _UIGamePlay;
    /// <summary>
    /// What this enemy chases and measures distance against. In story mode it stays null until
    /// FindPlayer sees the player within 40 units along x, and Update runs no behaviour while it is
    /// null.
    /// </summary>
    protected GameObject _target;

    /// <summary>
    /// Raised from Hit_Player only on the call where health first drops to zero or below; isdeath
    /// keeps it from being raised twice.
    /// </summary>
    public event System.EventHandler EnemyKilled;

    /// <summary>
    /// False while a flinch, knockdown or fly reaction plays. AnimationComplete and End set it back
    /// to true. Most movement and attack branches require it, so false freezes the AI.
    /// </summary>
    protected bool isComplete = true;
    /// <summary>
    /// Projectile prefabs used by the spawn helpers. For type 34, bullet is the fire object that
    /// FirePlayer attaches to the body. For type 39, bullet2 is the laser whose LineRenderer is set
    /// per shot.
    /// </summary>
    public GameObject bullet, bullet2;
    protected GameObject lazeBoss;
    /// <summary>
    /// bloodforce is spawned on every damaging hit and destroyed after 0.5 seconds; barHP is hidden
    /// when the enemy dies.
    /// </summary>
    public GameObject bloodforce, barHP;
    /// <summary>
    /// Absolute x gap to _target, rewritten every frame in Update. Vertical alignment is checked
    /// separately where an attack needs it. Witch overwrites it with the gap to the ally it is
    /// healing.
    /// </summary>
    protected float distance;
    public float speed;
    protected float crrSpeed;
    /// <summary>
    /// Below distanceAttack the attack branches engage; above distanceAttackNone the attack flags
    /// are released. The SetData methods shift both by the same random offset, so the gap between
    /// them never changes.
    /// </summary>
    public float distanceAttack, distanceAttackNone;
    /// <summary>
    /// Holds current health, not a maximum: Showblood subtracts from it, BuffHP adds to it, and
    /// death triggers at zero or below. currentHealthMax keeps the starting full value for
    /// percentages and the health bar.
    /// </summary>
    public float HealthMaxEnemy;
    protected float currentHealthMax;
    protected float currentTime;
    /// <summary>
    /// critWp and critGun are percent chances, each compared with a roll of 0..99 in randomCrit.
    /// percentCrit is the shared bonus from skin and pet that both include.
    /// </summary>
    protected float critWp, critGun, percentCrit;
    /// <summary>
    /// AItype picks EnemyNorMal's pattern: 0 closes in and attacks, 1 attacks from range and backs
    /// off when too close, any other value leaps with attack2 and uses attack1 up close.
    /// </summary>
    public int AItype, typeOfEnemy;
    /// <summary>
    /// idColor indexes colorE, so it must stay within 0..3. idWear is passed to
    /// EnemyEquipmentClothes.Equipment, and both are copied onto enemies spawned when this one
    /// breaks apart.
    /// </summary>
    public int damageEnemy, idColor, idWear;
    /// <summary>
    /// typeMove sets the retreat direction for AItype 1 (0 left, 1 right). randomAtk selects the
    /// boss attack in Boss. coinDrop is the base coin count for drops.
    /// </summary>
    protected int randomHurt, countFall, typeMove, randomAtk, crrStage, coinDrop;
    /// <summary>
    /// countBullet counts attack events within one animation and is reset by AnimationComplete;
    /// countAtk counts completed attacks of type 35 to schedule its slam.
    /// </summary>
    protected int countBullet, countAtk;
    protected int idMap;
    /// <summary>
    /// One tenth of starting health; each BuffHP restores this amount.
    /// </summary>
    protected int HP;
    /// <summary>
    /// Four tints; SetColor applies colorE[idColor] to the body slots.
    /// </summary>
    [SerializeField] Color[] colorE = new Color[] { new Color(55 / 255f, 0f, 80 / 255f, 1f), new Color(86 / 255f, 26 / 255f, 0f, 1f), new Color(0f, 65 / 255f, 63 / 255f, 1f), new Color(6 / 255f, 4 / 255f, 73 / 255f, 1f) };
    /// <summary>
    /// Base health indexed by typeOfEnemy. SetData* multiplies it by a hesoH entry to get starting
    /// health, e.g. type 0 (600) at stage 2 (hesoH 1) gives 600 health and HP 60.
    /// </summary>
    [SerializeField] float[] healthAllEnemy = { 600, 700, 450, 500, 1200, 2500, 600, 550, 850, 900, 1300, 1100, 1000, 600, 700, 1050, 1000, 4000, 1200, 1800, 1000, 1100, 500, 450, 3000, 0, 0, 0, 0, 0, 0, 8000, 12000, 12000, 12000, 12000, 12000, 12000, 12000, 12000, 15000, 20000, 25000, 25000, 30000, 30000, 30000 };
    /// <summary>
    /// Health multipliers indexed by stage number. SetDataEnemy reads GameManager.stage,
    /// SetDataEndless always reads entry 165 and SetDataDefense always reads entry 38.
    /// </summary>
    [SerializeField] float[] hesoH = { 0.6f, 0.8f, 1f, 1.4f, 1.8f, 2f, 2.5f, 3f, 4f, 4.5f, 5f, 5.5f, 6f, 7f, 8f, 8.5f, 9f, 10f, 11f, 12f, 15f, 18f, 20f, 24f, 27f, 30f, 33f, 35f, 38f, 40f, 45f, 50f, 55f, 60f, 65f, 70f, 80f, 90f, 100f, 110f, 110f, 120f, 130f, 140f, 150f, 160f, 170f, 180f, 200f, 220f, 220f, 330f, 400f, 450f, 500f, 520f, 550f, 580f, 600f, 620f, 620f, 650f, 680f, 720f, 750f, 780f, 820f, 850f, 880f, 920f, 940f, 980f, 1000f, 1050f, 1100f, 1140f, 1180f, 1220f, 1260f, 1300f, 1330f, 1350f, 1380f, 1400f, 1440f, 1480f, 1500f, 1540f, 1580f, 1600f, 1650f, 1700f, 1750f, 1800f, 1850f, 1900f, 1950f, 2000f, 2000f, 2000f, 2030f, 2050f, 2080f, 2100f, 2140f, 2180f, 2200f, 2240f, 2280f, 2300f, 2350f, 2400f, 2450f, 2500f, 2550f, 2600f, 2650f, 2700f, 2800f, 2900f, 2900f, 3000f, 3100f, 3200f, 3300f, 3400f, 3400f, 3500f, 3600f, 3600f, 3600f, 3800f, 3800f, 4000f, 4000f, 4200f, 4200f, 4400f, 4600f, 5500f, 4800f, 4800f, 5000f, 5000f, 5400f, 5400f, 5800f, 5800f, 6500f, 7500f, 20f, 40f, 75f, 250f, 550f, 1000f, 1400f, 2200f, 3000f, 3800f, 4500f, 5500f, 7000f, 9000f, 12000f, 150f };
    /// <summary>
    /// Base damage per typeOfEnemy. It is multiplied by the matching hesoD entry and truncated to
    /// int, e.g. type 1 (60) at stage 4 (hesoD 1) gives damageEnemy 60.
    /// </summary>
    [SerializeField] float[] damageAllEnemy = { 50, 60, 60, 70, 80, 45, 20, 90, 100, 110, 150, 120, 80, 90, 70, 110, 50, 140, 0, 180, 120, 100, 60, 50, 70, 0, 0, 0, 0, 0, 0, 320, 250, 250, 300, 300, 400, 400, 400, 350, 350, 280, 420, 320, 350, 300 };
    [SerializeField] float[] hesoD = { 0.5f, 0.6f, 0.7f, 0.8f, 1f, 1, 1.2f, 1.2f, 1.5f, 1.5f, 1.6f, 1.8f, 1.8f, 2f, 2f, 2.2f, 2.4f, 2.6f, 2.8f, 3f, 3.2f, 3.4f, 3.6f, 3.8f, 4f, 4.4f, 4.8f, 5.4f, 5.8f, 6f, 6.5f, 7.5f, 8.5f, 10f, 12f, 14f, 16f, 18f, 20f, 24f, 22f, 25f, 28f, 30f, 32f, 35f, 38f, 40f, 42f, 45f, 44f, 46f, 46f, 47f, 48f, 48f, 50f, 53f, 55f, 60f, 62f, 65f, 68f, 70f, 72f, 75f, 78f, 80f, 82f, 85f, 85f, 88f, 92f, 96f, 100f, 104f, 108f, 112f, 116f, 120f, 122f, 124f, 126f, 130f, 134f, 138f, 142f, 144f, 146f, 150f, 153f, 156f, 159f, 162f, 165f, 168f, 171f, 174f, 177f, 180f, 180f, 184f, 186f, 190f, 194f, 198f, 202f, 204f, 206f, 210f, 213f, 216f, 219f, 222f, 225f, 228f, 231f, 234f, 237f, 240f, 245f, 250f, 255f, 260f, 265f, 270f, 275f, 280f, 290f, 350f, 310f, 320f, 330f, 340f, 350f, 360f, 370f, 380f, 390f, 550f, 420f, 440f, 460f, 480f, 500f, 520f, 540f, 560f, 580f, 700f, 7, 14, 18, 38, 75f, 100f, 140f, 210f, 260f, 340f, 420f, 500f, 650f, 800f, 1100f, 24 };
    /// <summary>
    /// isdeath is set once on death and cleared again in OnEnable. isShield and isInstance both
    /// make Hit_Player skip damage. isInstance is set on enemies respawned from a dead one and
    /// cleared when their "up" animation completes.
    /// </summary>
    public bool isdeath, isFall, isShield, isInstance;

    /// <summary>
    /// Together these flags are the state machine: the behaviour routines set them, and
    /// AnimationComplete and End clear most of them. isHS and havecrit hold the crit result for the
    /// hit currently being processed.
    /// </summary>
    protected bool isattack, ishurt, isSkill, isAttacking, isAtking, isFly, isRun, isRight, isMove, isDown, isJump, isHS, havecrit;
    public SkeletonAnimation skeletonAnimationHead;
    /// <summary>
    /// Movement routines overwrite only the x velocity each frame and keep y, so gravity and
    /// knockback forces still act vertically.
    /// </summary>
    public Rigidbody2D rigi;

    public Transform pointAttack, pointEnd;
    /// <summary>
    /// Spawn points for ShowBulletBoss5, indexed by countBullet.
    /// </summary>
    public Transform[] pointAtkBoss5;
    /// <summary>
    /// Health bar shown by clipping. ClipRect.x grows by damage / currentHealthMax on each hit and
    /// shrinks on heals; 0 shows a full bar.
    /// </summary>
    public tk2dClippedSprite ClipHealthEnemy;

    /// <summary>
    /// Snapshot of a target position, used as the fixed destination of the charge and dash tweens
    /// so they don't follow a moving target.
    /// </summary>
    protected Vector3 posPlayer;
    Tween _flyTween;
    Vector3 vecAngleFow;
    /// <summary>
    /// Once set, Update stops running the behaviour routines; the run tween from Killyourself and
    /// its EndRun callback take over.
    /// </summary>
    bool isKillyourself;
    /// <summary>
    /// The multipliers and wave passed to SetDataEndless or SetDataDefense are kept so that enemies
    /// spawned on this one's death get the same scaling.
    /// </summary>
    float crrhpB, crrdmgB; int cWave =0;GameObject _tower;
    /// <summary>
    /// Advanced by "chuyen" animation events. Together with next, it chooses which stage of the
    /// BossStick combo plays.
    /// </summary>
    protected int countAttack;
    /// <summary>
    /// Horizontal speed used when AItype 1 backs away from a close target.
    /// </summary>
    public float speedA;

    //WITCH
    GameObject target;
    /// <summary>
    /// Aim angle and direction stored by TinhAngle, then read by SetWayBullet when the attack event
    /// fires.
    /// </summary>
    float angle;
    /// <summary>
    /// isRay stays true from FirePlayer until the "end" event; while it is true, Update raycasts
    /// damage every frame. next is set by a "chuyen" event to let BossStick move to the next combo
    /// stage.
    /// </summary>
    bool isRay, next;
    /// <summary>
    /// Fire object parented to this enemy, destroyed by the "end" event or when the game is paused.
    /// </summary>
    GameObject firee;
    /// <summary>
    /// Counts the arc shots of the current type 37 attack2; each one lands 1.2 units further out,
    /// and AnimationComplete resets it.
    /// </summary>
    int countbulletBoss7;
    /// <summary>
    /// The most recently thrown poison projectile, which ExplodeSlow bursts when its path ends.
    /// </summary>
    GameObject hm;
    /// <summary>
    /// Two-point path buffer for the DOPath shots: [0] is the apex the curve passes through, [1] is
    /// the landing point.
    /// </summary>
    private Vector3[] posAttack = new Vector3[2];

    //Blood
    public GameObject blood, bloodCrit;
    /// <summary>
    /// Incremented on the first melee hit that gets the TalentWp[5] bonus and never reset here, so
    /// only that first hit gets it.
    /// </summary>
    int countHit;

    /// <summary>
    /// Set in Hit_Player before Showblood and the death code read it, so it always describes the
    /// current hit.
    /// </summary>
    bool isGun;
    public GameObject coin, gem;
    /// <summary>
    /// Status effect visual attached by Fire, Sock, Ice or Slow; End destroys it.
    /// </summary>
    GameObject eff;
    /// <summary>
    /// isFire is set by any of Fire, Sock, Ice or Slow and blocks the others from starting until
    /// End clears it. countFire and dmgFire drive the burn ticks.
    /// </summary>
    protected bool isFire;int countFire, dmgFire;

    /// <summary>
    /// Runs on every enable, so the tag lookups and the isdeath reset also happen when a pooled or
    /// disabled object comes back.
    /// </summary>
    private void OnEnable()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        _UIGamePlay = GameObject.FindGameObjectWithTag("UIGamePlay");
        isdeath = false;
    }
    // Use this for initialization
    public virtual void Start()
    {
        // Complete fires when a non-interrupted animation reaches its end and is routed to
        // AnimationComplete, which resets state. Event fires at keyframes and is routed to
        // ActiveSkill, which is where every attack actually lands.
        skeletonAnimationHead.state.Complete += AnimationComplete;
        skeletonAnimationHead.state.Event += ActiveSkill;
        crrStage = GameManager.stage;
        // Integer division groups stages in tens, e.g. stage 23 gives idMap 2, so idWear is rolled
        // from 2..4.
        idMap = crrStage / 10;
        // Only skins 1 and 4 give a crit bonus; any other skin leaves percentCrit at its default
        // of 0. Skin level 1 reads index 0 of the table.
        switch(GameManager.idSkin)
        {
            case 1:
                percentCrit= Data.specialSkin[1][GameManager.levelSkin[1]-1];
                break;
            case 4:
                percentCrit = Data.specialSkin[4][GameManager.levelSkin[4]-1];
                break;
        }
        if (GameManager.idPet == 3)
        {
            percentCrit += 10;
        }
        // The gun and weapon tables are read at level-1, the talent tables at the raw level. Both
        // crit chances add the same percentCrit.
        critGun = Data.critchanceGun[GameManager.idGun][GameManager.levelGun[GameManager.idGun]-1];
        critGun += percentCrit + Data.TalentGun[1][GameManager.levelTalentGun[1]];
        critWp = Data.critchanceWp[GameManager.idWp][GameManager.levelWeapon[GameManager.idWp]-1];
        critWp += percentCrit + Data.TalentWp[1][GameManager.levelTalentWp[1]];
        // Type 18 starts in its skill phase. Witch chases _target and plays attack1, whose event
        // calls InstanceBlockShield. When that completes, AnimationComplete clears isSkill for 15
        // seconds, during which the enemy seeks wounded allies instead.
        if (typeOfEnemy == 18)
        {
            isSkill = true;
        }
        // Regular types except 15, 16 and 17 get a tint and clothes; those three and every type
        // from 31 up only get the spawn flash.
        if (typeOfEnemy < 31 && typeOfEnemy != 15 && typeOfEnemy != 16 && typeOfEnemy != 17)
        {
           
            // A fresh spawn rolls its own colour and clothes. An enemy spawned by AfterShieldDie
            // arrives with isInstance true and inherited idWear and idColor, so it only applies
            // them and gets no spawn flash or shield window.
            if (!isInstance)
            {
                idColor = Random.Range(0, 4);
                // A roll of 0..99 below 97 (97 in 100) picks clothes from the map band; the other
                // 3 rolls give idWear 10.
                int randomWear = Random.Range(0, 100);
                
                if (randomWear < 97)
                {

                    // Integer Random.Range excludes its upper bound: map 0 gives 0..2, map 4 gives
                    // 5..7, map 5 gives 7..9, and any map beyond 5 gives 0..9.
                    switch (idMap)
                    {
                        case 0:
                            idWear = Random.Range(0, 3);
                            break;
                        case 1:
                            idWear = Random.Range(1, 4);
                            break;
                        case 2:
                            idWear = Random.Range(2, 5);
                            break;
                        case 3:
                            idWear = Random.Range(3, 6);
                            break;
                        case 4:
                            idWear = Random.Range(5, 8);
                            break;
                        case 5:
                            idWear = Random.Range(7, 10);
                            break;
                        default:
                            idWear = Random.Range(0, 10);
                            break;
                    }
                    
                }
                else
                {
                    idWear = 10;
                }
                SetColor();
                GetComponent<EnemyEquipmentClothes>().Equipment(idWear);
                
                // Starts the 0.3 second damage immunity and the "Show" effect for new spawns.
                InstanceEffShow();
            }
            else
            {
                SetColor();
                GetComponent<EnemyEquipmentClothes>().Equipment(idWear);
            }
            
            // The charge starts 10, 11 or 12 seconds after spawn, since the integer range excludes
            // 13. Showblood can trigger it earlier.
            if (typeOfEnemy == 11)
            {
                Invoke("Killyourself", Random.Range(10, 13));
            }
        }
        else
        {
            InstanceEffShow();
        }
        // Stats come from the tables only in story stages. For endless (stage 165) and defense,
        // SetDataEndless or SetDataDefense must have been called, since nothing here sets health.
        // Example: stage 20 gives coinDrop 14, and pet 0 raises it to 21.
        if (!GameManager.isDefense && crrStage<165)
        {
            SetDataEnemy();
            coinDrop = crrStage / 2 + 4;
            if (GameManager.idPet == 0)
            {
                coinDrop += coinDrop / 2;
            }
        }
        // Random first retreat direction for AItype 1 until the arena bounds in EnemyNorMal
        // override it.
        typeMove = Random.Range(0, 2);
    }
    /// <summary>
    /// Charge for type 11: snapshot the target's x, run there with up to 0.8 units of jitter, then
    /// EndRun plays attack2, whose event explodes the enemy. The CancelInvoke matters when
    /// Showblood triggers the charge early, so the timer from Start doesn't start a second charge.
    /// </summary>
    void Killyourself()
    {
        isKillyourself = true;
        if (!GameManager.isDefense)
        {
            posPlayer = player.transform.position;
        }
        else
        {
            posPlayer = _target.transform.position;
        }
        
        int randomRun = Random.Range(0, 2);
        if (randomRun == 0)
        {
            SetAnim("run2", true);
        }
        else
        {
            SetAnim("run3", true);
        }
        // With SetSpeedBased the 3 is a speed of 3 units per second rather than a duration, e.g. a
        // 9 unit gap takes 3 seconds.
        transform.DOMoveX(posPlayer.x+Random.Range(-0.8f,0.8f), 3).SetSpeedBased(true).SetEase(Ease.Linear).OnComplete(EndRun);
        CancelInvoke("Killyourself");
    }

    /// <summary>
    /// Skipped if the enemy died during the run. Otherwise the enemy becomes immune to damage and
    /// plays attack2; its attack event spawns the explosion and destroys this object.
    /// </summary>
    void EndRun()
    {
        if (!isdeath)
        {
            isShield = true;
            SetAnim("attack2", false);
        }
    }
    /// <summary>
    /// Tints Spine slots by name. Type 12 skips the dau3, dau5 and chan group, and type 18 skips
    /// dau3 and chan2. Every other slot is looked up for all tinted types.
    /// </summary>
    void SetColor()
    {
        Color cE = colorE[idColor];
        skeletonAnimationHead.skeleton.FindSlot("than").SetColor(cE);
        skeletonAnimationHead.skeleton.FindSlot("dau").SetColor(cE);
        skeletonAnimationHead.skeleton.FindSlot("dau2").SetColor(cE);
        skeletonAnimationHead.skeleton.FindSlot("dau4").SetColor(cE);
        if (typeOfEnemy != 12)
        {
            if (typeOfEnemy != 18)
            {
                skeletonAnimationHead.skeleton.FindSlot("dau3").SetColor(cE);
                skeletonAnimationHead.skeleton.FindSlot("chan2").SetColor(cE);
            }
            skeletonAnimationHead.skeleton.FindSlot("dau5").SetColor(cE);
            skeletonAnimationHead.skeleton.FindSlot("chan").SetColor(cE);
            skeletonAnimationHead.skeleton.FindSlot("chan3").SetColor(cE);
            skeletonAnimationHead.skeleton.FindSlot("chan4").SetColor(cE);
        }
        skeletonAnimationHead.skeleton.FindSlot("tay").SetColor(cE);
        skeletonAnimationHead.skeleton.FindSlot("tay2").SetColor(cE);
        skeletonAnimationHead.skeleton.FindSlot("tay3").SetColor(cE);
        skeletonAnimationHead.skeleton.FindSlot("tay4").SetColor(cE);
    }
    /// <summary>
    /// The shield coroutine and a 0.5 second "Show" effect centred on the enemy run together.
    /// </summary>
    void InstanceEffShow()
    {
        StartCoroutine(afterInstance());
        GameObject _givePrefabs = Instantiate(Resources.Load("Show")) as GameObject;
        _givePrefabs.transform.parent = transform;
        _givePrefabs.transform.localPosition = Vector3.zero;
        Destroy(_givePrefabs, 0.5f);
    }
    /// <summary>
    /// Grants 0.3 seconds of immunity, then clears isShield whatever else set it in the meantime.
    /// </summary>
    IEnumerator afterInstance()
    {
        isShield = true;
        yield return new WaitForSeconds(0.3f);
        isShield = false;
    }
    /// <summary>
    /// Example, type 0 at stage 10: health 600 × hesoH[10] 5 = 3000, HP 300, damage 50 × hesoD[10]
    /// 1.6 = 80.
    /// </summary>
    void SetDataEnemy()
    {
        HealthMaxEnemy = healthAllEnemy[typeOfEnemy] * hesoH[crrStage];
        
        damageEnemy = (int)(damageAllEnemy[typeOfEnemy] * hesoD[crrStage]);
        // The same offset (−0.05..0.2) moves both ranges, so attack start and release stay the
        // same distance apart.
        float distanceOffset = Random.Range(-0.05f, 0.2f);
        distanceAttack += distanceOffset;
        distanceAttackNone += distanceOffset;
        HP = (int)(HealthMaxEnemy / 10f);
        // Adds 0..0.4 to the speed; crrSpeed keeps the result so Slow, Sock and Ice can cut speed
        // and End can restore it.
        speed += Random.Range(0f, 0.4f);
        crrSpeed = speed;
        currentHealthMax = HealthMaxEnemy;
    }
    /// <summary>
    /// Endless scaling: stage 165 table entries times the passed multipliers. Start skips
    /// SetDataEnemy at stage 165 and in defense, so these values survive. Coins: numbercoin 10
    /// becomes 15 with pet 0, then a TalentDef[8] percent is added if that talent is learned.
    /// </summary>
    public void SetDataEndless(float hpB,float dmgB,int  numbercoin)
    {
        HealthMaxEnemy = 0;
        damageEnemy = 0;
        crrhpB = hpB;
        crrdmgB = dmgB;
        HealthMaxEnemy = healthAllEnemy[typeOfEnemy] * hesoH[165]*hpB;
        
        damageEnemy = (int)(damageAllEnemy[typeOfEnemy] * hesoD[165]*dmgB);
        // The offset range here reaches −0.1, wider than story mode's −0.05.
        float distanceOffset = Random.Range(-0.1f, 0.2f);
        distanceAttack += distanceOffset;
        distanceAttackNone += distanceOffset;
        HP = (int)(HealthMaxEnemy / 10f);
        speed += Random.Range(0f, 0.4f);
        crrSpeed = speed;
        currentHealthMax = HealthMaxEnemy;
        
        coinDrop = numbercoin;
        if (GameManager.idPet == 0)
        {
            coinDrop += coinDrop / 2;
        }
        if(GameManager.levelTalentDef[8] > 0)
        {
            coinDrop += (int)(coinDrop * Data.TalentDef[8][GameManager.levelTalentDef[8]]/100f);
        }
    }
    /// <summary>
    /// Defense scaling uses the fixed entry 38 of both multiplier tables. cWave is kept for the
    /// diamond drops.
    /// </summary>
    public void SetDataDefense(float hpB, float dmgB,int countwave)
    {
        HealthMaxEnemy = 0;
        damageEnemy = 0;
        crrhpB = hpB;
        crrdmgB = dmgB;
        HealthMaxEnemy = healthAllEnemy[typeOfEnemy] * hesoH[38] * hpB;

        damageEnemy = (int)(damageAllEnemy[typeOfEnemy] * hesoD[38] * dmgB);
        float distanceOffset = Random.Range(-0.1f, 0.2f);
        distanceAttack += distanceOffset;
        distanceAttackNone += distanceOffset;
        HP = (int)(HealthMaxEnemy / 10f);
        speed += Random.Range(0f, 0.4f);
        crrSpeed = speed;
        cWave = countwave;
        currentHealthMax = HealthMaxEnemy;
    }
    /// <summary>
    /// Depth follows x: larger x gives a more negative z, e.g. x = 5 gives z = −0.05.
    /// </summary>
    private void Update()
    {
        transform.position = new Vector3(transform.position.x, transform.position.y, -transform.position.x/100);
        // Story mode keeps retrying FindPlayer until the player is in range, then keeps that
        // target. Defense picks between player and tower again every frame.
        if (!GameManager.isDefense)
        {
            if (_target == null)
            {
                FindPlayer();
            }

            else
            {
                distance = Mathf.Abs(transform.position.x - _target.transform.position.x);
            }
        }
         else
        {
            ChangeTarget();
            if (_target != null)
            {
                distance = Mathf.Abs(transform.position.x - _target.transform.position.x);
            }
          
           
        }
        // Dead, charging or targetless enemies run no behaviour. currentTime only advances here
        // and acts as the attack cooldown; AnimationComplete and AfterMet reset it to 0.
        if (!isdeath && !isKillyourself && _target != null)
        {
            if (!GameManager.isStop)
            {
                currentTime += Time.deltaTime;
                // Dispatch: types below 31 use EnemyNorMal (18 uses Witch), 40 uses BossStick, and
                // every other type uses Boss plus the fire raycast while isRay is set.
                if (typeOfEnemy < 31)
                {
                    if(typeOfEnemy != 18)
                    {
                        EnemyNorMal();
                    }
                    else
                    {
                        Witch();
                    }
                }
                else if(typeOfEnemy == 40)
                {
                    BossStick();
                }
                else
                {
                    Boss();
                    if (isRay)
                    {
                        RayFireBoss4();
                    }
                }
            }
            else
            {
                // While the game is stopped, living enemies idle and any active fire object is
                // removed.
                SetAnim("idle", true);
                if(firee != null)
                {
                    Destroy(firee);
                }
            }
            
        }
    }
    #region DEFENSE
    /// <summary>
    /// Looks both objects up by tag every frame. A tie goes to the tower because of &gt;=, e.g.
    /// player 4 away and tower 4 away targets the tower.
    /// </summary>
    void ChangeTarget()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        float disP = Mathf.Abs(transform.position.x - player.transform.position.x);
        _tower = GameObject.FindGameObjectWithTag("MyTower");
        float disT= Mathf.Abs(transform.position.x - _tower.transform.position.x);
        if(disP >= disT)
        {
            _target = _tower;
        }
        else
        {
            _target = player;
        }
    }
    #endregion
    #region  Boss4
    /// <summary>
    /// While the fire object is out, casts 3.6 units from 0.9 above the pivot, in the facing
    /// direction, against the Player layer only. Every frame with a hit deals a fixed 150, or 300
    /// from stage 150, independent of damageEnemy.
    /// </summary>
    void RayFireBoss4()
    {
        RaycastHit2D hit;
        if (isRight)
        {
            hit = Physics2D.Raycast(transform.position + new Vector3(0f, 0.9f, 0f), Vector2.right, 3.6f, 1 << LayerMask.NameToLayer("Player"));
        }
        else
        {
            hit = Physics2D.Raycast(transform.position + new Vector3(0f, 0.9f, 0f), -Vector2.right, 3.6f, 1 << LayerMask.NameToLayer("Player"));
        }

        // Editor-only rays of one unit drawn in both directions regardless of facing; they don't
        // change the cast.
        Debug.DrawRay(transform.position + new Vector3(0f, 0.9f, 0f), Vector2.right, Color.blue);
        Debug.DrawRay(transform.position + new Vector3(0f, 0.9f, 0f), -Vector2.right, Color.white);
        if (hit.collider != null)
        {
            if(crrStage < 150)
            {
                hit.collider.GetComponent<PlayerController>().getHit_Enemy(150, gameObject);
            }
            else
            {
                hit.collider.GetComponent<PlayerController>().getHit_Enemy(300, gameObject);
            }
            
        }
    }
    #endregion
    #region Enemy1
    /// <summary>
    /// Chase step: runs toward the target only while no action flag is set. Types below 31 other
    /// than 16 face right with flipX false; the remaining types use the opposite flip.
    /// </summary>
    void EnemyNorMal()
    {
        if (!isattack && !ishurt && isComplete && !isAttacking && !isFall && !isFly && !isRun && !isJump)
        {
            
                if (transform.position.x < _target.transform.position.x)
                {
                    rigi.velocity = new Vector2(speed, rigi.velocity.y);
                    if (typeOfEnemy < 31 && typeOfEnemy != 16)
                    {
                        skeletonAnimationHead.skeleton.flipX = false;
                    }
                    else
                    {
                        skeletonAnimationHead.skeleton.flipX = true;
                    }
                    SetAnim("run", true);
                }
                else
                {
                    rigi.velocity = new Vector2(-speed, rigi.velocity.y);
                    if (typeOfEnemy < 31 && typeOfEnemy != 16)
                    {
                        skeletonAnimationHead.skeleton.flipX = true;
                    }
                    else
                    {
                        skeletonAnimationHead.skeleton.flipX = false;
                    }
                    SetAnim("run", true);
                }
            
        }

        // AItype 0: in range, stop and face the target (not mid-swing), then attack after 1.5
        // seconds of cooldown and idle until then.
        if (AItype == 0)
        {
            if (distance < distanceAttack && _target != null && !ishurt && isComplete && !isFall && !isFly)
            {

                isattack = true;
                rigi.velocity = new Vector2(0, rigi.velocity.y);
                if (!isAttacking)
                {
                    FlipEnemy();
                }
                // At exactly 1.5 neither branch runs and the current animation stays. The idle in
                // between matters because SetAnim won't restart an animation that is already
                // current, so back-to-back attack1 needs it.
                if (currentTime > 1.5f)
                {
                    // Type 9 aims only when a new swing starts, so SetWayBullet uses the angle
                    // from the start of the attack even if the target moves.
                    if ((typeOfEnemy == 9 && !isAttacking))
                    {
                        TinhAngle();
                    }
                    isAttacking = true;
                    SetAnim("attack1", false);
                }
                else if (currentTime < 1.5f)
                {
                    SetAnim("idle", true);
                }
            }
        }
        else if (AItype == 1)
        {

            // AItype 1 attacks only between distanceAttack and a threshold redrawn each frame from
            // 3..3.4. When the target is closer than 3.5 it backs off at speedA.
            if (distance < distanceAttack && distance > Random.Range(3f, 3.4f) && _target != null && !ishurt && isComplete && !isFall && !isFly && !isRun)
            {
                isattack = true;
                rigi.velocity = new Vector2(0, rigi.velocity.y);
                if (!isAttacking)
                {
                 FlipEnemy();
                }
                if (currentTime > 1.5f)
                {
                    isAttacking = true;
                    SetAnim("attack1", false);
                    
                }
                else if (currentTime < 1.5f)
                {
                    SetAnim("idle", true);
                }
            }
          
            else if (distance < 3.5f && _target != null && !ishurt && isComplete && !isFall && !isFly && !isAttacking)
            {
                isRun = true;
                // Arena bounds flip the retreat: past x 18 it flees left, below −11 it flees
                // right. isRun keeps it fleeing until the gap exceeds 3.5.
                if(transform.position.x> 18)
                {
                    typeMove = 0;
                }
                if(transform.position.x < -11)
                {
                    typeMove = 1;
                }
                if(typeMove == 0)
                {
                    rigi.velocity = new Vector2(-speedA, rigi.velocity.y);
                    skeletonAnimationHead.skeleton.flipX = true;
                }
                else
                {
                    rigi.velocity = new Vector2(speedA, rigi.velocity.y);
                    skeletonAnimationHead.skeleton.flipX = false;
                }
                   
                SetAnim("run", true);
            }
            else if (distance > 3.5f && _target != null)
            {
                isRun = false;
            }
           

        }
        else
        {
            
             // Leap attack for the remaining AItypes: at a gap of 2 to 3, attack2 plays once the
             // cooldown passes, with isJump set (which also blocks flinches). Before that it keeps
             // running toward the target.
             if (distance < 3 && distance >= 2 && _target != null && !ishurt && isComplete && !isJump && !isFall && !isFly)
            {

                isattack = true;
                rigi.velocity = new Vector2(0, rigi.velocity.y);
                if (!isAttacking)
                {
                    FlipEnemy();
                }
                if (currentTime > 1.5f)
                {
                    isAttacking = true;
                    isJump = true;
                    SetAnim("attack2", false);
                }
                else if (currentTime < 1.5f)
                {
                    if (transform.position.x < _target.transform.position.x)
                    {
                        rigi.velocity = new Vector2(speed, rigi.velocity.y);
                    skeletonAnimationHead.skeleton.flipX = false;
                    SetAnim("run", true);
                    }
                    else
                    {
                        rigi.velocity = new Vector2(-speed, rigi.velocity.y);
                    skeletonAnimationHead.skeleton.flipX = true;
                    SetAnim("run", true);
                    }
                }
            }
            // Melee band under 1.3 uses a shorter 1 second cooldown. It can't overlap the 2 to 3
            // leap band.
            if (distance < 1.3f && _target != null && !ishurt && isComplete && !isFall && !isFly)
            {

                isattack = true;
                rigi.velocity = new Vector2(0, rigi.velocity.y);
                if (!isAttacking)
                {
                    FlipEnemy();
                }
                if (currentTime > 1f)
                {
                    isAttacking = true;
                    SetAnim("attack1", false);
                }
                else if (currentTime < 1f)
                {
                    SetAnim("idle", true);
                }
            }
            if (distance > distanceAttackNone && _target != null)
            {
                isattack = false;

            }
            
        }
         // Attack flags are released only when the target has moved beyond release range and no
         // swing is in progress. Otherwise isAttacking is cleared only by AnimationComplete or
         // End.
         if (AItype != 2)
        {
            if (distance > distanceAttackNone && _target != null && !isAttacking)
            {
                isattack = false;
                isAttacking = false;
            }
        }
        else
        {
            // The leap type releases at a fixed 3.2 and also clears isJump.
            if (distance > 3.2f && _target != null && !isAttacking)
            {
                isattack = false;
                isAttacking = false;
                isJump = false;
            }
        }
    }
    #endregion
    #region Witch
    /// <summary>
    /// Outside the skill phase the enemy heals: it walks to a wounded ally and, within 6 units and
    /// after 0.5 seconds of cooldown, plays attack2, whose event calls BuffHP on that ally. In the
    /// skill phase it fights _target with attack1.
    /// </summary>
    void Witch()
    {
        if (!isSkill)
        {
            // Drops an ally that is already back at full health once close, so the next frame
            // searches again.
            if (target != null && target.GetComponent<EnemyController>().HealthMaxEnemy>= target.GetComponent<EnemyController>().currentHealthMax && distance < 6f)
            {
                target = null;
            }
            // With no wounded ally it stands still, idling, and scans GameManager.AllEnemy each
            // frame.
            if (target== null)
            {
                SetAnim("idle", true);
                rigi.velocity = Vector2.zero;
                FindEnemyBuff();

            }
            else
            {
                // Here distance is the gap to the ally; it replaces the Update value for the rest
                // of this frame.
                distance = Mathf.Abs(transform.position.x - target.transform.position.x);
                if (!isattack && !ishurt && isComplete && !isAttacking && !isFall && !isFly && !isRun && !isJump)
                {

                    if (transform.position.x < target.transform.position.x)
                    {
                        rigi.velocity = new Vector2(speed, rigi.velocity.y);
                        skeletonAnimationHead.skeleton.flipX = false;
                        SetAnim("run", true);
                    }
                    else
                    {
                        rigi.velocity = new Vector2(-speed, rigi.velocity.y);
                        skeletonAnimationHead.skeleton.flipX = true;
                        SetAnim("run", true);
                    }
                }

                if (distance < 6f && target!= null && !ishurt && isComplete && !isFall && !isFly)
                {
                    isattack = true;
                    rigi.velocity = new Vector2(0, rigi.velocity.y);

                    // The heal cycle needs only 0.5 seconds of cooldown; AnimationComplete resets
                    // currentTime after each attack2.
                    if (currentTime >= 0.5f)
                    {
                        SetAnim("attack2", false);

                    }
                    else if (currentTime < 0.5f)
                    {
                        SetAnim("idle", true);
                    }
                }
            }
        }
        else
        {
            target = null;
            if (!isattack && !ishurt && isComplete && !isAttacking && !isFall && !isFly && !isRun && !isJump)
            {

                if (transform.position.x < _target.transform.position.x)
                {
                    rigi.velocity = new Vector2(speed, rigi.velocity.y);
                    skeletonAnimationHead.skeleton.flipX = false;
                    SetAnim("run", true);
                }
                else
                {
                    rigi.velocity = new Vector2(-speed, rigi.velocity.y);
                    skeletonAnimationHead.skeleton.flipX = true;
                    SetAnim("run", true);
                }
            }
            if(distance < 6f && _target != null && !ishurt && isComplete && !isFall && !isFly)
            {
                isattack = true;
                rigi.velocity = new Vector2(0, rigi.velocity.y);
                if (currentTime > 0.5f)
                {
                    SetAnim("attack1", false);

                }
                else if (currentTime < 0.5f)
                {
                    SetAnim("idle", true);
                }
            }
            // Skill phase uses fixed 6 and 6.5 unit bands instead of the inspector ranges.
            if (distance > 6.5f && _target != null && !isAttacking)
            {
                isattack = false;
                isAttacking = false;
            }
        }
    }
    /// <summary>
    /// Takes the first entry in list order whose current health is below its starting value, so
    /// which ally gets healed depends on the order of GameManager.AllEnemy.
    /// </summary>
    void FindEnemyBuff()
    {
        for (int i = 0; i < GameManager.AllEnemy.Count; i++)
        {
            if(GameManager.AllEnemy[i].GetComponent<EnemyController>().HealthMaxEnemy < GameManager.AllEnemy[i].GetComponent<EnemyController>().currentHealthMax  )
            {
                target = GameManager.AllEnemy[i];
                break;
            }
        }
    }
    #endregion
    #region Boss
    /// <summary>
    /// Boss chase also waits for isMove and isDown. Bosses face the other way from regular types:
    /// flipX true when moving right.
    /// </summary>
    void Boss()
    {
         if (!isattack && !ishurt && isComplete && !isAttacking && !isFall && !isFly && !isRun && !isMove && !isDown)
        {
            
                if (transform.position.x < _target.transform.position.x)
                {
                    rigi.velocity = new Vector2(speed, rigi.velocity.y);
                    skeletonAnimationHead.skeleton.flipX = true;
                    SetAnim("run", true);
                }
                else
                {
                    rigi.velocity = new Vector2(-speed, rigi.velocity.y);
                    skeletonAnimationHead.skeleton.flipX = false;
                    SetAnim("run", true);
                }
           
        }
       

        if (distance < distanceAttack && _target != null && !ishurt && isComplete && !isFall && !isFly && !isMove && !isDown)
        {

            isattack = true;
            rigi.velocity = new Vector2(0, rigi.velocity.y);
            if (!isAttacking)
            {
                FlipEnemy();
            }
            // randomAtk is rerolled in AnimationComplete: 0..7 for types 31, 34, 36, 37 and 39,
            // 0..11 for other bosses, 0 or 6 for type 35. Below 4 plays the primary attack, 4..7
            // the secondary, 8 and up attack3.
            if (currentTime > 1.5f)
            {
                isAttacking = true;
                if (randomAtk<4 )
                {
                    if (typeOfEnemy ==31)
                    {
                        SetAnim("attack3", false);
                    }
                    else if(typeOfEnemy == 37)
                    {
                        // Type 37 picks by distance: attack1 beyond 2.6, attack3 at 2.6 or closer.
                        // isAtking stops a second call within the same swing while the branch
                        // repeats every frame.
                        if((distance < distanceAttack && distance > 2.6f) && !isAtking)
                        {
                            SetAnim("attack1", false);
                            isAtking = true;
                        }
                        else if((distance <= 2.6f) && !isAtking)
                        {                      
                            SetAnim("attack3", false);
                            isAtking = true;
                        }
                    }
                    else if(typeOfEnemy == 36)
                    {
                        // Type 36 uses a 3 unit split: attack2 far, attack1 near, and attack3 when
                        // the roll is 4..7.
                        if ((distance < distanceAttack && distance > 3f) && !isAtking)
                        {
                            SetAnim("attack2", false);
                            isAtking = true;
                        }
                        else if ((distance <= 3f) && !isAtking)
                        {
                            SetAnim("attack1", false);
                            isAtking = true;
                        }
                    }
                    else
                    {
                        SetAnim("attack1", false);
                    }
                }
                else if(randomAtk<8)
                {
                    // Type 31 dashes instead: it snapshots the target position and Boss1Move
                    // tweens it. isMove blocks this routine until a completion clears it.
                    if (typeOfEnemy == 31)
                    {
                        if (!isMove)
                        {
                            isMove = true;
                            SetAnim("run", true);
                            posPlayer = _target.transform.position;
                            Boss1Move();
                        }
                    }
                    else if(typeOfEnemy == 36)
                    {
                        SetAnim("attack3", false);
                    }
                    else
                    {
                        SetAnim("attack2", false);
                    }
                    
                }
                else
                {
                    SetAnim("attack3", false);
                }
            }
            else if (currentTime < 1.5f)
            {
                SetAnim("idle", true);

            }
        }
        // Release happens only when no swing, dash or grounded slam is in progress.
        if (distance > distanceAttackNone && _target != null && !isAttacking&&!isMove &&!isDown)
        {
            isattack = false;
            isAttacking = false;
        }
    }
    #endregion
    #region BossStick
    /// <summary>
    /// Type 40 combo: attack1 starts it. Each "chuyen" event raises countAttack and sets next, so
    /// the next frame switches to attack2, 3 or 4. The isComplete checks are left out here.
    /// </summary>
    void BossStick()
    {
        if (!isattack && !ishurt && !isAttacking && !isFall && !isFly && !isRun && !isJump)
        {

            if (transform.position.x < _target.transform.position.x)
            {
                rigi.velocity = new Vector2(speed, rigi.velocity.y);
                skeletonAnimationHead.skeleton.flipX = false;
                SetAnim("run", true);
            }
            else
            {
                rigi.velocity = new Vector2(-speed, rigi.velocity.y);
                skeletonAnimationHead.skeleton.flipX = true;
                SetAnim("run", true);
            }

        }
       
        if (distance < distanceAttack && _target != null && !ishurt && !isFall && !isFly)
        {

            isattack = true;
            rigi.velocity = new Vector2(0, rigi.velocity.y);
            if (!isAttacking)
            {
                FlipEnemy();
            }
            if (currentTime > 0.5f)
            {
                isAttacking = true;

                // A completion before the next stage starts resets countAttack and next, so the
                // combo restarts from attack1.
                if (countAttack == 0 && !next)
                {
                  
                    SetAnim("attack1", false);

            }
                else if (countAttack == 1 && next)
                {
                    SetAnim("attack2", false);

                }
                else if (countAttack == 2 && next)
                {
                    SetAnim("attack3", false);

                }
                else if (countAttack == 3 && next )
                {
                    SetAnim("attack4", false);

                }
                else if(!isComplete)
                {
                    SetAnim("attack1", false);

                }


            }
            else if (currentTime < 0.5f)
            {
                SetAnim("idle", true);

            }
          
        }
        if (distance > distanceAttackNone && _target != null && !isAttacking)
        {
            isattack = false;
            isAttacking = false;
        }
    }
    #endregion
    #region Boss1
    /// <summary>
    /// Dash 5 units past the snapshot at 5 units/s, with animation speed ×4. If the target is left
    /// and the boss is at x ≤ 14, the boss stops 5 right of the target; further right it passes
    /// through to 5 left of it. Example: boss 16, target 12 ends at 7. The mirror case uses −8.
    /// </summary>
    void Boss1Move()
    {
        isSkill = true;
        skeletonAnimationHead.timeScale = 4;
        if (posPlayer.x< transform.position.x)
        {
            if(transform.position.x <= 14)
            {
                skeletonAnimationHead.skeleton.flipX = true;
                transform.DOMoveX(posPlayer.x + 5, 5).SetSpeedBased(true).SetEase(Ease.Linear).OnComplete(EndBoss1Move);
            }
            else
            {
                skeletonAnimationHead.skeleton.flipX = false;
                transform.DOMoveX(posPlayer.x -5, 5).SetSpeedBased(true).SetEase(Ease.Linear).OnComplete(EndBoss1Move);
            }
        }
        else
        {
            if (transform.position.x >= -8)
            {
                skeletonAnimationHead.skeleton.flipX = false;
                transform.DOMoveX(posPlayer.x  - 5, 5).SetSpeedBased(true).SetEase(Ease.Linear).OnComplete(EndBoss1Move);
            }
            else
            {
                skeletonAnimationHead.skeleton.flipX = true;
                transform.DOMoveX(posPlayer.x  + 5, 5).SetSpeedBased(true).SetEase(Ease.Linear).OnComplete(EndBoss1Move);
            }
           
        }
    }
    /// <summary>
    /// The boss arrives immune and plays attack2; AnimationComplete clears isShield when that
    /// attack2 of type 31 completes.
    /// </summary>
    void EndBoss1Move()
    {
        isShield = true;
        skeletonAnimationHead.timeScale = 1.5f;
        FlipEnemy();
        SetAnim("attack2", false);
    }
    #endregion
    /// <summary>
    /// Aims at 0.4 below the target. Subtracting 90 turns the atan2 angle (from +x) into a rotation
    /// of +y, e.g. target straight right: atan2 0 gives −90, and (0,1) rotated −90° is (1,0).
    /// </summary>
    void TinhAngle()
    {
        Vector3 vc = _target.transform.position +new Vector3(0,-0.4f,0) - transform.position;
        angle = Mathf.Atan2(vc.y, vc.x) * Mathf.Rad2Deg - 90;
        vecAngleFow = Quaternion.AngleAxis(angle, Vector3.forward) * new Vector3(0, 1, 1);
    }
    /// <summary>
    /// Spawns 0.8 units to the facing side and 0.7 up, rotated angle+180. The z part of vecAngleFow
    /// is dropped when the Vector3 converts to the Vector2 that Rigidbody2D.AddForce takes.
    /// </summary>
    void SetWayBullet(float speedBullet)
    {
        GameObject blc = Instantiate(bullet);
        if (!isRight)
        {
            blc.transform.position = transform.position + new Vector3(-0.8f, 0.7f, 0f);
        }
        else
        {
            blc.transform.position = transform.position + new Vector3(0.8f, 0.7f, 0f);

        }
        blc.transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle + 180));
        blc.GetComponent<Rigidbody2D>().AddForce(vecAngleFow * speedBullet);
        blc.GetComponent<BulletController>().damageBullet = damageEnemy;

    }

    /// <summary>
    /// Skips a call whose animation is already current, so per-frame calls don't restart loops. It
    /// also means one-shot animations can't be replayed without another in between. Type 40 has its
    /// "die" mapped to "fall".
    /// </summary>
    protected void SetAnim(string nameAnim, bool loop)
    {
        if (nameAnim == "die" && typeOfEnemy == 40)
        {
            skeletonAnimationHead.state.SetAnimation(0, "fall", false);
        }
        else if (skeletonAnimationHead.AnimationName != nameAnim)
        {
            skeletonAnimationHead.state.SetAnimation(0, nameAnim, loop);
        }
    }
    /// <summary>
    /// Acquire radius is 40 units along x; beyond that _target stays null and the enemy stands
    /// still.
    /// </summary>
    protected void FindPlayer()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        distance = Mathf.Abs(transform.position.x - player.transform.position.x);
        if (distance < 40)
        {
            _target = player;
        }
    }
    /// <summary>
    /// Any completion other than idle or run ends the current action. For attacks it restarts the
    /// cooldown and rerolls randomAtk. Interrupted animations don't complete, so state set during
    /// them persists.
    /// </summary>
    public virtual void AnimationComplete(TrackEntry entry)
    {
        if (entry.animation.name != "idle" && entry.animation.name != "run")
        {
            if (entry.animation.name == "attack1" || entry.animation.name == "attack2" || entry.animation.name == "attack3" || entry.animation.name == "attack4")
            {
                if (entry.animation.name == "attack1" && typeOfEnemy == 18)
                {

                    // Ends the type 18 skill phase; afterSkill turns it back on 15 seconds later.
                    isSkill = false;
                    StartCoroutine(afterSkill());
                }
                currentTime = 0;
                if (typeOfEnemy == 31 || typeOfEnemy == 34 || typeOfEnemy == 36 || typeOfEnemy == 37 || typeOfEnemy == 39)
                {
                    randomAtk = Random.Range(0, 8);
                    if (typeOfEnemy == 31 && entry.animation.name == "attack2")
                    {
                        isShield = false;
                    }
                }
                else if (typeOfEnemy == 35)
                {
                    // Type 35 slams on every sixth completed attack: completions 1 to 5 leave
                    // randomAtk 0 (attack1), the sixth sets 6 (attack2 in Boss).
                    countAtk++;
                    if (countAtk % 6 == 0)
                    {
                        randomAtk = 6;
                    }
                    else
                    {
                        randomAtk = 0;
                    }
                     // After the slam the boss plays die, sinks to y −2 over a second and sets
                     // isDown. Hit_Player only lets ordinary hits through while isDown, and
                     // AfterMet lifts it again after 8 seconds.
                     if(entry.animation.name == "attack2")
                    {
                        isDown = true;
                        SetAnim("die", false);
                        transform.DOMoveY(-2, 1).SetEase(Ease.Linear);
                        StartCoroutine(AfterMet());
                    }
                }
                else
                {
                    randomAtk = Random.Range(0, 12);
                }
            }

            //Enemy Gay hoac Enemy Lun
            if (entry.animation.name == "up")
            {
                // The end of "up" ends a knockdown and the respawn immunity given by
                // AfterShieldDie.
                isInstance = false;
                isFall = false;
                isShield = false;
            }
            // A finished "fall" splits or replaces some types. Type 5 always does; 20 and 21 only
            // when dead, since they also play fall on knockdown.
            if (entry.animation.name == "fall")
            {
                if (typeOfEnemy == 5) //SHIELD
                {
                    AfterShieldDie();
                }
                else if (typeOfEnemy == 19)
                {
                    AfterGiantDie();
                }
                else if (typeOfEnemy ==20)
                {
                    if (isdeath)
                    {
                        AfterNormalDie(22);
                    }
                }
                else if (typeOfEnemy == 21 && isdeath)
                {
                    AfterNormalDie(23);
                }
            }

          
            // Shared reset after every non-idle, non-run completion. Type 18 keeps isSkill because
            // afterSkill manages it. Living enemies lose their horizontal speed.
            isMove = false;
            next = false;
            countAttack = 0;
            if(typeOfEnemy != 18)
            {
                isSkill = false;
            }
            
            ishurt = false;
            countBullet = 0;
    
            isAttacking = false;
            isAtking = false;
            isJump = false;
            isattack = false;
            isComplete = true;
        
            countbulletBoss7 = 0;
        
            if (!isdeath)
            {
                rigi.velocity = new Vector2(0, rigi.velocity.y);
            }
        }
    }
    /// <summary>
    /// Returns type 18 to its skill phase after 15 seconds.
    /// </summary>
    IEnumerator afterSkill()
    {
        yield return new WaitForSeconds(15f);
        isSkill = true;
    }
    /// <summary>
    /// Ends the type 35 grounded window: after 8 seconds the boss rises to y −1 and restarts its
    /// cooldown.
    /// </summary>
    IEnumerator AfterMet()
    {
        yield return new WaitForSeconds(8f);
        isDown = false;
        currentTime = 0;
        SetAnim("idle", true);
        transform.DOMoveY(-1f, 1).SetEase(Ease.Linear);
    }
    IEnumerator EndDown()
    {
        yield return new WaitForSeconds(3f);
        isDown = false;
    }
    /// <summary>
    /// Replaces a dead shield enemy (type 5) with prefab "Enemy/0" at the same spot. The new one
    /// starts knocked down and immune, with inherited clothes and tint. Fields are set right after
    /// Instantiate, before its Start runs, so Start sees them. Story mode leaves stats to its
    /// Start.
    /// </summary>
    void AfterShieldDie()
    {
        GameObject enemy = Instantiate(Resources.Load("Enemy/" + 0), transform.position, Quaternion.identity) as GameObject;
        enemy.GetComponent<EnemyController>().isFall = true;
        enemy.GetComponent<EnemyController>().isInstance = true;
        enemy.GetComponent<EnemyController>().idWear = idWear;
        enemy.GetComponent<EnemyController>().idColor = idColor;
        if (GameManager.isDefense)
        {
            enemy.GetComponent<EnemyController>().SetDataDefense(crrhpB, crrdmgB, cWave);
        }else if(crrStage == 165)
        {
            enemy.GetComponent<EnemyController>().SetDataEndless(crrhpB, crrdmgB, coinDrop);
        }
        // Facing copies this enemy's side of the target; then the list gains the new enemy and
        // loses this one before it is destroyed.
        enemy.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "up", false);
        if (transform.position.x < _target.transform.position.x)
        {
            enemy.GetComponent<SkeletonAnimation>().skeleton.flipX = false;
        }
        else
        {
            enemy.GetComponent<SkeletonAnimation>().skeleton.flipX = true;
        }
        GameManager.AllEnemy.Add(enemy);
        GameManager.AllEnemy.Remove(gameObject);
        Destroy(gameObject);
    }
    /// <summary>
    /// Splits a dead giant (type 19) into one each of prefabs 20 and 21 at the same spot, passing
    /// on defense or endless scaling.
    /// </summary>
    void AfterGiantDie()
    {
        for (int i = 20; i < 22; i++)
        {
            GameObject enemy = Instantiate(Resources.Load("Enemy/" + i), transform.position, Quaternion.identity) as GameObject;
            enemy.GetComponent<EnemyController>().idWear = idWear;
            enemy.GetComponent<EnemyController>().idColor = idColor;
            if (GameManager.isDefense)
            {
                enemy.GetComponent<EnemyController>().SetDataDefense(crrhpB, crrdmgB, cWave);
            }
            else if (crrStage == 165)
            {
                enemy.GetComponent<EnemyController>().SetDataEndless(crrhpB, crrdmgB, coinDrop);
            }
            if (transform.position.x < _target.transform.position.x)
            {
                enemy.GetComponent<SkeletonAnimation>().skeleton.flipX = false;
            }
            else
            {
                enemy.GetComponent<SkeletonAnimation>().skeleton.flipX = true;
            }
            GameManager.AllEnemy.Add(enemy);
        }
        GameManager.AllEnemy.Remove(gameObject);
        Destroy(gameObject);
    }
    /// <summary>
    /// Splits into two copies of prefab idE, which AnimationComplete picks (22 for type 20, 23 for
    /// type 21), then removes this enemy.
    /// </summary>
    void AfterNormalDie(int idE)
    {
        for (int i = 0; i < 2; i++)
        {
            GameObject enemy = Instantiate(Resources.Load("Enemy/" +idE), transform.position, Quaternion.identity) as GameObject;
            enemy.GetComponent<EnemyController>().idWear = idWear;
            enemy.GetComponent<EnemyController>().idColor = idColor;
            if (GameManager.isDefense)
            {
                enemy.GetComponent<EnemyController>().SetDataDefense(crrhpB, crrdmgB, cWave);
            }
            else if (crrStage == 165)
            {
                enemy.GetComponent<EnemyController>().SetDataEndless(crrhpB, crrdmgB, coinDrop);
            }
            if (transform.position.x < _target.transform.position.x)
            {
                enemy.GetComponent<SkeletonAnimation>().skeleton.flipX = false;
            }
            else
            {
                enemy.GetComponent<SkeletonAnimation>().skeleton.flipX = true;
            }
            GameManager.AllEnemy.Add(enemy);
        }
        GameManager.AllEnemy.Remove(gameObject);
        Destroy(gameObject);

    }

    /// <summary>
    /// Keyframe events from the animation. "attack" is dispatched by typeOfEnemy and, for some
    /// types, by which animation is playing. "chuyen" advances the type 40 combo, "footstep"
    /// lunges, and "end" closes the type 34 fire.
    /// </summary>
    public virtual void ActiveSkill(TrackEntry entry, Spine.Event e)
    {
        if (e.Data.name == "attack")
        {
            switch (typeOfEnemy)
            {
                case 0:
                    attackPlayer();
                    break;
                case 1:
                    attackPlayer();
                    break;
                case 2:
                    ShowBullet(new Vector3(0.8f, 0.8f, 0), 0);
                    break;
                case 3:
                    ShowBulletEnemy3();
                    break;
                case 4:
                    attackPlayer();
                    break;
                case 5:
                    attackPlayer();
                    break;
                case 6:
                    ShowBullet(new Vector3(0.8f, 0.7f, 0), 0);
                    break;
                case 7:
                    AudioController.Instance.SoundGun4();
                    ShowBullet(new Vector3(0.8f, 0.7f, 0), 0);
                    break;
                case 8:
                    attackPlayer();
                    break;
                case 9:
                    SetWayBullet(400f);
                    break;
                case 10:
                    attackPlayer();
                    // Type 10 adds, once per animation, a 20 in 100 chance to Sock the player when
                    // in range and within 0.4 vertically. countBullet guards repeats and is reset
                    // on completion.
                    if (!GameManager.isDefense  && countBullet == 0)
                    {
                        if(distance < distanceAttack)
                        {
                            if (Mathf.Abs(transform.position.y - player.transform.position.y) <= 0.4f)
                            {
                                int random = Random.Range(0, 100);
                                if (random < 20)
                                {
                                    player.GetComponent<PlayerController>().Sock(); //sock player
                                }
                            }
                        }
                       
                        countBullet++;
                    }
                    break;
                case 11:
                    // Type 11: attack1 lobs a bullet in a 0.5 second jump arc of height 3 to where
                    // the target is now. Any other attack (the charge's attack2) spawns an
                    // explosion with 4× damage and removes this enemy.
                    if (entry.animation.name == "attack1")
                    {
                        GameObject blcE11 = Instantiate(bullet, pointAttack.position, Quaternion.identity);
                        if (!GameManager.isDefense)
                        {
                            blcE11.transform.DOJump(player.transform.position, 3, 1, 0.5f).SetEase(Ease.Linear);
                        }
                        else
                        {
                            blcE11.transform.DOJump(_target.transform.position, 3, 1, 0.5f).SetEase(Ease.Linear);
                        }
                     
                        blcE11.GetComponent<BulletController>().damageBullet = damageEnemy;
                        blcE11.GetComponent<BulletController>()._tar = gameObject;
                    }
                    else
                    {
                        GameObject _prefabs = Instantiate(Resources.Load("Explode2Enemy12"), pointAttack.position, Quaternion.identity) as GameObject;
                        _prefabs.GetComponent<Spine.Explode>().dmg = damageEnemy * 4;
                        GameManager.AllEnemy.Remove(gameObject);
                        Destroy(gameObject);

                    }

                    break;
                case 12:
                    attackPlayer();
                    break;
                case 13:
                    ShowBulletEnemy13();
                    break;
                case 14:
                    SetWayPoison();
                    break;
                case 15:
                    attackPlayer();
                    break;
                case 16:
                    ShowBullet(pointAttack.position, 1);
                    break;
                case 17:
                    attackPlayer();
                    break;
                case 18:
                    // Type 18: attack1 calls InstanceShieldBlockPlayer on the player; attack2
                    // heals the chosen ally, if any.
                    if (entry.animation.name == "attack1")
                    {
                        InstanceBlockShield();
                    }
                    else
                    {
                        if(target != null)
                        {
                            target.GetComponent<EnemyController>().BuffHP();
                        }
                       
                    }
                    break;
                case 19:
                    attackPlayer();
                    break;
                case 20:
                    attackPlayer();
                    break;
                case 21:
                    attackPlayer();
                    break;
                case 22:
                    attackPlayer();
                    break;
                case 23:
                    attackPlayer();
                    break;
                case 24:
                    attackPlayer();
                    break;
                case 31:
                    // Type 31: attack3 fires bullet2 straight ahead; attack2 fires along the
                    // pointEnd→pointAttack line with force 500.
                    if (entry.animation.name == "attack3")
                    {
                        ShowBullet2(new Vector3(0.6f, 1f, 0));
                    }
                    else if (entry.animation.name == "attack2")
                    {

                        Vector3 vc = pointAttack.position - pointEnd.position;
                        float angle = Mathf.Atan2(vc.y, vc.x) * Mathf.Rad2Deg - 90;
                        Vector3 vecAngleFow = Quaternion.AngleAxis(angle, Vector3.forward) * new Vector3(0, 1, 1);
                        GameObject blc = Instantiate(bullet, pointAttack.position, Quaternion.Euler(new Vector3(0, 0, angle - 90)));
                        blc.GetComponent<Rigidbody2D>().AddForce(vecAngleFow * 500f);

                        blc.GetComponent<BulletController>().damageBullet = damageEnemy;
                        blc.GetComponent<BulletController>()._tar = gameObject;
                    }
                    break;
                case 32:
                    // Type 32 attack3 hits on every event within distanceAttack+0.5, with no
                    // vertical or facing check. The fourth event of one animation also calls
                    // DayPlayer(1).
                    if (entry.animation.name == "attack3")
                    {
                        if (distance < distanceAttack + 0.5f)
                        {
                            player.GetComponent<PlayerController>().getHit_Enemy(damageEnemy, gameObject);
                        }
                        countBullet++;
                        if (countBullet == 4)
                        {
                            DayPlayer(1);
                        }
                    }
                    else
                    {
                        attackPlayer();
                    }
                    break;
                case 33:
                    attackPlayer();
                    if (entry.animation.name == "attack1")
                    {
                        DayPlayer(2f);
                    }
                    break;
                case 34:
                    if (entry.animation.name == "attack1")
                    {
                        attackPlayer();
                        DayPlayer(2);
                    }
                    else
                    {
                        isSkill = true;
                        FirePlayer();
                    }
                    break;
                // Type 35 attack1 always fires from pointAtkBoss5[0], since countBullet is zeroed
                // just before. The slam starts the paired arc volley.
                case 35:
                    if (entry.animation.name == "attack1")
                    {
                        countBullet = 0;
                        if (countBullet == 0)
                        {
                            ShowBulletBoss5();
                            countBullet++;
                        }
                    }
                    else
                    {
                        StartCoroutine(ShowBullet2Boss5());
                    }
                    break;
                // Type 36 attack1 and attack3 add a 40 in 100 Sock chance within
                // distanceAttack+0.5 and 0.6 vertically; attack2 only hits.
                case 36:
                    if (entry.animation.name == "attack1" || entry.animation.name == "attack2")
                    {
                        attackPlayer();

                        if (entry.animation.name == "attack1" && distance < distanceAttack + 0.5f)
                        {
                            if (Mathf.Abs(transform.position.y - player.transform.position.y) <= 0.6f)
                            {
                                int random = Random.Range(0, 100);
                                if (random < 40)
                                {
                                    player.GetComponent<PlayerController>().Sock(); //sock player
                                }
                            }
                        }
                    }
                    else
                    {
                        attackPlayer();
                        if (distance < distanceAttack + 0.5f)
                        {
                            if (Mathf.Abs(transform.position.y - player.transform.position.y) <= 0.6f)
                            {
                                int random = Random.Range(0, 100);
                                if (random < 40)
                                {
                                    player.GetComponent<PlayerController>().Sock(); //sock player
                                }
                            }
                        }


                    }
                    break;
                case 37:
                    // Type 37: attack3 is a direct hit within 3 units and 0.6 vertically, attack2
                    // an arc shot, anything else an aimed shot.
                    if (entry.animation.name == "attack3")
                    {
                        if (distance < 3)
                        {
                            if (Mathf.Abs(transform.position.y - player.transform.position.y) <= 0.6f)
                            {

                                player.GetComponent<PlayerController>().getHit_Enemy(damageEnemy, gameObject);
                            }
                        }
                    }
                    else if (entry.animation.name == "attack2")
                    {
                        SetWayBulletBoss7();
                    }
                    else
                    {
                        SetWayBullet1Boss7();
                    }
                    break;
                case 38:
                    attackPlayer();
                    break;
                case 39:
                    // Type 39 laser: within 4.5 units it draws a line from pointAttack to 0.3
                    // above the player at z −1 for 0.1 seconds and damages the player directly,
                    // with no vertical check.
                    if (entry.animation.name == "attack1")
                    {
                        ShowBullet(new Vector3(0.55f, 1.05f, 0), 0);
                    }
                    else if (entry.animation.name == "attack2")
                    {
                        FlipEnemy();
                        if (distance < 4.5f)
                        {
                            lazeBoss = Instantiate(bullet2, transform.position, Quaternion.identity);
                            lazeBoss.GetComponent<LineRenderer>().SetPosition(0, new Vector3(pointAttack.position.x ,pointAttack.position.y, -1));
                            lazeBoss.GetComponent<LineRenderer>().SetPosition(1, new Vector3 (player.transform.position.x, player.transform.position.y + 0.3f, -1));
                          
                            Destroy(lazeBoss, 0.1f);
                            player.GetComponent<PlayerController>().getHit_Enemy(damageEnemy, gameObject);
                        }
                    }
                    break;
                case 40:
                    attackPlayer();
                    break;
            }
        }
        else if (e.Data.name == "chuyen")
        {
            // Lets BossStick move to the next combo stage on the next frame.
            countAttack++;
            next = true;
        }
        else if (e.Data.name == "attack1")
        {
            // Type 39 lunges forward with force 550; type 40 hits a second time in the same
            // animation.
            if (typeOfEnemy == 39)
            {
                MoveEnemy(550);
            }
            else if (typeOfEnemy == 40)
            {
                attackPlayer();
            }
        }
        else if (e.Data.name == "attack2")
        {
            attackPlayer();
        }
        else if (e.Data.name == "footstep")
        {
            // Walk-attack lunges: type 8 with force 350, type 38 with 410.
            if (typeOfEnemy == 8)
            {
                MoveEnemy(350);
            }
            else if (typeOfEnemy == 38)
            {
                MoveEnemy(410);
            }
        }
        else if (e.Data.name == "end")
        {
            // Ends the type 34 fire phase: removes the fire object and stops the per-frame
            // raycast.
            isSkill = false;
            if (firee != null)
            {
                Destroy(firee);
            }
            isRay = false;
        }
    }
    /// <summary>
    /// Calls InstanceShieldBlockPlayer on the player.
    /// </summary>
    void InstanceBlockShield()
    {
        player.GetComponent<PlayerController>().InstanceShieldBlockPlayer();
    }
    /// <summary>
    /// Attaches the fire 1.5 units ahead and 0.9 up, turned ±90° about y to face the current side.
    /// Parenting keeps it on the boss as it moves; isRay switches on the raycast damage.
    /// </summary>
    void FirePlayer()
    {
     
        firee = Instantiate(bullet);
        firee.transform.parent = transform;
        if (isRight)
        {
            firee.transform.localPosition = new Vector3(1.5f, 0.9f, 0);
            firee.transform.rotation = Quaternion.Euler(0, 90, 0);
        }
        else
        {
            firee.transform.localPosition = new Vector3(-1.5f, 0.9f, 0);
            firee.transform.rotation = Quaternion.Euler(0, -90, 0);
        }
        isRay = true;
    }
    /// <summary>
    /// Adds a force in the facing direction; isMove then keeps Boss from steering until the next
    /// completion clears it.
    /// </summary>
    void MoveEnemy(float forceMove)
    {
        isMove = true;
        if (isRight)
        {
            rigi.AddForce(Vector2.right * forceMove);
        }
        else
        {
            rigi.AddForce(-Vector2.right * forceMove);
        }
    }
    
    /// <summary>
    /// Arc shot through an apex 3 units ahead at world y 6, landing 1 + 1.2n units ahead, where n
    /// counts earlier shots of this attack: the first lands 1 ahead, the third 3.4. It travels at 8
    /// units/s.
    /// </summary>
    void SetWayBulletBoss7()
    {
          GameObject blcBoss7 = Instantiate(bullet, pointAttack.position, Quaternion.identity);
        
        if (isRight)
        {
            posAttack[1] = transform.position + new Vector3(1 + countbulletBoss7 * 1.2f, 0, 0);
            posAttack[0] = new Vector3(transform.position.x + 3, 6, 0);
        }
        else
        {
            posAttack[1] = transform.position + new Vector3(-1-countbulletBoss7*1.2f, 0, 0);
            posAttack[0] = new Vector3(transform.position.x - 3, 6, 0);

        }
        blcBoss7.transform.DOPath(posAttack, 8, PathType.CatmullRom, PathMode.TopDown2D,10).SetLookAt(0.01f).SetEase(Ease.Linear).SetSpeedBased(true);
        blcBoss7.GetComponent<BulletController>().damageBullet = damageEnemy;
        blcBoss7.GetComponent<BulletController>()._tar = gameObject;
        countbulletBoss7++;
    }
    /// <summary>
    /// Aimed straight at the player's pivot from pointAttack with force 350; the sprite is rotated
    /// angle+90.
    /// </summary>
    void SetWayBullet1Boss7()
    {
        Vector3 vc = player.transform.position - pointAttack.position;
        float angle = Mathf.Atan2(vc.y, vc.x) * Mathf.Rad2Deg - 90;
        Vector3 vecAngleFow = Quaternion.AngleAxis(angle, Vector3.forward) * new Vector3(0, 1, 1);
        GameObject blc = Instantiate(bullet, pointAttack.position, Quaternion.Euler(new Vector3(0, 0, angle+90)));
        blc.GetComponent<Rigidbody2D>().AddForce(vecAngleFow * 350f);

        blc.GetComponent<BulletController>().damageBullet = damageEnemy;
        blc.GetComponent<BulletController>()._tar = gameObject;
    }
    /// <summary>
    /// typeB 0 treats posA as an offset from the enemy, mirrored in x when facing left; typeB 1
    /// treats it as a world position (type 16 passes pointAttack). Force 550 along the facing;
    /// right-facing bullets are mirrored with scale −1.
    /// </summary>
    void ShowBullet(Vector3 posA, int typeB)
    {
        GameObject blc;
        if (isRight)
        {
            if (typeB == 0)
            {
                blc = Instantiate(bullet, transform.position + new Vector3(posA.x, posA.y, posA.z), Quaternion.identity);
            }
            else
            {
                blc = Instantiate(bullet, new Vector3(posA.x, posA.y, posA.z), Quaternion.identity);
            }
            blc.GetComponent<Rigidbody2D>().AddForce(Vector2.right * 550);
            blc.transform.localScale = new Vector3(-1, 1, 1);
            blc.GetComponent<BulletController>().damageBullet = damageEnemy;
            blc.GetComponent<BulletController>()._tar = gameObject;
        }
        else
        {
            if (typeB == 0)
            {
                blc = Instantiate(bullet, transform.position + new Vector3(-posA.x, posA.y, posA.z), Quaternion.identity);
            }
            else
            {
                blc = Instantiate(bullet, new Vector3(posA.x, posA.y, posA.z), Quaternion.identity);
            }
            blc.GetComponent<Rigidbody2D>().AddForce(-Vector2.right * 550);
            blc.GetComponent<BulletController>().damageBullet = damageEnemy;

            blc.GetComponent<BulletController>()._tar = gameObject;
        }
    }
    /// <summary>
    /// Same as ShowBullet with typeB 0, but spawns bullet2.
    /// </summary>
    void ShowBullet2(Vector3 posA)
    {
        if (isRight)
        {
            GameObject blc = Instantiate(bullet2, transform.position + new Vector3(posA.x, posA.y, posA.z), Quaternion.identity);
            blc.GetComponent<Rigidbody2D>().AddForce(Vector2.right * 550);
            blc.transform.localScale = new Vector3(-1, 1, 1);
            blc.GetComponent<BulletController>().damageBullet = damageEnemy;

            blc.GetComponent<BulletController>()._tar = gameObject;
        }
        else
        {
            GameObject blc = Instantiate(bullet2, transform.position + new Vector3(-posA.x, posA.y, posA.z), Quaternion.identity);
            blc.GetComponent<Rigidbody2D>().AddForce(-Vector2.right * 550);
            blc.GetComponent<BulletController>().damageBullet = damageEnemy;

            blc.GetComponent<BulletController>()._tar = gameObject;
        }
    }
    /// <summary>
    /// Three-shot spread: one straight at 550 and two tilted by 0.15 in y (about 8.5°) at 500,
    /// mirrored when facing left.
    /// </summary>
    void ShowBulletEnemy3()
    {
        if (isRight)
        {
            LoadBullet(new Vector3(0.8f, 0.8f, 0), new Vector2(1f, 0f), 550);
            LoadBullet(new Vector3(0.8f, 0.8f, 0), new Vector2(1, 0.15f), 500);
            LoadBullet(new Vector3(0.8f, 0.8f, 0), new Vector2(1, -0.15f), 500);
        }
        else
        {
            LoadBullet(new Vector3(-0.8f, 0.8f, 0), new Vector2(-1f, 0f), 550);
            LoadBullet(new Vector3(-0.8f, 0.8f, 0), new Vector2(-1, 0.15f), 500);
            LoadBullet(new Vector3(-0.8f, 0.8f, 0), new Vector2(-1, -0.15f), 500);
        }
    }
    /// <summary>
    /// Aims at 0.4 above the player from pointAttack with force 400, mirrored in scale like the
    /// right-facing shots.
    /// </summary>
    void ShowBulletEnemy13()
    {

        Vector3 vc = player.transform.position +new Vector3(0,0.4f,0)- this.pointAttack.transform.position;
        float angle = Mathf.Atan2(vc.y, vc.x) * Mathf.Rad2Deg - 90;
        Vector3 vecAngleFow = Quaternion.AngleAxis(angle, Vector3.forward) * new Vector3(0, 1, 1);
        GameObject blc = Instantiate(bullet, pointAttack.position, Quaternion.Euler(new Vector3(0, 0, angle+90)));
        blc.transform.localScale = new Vector3(-1, 1, 1);
        blc.GetComponent<Rigidbody2D>().AddForce(vecAngleFow * 400f);
        blc.GetComponent<BulletController>().damageBullet = damageEnemy;

        blc.GetComponent<BulletController>()._tar = gameObject;
    }

    /// <summary>
    /// The rotation equals dir's angle from +x, e.g. (−1,0) gives 180°. force scales the direction,
    /// so tilted vectors push slightly harder than their nominal force.
    /// </summary>
    void LoadBullet(Vector3 pos, Vector2 dir, float force)
    {

        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        GameObject blc = Instantiate(bullet, transform.position + new Vector3(pos.x, pos.y, pos.z), Quaternion.Euler(new Vector3(0, 0, angle)));
        blc.GetComponent<Rigidbody2D>().AddForce(dir * force);
        blc.GetComponent<BulletController>().damageBullet = damageEnemy;

        blc.GetComponent<BulletController>()._tar = gameObject;
    }
    /// <summary>
    /// Aims from the countBullet-th boss point at the player with force 400; the bullet is not
    /// rotated.
    /// </summary>
    void ShowBulletBoss5()
    {
        Vector3 vc = player.transform.position - pointAtkBoss5[countBullet].position;
        float angle = Mathf.Atan2(vc.y, vc.x) * Mathf.Rad2Deg - 90;
        Vector3 vecAngleFow = Quaternion.AngleAxis(angle, Vector3.forward) * new Vector3(0, 1, 1);
        GameObject blc = Instantiate(bullet, pointAtkBoss5[countBullet].position, Quaternion.identity);
        blc.GetComponent<Rigidbody2D>().AddForce(vecAngleFow * 400f);

        blc.GetComponent<BulletController>().damageBullet = damageEnemy;
        blc.GetComponent<BulletController>()._tar = gameObject;
    }
    /// <summary>
    /// Poison lob: lands near the target with a small random offset. The apex is halfway along x
    /// and raised by half the straight distance, e.g. from (0,0) to (6,0.2) the apex is about
    /// (3,3). It travels at 6 units/s and bursts through ExplodeSlow.
    /// </summary>
    void SetWayPoison()
    {
        hm = Instantiate(bullet, pointAttack.position, Quaternion.identity);
        float posX =Random.Range(0f,0.2f);
        float posY = Random.Range(0.1f, 0.3f);
        if (!GameManager.isDefense)
        {
            posAttack[1] = player.transform.position + new Vector3(posX, posY, 0);
        }
        else
        {
            posAttack[1] = _target.transform.position + new Vector3(posX, posY, 0);
        }

        float distanceTarget = Vector3.Distance(posAttack[1], transform.position);
        posAttack[0] = new Vector3((posAttack[1].x + transform.position.x) / 2, transform.position.y + distanceTarget * 0.5f, 0);
       
        hm.transform.DOPath(posAttack, 6, PathType.CatmullRom, PathMode.TopDown2D,12).SetLookAt(0.1f).SetEase(Ease.Linear).SetSpeedBased(true).OnComplete(ExplodeSlow);
        hm.GetComponent<BulletController>()._tar = gameObject;
        hm.GetComponent<BulletController>().damageBullet = damageEnemy;

    }
    /// <summary>
    /// Spawns the burst where hm is now and removes the projectile.
    /// </summary>
    void ExplodeSlow()
    {
        Instantiate(Resources.Load("ExplodeEnemy15"), hm.transform.position, Quaternion.identity);
        Destroy(hm);
    }
    /// <summary>
    /// Seven rounds 0.1 seconds apart. Each round fires a pair arcing over the boss's x at y 6 and
    /// landing 1.5 below it, 0.5 + 0.9i to each side: round 0 lands ±0.5, round 6 lands ±5.9.
    /// </summary>
    IEnumerator ShowBullet2Boss5()
    {
        for (int i = 0; i < 7; i++)
        {
            yield return new WaitForSeconds(0.1f);
            GameObject blcBoss5L = Instantiate(bullet, pointAttack.position, Quaternion.identity);
            posAttack[1] = transform.position + new Vector3(0.5f + i * 0.9f, -1.5f, 0);
            posAttack[0] = new Vector3(transform.position.x, 6, 0);


            blcBoss5L.transform.DOPath(posAttack, 9, PathType.CatmullRom, PathMode.TopDown2D,10).SetLookAt(0.01f).SetEase(Ease.Linear).SetSpeedBased(true);
            blcBoss5L.GetComponent<BulletController>().damageBullet = damageEnemy;
            blcBoss5L.GetComponent<BulletController>()._tar = gameObject;

            GameObject blcBoss5R = Instantiate(bullet, pointAttack.position, Quaternion.identity);
            posAttack[1] = transform.position + new Vector3(-0.5f - i * 0.9f, -1.5f, 0);
            posAttack[0] = new Vector3(transform.position.x, 6, 0);


            blcBoss5R.transform.DOPath(posAttack, 9, PathType.CatmullRom, PathMode.TopDown2D,10).SetLookAt(0.01f).SetEase(Ease.Linear).SetSpeedBased(true);
            blcBoss5R.GetComponent<BulletController>().damageBullet = damageEnemy;
            blcBoss5R.GetComponent<BulletController>()._tar = gameObject;

        }
    }
    /// <summary>
    /// Story mode needs range, at most 0.4 vertical gap and the player on the facing side. Type 36
    /// uses range+0.5 and 0.6 with no facing check. Defense checks only range and hits a player or
    /// a tower.
    /// </summary>
    protected void attackPlayer()
    {
        if (!GameManager.isDefense)
        {
            if (typeOfEnemy != 36)
            {
                if (distance < distanceAttack)
                {
                    if (Mathf.Abs(transform.position.y - player.transform.position.y) <= 0.4f)
                    {
                        if (player.transform.position.x < transform.position.x && !isRight || player.transform.position.x >= transform.position.x && isRight)
                        {
                            player.GetComponent<PlayerController>().getHit_Enemy(damageEnemy,gameObject);
                            
                            if (typeOfEnemy == 17)
                            {
                                DayPlayer(2);
                            }
                        }
                    }
                }
            }
            else
            {
                if (distance < distanceAttack + 0.5f)
                {
                    if (Mathf.Abs(transform.position.y - player.transform.position.y) <= 0.6f)
                    {
                        player.GetComponent<PlayerController>().getHit_Enemy(damageEnemy, gameObject);
                    }
                }
            }
        }
        else 
        {
            if(_target != null)
            {
                if (distance < distanceAttack + 0.5f)
                {
                    if (_target.GetComponent<PlayerController>() != null)
                    {
                        _target.GetComponent<PlayerController>().getHit_Enemy(damageEnemy, gameObject);
                        if (typeOfEnemy == 17)
                        {
                            DayPlayer(2);
                        }
                    }
                    else if (_target.GetComponent<MyTowerController>())
                    {
                        _target.GetComponent<MyTowerController>().GetHit(damageEnemy);
                    }

                }
            }
           
        }
    }

    /// <summary>
    /// The first platform contact during a knockdown starts the get-up once (countFall guards
    /// repeats); any platform contact ends the fly state.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D target)
    {
        if (target.gameObject.tag == "Platform" && isFall && countFall == 0 && !isdeath)
        {
            countFall++;
            isFly = false;
            StartCoroutine(AfterNga());
        }
        else if (target.gameObject.tag == "Platform")
        {

            isFly = false;
        }
    }
    /// <summary>
    /// Bonuses stack in order, each truncated to int. Example: 100 rolled ×0.9 gives 90, a crit
    /// gives 135, isDmg gives 202. A headshot doubles instead of the crit ×1.5. A combo of 5 adds
    /// 5/20 = 25%.
    /// </summary>
    protected void Showblood(int dmg, int way)
    {
        float randomDmg = dmg * Random.Range(0.8f, 1f);
        dmg = (int)randomDmg;
        if (GameManager.isCrazy && isGun)
        {
            dmg += (int)(dmg * Data.TalentGun[7][GameManager.levelTalentGun[7]]/100f);
        }
        if (GameManager.levelTalentWp[3]>0 && !isGun)
        {
            dmg += (int)(dmg * Data.TalentWp[3][GameManager.levelTalentWp[3]] / 100f);
        }
        if (countHit == 0 && GameManager.levelTalentWp[5]>0 && !isGun)
        {
            dmg += (int)(dmg * Data.TalentWp[5][GameManager.levelTalentWp[5]] / 100f);
            countHit++;
        }
        // Melee hits on an enemy at or below 40% of starting health get the TalentWp[6] bonus.
        if(HealthMaxEnemy <= (currentHealthMax * 2f /5) && !isGun)
        {
            dmg += (int)( dmg* Data.TalentWp[6][GameManager.levelTalentWp[6]] / 100f);
        }
        
        if (GameManager.isCR)
        {
            dmg += (int)(dmg * Data.TalentWp[7][GameManager.levelTalentWp[7]] / 100f);
        }
        if (!isHS)
        {
            if (havecrit)
            {
                dmg = (dmg * 3) / 2;
            }
            if (havecrit && GameManager.levelTalentWp[7] > 0)
            {
                player.GetComponent<PlayerController>().DmgAfterCrit();
            }
        }
        else
        {
            dmg = dmg * 2;
        }
        if (GameManager.isDmg)
        {
            dmg = dmg * 3 / 2;

        }
        if (GameManager.isLion)
        {
            dmg += (int)(dmg * Data.Constellation[0][GameManager.levelZodiac[0]] / 100f);
        }
        if(GameManager.numberDmgCombo > 0)
        {
            dmg += (dmg * GameManager.numberDmgCombo / 20);
        }
        if(typeOfEnemy > 20 && isGun)
        {
            dmg += (int)(dmg * Data.TalentGun[4][GameManager.levelTalentGun[4]]);
        }
        

        HealthMaxEnemy -= dmg;
       
        // The bar moves right by the damage's share of full health, e.g. 300 damage on 3000 moves
        // it 0.1.
        ClipHealthEnemy.ClipRect = new Rect(ClipHealthEnemy.ClipRect.x + (float)dmg / currentHealthMax,
            0f, 1, 1);
        if (!isdeath)
        {
            if (!havecrit)
            {
                    GameObject _givePrefabs = Instantiate(blood, transform.position + new Vector3(Random.Range(-0.3f, 0.3f), Random.Range(1.8f, 2.8f), 0), Quaternion.identity);
                    _givePrefabs.GetComponent<TextmeshBlood>().blood = dmg;
                }
            else
            {
                
                    GameObject _givePrefabs = Instantiate(bloodCrit, transform.position +  new Vector3(Random.Range(-0.3f, 0.3f), Random.Range(1.8f, 2.8f), 0), Quaternion.identity);
                    _givePrefabs.GetComponent<TextmeshBlood>().blood = dmg;
                }
            // Code 20 (lightning) doesn't add to the player's combo.
            if(way != 20)
            {
                player.GetComponent<PlayerController>().InstanceCombo();
            } 
           
            GameObject giveForcex = Instantiate(bloodforce, transform.position + new Vector3(Random.Range(-0.1f, 0.1f), Random.Range(0.5f, 1f), 0), bloodforce.transform.rotation);
            if (transform.position.x < player.transform.position.x)
            {
                giveForcex.transform.localScale = new Vector3(-0.3f, 0.3f, 0.3f);
            }
            
            Destroy(giveForcex, 0.5f);
            // Type 11 starts its charge at once when health falls to 60% of its start value.
            if (typeOfEnemy == 11 && HealthMaxEnemy <= (currentHealthMax * 60 / 100))
            {
                Killyourself();
            }
        }
    }
    

    /// <summary>
    /// wayMove is a reaction code: below 10 rolls a crit, 10 is burn, 20 is lightning. Inside this
    /// method isSkill is the parameter, not the field. Stages 150 to 164 bypass the type rules: gun
    /// hits only show a shield, and type 35 still needs 20 or isDown.
    /// </summary>
    public virtual void Hit_Player(int damage, int wayMove, bool isG, bool isSkill)
    {
        if (!isShield && !isInstance)
        {
            isGun = isG;
            if (wayMove < 10)
            {
                randomCrit();
            }
            if (crrStage >= 150 && crrStage < 165 )
            {
                if (isGun)
                {
                    if (!isdeath)
                    {
                        InstanceShield(new Vector3(0.6f, 0.7f, 0));
                    }
                }
                else
                {
                    if (typeOfEnemy == 35)
                    {
                        if (wayMove == 20)
                        {
                            Showblood(damage, 20);
                        }
                        else if (isDown)
                        {
                            Showblood(damage, wayMove);
                        }
                    }
                    else
                    {
                        Showblood(damage, wayMove);

                    }
                }


            }
            else if (typeOfEnemy == 5)
            {
                //shield
                if (isGun)
                {
                    if (!isdeath)
                    {
                        InstanceShield(new Vector3(0.6f, 0.5f, 0));
                        AudioController.Instance.SoundShield();
                    }
                }
                else
                {
                    Showblood(damage, wayMove);
                }
            }
            else if (typeOfEnemy == 12 || typeOfEnemy == 15)
            {
                if (wayMove == 20)
                {
                    Showblood(damage, wayMove);
                }
                else if (!isGun)
                {
                    Showblood(damage, wayMove);
                }
            }
            else if (typeOfEnemy == 13)
            {
                if (wayMove == 20)
                {
                    Showblood(damage, wayMove);
                }
                else if (isGun)
                {
                    Showblood(damage, wayMove);
                }
            }
            else if (typeOfEnemy == 24)
            {
                Showblood(damage, wayMove);
                if (wayMove != 20 && !isSkill && !isGun && !isdeath)
                {
                    player.GetComponent<PlayerController>().ReturnDamage(damage);
                }
            }
            else if (typeOfEnemy == 35)
            {
                if (wayMove == 20)
                {
                    Showblood(damage, wayMove);
                }
                else if (isDown)
                {
                    Showblood(damage, wayMove);

                }
            }
            else
            {
                Showblood(damage, wayMove);
            }
        }
        // Checked even when the hit was blocked; isdeath makes it run once. End runs at once so
        // active status effects are cleared.
        if (HealthMaxEnemy <= 0 && !isdeath)
        {
            isdeath = true;
            CancelInvoke("End");
            CancelInvoke("Killyourself");
            End();
            barHP.SetActive(false);
            // Type 45 delegates to DieSpecial, which is empty here and meant for overriding.
            if (typeOfEnemy != 45)
            {
                if (!isGun)
                {
                    GameManager.progressMission[0]++;
                    GameManager.progressMissionDaily[0]++;

                }
                else
                {
                    GameManager.progressMission[1]++;
                    GameManager.progressMissionDaily[1]++;
                    player.GetComponent<PlayerController>().AfterEnemyDie();
                }
                checkDropItem();
                player.GetComponent<PlayerController>().AddExp();
                // With no target the body simply fades after 0.1 seconds.
                if (_target != null)
                {
                    rigi.velocity = Vector2.zero;
                    if (typeOfEnemy < 31)
                    {
                        if (typeOfEnemy == 5)
                        {
                            skeletonAnimationHead.timeScale = 1;
                            SetAnim("fall", false);
                        }
                        else if (typeOfEnemy == 16)
                        {
                            DeathNormal();
                        }
                        else if(typeOfEnemy == 17)
                        {
                            rigi.isKinematic = true;
                            GetComponent<BoxCollider2D>().enabled = false;
                            SetAnim("idle", true);
                            Invoke("changeColor", 1.2f);
                        }
                        else if (typeOfEnemy >= 19 && typeOfEnemy <= 21)
                        {
                            rigi.isKinematic = true;
                            GetComponent<BoxCollider2D>().enabled = false;
                            SetAnim("fall", false);
                        }
                        else
                        {
                            SetAnim("idle", true);
                            // A killing blow flagged as a skill makes the body explode; otherwise
                            // it ragdolls, launched by melee or dropped by a gun.
                            if (!isSkill)
                            {
                                DeathRagdoll(isGun);
                            }
                            else
                            {
                                DeathExplode();
                            }
                            Invoke("changeColor", 1.2f);
                        }

                    }
                    else
                    {
                        // Bosses add to mission 3, drop a gem and six coins, and call Win only in
                        // story stages.
                        GameManager.progressMission[3]++;
                        GameManager.progressMissionDaily[3]++;
                        if (typeOfEnemy == 33 || typeOfEnemy == 44)
                        {
                            SetAnim("idle", true);
                            DeathRagdoll(true);
                            Invoke("changeColor", 1.2f);
                        }
                        else
                        {
                            DeathNormal();
                        }
                        InstanceGemDrop();
                        InstanceCoinDrop();
                        if (crrStage < 165)
                        {
                            _UIGamePlay.GetComponent<UIGamePlayController>().Win();
                        }


                    }
                }
                else
                {
                    Invoke("changeColor", 0.1f);
                }
            }
            else
            {
                DieSpecial();
            }
            if (EnemyKilled != null)
            {
                EnemyKilled(this, System.EventArgs.Empty);
            }
        }

        // && binds tighter than ||, so reactions apply to all types below 16 plus 20 to 24. Codes:
        // 1 knocks up low, 0 may flinch, 2 and 4 knock down, 3 flinches in place, 5 knocks up
        // high, 6 is a heavy push.
        if (!isdeath && !isShield && !isKillyourself && !isJump && !isInstance)
        {
            if (typeOfEnemy < 16 ||( typeOfEnemy >= 20 && typeOfEnemy <=24)&& typeOfEnemy !=12)
            {
                if (wayMove == 1 && _target != null)
                {
                    if (typeOfEnemy != 5 && typeOfEnemy != 10 && typeOfEnemy != 13)
                    {
                        Fly(-0.3f, -0.05f);
                    }


                }

                else if (wayMove == 0 && _target != null)
                {
                    // A roll of 0..99 below 50 gives an even chance to flinch, and only when not
                    // mid-swing or already hurt.
                    randomHurt = Random.Range(0, 100);
                    if (!isAttacking && !ishurt && randomHurt < 50 && typeOfEnemy != 15)
                    {
                        SetAnim("hit", false);
                        ishurt = true;
                        ForceEnemy(1f, 0f, 110f, 110f);
                        isComplete = false;
                    }
                }

                else if ((wayMove == 2 || wayMove == 4) && typeOfEnemy != 13 && _target != null)
                {
                    // Types 5, 20 and 21 are only pushed and don't fall. A grounded hit with code
                    // 2 pushes harder (180–240) than code 4 or an airborne hit (100–160).
                    if (typeOfEnemy != 5 && typeOfEnemy != 20 && typeOfEnemy != 21)
                    {
                        SetAnim("fall", false);
                        ishurt = true;
                        isFall = true;
                        countFall = 0;
                        isComplete = false;
                    }
                    if (wayMove == 2 && !isFly)
                    {
                        ForceEnemy(1f, 0.7f, 180f, 240f);
                    }
                    else if (wayMove == 4 || isFly)
                    {
                        ForceEnemy(1f, 0.6f, 100f, 160f);
                    }
                }

                else if (wayMove == 3 && _target != null)
                {
                    SetAnim("hit", false);
                    ishurt = true;
                    isComplete = false;
                }

                else if (wayMove == 5 && _target != null)
                {
                    if (typeOfEnemy != 5 && typeOfEnemy != 10 && typeOfEnemy != 13)
                    {
                        Fly(0.2f, 0.4f);
                    }
                }

                else if (wayMove == 6 && _target != null)
                {
                    if (typeOfEnemy != 13)
                    {
                        SetAnim("hit", false);
                        ishurt = true;
                        ForceEnemy(1.2f, 0.4f, 100f, 120f);
                        isComplete = false;
                    }
                }
            }
          

        }


    }
    public virtual void DieSpecial()
    {

    }

    /// <summary>
    /// Melee crits when the 0..99 roll is below critWp, e.g. 25 gives a 25% chance. Guns first roll
    /// for a headshot against TalentGun[3], and only without one roll for a crit.
    /// </summary>
    void randomCrit()
    {
        havecrit = false;
        isHS = false;
        int random = Random.Range(0, 100);
        if (!isGun)
        {

            if (random < critWp)
            {

                havecrit = true;
            }
        }
        else
        {
            int randomHS = Random.Range(0, 100);
            if (randomHS < Data.TalentGun[3][GameManager.levelTalentGun[3]])
            {

                isHS = true;
            }
            else
            {
                if (random < critGun)
                {
                    havecrit = true;
                }
            }

           
        }

    }
    /// <summary>
    /// Six coins, each worth coinDrop..2×coinDrop, e.g. 14..28 for coinDrop 14, all tossed upward
    /// with a random sideways spread.
    /// </summary>
    void InstanceCoinDrop()
    {
        Vector3 posCoin = transform.position;
        for (int i = 0; i < 6; i++)
        {
            GameObject _givePrefabs = Instantiate(coin, posCoin, Quaternion.identity);
            _givePrefabs.GetComponent<CoinDrop>().numberCoin = Random.Range(coinDrop, 2 * coinDrop + 1);
            _givePrefabs.GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-0.3f, 0.3f), Random.Range(1.2f, 1.6f)) * 250);
        }
    }
    /// <summary>
    /// A single gem tossed upward with force 240.
    /// </summary>
    void InstanceGemDrop()
    {
        GameObject _givePrefabs = Instantiate(gem, transform.position, Quaternion.identity);
        _givePrefabs.GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-0.3f, 0.3f), Random.Range(1.2f, 1.6f)) * 240);
    }
    /// <summary>
    /// The "itemDef" pickup is tossed upward like the other drops.
    /// </summary>
    void InstanceDefDrop()
    {
        GameObject _givePrefabs = Instantiate(Resources.Load("itemDef"), transform.position, Quaternion.identity) as GameObject;
        _givePrefabs.GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-0.3f, 0.3f), Random.Range(1.2f, 1.6f)) * 220);
    }

    /// <summary>
    /// The "itemDmg" pickup is tossed upward like the other drops.
    /// </summary>
    void InstanceDmgDrop()
    {
        GameObject _givePrefabs = Instantiate(Resources.Load("itemDmg"), transform.position, Quaternion.identity) as GameObject;
        _givePrefabs.GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-0.3f, 0.3f), Random.Range(1.2f, 1.6f)) * 220);
    }
    /// <summary>
    /// The diamond is not tossed; it is given the wave number.
    /// </summary>
    void InstanceDiamondDrop()
    {
        GameObject _givePrefabs = Instantiate(Resources.Load("Diamond"), transform.position, Quaternion.identity) as GameObject;
        _givePrefabs.GetComponent<CoinDrop>().countWave = cWave;
    }
    /// <summary>
    /// The medal is tossed upward with force 240.
    /// </summary>
    void InstanceMedalDrop()
    {
        GameObject _givePrefabs = Instantiate(Resources.Load("medal"), transform.position, Quaternion.identity) as GameObject;
        _givePrefabs.GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-0.3f, 0.3f), Random.Range(1.2f, 1.6f)) * 240);
    }

    /// <summary>
    /// The shield effect appears on the side facing the player, mirrored when the player is to the
    /// left.
    /// </summary>
    void InstanceShield(Vector3 pos)
    {
        GameObject _givePresfabs = Instantiate(Resources.Load("shield")) as GameObject;
        if (player.transform.position.x < transform.position.x)
        {
            _givePresfabs.transform.position = transform.position + new Vector3(-pos.x, pos.y, 0);
            _givePresfabs.transform.localScale = new Vector3(-1, 1, 1);
        }
        else
        {
            _givePresfabs.transform.position = transform.position + new Vector3(pos.x, pos.y, 0);
        }
    }
    /// <summary>
    /// Story roll 0..199: 195–199 gem, 189–194 damage item, 183–188 defense item, 159–182 coins,
    /// else nothing. Defense roll 0..399: 397–399 medal, 327–396 diamond, 309–326 damage item,
    /// 291–308 defense item.
    /// </summary>
    void checkDropItem()
    {
        if (!GameManager.isDefense)
        {
            int random = Random.Range(0, 200);
           if (random > 194)
            {
                InstanceGemDrop();
            }
            else if (random > 188)
            {
                InstanceDmgDrop();
            }
            else if (random > 182)
            {
                InstanceDefDrop();
            }
            else if (random > 158)
            {
                InstanceCoinDrop();
            }
        }
        else
        {
            int random = Random.Range(0, 400);
            if (random >396)
            {
                InstanceMedalDrop();
            }
            else if (random >326)
            {
                InstanceDiamondDrop();
            }
            else if (random > 308)
            {
                InstanceDmgDrop();
            }
            else if (random > 290)
            {
                InstanceDefDrop();
            }
        }
      
      
    }
    /// <summary>
    /// Switches to the ragdoll with the own collider off. In defense the ragdoll colliders use
    /// layer 10. Melee kills throw the body up and away from the target with one of two random
    /// force bands; gun kills use gravity 20 so it drops.
    /// </summary>
    void DeathRagdoll(bool isG)
    {
        GetComponent<Collider2D>().enabled = false;
        rigi.isKinematic = true;
        if (GameManager.isDefense)
        {
            GetComponentInChildren<Spine.Unity.Modules.SkeletonRagdoll2D>().colliderLayer = 10;
        }
        GetComponent<Spine.Unity.Modules.SkeletonRagdoll2D>().Apply();
        if (!isG)
        {
            GetComponent<Spine.Unity.Modules.SkeletonRagdoll2D>().gravityScale = 6;
            int random = Random.Range(0, 2);
            if (transform.position.x < _target.transform.position.x)
            {
                if (random == 0)
                {
                    GetComponent<Spine.Unity.Modules.SkeletonRagdoll2D>().RootRigidbody.AddForce(new Vector2(-1.2f, 2f) * Random.Range(16000, 18000));
                }
                else
                {
                    GetComponent<Spine.Unity.Modules.SkeletonRagdoll2D>().RootRigidbody.AddForce(new Vector2(-1.2f, 2f) * Random.Range(18000, 24000));
                }
            }
            else
            {
                if (random == 0)
                {
                    GetComponent<Spine.Unity.Modules.SkeletonRagdoll2D>().RootRigidbody.AddForce(new Vector2(1.2f, 2f) * Random.Range(16000, 18000));
                }
                else
                {
                    GetComponent<Spine.Unity.Modules.SkeletonRagdoll2D>().RootRigidbody.AddForce(new Vector2(1.2f, 2f) * Random.Range(18000, 24000));
                }
            }
        }
        else
        {
            GetComponent<Spine.Unity.Modules.SkeletonRagdoll2D>().gravityScale = 20;
        }
    }
    /// <summary>
    /// Explodes the skeleton; isLeft is true when the enemy stands left of its target. In defense
    /// the pieces use layer 10.
    /// </summary>
    void DeathExplode()
    {
        if (GameManager.isDefense)
        {
            GetComponentInChildren<Spine.Unity.Modules.ExplosionRagdoll2D>().colliderLayer = 10;
        }
        if (GetComponent<Collider2D>() != null)
        {
            GetComponent<Collider2D>().enabled = false;
        }
        else if(GetComponentInChildren<Collider2D>() != null) {
            GetComponentInChildren<Collider2D>().enabled = false;
        }
        if (transform.position.x < _target.transform.position.x)
        {
            GetComponent<Spine.Unity.Modules.ExplosionRagdoll2D>().isLeft = true;
        }
        else
        {
            GetComponent<Spine.Unity.Modules.ExplosionRagdoll2D>().isLeft = false;
        }
        rigi.isKinematic = true;
        GetComponent<Spine.Unity.Modules.ExplosionRagdoll2D>().Apply();
    }
    /// <summary>
    /// Turns off the collider and physics, plays die, and starts the fade 0.8 seconds later.
    /// </summary>
    void DeathNormal()
    {
        if (GetComponent<Collider2D>() != null)
        {
            GetComponent<Collider2D>().enabled = false;
        }
        else if (GetComponentInChildren<Collider2D>() != null)
        {
            GetComponentInChildren<Collider2D>().enabled = false;
        }
        rigi.isKinematic = true;
        SetAnim("die", false);
        Invoke("changeColor", 0.8f);
    }
    /// <summary>
    /// Tweens the enemy to a random y in the range at 5 units/s. isFly and ishurt stay set until a
    /// platform contact and an animation completion clear them.
    /// </summary>
    void Fly(float min, float max)
    {
        if (!isFly)
        {
            ishurt = true;
            isFly = true;
            SetAnim("hit2", false);
            transform.DOMoveY(Random.Range(min, max), 5).SetSpeedBased(true).SetEase(Ease.Linear);
            isComplete = false;
        }
    }
    /// <summary>
    /// Pushes away from the target: right when the enemy stands right of it, left otherwise.
    /// </summary>
    void ForceEnemy(float vec2x, float vec2y, float min, float max)
    {
        if (transform.position.x < _target.transform.position.x)
        {
            rigi.AddForce(new Vector2(-vec2x, vec2y) * Random.Range(min, max));
        }
        else
        {
            rigi.AddForce(new Vector2(vec2x, vec2y) * Random.Range(min, max));
        }
    }
    /// <summary>
    /// Lowers alpha by 0.05 every 0.05 seconds, so from full alpha it takes about 20 steps, roughly
    /// one second. Then it leaves GameManager.AllEnemy and destroys itself.
    /// </summary>
    protected void changeColor()
    {
        skeletonAnimationHead.skeleton.a -= 0.05f;
        Invoke("changeColor", 0.05f);
        if (skeletonAnimationHead.skeleton.a < 0)
        {
            CancelInvoke("changeColor");
            GameManager.AllEnemy.Remove(gameObject);
            Destroy(gameObject);
        }
    }
    /// <summary>
    /// isRight drives every projectile helper's side. The unflipped-faces-right group is below 16,
    /// 17 to 24, 40 and 42; every other type uses the opposite flip.
    /// </summary>
    protected void FlipEnemy()
    {
        if (transform.position.x < _target.transform.position.x)
        {
            isRight = true;
            if (typeOfEnemy < 16 || (typeOfEnemy >= 17 && typeOfEnemy <= 24 ||typeOfEnemy == 40 ||typeOfEnemy == 42))
            {
                
                    skeletonAnimationHead.skeleton.flipX = false;
                }
                else
                {
                   
                    skeletonAnimationHead.skeleton.flipX = true;
                }

           
        }
        else
        {
            isRight = false;
            if (typeOfEnemy < 16  ||( typeOfEnemy >=17 && typeOfEnemy <= 24) || typeOfEnemy == 40 || typeOfEnemy == 42)
            {
                skeletonAnimationHead.skeleton.flipX = true;
            }else
            {
                skeletonAnimationHead.skeleton.flipX = false;
            }
        }
    }
    /// <summary>
    /// Shoves the player posx units away over 0.5 seconds when in range and within 0.5 vertically.
    /// </summary>
    protected void DayPlayer(float posx)
    {
        if (distance < distanceAttack)
        {
            if (Mathf.Abs(transform.position.y - player.transform.position.y) <= 0.5f)
            {

                if (transform.position.x < player.transform.position.x)

                {
                    player.transform.DOMoveX(player.transform.position.x + posx, 0.5f).SetEase(Ease.Linear);
                }
                else
                {
                    player.transform.DOMoveX(player.transform.position.x - posx, 0.5f).SetEase(Ease.Linear);
                }
            }
        }

    }
    /// <summary>
    /// Gets up after 0.6 to 1.1 seconds and clears isFall half a second later; the completion of
    /// "up" also clears it.
    /// </summary>
    IEnumerator AfterNga()
    {
        yield return new WaitForSeconds(Random.Range(0.6f, 1.1f));
        SetAnim("up", false);
        yield return new WaitForSeconds(0.5f);
        isFall = false;
    }
    /// <summary>
    /// Burn: six ticks of dmg/5, one at once and then every 0.5 seconds, e.g. 100 gives 20 per tick
    /// before Showblood scaling. Code 10 skips the crit roll and any reaction. End after 3 seconds
    /// removes the effect.
    /// </summary>
    public void Fire(int dmg)
    {
        if (!isdeath && !isFire && !isInstance)
        {
            isFire = true;
            countFire = 0;
            dmgFire = dmg / 5;
            Firerun();
            eff = Instantiate(Resources.Load("Eff/EffFire")) as GameObject;
            eff.transform.parent = transform;
            eff.transform.localPosition = Vector3.zero;
            EndHurt(3f);
        }
    }
    
    /// <summary>
    /// On the sixth tick (2.5 seconds in) it clears isFire itself, ahead of End.
    /// </summary>
    void Firerun()
    {
        
        countFire++;
        Hit_Player(dmgFire, 10, false,false);
        if (countFire < 6)
        {
            Invoke("Firerun", 0.5f);
        }else
        {
            isFire = false;
            CancelInvoke("Firerun");
        }
    }
    /// <summary>
    /// Stun: animation and movement freeze for 2 seconds. End restores animation speed 1.5 and the
    /// stored speed.
    /// </summary>
    public void Sock()
    {
        if (!isdeath && !isKillyourself && !isFire && !isDown && !isSkill && !isInstance)
        {
            ishurt = true;
            isFire = true;
            eff = Instantiate(Resources.Load("Eff/EffSock")) as GameObject;
            eff.transform.parent = transform;
            eff.transform.localPosition = new Vector3(0.06f, 0.8f, 0);
            skeletonAnimationHead.timeScale = 0;
            speed = 0;
            EndHurt(2f);
        }
    }
    /// <summary>
    /// Same freeze as Sock but for 3 seconds; an existing effect object is kept instead of adding a
    /// new one.
    /// </summary>
    public void Ice()
    {
        if (!isdeath && !isKillyourself && !isFire && !isDown && !isSkill && !isInstance)
        {
            ishurt = true;
            isFire = true;
            if (eff == null)
            {
                eff = Instantiate(Resources.Load("Eff/EffIce")) as GameObject;
                eff.transform.parent = transform;
                eff.transform.localPosition = new Vector3(0.06f, 0.35f, 0);
            }
            skeletonAnimationHead.timeScale = 0;
            speed = 0;
            EndHurt(3f);
        }
    }
    /// <summary>
    /// Cuts speed to two thirds of the stored value for 3 seconds, e.g. 1.5 becomes 1.0. Only
    /// outside defense does it add the effect and reset the animation speed.
    /// </summary>
    public void Slow()
    {
       
        if (!isdeath  && !isFire  && !isDown && !isSkill && !isInstance)
        {
            isFire = true;
            if (!GameManager.isDefense)
            {
                eff = Instantiate(Resources.Load("Eff/EffSlow")) as GameObject;
                eff.transform.parent = transform;
                eff.transform.localPosition = new Vector3(0.06f, 0.3f, 0);
                skeletonAnimationHead.timeScale = 1;
                speed = crrSpeed * 2 / 3;
            }
            else
            {
                speed = crrSpeed * 2 / 3;
            }
            EndHurt(3f);
        }

    }
   
    /// <summary>
    /// Restarts the timer, so the most recent effect decides when End runs.
    /// </summary>
    void EndHurt(float time)
    {
        CancelInvoke("End");
        Invoke("End", time);
    }

    /// <summary>
    /// Shared recovery for status effects and death. It plays idle only when no skill phase, death
    /// or immunity controls the animation.
    /// </summary>
    void End()
    {
        ishurt = false;
        isComplete = true;
        isAttacking = false;
        isFire = false;
        isJump = false;
        if (eff != null)
        {
            Destroy(eff);
        }
        skeletonAnimationHead.timeScale = 1.5f;
        speed = crrSpeed;
        if (!isSkill && !isdeath && !isShield)
        {
            SetAnim("idle", true);
        }
    }
    /// <summary>
    /// Heals HP (one tenth of starting health), capped at full; the bar moves back by the same
    /// share. Example: 2900 of 3000 plus 300 is capped to 3000 and the bar resets to 0.
    /// </summary>
    public void BuffHP()
    {
        if (!isdeath)
        {
            HealthMaxEnemy += HP;
            GameObject bloodBuff = Instantiate(Resources.Load("Eff/EffHp"), transform.position -new Vector3(0,0.4f,0), Quaternion.identity) as GameObject;
            Destroy(bloodBuff, 0.5f);
            if (HealthMaxEnemy < currentHealthMax)
            {
                ClipHealthEnemy.ClipRect = new Rect(ClipHealthEnemy.ClipRect.x - (float)HP / currentHealthMax,
                0f, 1, 1);
            }
            else
            {
                HealthMaxEnemy = currentHealthMax;
                ClipHealthEnemy.ClipRect = new Rect(0f,
                0f, 1, 1);
            }
        }
    }
    /// <summary>
    /// Lightning uses code 20: no crit roll, it gets past the 12, 13, 15 and 35 protections, adds
    /// no combo and causes no reaction.
    /// </summary>
    public void LightingHit(int damage)
    {
        Hit_Player(damage, 20, false, false);
        Instantiate(Resources.Load("Lighting"), transform.position, Quaternion.identity);
    }
}
