/*
 * Runs one networked enemy: it chases a target, attacks it, takes damage and dies, and its art is
 * a Spine skeleton. Start scales health and damage from tables indexed by enemy type and stage,
 * and rolls a random look. Each frame, Update picks a target and hands control to one routine for
 * the enemy's kind (normal, witch, stick boss or other boss); that routine sets velocity and the
 * animation. The hits and projectiles themselves fire from Spine animation events in ActiveSkill.
 * AnimationComplete then clears the shared state flags and zeroes currentTime, which restarts the
 * attack cooldown. Damage enters through Hit_Player and is scaled in Showblood; once health
 * reaches zero, DeathRpc runs on every client and handles drops, splitting or fading out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using Spine;
using Photon;
using DG.Tweening;
using Spine.Unity.Modules;

public class EnemyPUN : Photon.PunBehaviour
{
    //variable main
    protected GameObject player;
    /// <summary>
    /// Found by tag in OnEnable and used only when a boss dies below stage 165, to call Win on the
    /// game-play UI controller.
    /// </summary>
    protected GameObject _UIGamePlay;
    /// <summary>
    /// What the enemy chases and measures distance to. In single-player it is the Player once it is
    /// within 40 units. In defense multiplayer the master client sets it each frame and the other
    /// clients receive it by RPC.
    /// </summary>
    public GameObject _target;
    /// <summary>
    /// Last target the master client broadcast; Update compares it with _target so the
    /// ChangeTargetRpc call goes out only when the choice changes, not every frame.
    /// </summary>
    public GameObject _targetTemp;
    /// <summary>
    /// Main projectile prefab; depending on typeOfEnemy it is fired straight, aimed, lobbed along a
    /// path, or parented as a fire effect by FirePlayer.
    /// </summary>
    public GameObject bullet;
    /// <summary>
    /// Second prefab: a straight shot for type 31's attack3 and a LineRenderer beam for type 39's
    /// attack2.
    /// </summary>
    public GameObject bullet2;
    /// <summary>
    /// Beam instance for type 39, positioned from pointAttack to the player and destroyed after 0.1
    /// seconds.
    /// </summary>
    protected GameObject lazeBoss;
    public GameObject bloodforce;
    public GameObject barHP;
    /// <summary>
    /// Horizontal gap only (absolute x difference) to _target, refreshed in Update; the Witch
    /// routine overwrites it with the gap to the ally it is healing.
    /// </summary>
    protected float distance;
    /// <summary>
    /// Live run speed; Sock and Ice set it to 0, Slow sets it to two thirds of crrSpeed, and End
    /// restores it from crrSpeed.
    /// </summary>
    public float speed;
    /// <summary>
    /// Base speed snapshot taken after the random bonus in the SetData methods, so status effects
    /// can always return to it.
    /// </summary>
    protected float crrSpeed;
    /// <summary>
    /// Entering this horizontal range starts the attack state; distanceAttackNone is the range
    /// beyond which that state is released. Both receive the same random offset, so the gap between
    /// them is kept.
    /// </summary>
    public float distanceAttack;
    public float distanceAttackNone;
    /// <summary>
    /// Holds the remaining health: Showblood subtracts from it, BuffHP adds to it, and death is
    /// raised once it is zero or below.
    /// </summary>
    public float HealthMaxEnemy;
    /// <summary>
    /// Full health for this enemy; it is the denominator for the health bar and for percentage
    /// thresholds such as the 40% melee bonus and type 11's 60% trigger.
    /// </summary>
    public float currentHealthMax;
    /// <summary>
    /// Seconds since the last attack animation completed; the behaviour routines compare it with
    /// 1.5, 1 or 0.5 seconds to pace attacks.
    /// </summary>
    public float currentTime;
    /// <summary>
    /// critWp, critGun and percentCrit are percentages; randomCrit compares them against
    /// Random.Range(0, 100), so a value of 25 gives a 25 in 100 chance.
    /// </summary>
    public float critWp;
    public float critGun;
    public float percentCrit;
    /// <summary>
    /// Movement style in EnemyNorMal: 0 stands and attacks in range, 1 keeps its distance and flees
    /// when too close, any other value mixes a jump attack with close melee.
    /// </summary>
    public int AItype;
    /// <summary>
    /// Index into healthAllEnemy and damageAllEnemy, and the key for nearly every branch: below 31
    /// are normal enemies (18 being the witch), 40 is the stick boss, and the other values above 30
    /// use Boss.
    /// </summary>
    public int typeOfEnemy;
    public int damageEnemy;
    /// <summary>
    /// Roll from 0 to 99 for whether a light hit (wayMove 0) makes the enemy flinch; below 50 it
    /// flinches.
    /// </summary>
    protected int randomHurt;
    /// <summary>
    /// Counts platform landings since the last knock-down; it is reset to 0 when a fall starts, so
    /// OnCollisionEnter2D starts the getting-up sequence only once per fall.
    /// </summary>
    protected int countFall;
    /// <summary>
    /// Flee direction for AItype 1: 0 runs left, 1 runs right; it is random at Start and forced by
    /// the arena edges checked in EnemyNorMal.
    /// </summary>
    protected int typeMove;
    /// <summary>
    /// Boss attack selector rerolled in AnimationComplete; Boss maps below 4, below 8 and the rest
    /// to different attack animations.
    /// </summary>
    protected int randomAtk;
    protected int crrStage;
    /// <summary>
    /// Base amount per coin pile; Start derives it from the stage and SetDataEndless takes it from
    /// its caller. Each of the six piles pays between this and twice this.
    /// </summary>
    protected int coinDrop;
    /// <summary>
    /// Counter that lives for one attack animation and is reset in AnimationComplete: type 10 uses
    /// it to try the stun once per swing, type 32 to push on the fourth hit, type 35 to index
    /// pointAtkBoss5.
    /// </summary>
    protected int countBullet;
    /// <summary>
    /// Completed attacks of type 35; every sixth one turns into the attack2 sequence.
    /// </summary>
    protected int countAtk;
    /// <summary>
    /// Index 0 to 3 into colorE; idWear is 0 to 10 and is passed to EnemyEquipmentClothes. Spawned
    /// children inherit both.
    /// </summary>
    public int idColor;
    public int idWear;
    /// <summary>
    /// Stage divided by 10 with integer division, so stage 37 gives 3; it chooses the window of
    /// possible idWear values.
    /// </summary>
    protected int idMap;
    /// <summary>
    /// A tenth of full health, fixed when stats are set; BuffHP heals by this much.
    /// </summary>
    protected int HP;
    /// <summary>
    /// isattack means in attack range (it stops running); isAttacking means an attack animation is
    /// committed; both are released by AnimationComplete or by leaving range.
    /// </summary>
    protected bool isattack;
    protected bool ishurt;
    public bool isdeath;
    protected bool isSkill;
    /// <summary>
    /// isAttacking blocks facing changes and range release while an attack plays; isAtking
    /// separately locks types 36 and 37 to the first animation chosen, so the choice is not redone
    /// as distance changes.
    /// </summary>
    protected bool isAttacking;
    protected bool isAtking;
    /// <summary>
    /// Set during a knock-down; together with isFly and ishurt it stops every behaviour routine
    /// from moving or attacking until the up animation or AfterNga clears it.
    /// </summary>
    public bool isFall;
    protected bool isFly;
    /// <summary>
    /// While true, Hit_Player ignores damage; it is set during spawn, dash and self-destruct
    /// windows and cleared when they end.
    /// </summary>
    public bool isShield;
    /// <summary>
    /// isRun marks AItype 1 fleeing; isRight is the facing set by FlipEnemy and decides which side
    /// projectiles and melee checks use.
    /// </summary>
    protected bool isRun;
    protected bool isRight;
    /// <summary>
    /// isMove is set by a boss dash or a MoveEnemy lunge; isDown marks type 35's grounded phase,
    /// the only time it takes non-lightning damage.
    /// </summary>
    protected bool isMove;
    protected bool isDown;
    protected bool isJump;
    /// <summary>
    /// Marks an enemy spawned by a splitting death: Start keeps its inherited look, and Hit_Player
    /// ignores hits until the up animation completes.
    /// </summary>
    public bool isInstance;
    /// <summary>
    /// isHS marks a gun hit rolled as a headshot (double damage); havecrit marks a rolled critical
    /// hit (one and a half times damage). randomCrit rerolls both before each direct hit.
    /// </summary>
    protected bool isHS;
    protected bool havecrit;
    /// <summary>
    /// Starts true; hit and fall reactions set it false so the routines stop steering until an
    /// animation completes or End runs.
    /// </summary>
    protected bool isComplete = true;

    //skeleton & rigi
    public SkeletonAnimation skeletonAnimationHead;
    /// <summary>
    /// Physics body; the routines write its x velocity directly and keep y, so gravity still acts.
    /// </summary>
    public Rigidbody2D rigi;

    //point
    public Transform pointAttack;
    /// <summary>
    /// Muzzle transforms for type 35, indexed by countBullet in ShowBulletBoss5.
    /// </summary>
    public Transform[] pointAtkBoss5;
    /// <summary>
    /// Together with pointAttack this sets the aim of type 31's attack2 shot: the bullet flies
    /// along the line from pointEnd through pointAttack.
    /// </summary>
    public Transform pointEnd;
    /// <summary>
    /// Health bar clip. Damage moves ClipRect.x right by the damage as a fraction of full health,
    /// so 250 damage on 1000 full health shifts it by 0.25.
    /// </summary>
    public tk2dClippedSprite ClipHealthEnemy;


    //variable Events

    public event System.EventHandler<DeathParams<Vector3>> EnemyKilled;

    /// <summary>
    /// Payload of the EnemyKilled event; DeathRpc fills param with the enemy's position at death.
    /// </summary>
    public class DeathParams<T> : System.EventArgs
    {
        public T param;
    }

    //variable
    Color[] colorE = new Color[]{new Color((float)55/255, (float)0/255, (float)80/255, 1),
                                        new Color((float)86/255, (float)26/255, (float)0/255, 1),
                                        new Color((float)0/255, (float)65/255, (float)63/255, 1),
                                        new Color((float)6/255, (float)4/255, (float)73/255, 1),
                                        };
    /// <summary>
    /// Base health for each typeOfEnemy, multiplied by a stage factor from hesoH. For example type
    /// 0 at stage 0 gives 600 × 0.6 = 360 health. Entries 25 to 30 are zero.
    /// </summary>
    float[] healthAllEnemy = new float[]{600,700,450,500,1200,2500,600,550,850,900,1300,1100,1000,600,700,1050,1000,4000,1200,1800,1000,1100,500,450,3000,0,0,0,0,0,0,
        8000,12000,12000,12000,12000,12000,12000,12000,12000,15000,20000,25000,25000,30000,30000,30000};
    /// <summary>
    /// Health multiplier indexed by stage: SetDataEnemy uses crrStage, SetDataEndless fixes index
    /// 165 and SetDataDefense fixes index 38, so the stage must stay inside the table.
    /// </summary>
    float[] hesoH = new float[]{0.6f,0.8f,1,1.4f,
        1.8f,2,2.5f,3,4,4.5f,5,5.5f,6,7,8,8.5f,9,10,11,12,15,18,20,24,27,30,33,35,38,40,45,50,55,60,65,70,80,90,100,110,110,
        120,130,140,150,160,170,180,200,220,220,
        330,400,450,500,520,550,580,600,
        620,620,650,680,720,750,780,820,850,880,
        920,940,980,1000,1050,1100,1140,1180,1220,1260,1300,1330,1350,1380,1400,1440,1480,1500,1540,1580,1600,1650,1700,1750,1800,1850,1900,1950,
        2000,2000,2000,2030,2050,2080,2100,2140,2180,2200,2240,2280,2300,2350,2400,2450,
        2500,2550,2600,2650,2700,2800,2900,2900,
        3000,3100,3200,3300,3400,3400,3500,3600,3600,3600,
        3800,3800,4000,4000,4200,4200,
        4400,4600,5500,4800,4800,5000,5000,5400,5400,5800,5800,
        6500,7500,20,40,75,250,550,1000,1400,2200,3000,3800,4500,5500,7000,9000,
        12000,150
    };

    /// <summary>
    /// Base damage for each typeOfEnemy; after multiplying by hesoD the result is truncated to int.
    /// Type 0 at stage 0 gives 50 × 0.5 = 25.
    /// </summary>
    float[] damageAllEnemy = new float[]{50,60,60,70,80,45,20,
        90,100,110,150,120,80,90,70,110,50,140,0,180,120,100,60,50,70,0,0,0,0,0,0,
        320,250,250,300,300,400,400,400,350,350,280,420,320,350,300};
    /// <summary>
    /// Damage multiplier indexed the same way as hesoH; stage 10 reads 1.6, so a base of 80 becomes
    /// 128.
    /// </summary>
    float[] hesoD = new float[]{0.5f,0.6f,0.7f,0.8f,
        1,1,1.2f,1.2f,1.5f,1.5f,1.6f,1.8f,1.8f,2,2,2.2f,2.4f,2.6f,2.8f,3,3.2f,3.4f,3.6f,3.8f,4,4.4f,
        4.8f,5.4f,5.8f,6,6.5f,7.5f,
        8.5f,10,12,14,16,18,20,24,22,25,28,30,32,35,38,40,42,45,44,46,46,47,48,48,
        50,53,55,60,62,65,68,70,72,75,78,80,82,85,85,88,92,96,100,104,108,112,116,120,122,124,126,130,134,138,142,144,146,
        150,153,156,159,162,165,
        168,171,174,177,180,180,184,186,190,194,198,202,204,206,210,213,
        216,219,222,225,
        228,231,234,237,240,245,250,255,260,265,270,
        275,280,290,350,310,320,330,340,350,360,370,380,390,
        550,420,440,460,480,500,520,540,560,580,
        700,7,14,18,38,75,100,140,210,260,
        340,420,500,650,800,1100,24
    };

    /// <summary>
    /// Two-point path buffer reused by the path-shooting routines: element 0 is the arc's middle
    /// point and element 1 the landing point; each shot rewrites it before calling DOPath.
    /// </summary>
    Vector3[] posAttack = new Vector3[2];
    //tween
    Tween _flyTween;
    /// <summary>
    /// Aim direction left by TinhAngle and read by SetWayBullet, so TinhAngle must run before the
    /// type 9 shot event fires.
    /// </summary>
    Vector3 vecAngleFow;
    int targetViewID;
    /// <summary>
    /// Set once the self-destruct run begins; it stops Update's behaviour routines and hit
    /// reactions, and blocks Sock and Ice.
    /// </summary>
    bool isKillyourself;
    /// <summary>
    /// Health and damage multipliers saved from SetDataEndless or SetDataDefense so that enemies
    /// spawned by a splitting death get the same scaling.
    /// </summary>
    float crrhpB;
    float crrdmgB;
    /// <summary>
    /// Wave count from SetDataDefense, copied to the diamond drop.
    /// </summary>
    int cWave;
    GameObject _tower;

    //boss

    protected int countAttack;
    /// <summary>
    /// Flee speed for AItype 1; ordinary chasing uses speed instead.
    /// </summary>
    public float speedA;

    //Witch
    GameObject target;
    /// <summary>
    /// Aim angle in degrees from TinhAngle, offset by -90 so that 0 points straight up;
    /// SetWayBullet adds 180 to it for the bullet's rotation.
    /// </summary>
    float angle;

    ///---attack boss ray---
    bool isRay;
    //Boss Stick attact
    bool next;

    //Boss7 attack
    GameObject firee;
    /// <summary>
    /// Number of type 37 attack2 shots in the current animation; each shot lands 1.2 units further
    /// out, and the count resets on completion.
    /// </summary>
    int countbulletBoss7;
    //BoyShoutOut attack
    GameObject hm;

    //blood
    public GameObject blood;
    /// <summary>
    /// Floating-number prefab for critical hits; blood is the one for normal hits. Both get the
    /// final damage value in TextmeshBlood.
    /// </summary>
    public GameObject bloodCrit;

    //count attack
    int countHit;
    /// <summary>
    /// Whether the latest Hit_Player came from a gun. It changes crit rolls, which talent bonuses
    /// apply, which mission counter a kill feeds, and how the ragdoll dies.
    /// </summary>
    bool isGun;




    //drop
    public GameObject coin;
    /// <summary>
    /// Gem pickup prefab; bosses always drop one, and checkDropItem can drop one from an ordinary
    /// enemy.
    /// </summary>
    public GameObject gem;

    //itemState Eff
    GameObject eff;
    /// <summary>
    /// Status-effect lock shared by Fire, Sock, Ice and Slow: while set, none of them can start, so
    /// effects do not stack. End clears it.
    /// </summary>
    protected bool isFire;
    /// <summary>
    /// countFire counts damage ticks of the burn; dmgFire is the damage of one tick.
    /// </summary>
    int countFire;
    int dmgFire;

    /// <summary>
    /// Lets the spawner assign the network view id before the object is used.
    /// </summary>
    public int ViewID
    {
        set
        {
            photonView.viewID = value;
        }
    }
    // <---------------------------- Function -------------------------->
    void OnEnable()
    {
        // Looked up again every time the object is enabled, so pooled or respawned enemies see the
        // current Player and UI; isdeath is also cleared here.
        player = GameObject.FindGameObjectWithTag("Player");
        _UIGamePlay = GameObject.FindGameObjectWithTag("UIGamePlay");
        isdeath = false;
    }
    /// <summary>
    /// Subscribing here means hits and resets driven by Spine events start only after Start, so the
    /// enemy cannot deal damage before it has subscribed.
    /// </summary>
    public virtual void Start()
    {
        skeletonAnimationHead.state.Complete += AnimationComplete;
        skeletonAnimationHead.state.Event += ActiveSkill;
        crrStage = GameManager.stage;
        idMap = crrStage / 10;
        // Only skins 1 and 4 set percentCrit from the table; any other skin leaves the value set
        // in the inspector. The level index is reduced by 1, so these levels must start at 1.
        switch (GameManager.idSkin)
        {
            case 1:
                percentCrit = Data.specialSkin[1][GameManager.levelSkin[1] - 1];
                break;
            case 4:
                percentCrit = Data.specialSkin[4][GameManager.levelSkin[4] - 1];
                break;
        }
        // Pet 3 adds a flat 10 percentage points on top of the skin value.
        if (GameManager.idPet == 3)
        {
            percentCrit += 10;
        }
        critGun = Data.critchanceGun[GameManager.idGun][GameManager.levelGun[GameManager.idGun] - 1];
        // Gun crit chance is the gun's own chance plus the skin or pet bonus plus a talent; for
        // example 10 + 10 + 5 gives 25, meaning 25 of 100 rolls crit.
        critGun = critGun + percentCrit + Data.TalentGun[1][GameManager.levelTalentGun[1]];
        critWp = Data.critchanceWp[GameManager.idWp][GameManager.levelWeapon[GameManager.idWp] - 1];
        critWp = critWp + percentCrit + Data.TalentWp[1][GameManager.levelTalentWp[1]];
        // The witch starts with isSkill set, so its first behaviour is the shield cast at its
        // target rather than healing.
        if (typeOfEnemy == 18)
        {
            isSkill = true;
        }
        // Types below 31, apart from 15, 16 and 17, get a random tint and clothing; a spawned
        // child (isInstance) keeps what its parent passed in.
        if (typeOfEnemy < 31 && typeOfEnemy != 15 && typeOfEnemy != 16 && typeOfEnemy != 17)
        {
            if (!isInstance)
            {
                // Random.Range with int bounds excludes the upper bound, so this picks 0 to 3,
                // matching the four entries of colorE.
                idColor = Random.Range(0, 4);
                int randomWear = Random.Range(0, 100);
                // Rolls 0 to 99, so 97 in 100 enemies draw clothing from the map's window and the
                // other 3 get idWear 10.
                if (randomWear < 97)
                {
                    // The clothing window slides with the map: idMap 2 picks 2 to 4, idMap 5 picks
                    // 7 to 9, and maps past 5 use the whole 0 to 9 range.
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
                // Tint is applied before the clothes are equipped.
                SetColor();
                GetComponent<EnemyEquipmentClothes>().Equipment(idWear);
                InstanceEffShow();
            }
            else
            {
                SetColor();
                GetComponent<EnemyEquipmentClothes>().Equipment(idWear);
            }
            // Type 11 schedules its self-destruct run 10, 11 or 12 seconds after spawning;
            // Showblood can start it earlier.
            if (typeOfEnemy == 11)
            {
                Invoke("Killyourself", Random.Range(10, 13));
            }
        }
        else
        {
            InstanceEffShow();
        }
        // Stats come from the stage tables only outside defense multiplayer and below stage 165;
        // in the other modes the spawner calls SetDataEndless or SetDataDefense. Stage 20 gives
        // coinDrop 20 / 2 + 4 = 14, and pet 0 raises it by half to 21.
        if (!GameManager.isDefenseMultiplayer && crrStage < 165)
        {
            SetDataEnemy();
            coinDrop = crrStage / 2 + 4;
            if (GameManager.idPet == 0)
            {
                coinDrop = coinDrop + (coinDrop / 2);
            }
        }

        // Random starting flee direction for AItype 1: 0 or 1.
        typeMove = Random.Range(0, 2);
    }

    /// <summary>
    /// Self-destruct run: snapshots the player position, plays one of two run animations and tweens
    /// toward the player's x plus or minus 0.8. The timer is cancelled so a run triggered early by
    /// low health does not start a second time.
    /// </summary>
    void Killyourself()
    {
        isKillyourself = true;
        posPlayer = player.transform.position;
        int randomRun = Random.Range(0, 2);
        if (randomRun == 0)
        {
            SetAnim("run2", true);
        }
        else
        {
            SetAnim("run3", true);
        }
        // SetSpeedBased makes 3 a speed in units per second, so the run takes longer from further
        // away; EndRun fires when it arrives.
        transform.DOMoveX(posPlayer.x + Random.Range(-0.8f, 0.8f), 3).SetEase(Ease.Linear).SetSpeedBased(true).OnComplete(EndRun);
        CancelInvoke("Killyourself");
    }

    /// <summary>
    /// On arrival the enemy becomes immune and plays attack2; for type 11 that animation's attack
    /// event, handled in ActiveSkill, spawns the explosion and destroys the enemy.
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
    /// Tints body slots with the chosen colorE entry. Type 12 skips the dau3, dau5 and chan slots,
    /// and type 18 skips dau3 and chan2, so those skeletons must still have every slot looked up
    /// for them.
    /// </summary>
    void SetColor()
    {
        Color color = colorE[idColor];
        skeletonAnimationHead.skeleton.FindSlot("than").SetColor(color);
        skeletonAnimationHead.skeleton.FindSlot("dau").SetColor(color);
        skeletonAnimationHead.skeleton.FindSlot("dau2").SetColor(color);
        skeletonAnimationHead.skeleton.FindSlot("dau4").SetColor(color);
        if (typeOfEnemy != 12)
        {
            if (typeOfEnemy != 18)
            {
                skeletonAnimationHead.skeleton.FindSlot("dau3").SetColor(color);
                skeletonAnimationHead.skeleton.FindSlot("chan2").SetColor(color);
            }
            skeletonAnimationHead.skeleton.FindSlot("dau5").SetColor(color);
            skeletonAnimationHead.skeleton.FindSlot("chan").SetColor(color);
            skeletonAnimationHead.skeleton.FindSlot("chan3").SetColor(color);
            skeletonAnimationHead.skeleton.FindSlot("chan4").SetColor(color);
        }
        skeletonAnimationHead.skeleton.FindSlot("tay").SetColor(color);
        skeletonAnimationHead.skeleton.FindSlot("tay2").SetColor(color);
        skeletonAnimationHead.skeleton.FindSlot("tay3").SetColor(color);
        skeletonAnimationHead.skeleton.FindSlot("tay4").SetColor(color);
    }

    /// <summary>
    /// Spawn effect: a Show prefab parented to the enemy for half a second, with afterInstance
    /// giving 0.3 seconds of immunity.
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
    /// Makes the enemy immune for 0.3 seconds after it appears.
    /// </summary>
    IEnumerator afterInstance()
    {
        isShield = true;
        yield return new WaitForSeconds(0.3f);
        isShield = false;
    }

    /// <summary>
    /// Health is base × stage factor, so type 4 at stage 10 gets 1200 × 5 = 6000 health, HP 600 and
    /// damage (int)(80 × 1.6) = 128. Range, speed and crrSpeed get their random offsets once here.
    /// </summary>
    void SetDataEnemy()
    {
        HealthMaxEnemy = healthAllEnemy[typeOfEnemy] * hesoH[crrStage];
        damageEnemy = (int)(damageAllEnemy[typeOfEnemy] * hesoD[crrStage]);
        // The same offset, between -0.05 and 0.2, is added to both ranges, so the gap between
        // starting and releasing an attack stays as authored.
        float distanceOffset = Random.Range(-0.05f, 0.2f);
        distanceAttack += distanceOffset;
        distanceAttackNone += distanceOffset;
        HP = (int)(HealthMaxEnemy / 10);
        // Up to 0.4 extra speed; crrSpeed is taken after it, so status effects restore this varied
        // speed.
        speed += Random.Range(0f, 0.4f);
        crrSpeed = speed;
        currentHealthMax = HealthMaxEnemy;
    }

    /// <summary>
    /// Endless setup: stats use the stage-165 factors scaled by hpB and dmgB, and coinDrop comes
    /// from the caller. With numbercoin 10, pet 0 raises it to 15, and a talent value of 20 adds
    /// (int)(15 × 20 / 100) = 3, giving 18.
    /// </summary>
    public void SetDataEndless(float hpB, float dmgB, int numbercoin)
    {
        HealthMaxEnemy = 0;
        damageEnemy = 0;
        crrhpB = hpB;
        crrdmgB = dmgB;
        HealthMaxEnemy = healthAllEnemy[typeOfEnemy] * hesoH[165] * hpB;
        damageEnemy = (int)(damageAllEnemy[typeOfEnemy] * hesoD[165] * dmgB);
        float distanceOffset = Random.Range(-0.1f, 0.2f);
        distanceAttack += distanceOffset;
        distanceAttackNone += distanceOffset;
        HP = (int)(HealthMaxEnemy / 10);
        speed += Random.Range(0f, 0.4f);
        crrSpeed = speed;
        currentHealthMax = HealthMaxEnemy;
        coinDrop = numbercoin;
        if (GameManager.idPet == 0)
        {
            coinDrop = coinDrop + (coinDrop / 2);
        }
        if (GameManager.levelTalentDef[8] > 0)
        {
            coinDrop = coinDrop + (int)(coinDrop * Data.TalentDef[8][GameManager.levelTalentDef[8]] / 100);
        }

    }

    /// <summary>
    /// Defense setup: stats use the stage-38 factors scaled by hpB and dmgB, and countwave is kept
    /// for the diamond drop. No coin bonuses are applied here.
    /// </summary>
    public void SetDataDefense(float hpB, float dmgB, int countwave)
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
        HP = (int)(HealthMaxEnemy / 10);
        speed += Random.Range(0f, 0.4f);
        crrSpeed = speed;
        cWave = countwave;
        currentHealthMax = HealthMaxEnemy;
    }

    /// <summary>
    /// Target position snapshotted before the self-destruct run and the type 31 dash, so those
    /// tweens aim at where the target was.
    /// </summary>
    protected Vector3 posPlayer;

    /// <summary>
    /// Z is set to minus x over 100 (x = 5 gives z = -0.05), so overlapping enemies get a depth
    /// order that follows their x position.
    /// </summary>
    void Update()
    {
        this.transform.position = new Vector3(transform.position.x, transform.position.y, -transform.position.x / 100);
        // Single-player keeps the first found target and only searches while none is held.
        if (!GameManager.isDefenseMultiplayer)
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
            // Only the master client picks the target; it sends the target's view id to every
            // client when the choice changes, so every copy of the enemy chases the same object.
            if (PhotonNetwork.isMasterClient)
            {
                ChangeTarget();
                if (_target != _targetTemp)
                {
                    _targetTemp = _target;
                    photonView.RPC("ChangeTargetRpc", PhotonTargets.All, _target.GetPhotonView().viewID);
                }
            }
            if (_target != null)
            {
                distance = Mathf.Abs(transform.position.x - _target.transform.position.x);
            }
        }
        // Nothing below runs until a target exists; in single-player that means until the player
        // is within 40 units.
        if (_target == null) return;
        if (!isdeath && !isKillyourself)
        {
            // While the game is stopped, the enemy idles and any active fire effect is destroyed.
            if (!GameManager.isStop)
            {
                currentTime += Time.deltaTime;
                // Behaviour dispatch: normal types use EnemyNorMal except the witch (18), type 40
                // uses BossStick, and other bosses use Boss plus the per-frame ray check while
                // isRay is set.
                if (typeOfEnemy < 31)
                {
                    if (typeOfEnemy != 18)
                    {
                        EnemyNorMal();
                    }
                    else
                    {
                        Witch();
                    }
                }
                else if (typeOfEnemy == 40)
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
                SetAnim("idle", true);
                if (firee != null)
                {
                    Destroy(firee);
                }
            }
        }
    }

    /// <summary>
    /// Picks the nearer of the player and the tower, horizontally, with ties going to the tower.
    /// With the player 4 units away and the tower 6, the player wins. If neither tag is found,
    /// _target keeps its old value.
    /// </summary>
    void ChangeTarget()
    {
        float distPlayer = 0;
        float distTower = 0;
        //player
        player = GameObject.FindGameObjectWithTag("Player");
        if (player != null)
        {
            distPlayer = Mathf.Abs(transform.position.x - player.transform.position.x);
        }
        //tower
        _tower = GameObject.FindGameObjectWithTag("MyTower");
        if (_tower != null)
        {
            distTower = Mathf.Abs(transform.position.x - _tower.transform.position.x);
        }
        //choose target
        if (player != null)
        {
            if (distPlayer >= distTower && _tower != null)
            {
                _target = _tower;
            }
            else
            {
                _target = player;
            }
        }
        else
        {
            if (_tower != null)
            {
                if (distTower >= distPlayer)
                {
                    _target = _tower;
                }
                else
                {
                    _target = player;
                }
            }
        }
    }

    /// <summary>
    /// Runs on every client; an id that no longer resolves leaves the current target unchanged.
    /// </summary>
    [PunRPC]
    void ChangeTargetRpc(int viewID)
    {
        PhotonView photonV = PhotonView.Find(viewID);
        if (photonV != null)
        {
            _target = photonV.gameObject;
        }
    }

    //hit player when boss4 shoot bullet
    void RayFireBoss4()
    {
        // While isRay is set, Boss casts this every frame: a 3.6-unit ray from 0.9 above the enemy
        // in its facing direction, on the Player layer only. Each frame it touches the player
        // deals a fixed 150, or 300 from stage 150.
        RaycastHit2D hitInfo;
        if (isRight)
        {
            hitInfo = Physics2D.Raycast(transform.position + new Vector3(0, 0.9f, 0), Vector2.right, 3.6f, 1 << LayerMask.NameToLayer("Player"));
        }
        else
        {
            hitInfo = Physics2D.Raycast(transform.position + new Vector3(0, 0.9f, 0), -Vector2.right, 3.6f, 1 << LayerMask.NameToLayer("Player"));

        }
        // Debug rays show in the editor scene view only and do not follow facing.
        Debug.DrawRay(transform.position + new Vector3(0, 0.9f, 0), Vector2.right, Color.blue);
        Debug.DrawRay(transform.position + new Vector3(0, 0.9f, 0), -Vector2.right, Color.white);
        if (hitInfo.collider != null)
        {
            if (crrStage < 150)
            {
                hitInfo.collider.GetComponent<PlayerPUN>().getHit_Enemy(150, gameObject);
            }
            else
            {
                hitInfo.collider.GetComponent<PlayerPUN>().getHit_Enemy(300, gameObject);
            }
        }
    }

    //function skill Enemy 1/2/3/4
    void EnemyNorMal()
    {
        // Chases only when no other state holds it. The flip for type 16 is the reverse of the
        // other types, because this routine only runs for types below 31.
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
        // AItype 0: inside distanceAttack the enemy stops and faces the target. It idles until 1.5
        // seconds have passed since its last attack, then commits to attack1.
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
                if (currentTime > 1.5f)
                {
                    // Type 9 locks its aim once, when the attack starts, so the shot fired by the
                    // animation event follows where the target was at that moment.
                    if (typeOfEnemy == 9)
                    {
                        if (!isAttacking)
                        {
                            TinhAngle();
                        }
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
            // AItype 1 attacks only between a fresh random 3 to 3.4 units and distanceAttack.
            // Closer than 3.5 it flees at speedA instead.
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
                // Past x 18 it turns to flee left, and past x -11 to flee right, so a fleeing
                // enemy turns back at those bounds.
                if (transform.position.x > 18f)
                {
                    typeMove = 0;
                }
                if (transform.position.x < -11f)
                {
                    typeMove = 1;
                }

                if (typeMove == 0)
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
            // Other AI types: between 2 and 3 units away it waits out the cooldown by running
            // closer, then jumps in with attack2.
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
            // Within 1.3 units it uses a melee attack1 with a shorter 1-second cooldown.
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
        // Leaving the release range clears the attack state, but only when no attack animation is
        // committed. The jump-style AI uses a fixed 3.2 instead of distanceAttackNone and also
        // clears isJump.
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
            if (distance > 3.2f && _target != null && !isAttacking)
            {
                isattack = false;
                isAttacking = false;
                isJump = false;
            }
        }
    }

    //functiin skil enemy 7
    void Witch()
    {
        // Healing mode while isSkill is false: it follows an ally below full health, drops that
        // ally once it is healed and within 6 units, and looks for another one.
        if (!isSkill)
        {
            // The ally's health is read from its EnemyController component and its full health
            // from its EnemyPUN component, so both must be present on the ally.
            if (target != null && target.GetComponent<EnemyController>().HealthMaxEnemy >= target.GetComponent<EnemyPUN>().currentHealthMax && distance < 6f)
            {
                target = null;
            }
            if (target == null)
            {
                SetAnim("idle", true);
                rigi.velocity = Vector2.zero;
                FindEnemyBuff();
            }
            else
            {
                // distance is redirected to the ally here, which also affects any range check made
                // later this frame.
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
                if (distance < 6f && target != null && !ishurt && isComplete && !isFall && !isFly)
                {
                    isattack = true;
                    rigi.velocity = new Vector2(0, rigi.velocity.y);
                    // Within 6 units it plays attack2 every 0.5 seconds; that animation's attack
                    // event calls BuffHP on the ally. A heal with nobody hurt never starts,
                    // because target stays null.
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
            // Shield mode: it drops any ally, walks toward _target and casts attack1, whose event
            // calls InstanceShieldBlockPlayer on the player. Completing attack1 clears isSkill,
            // and afterSkill sets it again 15 seconds later.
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
            if (distance < 6 && _target != null && !ishurt && isComplete && !isFall && !isFly)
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
            if (distance > 6.5f && _target != null && !isAttacking)
            {
                isattack = false;
                isAttacking = false;
            }
        }
    }

    void FindEnemyBuff()
    {
        // Takes the first enemy in GameManager.AllEnemy whose current health is below its full
        // health, so list order decides priority. If none qualifies, target stays null and the
        // witch idles and searches again next frame.
        for (int i = 0; i < GameManager.AllEnemy.Count; i++)
        {
            if (GameManager.AllEnemy[i].GetComponent<EnemyController>().HealthMaxEnemy < GameManager.AllEnemy[i].GetComponent<EnemyPUN>().currentHealthMax)
            {
                target = GameManager.AllEnemy[i];
                break;
            }
        }
    }

    //fuction boss 1 to boss 10
    void Boss()
    {
        // Bosses flip the opposite way to most normal enemies, and they also stay still during a
        // dash (isMove) or a grounded phase (isDown).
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
            if (currentTime > 1.5f)
            {
                isAttacking = true;
                // randomAtk below 4 picks the primary attack: type 31 uses attack3, 37 and 36
                // choose by range, and others use attack1. Bosses 31, 34, 36, 37 and 39 roll 0 to
                // 7 and never reach the last branch.
                if (randomAtk < 4)
                {
                    if (typeOfEnemy == 31)
                    {
                        SetAnim("attack3", false);
                    }
                    else
                    {
                        if (typeOfEnemy == 37)
                        {
                            // Type 37 shoots (attack1) beyond 2.6 units and swings (attack3)
                            // within it; isAtking locks the first choice until the animation
                            // completes.
                            if (distance < distanceAttack && distance > 2.6f && !isAtking)
                            {
                                SetAnim("attack1", false);
                                isAtking = true;
                            }
                            else if (distance <= 2.6f && !isAtking)
                            {
                                SetAnim("attack3", false);
                                isAtking = true;
                            }
                        }
                        else
                        {
                            if (typeOfEnemy == 36)
                            {
                                if (distance < distanceAttack && distance > 3f && !isAtking)
                                {
                                    SetAnim("attack2", false);
                                    isAtking = true;
                                }
                                else if (distance <= 3f && !isAtking)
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
                    }
                }
                else if (randomAtk < 8)
                {
                    if (typeOfEnemy == 31)
                    {
                        // Type 31's second option is a dash: the target's position is snapshotted
                        // and Boss1Move tweens past it, with isMove keeping Boss from steering
                        // meanwhile.
                        if (!isMove)
                        {
                            isMove = true;
                            SetAnim("run", true);
                            posPlayer = _target.transform.position;
                            Boss1Move();
                        }
                    }
                    else if (typeOfEnemy == 36)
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
        // Releases the attack state beyond distanceAttackNone, but only when no attack, dash or
        // grounded phase is in progress.
        if (distance > distanceAttackNone && _target != null && !isAttacking && !isMove && !isDown)
        {
            isattack = false;
            isAttacking = false;
        }
    }

    /// <summary>
    /// Combo boss: it walks and attacks without the isComplete check. Each chuyen event raises
    /// countAttack and sets next, so attack1 chains to attack2, then 3, then 4. Completion resets
    /// both, so the next cycle starts at attack1.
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
                else if (countAttack == 3 && next)
                {
                    SetAnim("attack4", false);
                }
                else
                {
                    // When none of the step conditions match and a reaction has cleared
                    // isComplete, attack1 is requested again; SetAnim ignores the request if
                    // attack1 is already playing.
                    if (!isComplete)
                    {
                        SetAnim("attack1", false);
                    }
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



    //skeleton boss1
    void Boss1Move()
    {
        // Plays run four times faster and tweens to 5 units beside the snapshotted position at 5
        // units per second. Which side it ends on depends on whether the boss is inside x 14
        // (target to the left) or x -8 (target to the right).
        isSkill = true;
        skeletonAnimationHead.timeScale = 4;
        if (posPlayer.x < transform.position.x)
        {
            if (transform.position.x <= 14f)
            {
                skeletonAnimationHead.skeleton.flipX = true;
                transform.DOMoveX(posPlayer.x + 5, 5).SetEase(Ease.Linear).SetSpeedBased(true).OnComplete(EndBoss1Move);
            }
            else
            {
                skeletonAnimationHead.skeleton.flipX = false;
                transform.DOMoveX(posPlayer.x - 5, 5).SetEase(Ease.Linear).SetSpeedBased(true).OnComplete(EndBoss1Move);
            }
        }
        else
        {
            if (transform.position.x >= -8f)
            {
                skeletonAnimationHead.skeleton.flipX = false;
                transform.DOMoveX(posPlayer.x - 5, 5).SetEase(Ease.Linear).SetSpeedBased(true).OnComplete(EndBoss1Move);
            }
            else
            {
                skeletonAnimationHead.skeleton.flipX = true;
                transform.DOMoveX(posPlayer.x + 5, 5).SetEase(Ease.Linear).SetSpeedBased(true).OnComplete(EndBoss1Move);
            }
        }
    }

    /// <summary>
    /// Ends the dash with immunity and attack2; AnimationComplete clears the immunity when type
    /// 31's attack2 finishes.
    /// </summary>
    void EndBoss1Move()
    {
        isShield = true;
        skeletonAnimationHead.timeScale = 1.5f;
        FlipEnemy();
        SetAnim("attack2", false);
    }
    //tinh toan góc đạn

    void TinhAngle()
    {
        // Aims 0.4 below the target. Subtracting 90 makes angle 0 mean up, and rotating (0, 1, 1)
        // by it gives the direction: a target straight to the right gives atan2 0, angle -90 and
        // direction (1, 0). The z part is dropped when it reaches the 2D force.
        Vector3 tinhangle = _target.transform.position + new Vector3(0, -0.4f, 0) - transform.position;
        angle = Mathf.Atan2(tinhangle.y, tinhangle.x) * Mathf.Rad2Deg - 90;
        vecAngleFow = Quaternion.AngleAxis(angle, Vector3.forward) * new Vector3(0, 1, 1);
    }

    /// <summary>
    /// Spawns 0.8 to the facing side and 0.7 up, turns the bullet by angle + 180 and pushes it
    /// along vecAngleFow scaled by speedBullet; type 9 passes 400.
    /// </summary>
    void SetWayBullet(float speedBullet)
    {
        GameObject bullets = Instantiate(bullet);
        if (!isRight)
        {
            bullets.transform.position = transform.position + new Vector3(-0.8f, 0.7f, 0);
        }
        else
        {
            bullets.transform.position = transform.position + new Vector3(0.8f, 0.7f, 0);
        }
        bullets.transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle + 180));
        bullets.GetComponent<Rigidbody2D>().AddForce(vecAngleFow * speedBullet);
        bullets.GetComponent<BulletEnemyPUN>().damageBullet = damageEnemy;
    }
    //animation enimy
    protected void SetAnim(string nameAnim, bool loop)
    {
        // An animation already current by name is not restarted, so routines can request looping
        // run or idle every frame. For type 40, a die request plays fall instead.
        if (nameAnim == "die" && typeOfEnemy == 40)
        {
            skeletonAnimationHead.state.SetAnimation(0, "fall", false);
        }
        else
        {
            if (skeletonAnimationHead.AnimationName != nameAnim)
            {
                skeletonAnimationHead.state.SetAnimation(0, nameAnim, loop);
            }
        }
    }

    /// <summary>
    /// Needs a Player-tagged object to exist. It adopts the player as target only within 40
    /// horizontal units; otherwise distance is still updated and the search repeats next frame.
    /// </summary>
    protected void FindPlayer()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        distance = Mathf.Abs(transform.position.x - player.transform.position.x);
        if (distance < 40f)
        {
            _target = player;
        }
    }

    /// <summary>
    /// Completing idle or run does nothing. Any other animation resets the state flags; attack
    /// animations also zero currentTime to restart the cooldown and reroll the boss attack choice.
    /// </summary>
    public virtual void AnimationComplete(TrackEntry entry)
    {
        if (entry.animation.name == "idle" || entry.animation.name == "run")
        {

        }
        else
        {
            if (entry.animation.name == "attack1" || entry.animation.name == "attack2" || entry.animation.name == "attack3" || entry.animation.name == "attack4")
            {
                if (entry.animation.name == "attack1" && typeOfEnemy == 18)
                {
                    isSkill = false;
                    StartCoroutine(afterSkill());
                }
                currentTime = 0;
                // These bosses roll 0 to 7, so Boss's third branch is out of reach for them; type
                // 31 also ends its dash immunity when attack2 finishes.
                if (typeOfEnemy == 31 || typeOfEnemy == 34 || typeOfEnemy == 36 || typeOfEnemy == 37 || typeOfEnemy == 39)
                {
                    randomAtk = Random.Range(0, 8);
                    if (typeOfEnemy == 31)
                    {
                        if (entry.animation.name == "attack2")
                        {
                            isShield = false;
                        }
                    }
                }
                else
                {
                    if (typeOfEnemy == 35)
                    {
                        // Type 35 plays attack1 five times, and each sixth completion sets
                        // randomAtk 6, which Boss turns into attack2. When attack2 completes, the
                        // boss plays die, sinks to y -2, and is grounded (isDown, open to damage)
                        // until AfterMet raises it.
                        countAtk++;
                        if (countAtk % 6 == 0)
                        {
                            randomAtk = 6;
                        }
                        else
                        {
                            randomAtk = 0;
                        }
                        if (entry.animation.name == "attack2")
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
            }
            // Finishing up ends a knock-down or a spawn: the enemy can be hit and can act again.
            if (entry.animation.name == "up")
            {
                isInstance = false;
                isFall = false;
                isShield = false;
            }
            // Completion of fall also finishes some deaths: type 5 is removed outright, type 19
            // splits into types 20 and 21, and dead 20 and 21 each split into two of types 22 and
            // 23.
            if (entry.animation.name == "fall")
            {
                if (typeOfEnemy == 5)
                {
                    GameManager.AllEnemy.Remove(this.gameObject);
                    Destroy(this.gameObject);
                }
                else
                {
                    if (typeOfEnemy == 19)
                    {
                        AfterGiantDie();
                    }
                    else
                    {
                        if (typeOfEnemy == 20)
                        {
                            if (isdeath)
                            {
                                AfterNormalDie(22);
                            }
                        }
                        else
                        {
                            if (typeOfEnemy == 21)
                            {
                                if (isdeath)
                                {
                                    AfterNormalDie(23);
                                }
                            }
                        }
                    }
                }
            }
            // Shared reset after any non-looping animation, so interrupted or finished actions
            // leave no stale flags. The witch keeps isSkill because its shield cooldown is handled
            // by afterSkill.
            isMove = false;
            next = false;
            countAttack = 0;
            if (typeOfEnemy != 18)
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
    /// Witch shield cooldown: 15 seconds after a shield cast, the shield mode returns.
    /// </summary>
    IEnumerator afterSkill()
    {
        yield return new WaitForSeconds(15f);
        isSkill = true;
    }

    /// <summary>
    /// Ends type 35's grounded phase after 8 seconds: damage immunity returns, the cooldown
    /// restarts, and it rises to y -1 over a second.
    /// </summary>
    IEnumerator AfterMet()
    {
        yield return new WaitForSeconds(8f);
        isDown = false;
        currentTime = 0;
        SetAnim("idle", true);
        transform.DOMoveY(-1, 1).SetEase(Ease.Linear);
    }
    IEnumerator EndDown()
    {
        yield return new WaitForSeconds(3f);
        isDown = false;
    }
    /// <summary>
    /// Replaces this enemy with prefab Enemy/0 that starts fallen and immune (isFall, isInstance)
    /// with the same look, rescaled for defense or endless mode. It plays up, faces the target, and
    /// takes this enemy's place in AllEnemy before this one is destroyed.
    /// </summary>
    void AfterShieldDie()
    {
        GameObject enemy = Instantiate(Resources.Load("Enemy/0"), transform.position, Quaternion.identity) as GameObject;
        enemy.GetComponent<EnemyController>().isFall = true;
        enemy.GetComponent<EnemyController>().isInstance = true;
        enemy.GetComponent<EnemyController>().idWear = idWear;
        enemy.GetComponent<EnemyController>().idColor = idColor;
        if (GameManager.isDefenseMultiplayer)
        {
            enemy.GetComponent<EnemyController>().SetDataDefense(crrhpB, crrdmgB, coinDrop);
        }
        else if (crrStage == 165)
        {
            enemy.GetComponent<EnemyController>().SetDataEndless(crrhpB, crrdmgB, coinDrop);
        }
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
        GameManager.AllEnemy.Remove(this.gameObject);
        Destroy(this.gameObject);
    }


    //action after giant enemy die  
    void AfterGiantDie()
    {
        // Spawns one each of prefabs 20 and 21 at this position, with this enemy's look and
        // scaling, facing the target; they are added to AllEnemy before this enemy is removed and
        // destroyed.
        for (int i = 20; i < 22; i++)
        {
            GameObject enemy = Instantiate(Resources.Load("Enemy/" + i), transform.position, Quaternion.identity) as GameObject;
            enemy.GetComponent<EnemyController>().idWear = idWear;
            enemy.GetComponent<EnemyController>().idColor = idColor;
            if (GameManager.isDefenseMultiplayer)
            {
                enemy.GetComponent<EnemyController>().SetDataDefense(crrhpB, crrdmgB, coinDrop);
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
        GameManager.AllEnemy.Remove(this.gameObject);
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Spawns two copies of prefab idE with this enemy's look and scaling, facing the target, then
    /// removes and destroys this one. For example a dead type 20 passes 22 and becomes two type-22
    /// enemies.
    /// </summary>
    void AfterNormalDie(int idE)
    {
        for (int i = 0; i < 2; i++)
        {
            GameObject enemy = Instantiate(Resources.Load("Enemy/" + idE), transform.position, Quaternion.identity) as GameObject;
            enemy.GetComponent<EnemyController>().idWear = idWear;
            enemy.GetComponent<EnemyController>().idColor = idColor;
            if (GameManager.isDefenseMultiplayer)
            {
                enemy.GetComponent<EnemyController>().SetDataDefense(crrhpB, crrdmgB, coinDrop);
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
        GameManager.AllEnemy.Remove(this.gameObject);
        Destroy(this.gameObject);
    }

    //function skill enemy 

    public virtual void ActiveSkill(TrackEntry entry, Spine.Event e)
    {
        // Spine events are where damage happens, so an attack that is interrupted before its
        // attack key deals nothing. The attack event is routed by typeOfEnemy; the chuyen,
        // attack1, attack2, footstep and end events are handled below.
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
                    // Type 10: besides the hit, the first attack event of each swing has a 20 in
                    // 100 chance to call Sock on the player, if the player is in range and within
                    // 0.4 vertically.
                    if (countBullet == 0)
                    {
                        if (distance < distanceAttack)
                        {
                            if (Mathf.Abs(transform.position.y - player.transform.position.y) <= 0.4f)
                            {
                                int random = Random.Range(0, 100);
                                if (random < 20)
                                {
                                    player.GetComponent<PlayerPUN>().Sock();
                                }
                            }
                        }
                        countBullet += 1;
                    }
                    break;
                case 11:
                    // Type 11's attack1 lobs a bullet to the player's position in an arc 3 high
                    // over half a second. Its other attack event, the attack2 from EndRun,
                    // explodes for four times damageEnemy (100 becomes 400) and destroys the
                    // enemy.
                    if (entry.animation.name == "attack1")
                    {
                        GameObject bl = Instantiate(bullet, pointAttack.position, Quaternion.identity);
                        bl.transform.DOJump(player.transform.position, 3, 1, 0.5f).SetEase(Ease.Linear);
                        bl.GetComponent<BulletEnemyPUN>().damageBullet = damageEnemy;
                        bl.GetComponent<BulletEnemyPUN>()._tar = gameObject;
                    }
                    else
                    {
                        GameObject Ex = Instantiate(Resources.Load("Explode2Enemy12"), pointAttack.position, Quaternion.identity) as GameObject;
                        Ex.GetComponent<Spine.Explode>().dmg = damageEnemy * 4;
                        GameManager.AllEnemy.Remove(this.gameObject);
                        Destroy(this.gameObject);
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
                    // Witch: attack1 casts the player shield and attack2 heals the current ally,
                    // if it still has one.
                    if (entry.animation.name == "attack1")
                    {
                        InstanceBlockShield();
                    }
                    else
                    {
                        if (target != null)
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
                    // Type 31: attack3 fires bullet2 straight ahead, and attack2 fires along the
                    // line from pointEnd through pointAttack with force 500.
                    if (entry.animation.name == "attack3")
                    {
                        ShowBullet2(new Vector3(0.6f, 1f, 0));
                    }
                    else
                    {
                        if (entry.animation.name == "attack2")
                        {
                            Vector3 tinhangle = pointAttack.position - pointEnd.position;
                            float angle = Mathf.Atan2(tinhangle.y, tinhangle.x) * Mathf.Rad2Deg - 90;
                            Vector3 vecAngleFow = Quaternion.AngleAxis(angle, Vector3.forward) * new Vector3(0, 1, 1);
                            GameObject bl = Instantiate(bullet, pointAttack.position, Quaternion.Euler(new Vector3(0, 0, angle - 90)));
                            bl.GetComponent<Rigidbody2D>().AddForce(vecAngleFow * 500);
                            bl.GetComponent<BulletEnemyPUN>().damageBullet = damageEnemy;
                            bl.GetComponent<BulletEnemyPUN>()._tar = gameObject;
                        }
                    }
                    break;
                case 32:
                    // Type 32's attack3 hits on every event in reach; the fourth event in one
                    // animation also pushes the player 1 unit away.
                    if (entry.animation.name == "attack3")
                    {
                        if (distance < distanceAttack + 0.5f)
                        {
                            player.GetComponent<PlayerPUN>().getHit_Enemy(damageEnemy, gameObject);
                        }
                        countBullet += 1;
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
                        DayPlayer(2);
                    }
                    break;
                case 34:
                    // Type 34: attack1 hits and pushes the player 2 units. The other attack sets
                    // isSkill and attaches the fire, which keeps the ray check running until the
                    // end event.
                    if (entry.animation.name == "attack1")
                    {
                        attackPlayer();
                        DayPlayer(2f);
                    }
                    else
                    {
                        isSkill = true;
                        FirePlayer();
                    }
                    break;
                case 35:
                    // countBullet is set to 0 just before the check, so this shot always leaves
                    // from pointAtkBoss5[0].
                    if (entry.animation.name == "attack1")
                    {
                        countBullet = 0;
                        if (countBullet == 0)
                        {
                            ShowBulletBoss5();
                            countBullet += 1;
                        }
                    }
                    else
                    {
                        StartCoroutine(ShowBullet2Boss5());
                    }
                    break;
                case 36:
                    // Type 36: every attack hits. attack1, and every animation other than attack2,
                    // also has a 40 in 100 chance to stun the player, within the widened range and
                    // 0.6 vertically.
                    if (entry.animation.name == "attack1" || entry.animation.name == "attack2")
                    {
                        attackPlayer();
                        if (entry.animation.name == "attack1")
                        {
                            if (distance < distanceAttack + 0.5f)
                            {
                                if (Mathf.Abs(transform.position.y - player.transform.position.y) <= 0.6f)
                                {
                                    int random = Random.Range(0, 100);
                                    if (random < 40)
                                    {
                                        player.GetComponent<PlayerPUN>().Sock();
                                    }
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
                                    player.GetComponent<PlayerPUN>().Sock();
                                }
                            }
                        }
                    }
                    break;
                case 37:
                    // Type 37: attack3 is melee within 3 units horizontally and 0.6 vertically,
                    // attack2 lobs the fanned shots, and any other attack fires one aimed shot.
                    if (entry.animation.name == "attack3")
                    {
                        if (distance < 3)
                        {
                            if (Mathf.Abs(transform.position.y - player.transform.position.y) <= 0.6f)
                            {
                                player.GetComponent<PlayerPUN>().getHit_Enemy(damageEnemy, gameObject);
                            }
                        }
                    }
                    else
                    {
                        if (entry.animation.name == "attack2")
                        {
                            SetWayBulletBoss7();
                        }
                        else
                        {
                            SetWayBullet1Boss7();
                        }
                    }
                    break;
                case 38:
                    attackPlayer();
                    break;
                case 39:
                    // Type 39: attack1 fires a straight shot. attack2 turns to face the player
                    // and, within 4.5 units, draws a beam for 0.1 seconds and deals damage at
                    // once, with no projectile.
                    if (entry.animation.name == "attack1")
                    {
                        ShowBullet(new Vector3(0.55f, 1.05f, 0), 0);
                    }
                    else
                    {
                        if (entry.animation.name == "attack2")
                        {
                            FlipEnemy();
                            if (distance < 4.5f)
                            {
                                lazeBoss = Instantiate(bullet2, transform.position, Quaternion.identity);
                                lazeBoss.GetComponent<LineRenderer>().SetPosition(0, new Vector3(pointAttack.position.x, pointAttack.position.y, -1));
                                lazeBoss.GetComponent<LineRenderer>().SetPosition(1, new Vector3(player.transform.position.x, player.transform.position.y + 0.3f, -1));
                                Destroy(lazeBoss, 0.1f);
                                player.GetComponent<PlayerPUN>().getHit_Enemy(damageEnemy, gameObject);
                            }
                        }
                    }
                    break;
                case 40:
                    attackPlayer();
                    break;
            }
        }
        else
        {
            // chuyen advances the stick boss combo, which BossStick reads on the next frame.
            if (e.Data.name == "chuyen")
            {
                countAttack++;
                next = true;
            }
            else
            {
                // attack1 events: type 39 lunges forward with force 550 and type 40 hits; the
                // attack2 event hits for any type.
                if (e.Data.name == "attack1")
                {
                    if (typeOfEnemy == 39)
                    {
                        MoveEnemy(550);
                    }
                    else
                    {
                        if (typeOfEnemy == 40)
                        {
                            attackPlayer();
                        }
                    }
                }
                else
                {
                    if (e.Data.name == "attack2")
                    {
                        attackPlayer();
                    }
                    else
                    {
                        // footstep events make types 8 and 38 lunge with forces 350 and 410.
                        if (e.Data.name == "footstep")
                        {
                            if (typeOfEnemy == 8)
                            {
                                MoveEnemy(350);
                            }
                            else
                            {
                                if (typeOfEnemy == 38)
                                {
                                    MoveEnemy(410);
                                }
                            }
                        }
                        else
                        {
                            // end closes a fire skill: the parented fire is destroyed, the ray
                            // check stops, and isSkill is cleared.
                            if (e.Data.name == "end")
                            {
                                isSkill = false;
                                if (firee != null)
                                {
                                    Destroy(firee);
                                }
                                isRay = false;
                            }
                        }
                    }
                }
            }
        }
    }
    #region shoot
    void InstanceBlockShield()
    {
        // Calls InstanceShieldBlockPlayer on the player object.
        player.GetComponent<PlayerPUN>().InstanceShieldBlockPlayer();
    }

    /// <summary>
    /// The fire is parented to the boss, so it moves with it; it sits 1.5 units to the facing side
    /// and 0.9 up, turned ±90 degrees about y. isRay starts the per-frame damage raycast.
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
    /// Pushes along the facing direction and sets isMove, which keeps Boss from steering or
    /// attacking until an animation completes and clears it.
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
    /// Each shot arcs through a point 3 units ahead at height 6 and lands 1 + 1.2n units out, so
    /// the first lands at 1, the second at 2.2 and the third at 3.4. It moves at 8 units per second
    /// on a CatmullRom path.
    /// </summary>
    void SetWayBulletBoss7()
    {
        GameObject blboss7 = Instantiate(bullet, pointAttack.position, Quaternion.identity);
        if (isRight)
        {
            posAttack[1] = transform.position + new Vector3(1 + countbulletBoss7 * 1.2f, 0, 0);
            posAttack[0] = new Vector3(transform.position.x + 3, 6, 0);
        }
        else
        {
            posAttack[1] = transform.position + new Vector3(-1 - countbulletBoss7 * 1.2f, 0, 0);
            posAttack[0] = new Vector3(transform.position.x - 3, 6, 0);
        }
        blboss7.transform.DOPath(posAttack, 8, PathType.CatmullRom, PathMode.TopDown2D, 10).SetLookAt(0.01f).SetEase(Ease.Linear).SetSpeedBased(true);
        blboss7.GetComponent<BulletEnemyPUN>().damageBullet = damageEnemy;
        blboss7.GetComponent<BulletEnemyPUN>()._tar = gameObject;
        countbulletBoss7++;
    }

    /// <summary>
    /// Aims from pointAttack at the player's current position, turns the sprite by angle + 90, and
    /// fires with force 350.
    /// </summary>
    void SetWayBullet1Boss7()
    {
        Vector3 tinhangle = player.transform.position - pointAttack.position;
        float angle = Mathf.Atan2(tinhangle.y, tinhangle.x) * Mathf.Rad2Deg - 90;
        Vector3 vecAngleFow = Quaternion.AngleAxis(angle, Vector3.forward) * new Vector3(0, 1, 1);
        GameObject yellowbl = Instantiate(bullet, pointAttack.position, Quaternion.Euler(new Vector3(0, 0, angle + 90)));
        yellowbl.GetComponent<Rigidbody2D>().AddForce(vecAngleFow * 350);
        yellowbl.GetComponent<BulletEnemyPUN>().damageBullet = damageEnemy;
        yellowbl.GetComponent<BulletEnemyPUN>()._tar = gameObject;
    }


    /// <summary>
    /// typeB 0 treats posA as an offset from the enemy, mirrored on x when facing left; typeB 1
    /// treats it as a world position. Shots fly horizontally with force 550, and the sprite is
    /// mirrored when fired to the right.
    /// </summary>
    void ShowBullet(Vector3 posA, int typeB)
    {
        if (isRight)
        {
            GameObject bl;
            if (typeB == 0)
            {
                bl = Instantiate(bullet, transform.position + new Vector3(posA.x, posA.y, posA.z), Quaternion.identity);
            }
            else
            {
                bl = Instantiate(bullet, new Vector3(posA.x, posA.y, posA.z), Quaternion.identity);
            }
            bl.GetComponent<Rigidbody2D>().AddForce(Vector2.right * 550);
            bl.transform.localScale = new Vector3(-1, 1, 1);
            bl.GetComponent<BulletEnemyPUN>().damageBullet = damageEnemy;
            bl.GetComponent<BulletEnemyPUN>()._tar = gameObject;
        }
        else
        {
            GameObject bl;
            if (typeB == 0)
            {
                bl = Instantiate(bullet, transform.position + new Vector3(-posA.x, posA.y, posA.z), Quaternion.identity);
            }
            else
            {
                bl = Instantiate(bullet, new Vector3(posA.x, posA.y, posA.z), Quaternion.identity);
            }
            bl.GetComponent<Rigidbody2D>().AddForce(-Vector2.right * 550);
            bl.GetComponent<BulletEnemyPUN>().damageBullet = damageEnemy;
            bl.GetComponent<BulletEnemyPUN>()._tar = gameObject;
        }
    }

    /// <summary>
    /// Same as ShowBullet's offset mode, but it fires the bullet2 prefab.
    /// </summary>
    void ShowBullet2(Vector3 posA)
    {
        if (isRight)
        {
            GameObject bl = Instantiate(bullet2, transform.position + new Vector3(posA.x, posA.y, posA.z), Quaternion.identity);
            bl.GetComponent<Rigidbody2D>().AddForce(Vector2.right * 550);
            bl.transform.localScale = new Vector3(-1, 1, 1);
            bl.GetComponent<BulletEnemyPUN>().damageBullet = damageEnemy;
            bl.GetComponent<BulletEnemyPUN>()._tar = gameObject;
        }
        else
        {
            GameObject bl = Instantiate(bullet2, transform.position + new Vector3(-posA.x, posA.y, posA.z), Quaternion.identity);
            bl.GetComponent<Rigidbody2D>().AddForce(-Vector2.right * 550);
            bl.GetComponent<BulletEnemyPUN>().damageBullet = damageEnemy;
            bl.GetComponent<BulletEnemyPUN>()._tar = gameObject;
        }
    }

    /// <summary>
    /// Three-way spread: one straight shot with force 550 and two shots angled by a slope of ±0.15
    /// with force 500, from the facing side.
    /// </summary>
    void ShowBulletEnemy3()
    {
        if (isRight)
        {
            LoadBullet(new Vector3(0.8f, 0.8f, 0), new Vector2(1, 0), 550);
            LoadBullet(new Vector3(0.8f, 0.8f, 0), new Vector2(1, 0.15f), 500);
            LoadBullet(new Vector3(0.8f, 0.8f, 0), new Vector2(1, -0.15f), 500);
        }
        else
        {
            LoadBullet(new Vector3(-0.8f, 0.8f, 0), new Vector2(-1, 0), 550);
            LoadBullet(new Vector3(-0.8f, 0.8f, 0), new Vector2(-1, 0.15f), 500);
            LoadBullet(new Vector3(-0.8f, 0.8f, 0), new Vector2(-1, -0.15f), 500);
        }
    }

    /// <summary>
    /// Aims 0.4 above the player from pointAttack, turns the sprite by angle + 90 and mirrors it,
    /// then fires with force 400.
    /// </summary>
    void ShowBulletEnemy13()
    {
        Vector3 tinhangle = player.transform.position + new Vector3(0, 0.4f, 0) - pointAttack.transform.position;
        float angle = Mathf.Atan2(tinhangle.y, tinhangle.x) * Mathf.Rad2Deg - 90;
        Vector3 vecAngleFow = Quaternion.AngleAxis(angle, Vector3.forward) * new Vector3(0, 1, 1);
        GameObject bl = Instantiate(bullet, pointAttack.position, Quaternion.Euler(new Vector3(0, 0, angle + 90)));
        bl.transform.localScale = new Vector3(-1, 1, 1);
        bl.GetComponent<Rigidbody2D>().AddForce(vecAngleFow * 400);
        bl.GetComponent<BulletEnemyPUN>().damageBullet = damageEnemy;
        bl.GetComponent<BulletEnemyPUN>()._tar = gameObject;
    }

    /// <summary>
    /// The sprite is rotated to match dir; (1, 0.15) turns it about 8.5 degrees. The force is dir
    /// times force, so a longer dir also pushes harder.
    /// </summary>
    void LoadBullet(Vector3 pos, Vector2 dir, float force)
    {
        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        GameObject bullets = Instantiate(bullet, transform.position + new Vector3(pos.x, pos.y, pos.z), Quaternion.Euler(new Vector3(0, 0, angle)));
        bullets.GetComponent<Rigidbody2D>().AddForce(dir * force);
        bullets.GetComponent<BulletEnemyPUN>().damageBullet = damageEnemy;
        bullets.GetComponent<BulletEnemyPUN>()._tar = gameObject;
    }

    /// <summary>
    /// Aims from the muzzle chosen by countBullet straight at the player and fires with force 400.
    /// </summary>
    void ShowBulletBoss5()
    {
        Vector3 tinhangle = player.transform.position - pointAtkBoss5[countBullet].position;
        float angle = Mathf.Atan2(tinhangle.y, tinhangle.x) * Mathf.Rad2Deg - 90;
        Vector3 vecAngleFow = Quaternion.AngleAxis(angle, Vector3.forward) * new Vector3(0, 1, 1);
        GameObject bls = Instantiate(bullet, pointAtkBoss5[countBullet].position, Quaternion.identity);
        bls.GetComponent<Rigidbody2D>().AddForce(vecAngleFow * 400);
        bls.GetComponent<BulletEnemyPUN>().damageBullet = damageEnemy;
        bls.GetComponent<BulletEnemyPUN>()._tar = gameObject;
    }

    /// <summary>
    /// Lobs to a point just above and to the right of the player. The arc's middle sits halfway
    /// across, raised by half the straight-line distance: from (0, 0) to about (6, 0.2) it peaks
    /// near (3, 3). ExplodeSlow runs on arrival.
    /// </summary>
    void SetWayPoison()
    {
        hm = Instantiate(bullet, pointAttack.position, Quaternion.identity);

        float _xplus = Random.Range(0f, 0.2f);
        float _yplus = Random.Range(0.1f, 0.3f);
        posAttack[1] = player.transform.position + new Vector3(_xplus, _yplus, 0);
        float distanceTarget = Vector3.Distance(posAttack[1], transform.position);
        posAttack[0] = new Vector3((posAttack[1].x + transform.position.x) / 2, transform.position.y + distanceTarget * 0.5f, 0);
        hm.transform.DOPath(posAttack, 6, PathType.CatmullRom, PathMode.TopDown2D, 12).SetLookAt(0.1f).SetEase(Ease.Linear).SetSpeedBased(true).OnComplete(ExplodeSlow);
        hm.GetComponent<BulletEnemyPUN>()._tar = gameObject;
    }

    /// <summary>
    /// Spawns the ExplodeEnemy15 effect where the lobbed shot ended and destroys the shot.
    /// </summary>
    void ExplodeSlow()
    {
        Instantiate(Resources.Load("ExplodeEnemy15"), hm.transform.position, Quaternion.identity);
        Destroy(hm);
    }
    /// <summary>
    /// Seven pairs of shots, 0.1 seconds apart, fanned out to both sides: pair i lands 0.5 + 0.9i
    /// units left and right, 1.5 below the boss, so the last pair lands 5.9 units out. Every shot
    /// arcs through height 6 above the boss at 9 units per second.
    /// </summary>
    IEnumerator ShowBullet2Boss5()
    {
        for (int i = 0; i < 7; i++)
        {
            yield return new WaitForSeconds(0.1f);
            GameObject blBoss5L = Instantiate(bullet, pointAttack.position, Quaternion.identity);
            posAttack[1] = transform.position + new Vector3(0.5f + i * 0.9f, -1.5f, 0);
            posAttack[0] = new Vector3(transform.position.x, 6, 0);
            blBoss5L.transform.DOPath(posAttack, 9, PathType.CatmullRom, PathMode.TopDown2D, 10).SetLookAt(0.01f).SetEase(Ease.Linear).SetSpeedBased(true);
            blBoss5L.GetComponent<BulletEnemyPUN>().damageBullet = damageEnemy;
            blBoss5L.GetComponent<BulletEnemyPUN>()._tar = gameObject;

            GameObject blBoss5R = Instantiate(bullet, pointAttack.position, Quaternion.identity);
            posAttack[1] = transform.position + new Vector3(-0.5f - i * 0.9f, -1.5f, 0);
            posAttack[0] = new Vector3(transform.position.x, 6, 0);
            blBoss5R.transform.DOPath(posAttack, 9, PathType.CatmullRom, PathMode.TopDown2D, 10).SetLookAt(0.01f).SetEase(Ease.Linear).SetSpeedBased(true);
            blBoss5R.GetComponent<BulletEnemyPUN>().damageBullet = damageEnemy;
            blBoss5R.GetComponent<BulletEnemyPUN>()._tar = gameObject;
        }
    }
    #endregion

    /// <summary>
    /// Outside defense mode, a hit needs the player within distanceAttack horizontally, within 0.4
    /// vertically, and on the side the enemy faces. Type 36 gets 0.5 more range, 0.6 vertical
    /// tolerance and no facing test. Type 17 also pushes the player 2 units.
    /// </summary>
    protected void attackPlayer()
    {
        if (!GameManager.isDefenseMultiplayer)
        {
            if (typeOfEnemy != 36)
            {
                if (distance < distanceAttack)
                {
                    if (Mathf.Abs(transform.position.y - player.transform.position.y) <= 0.4f)
                    {
                        if (player.transform.position.x < transform.position.x && !isRight || player.transform.position.x >= transform.position.x && isRight)
                        {
                            player.GetComponent<PlayerPUN>().getHit_Enemy(damageEnemy, gameObject);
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
                        player.GetComponent<PlayerPUN>().getHit_Enemy(damageEnemy, gameObject);
                    }
                }
            }
        }
        else
        {
            // In defense multiplayer it hits whatever _target is, either a player or a castle,
            // within distanceAttack + 0.5, with no vertical or facing test.
            if (_target != null && distance < distanceAttack + 0.5f)
            {
                if (_target.GetComponent<PlayerPUN>() != null)
                {
                    _target.GetComponent<PlayerPUN>().getHit_Enemy(damageEnemy, gameObject);
                    if (typeOfEnemy == 17)
                    {
                        DayPlayer(2);
                    }
                }
                else
                {
                    if (_target.GetComponent<CastlePUN>())
                    {
                        _target.GetComponent<CastlePUN>().GetHit(damageEnemy);
                    }
                }
            }
        }
    }

    void OnCollisionEnter2D(Collision2D target)
    {
        // Only the first platform contact after a knock-down starts the getting-up sequence; later
        // contacts only end flying.
        if (target.gameObject.tag == "Platform" && isFall && countFall == 0 && !isdeath)
        {
            countFall++;
            isFly = false;
            StartCoroutine(AfterNga());
        }
        else
        {
            if (target.gameObject.tag == "Platform")
            {
                isFly = false;
            }
        }
    }

    protected void Showblood(int dmg, int way)
    {
        // The roll shrinks damage to between 80 and 100 percent, then each bonus stacks on the
        // running value with int truncation. For example 100 rolls 90, a crit gives 90 × 3 / 2 =
        // 135, the damage buff gives 202, and a combo of 10 adds half again for 303.
        float randomDmg = dmg * Random.Range(0.8f, 1f);
        dmg = (int)randomDmg;
        if (GameManager.isCrazy && isGun)
        {
            dmg = dmg + (int)(dmg * Data.TalentGun[7][GameManager.levelTalentGun[7]] / 100);
        }
        if (GameManager.levelTalentWp[3] > 0 && !isGun)
        {
            dmg = dmg + (int)(dmg * Data.TalentWp[3][GameManager.levelTalentWp[3]] / 100);
        }
        // The first-hit melee talent applies once per enemy: countHit is never lowered again after
        // it.
        if (countHit == 0 && GameManager.levelTalentWp[5] > 0 && !isGun)
        {
            dmg = dmg + (int)(dmg * Data.TalentWp[5][GameManager.levelTalentWp[5]] / 100);
            countHit += 1;
        }
        // Melee bonus once health is at or below 40% of full; with 1000 full health that starts at
        // 400.
        if (HealthMaxEnemy <= currentHealthMax * 2 / 5 && !isGun)
        {
            dmg = dmg + (int)(dmg * Data.TalentWp[6][GameManager.levelTalentWp[6]] / 100);
        }
        if (GameManager.isCR)
        {
            dmg = dmg + (int)(dmg * Data.TalentWp[7][GameManager.levelTalentWp[7]] / 100);
        }

        // A headshot doubles damage and takes the place of the crit multiplier; a melee crit with
        // talent 7 also notifies the player.
        if (!isHS)
        {
            if (havecrit)
            {
                dmg = dmg * 3 / 2;
            }
            if (havecrit && GameManager.levelTalentWp[7] > 0)
            {
                player.GetComponent<PlayerPUN>().DmgAfterCrit();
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
            dmg = dmg + (int)(dmg * Data.Constellation[0][GameManager.levelZodiac[0]] / 100);
        }

        if (GameManager.numberDmgCombo > 0)
        {
            dmg = dmg + (dmg * GameManager.numberDmgCombo / 20);
        }
        if (typeOfEnemy > 20 && isGun)
        {
            dmg = dmg + (int)(dmg * Data.TalentGun[4][GameManager.levelTalentGun[4]]);
        }
        HealthMaxEnemy -= dmg;
        // currentHealthMax is a float, so the bar shift is fractional: 135 damage on 1000 full
        // health moves the clip by 0.135.
        ClipHealthEnemy.ClipRect = new Rect(ClipHealthEnemy.ClipRect.x + dmg / currentHealthMax, 0, 1, 1);
        if (!isdeath)
        {
            if (!havecrit)
            {
                GameObject _givePrefabs = Instantiate(blood, transform.position + new Vector3(Random.Range(-0.3f, 0.3f), Random.Range(1.8f, 2.8f), 0), Quaternion.identity);
                _givePrefabs.GetComponent<TextmeshBlood>().blood = dmg;
            }
            else
            {
                GameObject _givePrefabs = Instantiate(bloodCrit, transform.position + new Vector3(Random.Range(-0.3f, 0.3f), Random.Range(1.8f, 2.8f), 0), Quaternion.identity);
                _givePrefabs.GetComponent<TextmeshBlood>().blood = dmg;
            }
            // wayMove 20 (LightingHit) does not add to the player's combo.
            if (way != 20 && player != null)
            {
                player.GetComponent<PlayerPUN>().InstanceCombo();
            }
            GameObject giveForcex = Instantiate(bloodforce, transform.position + new Vector3(Random.Range(-0.1f, 0.1f), Random.Range(0.5f, 1f), 0), bloodforce.transform.rotation);
            Destroy(giveForcex, 0.5f);
            // Type 11 starts its self-destruct run as soon as a hit leaves it at or below 60% of
            // full health.
            if (typeOfEnemy == 11)
            {
                if (HealthMaxEnemy <= currentHealthMax * 60 / 100)
                {
                    Killyourself();
                }
            }
        }
    }

    public virtual void Hit_Player(int damage, int wayMove, bool isG, bool isSkill)
    {
        // Shielded or freshly spawned enemies take no damage, but the death check and reactions
        // below still run. Crit is rolled only for wayMove below 10, so burn ticks (10) and
        // lightning (20) never crit.
        if (!isShield && !isInstance)
        {
            isGun = isG;
            if (wayMove < 10)
            {
                randomCrit();
            }
            // From stage 150 to 164, every enemy blocks gun hits with a shield effect; type 35
            // also takes hits only while grounded or from lightning.
            if (crrStage >= 150 && crrStage < 165)
            {
                if (isGun)
                {
                    if (!isdeath)
                    {
                        InstanceShield(new Vector3(0.6f, 0.7f, 0));
                    }
                }
                else if (typeOfEnemy == 35)
                {
                    if (wayMove == 20)
                    {
                        Showblood(damage, 20);
                    }
                    else
                    {
                        if (isDown)
                        {
                            Showblood(damage, wayMove);
                        }
                    }
                }
                else
                {
                    Showblood(damage, wayMove);
                }
            }
            else
            {
                // Below stage 150 some types filter hits: type 5 blocks guns, types 12 and 15 take
                // melee only, type 13 takes guns only, type 35 takes hits only while grounded, and
                // lightning gets through all of these filters.
                if (typeOfEnemy == 5)
                {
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
                    else
                    {
                        if (!isGun)
                        {
                            Showblood(damage, wayMove);
                        }
                    }
                }
                else if (typeOfEnemy == 13)
                {
                    if (wayMove == 20)
                    {
                        Showblood(damage, wayMove);
                    }
                    else
                    {
                        if (isGun)
                        {
                            Showblood(damage, wayMove);
                        }
                    }
                }
                else if (typeOfEnemy == 24)
                {
                    Showblood(damage, wayMove);
                    // Type 24 returns direct melee damage to the player; lightning, skill and gun
                    // hits are not returned.
                    if (wayMove != 20 && !isSkill && !isGun)
                    {
                        player.GetComponent<PlayerPUN>().ReturnDamage(damage);
                    }
                }
                else if (typeOfEnemy == 35)
                {
                    if (wayMove == 20)
                    {
                        Showblood(damage, wayMove);
                    }
                    else
                    {
                        if (isDown)
                        {
                            Showblood(damage, wayMove);
                        }
                    }
                }
                else
                {
                    Showblood(damage, wayMove);
                }
            }
        }
        // Death is broadcast to every client, the sender included, so all copies run DeathRpc;
        // isdeath set there stops a second call.
        if (HealthMaxEnemy <= 0 && !isdeath)
        {
            photonView.RPC("DeathRpc", PhotonTargets.All);
        }
        if (!isdeath && !isShield && !isKillyourself && !isJump && !isInstance)
        {
            // Only types below 16 and types 20 to 24 react to hits. The wayMove value chooses the
            // reaction: 1 and 5 lift the enemy, 0 may flinch, 2 and 4 knock down, 3 and 6 play the
            // hit animation.
            if (typeOfEnemy < 16 || (typeOfEnemy >= 20 && typeOfEnemy <= 24 && typeOfEnemy != 12))
            {
                if (wayMove == 1)
                {
                    if (_target != null)
                    {
                        if (typeOfEnemy != 5 && typeOfEnemy != 10 && typeOfEnemy != 13)
                        {
                            Fly(-0.3f, -0.05f);
                        }
                    }
                }
                else if (wayMove == 0)
                {
                    if (_target != null)
                    {
                        // A light hit flinches the enemy 50 in 100 times, and never while it is
                        // attacking or already hurt; type 15 never flinches.
                        randomHurt = Random.Range(0, 100);
                        if (!isAttacking && !ishurt && randomHurt < 50 && typeOfEnemy != 15)
                        {
                            SetAnim("hit", false);
                            ishurt = true;
                            ForceEnemy(1f, 0, 110, 110);
                            isComplete = false;
                        }
                    }
                }
                else if (wayMove == 2 || wayMove == 4)
                {
                    // Knock-down: types 5, 20 and 21 are pushed without falling. Grounded enemies
                    // hit with wayMove 2 are pushed harder (180 to 240) than airborne ones or
                    // wayMove 4 (100 to 160).
                    if (typeOfEnemy != 13)
                    {
                        if (_target != null)
                        {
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
                                ForceEnemy(1f, 0.7f, 180, 240);
                            }
                            else
                            {
                                if (wayMove == 4 || isFly)
                                {
                                    ForceEnemy(1f, 0.6f, 100, 160);
                                }
                            }
                        }
                    }
                }
                else if (wayMove == 3)
                {
                    if (_target != null)
                    {
                        SetAnim("hit", false);
                        ishurt = true;
                        isComplete = false;
                    }
                }
                else if (wayMove == 5)
                {
                    if (_target != null)
                    {
                        if (typeOfEnemy != 5 && typeOfEnemy != 10 && typeOfEnemy != 13)
                        {
                            Fly(0.2f, 0.4f);
                        }
                    }
                }
                else if (wayMove == 6)
                {
                    if (_target != null)
                    {
                        if (typeOfEnemy != 13)
                        {
                            SetAnim("hit", false);
                            ishurt = true;
                            ForceEnemy(1.2f, 0.4f, 100, 120);
                            isComplete = false;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clears any pending status timer first through End, hides the health bar and counts the kill:
    /// index 0 for melee and 1 for gun kills, plus index 3 for bosses. Type 45 goes to DieSpecial
    /// instead. EnemyKilled is raised last, with the death position.
    /// </summary>
    [PunRPC]
    public void DeathRpc()
    {
        isdeath = true;
        CancelInvoke("End");
        CancelInvoke("Killyourself");
        End();
        barHP.SetActive(false);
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
                player.GetComponent<PlayerPUN>().AfterEnemyDie();
            }
            if (_target != null)
            {
                rigi.velocity = Vector2.zero;
                if (typeOfEnemy < 31)
                {
                    // Normal deaths differ by type: 5 falls (the fall completion removes it), 16
                    // dies normally, 17 freezes and fades, 19 to 21 fall and split, and the rest
                    // ragdoll or explode before fading.
                    if (typeOfEnemy == 5)
                    {
                        skeletonAnimationHead.timeScale = 1;
                        SetAnim("fall", false);
                    }
                    else
                    {
                        if (typeOfEnemy == 16)
                        {
                            DeathNormal();
                        }
                        else
                        {
                            if (typeOfEnemy == 17)
                            {
                                rigi.isKinematic = true;
                                GetComponent<BoxCollider2D>().enabled = false;
                                SetAnim("idle", true);
                                Invoke("changeColor", 1.2f);
                            }
                            else
                            {
                                if (typeOfEnemy >= 19 && typeOfEnemy <= 21)
                                {
                                    rigi.isKinematic = true;
                                    GetComponent<BoxCollider2D>().enabled = false;
                                    SetAnim("fall", false);
                                }
                                else
                                {
                                    SetAnim("idle", true);
                                    // An enemy whose isSkill is set when it dies explodes instead
                                    // of going ragdoll.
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
                        }
                    }
                }
                else
                {
                    GameManager.progressMission[3]++;
                    GameManager.progressMissionDaily[3]++;
                    // Bosses 33 and 44 go ragdoll like a gun kill; other bosses play die. Every
                    // boss drops a gem and six coin piles, and below stage 165 its death wins the
                    // level.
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
                // With no target there is nothing to fly away from, so the enemy just fades out
                // quickly.
                Invoke("changeColor", 0.1f);
            }
        }
        else
        {
            DieSpecial();
        }
        if (EnemyKilled != null)
        {
            EnemyKilled(this, new DeathParams<Vector3>() { param = transform.position });
        }
    }

    /// <summary>
    /// Empty hook that type 45 deaths call; subclasses override it for their own death.
    /// </summary>
    public virtual void DieSpecial()
    {

    }

    /// <summary>
    /// Melee crits when a roll of 0 to 99 is below critWp, so 25 gives 25%. Gun hits first roll a
    /// headshot against a talent value, and only when that misses do they roll a crit against
    /// critGun.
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
    /// Six piles, each worth a random int from coinDrop to twice coinDrop inclusive; with coinDrop
    /// 14 each pile gives 14 to 28, and all six give 84 to 168. Each pile is tossed up and slightly
    /// sideways.
    /// </summary>
    void InstanceCoinDrop()
    {
        Vector3 posCoin = transform.position;
        for (int i = 0; i < 6; i++)
        {
            GameObject _moneyS = Instantiate(coin, posCoin, Quaternion.identity);
            _moneyS.GetComponent<CoinDrop>().numberCoin = Random.Range(coinDrop, coinDrop * 2 + 1);
            _moneyS.GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-0.3f, 0.3f), Random.Range(1.2f, 1.6f)) * 250);
        }

    }

    /// <summary>
    /// Tosses one gem upward with a small random sideways spread.
    /// </summary>
    void InstanceGemDrop()
    {
        GameObject _moneyS = Instantiate(gem, transform.position, Quaternion.identity);
        _moneyS.GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-0.3f, 0.3f), Random.Range(1.2f, 1.6f)) * 240);
    }

    void InstanceDefDrop()
    {
        GameObject _vatphamS = Instantiate(Resources.Load("itemDef"), transform.position, Quaternion.identity) as GameObject;
        _vatphamS.GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-0.3f, 0.3f), Random.Range(1.2f, 1.6f)) * 220);
    }

    void InstanceDmgDrop()
    {
        GameObject _vatphamS = Instantiate(Resources.Load("itemDmg"), transform.position, Quaternion.identity) as GameObject;
        _vatphamS.GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-0.3f, 0.3f), Random.Range(1.2f, 1.6f)) * 220);
    }
    /// <summary>
    /// The diamond is handed the wave count from SetDataDefense.
    /// </summary>
    void InstanceDiamondDrop()
    {
        GameObject diamond = Instantiate(Resources.Load("Diamond"), transform.position, Quaternion.identity) as GameObject;
        diamond.GetComponent<CoinDrop>().countWave = cWave;
    }
    void InstanceMedalDrop()
    {
        GameObject medal = Instantiate(Resources.Load("medal"), transform.position, Quaternion.identity) as GameObject;
        medal.GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-0.3f, 0.3f), Random.Range(1.2f, 1.6f)) * 240);
    }

    /// <summary>
    /// The shield effect appears on the side facing the player, mirrored when the player is to the
    /// left.
    /// </summary>
    void InstanceShield(Vector3 pos)
    {
        GameObject _shield = Instantiate(Resources.Load("shield")) as GameObject;
        if (player.transform.position.x < transform.position.x)
        {
            _shield.transform.position = transform.position + new Vector3(-pos.x, pos.y, 0);
            _shield.transform.localScale = new Vector3(-1, 1, 1);
        }
        else
        {
            _shield.transform.position = transform.position + new Vector3(pos.x, pos.y, 0);
        }
    }
    /// <summary>
    /// Single-player rolls 0 to 199: 195 and up gives a gem (2.5%), 189 to 194 a damage item (3%),
    /// 183 to 188 a defense item (3%), 159 to 182 coins (12%). Multiplayer rolls 0 to 399: 327 to
    /// 396 gives a diamond (17.5%), 309 to 326 a damage item (4.5%), 291 to 308 a defense item
    /// (4.5%).
    /// </summary>
    void checkDropItem()
    {
        if (!GameManager.isDefenseMultiplayer)
        {
            int random = Random.Range(0, 200);
            if (random > 194)
            {
                InstanceGemDrop();
            }
            else
            {
                if (random > 188)
                {
                    InstanceDmgDrop();
                }
                else
                {
                    if (random > 182)
                    {
                        InstanceDefDrop();
                    }
                    else
                    {
                        if (random > 158)
                        {
                            InstanceCoinDrop();
                        }
                    }
                }
            }
        }
        else
        {
            int random = Random.Range(0, 400);
            if (random <= 396)
            {
                if (random > 326)
                {
                    InstanceDiamondDrop();
                }
                else
                {
                    if (random > 308)
                    {
                        InstanceDmgDrop();
                    }
                    else
                    {
                        if (random > 290)
                        {
                            InstanceDefDrop();
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Melee kills throw the ragdoll away from the target with (±1.2, 2) scaled by a random 16000
    /// to 23999. Gun kills just drop under gravity scale 20.
    /// </summary>
    void DeathRagdoll(bool isG)
    {
        GetComponent<Collider2D>().enabled = false;
        rigi.isKinematic = true;
        if (GameManager.isDefenseMultiplayer)
            GetComponentInChildren<SkeletonRagdoll2D>().colliderLayer = 10;
        GetComponent<SkeletonRagdoll2D>().Apply();
        if (!isG)
        {
            GetComponent<SkeletonRagdoll2D>().gravityScale = 6;
            int random = Random.Range(0, 2);
            if (transform.position.x < _target.transform.position.x)
            {
                if (random == 0)
                {
                    GetComponent<SkeletonRagdoll2D>().RootRigidbody.AddForce(new Vector2(-1.2f, 2f) * Random.Range(16000, 18000));
                }
                else
                {
                    GetComponent<SkeletonRagdoll2D>().RootRigidbody.AddForce(new Vector2(-1.2f, 2f) * Random.Range(18000, 24000));
                }
            }
            else
            {
                if (random == 0)
                {
                    GetComponent<SkeletonRagdoll2D>().RootRigidbody.AddForce(new Vector2(1.2f, 2f) * Random.Range(16000, 18000));
                }
                else
                {
                    GetComponent<SkeletonRagdoll2D>().RootRigidbody.AddForce(new Vector2(1.2f, 2f) * Random.Range(18000, 24000));
                }
            }
        }
        else
        {
            GetComponent<SkeletonRagdoll2D>().gravityScale = 20;
        }
    }

    /// <summary>
    /// Disables the first collider found, marks which side the target is on, and hands the body to
    /// ExplosionRagdoll2D.
    /// </summary>
    void DeathExplode()
    {
        if (GameManager.isDefenseMultiplayer)
            GetComponentInChildren<ExplosionRagdoll2D>().colliderLayer = 10;
        if (GetComponent<Collider2D>() != null)
        {
            GetComponent<Collider2D>().enabled = false;
        }
        else
        {
            if (GetComponentInChildren<Collider2D>() != null)
            {
                GetComponentInChildren<Collider2D>().enabled = false;
            }
        }
        if (transform.position.x < _target.transform.position.x)
        {
            GetComponent<ExplosionRagdoll2D>().isLeft = true;
        }
        else
        {
            GetComponent<ExplosionRagdoll2D>().isLeft = false;
        }
        rigi.isKinematic = true;
        GetComponent<ExplosionRagdoll2D>().Apply();
    }

    /// <summary>
    /// Turns off collision and physics, plays die, and starts the fade 0.8 seconds later.
    /// </summary>
    void DeathNormal()
    {
        if (GetComponent<Collider2D>() != null)
        {
            GetComponent<Collider2D>().enabled = false;
        }
        else
        {
            if (GetComponentInChildren<Collider2D>() != null)
            {
                GetComponentInChildren<Collider2D>().enabled = false;
            }
        }
        rigi.isKinematic = true;
        SetAnim("die", false);
        Invoke("changeColor", 0.8f);
    }

    /// <summary>
    /// Runs only when not already airborne: plays hit2 and tweens to a random world y between min
    /// and max at 5 units per second. ishurt and isComplete stay set until an animation or End
    /// clears them.
    /// </summary>
    void Fly(float min, float max)
    {
        if (!isFly)
        {
            ishurt = true;
            isFly = true;
            SetAnim("hit2", false);
            transform.DOMoveY(Random.Range(min, max), 5).SetEase(Ease.Linear).SetSpeedBased(true);
            isComplete = false;
        }
    }
    /// <summary>
    /// Pushes away from the target, scaled by a random factor between min and max; an enemy left of
    /// its target gets negative x.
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
    /// Lowers alpha by 0.05 every 0.05 seconds, so from full it takes about 20 steps, roughly one
    /// second. Once alpha drops below zero it cancels the already scheduled call and removes and
    /// destroys the enemy.
    /// </summary>
    protected void changeColor()
    {
        skeletonAnimationHead.skeleton.a -= 0.05f;
        Invoke("changeColor", 0.05f);
        if (skeletonAnimationHead.skeleton.a < 0f)
        {
            CancelInvoke("changeColor");
            GameManager.AllEnemy.Remove(this.gameObject);
            Destroy(this.gameObject);
        }

    }





    /// <summary>
    /// Sets isRight, which later picks the projectile side and the melee facing test. Types below
    /// 16, 17 to 24, 40 and 42 face right when not flipped; the others are flipped the other way.
    /// </summary>
    protected void FlipEnemy()
    {
        if (transform.position.x < _target.transform.position.x)
        {
            isRight = true;
            if (typeOfEnemy < 16 || (typeOfEnemy >= 17 && typeOfEnemy <= 24) || typeOfEnemy == 40 || typeOfEnemy == 42)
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
            if (typeOfEnemy < 16 || (typeOfEnemy >= 17 && typeOfEnemy <= 24) || typeOfEnemy == 40 || typeOfEnemy == 42)
            {
                skeletonAnimationHead.skeleton.flipX = true;
            }
            else
            {
                skeletonAnimationHead.skeleton.flipX = false;
            }
        }
    }

    /// <summary>
    /// When the player is in attack range and within 0.5 vertically, tweens the player posx units
    /// away from the enemy over half a second.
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
    /// After landing from a knock-down it waits 0.6 to 1.1 seconds, plays up, and clears isFall 0.5
    /// seconds later even if up is cut short.
    /// </summary>
    IEnumerator AfterNga()
    {
        yield return new WaitForSeconds(Random.Range(0.6f, 1.1f));
        SetAnim("up", false);
        yield return new WaitForSeconds(0.5f);
        isFall = false;
    }
    /// <summary>
    /// Burn: damage / 5 per tick over six ticks 0.5 seconds apart, 1.2 times the input in total, so
    /// 100 gives six ticks of 20. The first tick lands at once. End clears isFire after 3 seconds,
    /// just after the last tick at 2.5 seconds.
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
    void Firerun()
    {
        countFire++;
        // Ticks use wayMove 10: no crit roll and no hit reaction, but the Showblood bonuses still
        // apply.
        Hit_Player(dmgFire, 10, false, false);
        if (countFire < 6)
        {
            Invoke("Firerun", 0.5f);
        }
        else
        {
            isFire = false;
            CancelInvoke("Firerun");
        }
    }
    public void Sock()
    {
        // Stun: blocked while any other status, a grounded phase, a skill, a self-destruct or a
        // spawn is active. Animation and movement freeze for 2 seconds.
        if (!isdeath && !isKillyourself && !isFire && !isDown && !isSkill && !isInstance)
        {
            ishurt = true;
            isFire = true;
            eff = Instantiate(Resources.Load("Eff/EffSock")) as GameObject;
            eff.transform.parent = transform;
            eff.transform.localPosition = new Vector3(0.06f, 0.8f, 0f);
            skeletonAnimationHead.timeScale = 0;
            speed = 0;
            EndHurt(2f);
        }
    }

    public void Ice()
    {
        // Freeze for 3 seconds; the ice effect is created only when no effect object is held.
        if (!isdeath && !isKillyourself && !isFire && !isDown && !isSkill && !isInstance)
        {
            ishurt = true;
            isFire = true;
            if (eff == null)
            {
                eff = Instantiate(Resources.Load("Eff/EffIce")) as GameObject;
                eff.transform.parent = transform;
                eff.transform.localPosition = new Vector3(0.06f, 0.35f, 0f);
            }
            skeletonAnimationHead.timeScale = 0;
            speed = 0;
            EndHurt(3f);
        }
    }

    public void Slow()
    {
        // Cuts speed to two thirds of crrSpeed for 3 seconds; the visual effect is shown only
        // outside defense multiplayer.
        if (!isdeath && !isFire && !isDown && !isSkill && !isInstance)
        {
            isFire = true;
            if (!GameManager.isDefenseMultiplayer)
            {
                eff = Instantiate(Resources.Load("Eff/EffSlow")) as GameObject;
                eff.transform.parent = transform;
                eff.transform.localPosition = new Vector3(0.06f, 0.3f, 0f);
                skeletonAnimationHead.timeScale = 1;
                speed = (crrSpeed * 2) / 3;
            }
            else
            {
                speed = (crrSpeed * 2) / 3;
            }
            EndHurt(3f);
        }
    }

    /// <summary>
    /// Keeps a single pending End: a new status resets its timer instead of adding a second one.
    /// </summary>
    void EndHurt(float time)
    {
        CancelInvoke("End");
        Invoke("End", time);
    }
    /// <summary>
    /// Clears the status and reaction flags, destroys the effect, and restores speed and an
    /// animation time scale of 1.5. It returns to idle unless a skill, death or shield is active.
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

    public void BuffHP()
    {
        // Heals by HP, a tenth of full health, and moves the bar back by the same fraction;
        // overhealing is clamped. With 6000 full, 600 HP and 5800 current, the total 6400 is cut
        // to 6000 and the bar reset.
        if (!isdeath)
        {
            HealthMaxEnemy += HP;
            GameObject bloodBuff = Instantiate(Resources.Load("Eff/EffHp"), transform.position - new Vector3(0, 0.4f, 0), Quaternion.identity) as GameObject;
            Destroy(bloodBuff, 0.5f);
            if (HealthMaxEnemy < currentHealthMax)
            {
                ClipHealthEnemy.ClipRect = new Rect(ClipHealthEnemy.ClipRect.x - HP / currentHealthMax, 0, 1, 1);
            }
            else
            {
                HealthMaxEnemy = currentHealthMax;
                ClipHealthEnemy.ClipRect = new Rect(0, 0, 1, 1);
            }
        }
    }

    public void LightingHit(int damage)
    {
        // Lightning uses wayMove 20: no crit roll, no combo credit, and it gets through the
        // type-based hit filters in Hit_Player.
        Hit_Player(damage, 20, false, false);
        Instantiate(Resources.Load("Lighting"), transform.position, Quaternion.identity);
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo infor)
    {

    }
}
