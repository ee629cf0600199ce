/*
 * Runs one networked player character in a Photon room. Start builds combat stats from the
 * GameManager and Data tables, or from the public *Fake level fields when this view is not owned
 * locally, and spawns a weapon skeleton and a gun skeleton as children. Input handlers broadcast
 * RPCs that set action flags on every client. Update turns those flags into Rigidbody2D velocity
 * and Spine animations; Spine Event callbacks (ActiveSkill) apply hits, spawn bullets and lunge
 * the body at keyed frames; Complete callbacks (AnimationComplete, then CheckFinish) clear the
 * flags back to idle. Damage, status effects, zodiac specials and talents all adjust the float
 * HealthMaxPlayer, which holds live hit points, while currentHealth holds the cap.
 * OnPhotonSerializeView streams most flags and stats from the owner so remote copies mirror them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using DG.Tweening;
using Spine.Unity.Modules;
using Spine;

/// <summary>
/// Derives from Photon.PunBehaviour so photonView is available for RPCs and ownership checks.
/// HitEnemyBefore is the only virtual member, and the protected fields are visible to subclasses.
/// </summary>
public class PlayerPUN : Photon.PunBehaviour
{
    /// <summary>
    /// Facing flag: true means facing +x. It decides bullet direction and spawn offsets, which side
    /// the hit scans test, and the skeleton flip in FlipPlayer.
    /// </summary>
    protected bool isright = true;
    /// <summary>
    /// Gate between input and animation. It is set true once an attack step's animation has been
    /// requested, and false by the attack and gun RPCs and by a jump. Update advances the combo to
    /// attack2..attack4 only while it is false, and starts a jump only while it is true.
    /// </summary>
    protected bool isComplete = true;
    /// <summary>
    /// Never set true anywhere in this class. It is only cleared by CheckFinish and serialized, so
    /// the !isAttacking test in Update passes unless the stream delivers true.
    /// </summary>
    protected bool isAttacking = false;
    /// <summary>
    /// Set by OnclickAttackRpc and OnclickGunRpc, and cleared by CheckFinish, ChangeSDA and a gun-6
    /// release. While it is true, Update plays attack animations instead of the run or idle
    /// branches.
    /// </summary>
    protected bool isAttack = false;
    protected bool isSkill1 = false;
    protected bool isSkill2 = false;
    protected bool isSkill3 = false;
    /// <summary>
    /// Set together with isSkill3 for every weapon except idWp 7. The run branches of Update and
    /// OnMoveJoy test this flag, not isSkill3, so during a weapon-7 skill3 the player can still
    /// turn and slide, but the run animation is suppressed.
    /// </summary>
    protected bool isSkill33 = false;
    /// <summary>
    /// True during the knock-down started by NgaXuong, until EndNga fires 1.5 s later or the "up"
    /// animation completes. It blocks movement and input, and unshielded hits deal no damage at all
    /// while it is set.
    /// </summary>
    protected bool isNga = false;
    /// <summary>
    /// Set by the "chuyen" Spine event, which also advances numberAttack. Update needs it false to
    /// start attack1 and true to continue with attack2..attack4.
    /// </summary>
    protected bool chuyen = false;
    protected bool isDeath = false;
    /// <summary>
    /// Set by OnclickJumpRpc and cleared by CheckFinish, which runs on landing or when an animation
    /// completes.
    /// </summary>
    protected bool isJump = false;
    /// <summary>
    /// Open only from 0.05 s to 0.35 s after a jump (CanAttackJump). A melee attack requested while
    /// both jump flags are true becomes the aerial jumpatt1.
    /// </summary>
    protected bool isJumping = false;
    /// <summary>
    /// Selects the active child: false shows the weapon (playerchild[0]), true shows the gun
    /// (playerchild[1]). ChangeSDA applies the switch, and ActiveSkill and CheckEffWhenAttack
    /// branch on it.
    /// </summary>
    protected bool isGun = false;
    protected bool isMove = false;
    protected bool isSwap = false;
    /// <summary>
    /// Charge flag for gun ids 5, 6 and 8, set in OnclickGunRpc. While it is set and the player is
    /// not knocked down, Update calls TinhTime, which accumulates crrTime.
    /// </summary>
    protected bool isFocus = false;
    protected bool isJumpAtk = false;
    /// <summary>
    /// Set for gun id 7. Update then plays idle instead of applying run velocity, and jumping is
    /// refused; a weapon click or any skill clears it.
    /// </summary>
    protected bool isMachine = false;
    /// <summary>
    /// Set when weapon 8 reaches its fourth combo step. It blocks further attack clicks until
    /// CheckFinish clears it.
    /// </summary>
    protected bool isAtk4 = false;
    /// <summary>
    /// Gun-9 flag. It is set when a shot animation starts, so an empty magazine does not drop to
    /// idle2 until CheckFinish clears it.
    /// </summary>
    bool isAttackinging = false;
    /// <summary>
    /// Set by the "Def" pickup for 10 s. Hits that are not dodged are halved while it is set.
    /// </summary>
    bool isDef = false;
    /// <summary>
    /// Charged-shot state in Update's gun branch, entered once crrTime reaches 0.4 s. It blocks
    /// movement, jumping and knock-down rolls, and is cleared by CheckFinish or when "up"
    /// completes.
    /// </summary>
    bool isFocus1 = false;
    /// <summary>
    /// While set, getHit_Enemy sends all incoming damage to healthShield instead of hit points.
    /// </summary>
    bool isShield = false;
    /// <summary>
    /// Set when an attack or gun click swaps the active child. It suppresses the knock-down roll
    /// until CheckFinish clears it.
    /// </summary>
    bool isChangeSDA = false;
    /// <summary>
    /// Prevents a second Fire from stacking while one is burning; End clears it.
    /// </summary>
    bool isFire = false;
    /// <summary>
    /// Stun flag. Sock zeroes speed and animation timeScale, and most input and movement branches
    /// check this flag.
    /// </summary>
    bool isSock = false;
    /// <summary>
    /// Zodiac 3 state. Most shot paths skip decrementing countBullet while it is set.
    /// </summary>
    bool isPower = false;
    bool isSlow = false;
    /// <summary>
    /// Update mirrors this into the child SkeletonGhost every frame; AfterEnemyDie sets it for 2 s.
    /// </summary>
    bool isGhost = false;
    /// <summary>
    /// The first active SkeletonAnimation under this object. OnPlayer fetches it again after each
    /// ChangeSDA, so it follows whichever of the weapon or gun child is shown.
    /// </summary>
    protected SkeletonAnimation skeletonAnimationHead;
    public Rigidbody2D rigi;

    public tk2dTextMesh textMeshlevelPlayer;
    public tk2dTextMesh textMeshBullet;
    public tk2dTextMesh textmeshHP;
    /// <summary>
    /// Health bar. ClipRect.x is 0 when full and drops by damage / currentHealth on each hit, so it
    /// reaches -1 at zero hit points.
    /// </summary>
    public tk2dClippedSprite clipHealth;
    /// <summary>
    /// Charge bar for gun id 5. TinhTime moves ClipRect.x from -1 to 0 over 2 s of charging, and
    /// EndTime resets it to -1.
    /// </summary>
    public tk2dClippedSprite clipPowerGun6;
    public Text txtPlayerName;
    public FlagController flagController;
    public CameraFollow CMR;
    public UIGamePlayController _UIGamePlay;
    public ComBoController combo;

    /// <summary>
    /// Movement input: 1 is right, 0 is left, -1 is stopped. It is written by OnMoveJoy and
    /// OnStopPlayer and streamed to remote copies.
    /// </summary>
    protected int Run = -1;
    /// <summary>
    /// Combo step. Each "chuyen" event increments it, and CheckFinish resets it to 0.
    /// </summary>
    protected int numberAttack = 0;
    public int idGun = 0;
    public int idWp = 0;
    /// <summary>
    /// Counts "attack" events within one skill, so one-off effects (DayEnemy, DayPlayer, camera
    /// shake, whip spawn) fire only on the first event. CheckFinish resets it.
    /// </summary>
    protected int countSkill = 0;
    /// <summary>
    /// Current magazine. TinhBullet refills it by one every cdGun seconds up to maxBulletGun, and
    /// the shot paths decrement it.
    /// </summary>
    protected int countBullet = 0;
    /// <summary>
    /// Base damage: 50 + 50 × player level + skin damage. Gun and weapon damage both build on it.
    /// </summary>
    protected int damagePlayer = 0;
    protected int damageSkin = 0;
    protected int damagePlayerGun = 0;
    protected int damagePlayerWp = 0;
    /// <summary>
    /// Unmodified weapon damage. Update recomputes damagePlayerWp from it every frame for the
    /// owner.
    /// </summary>
    protected int curDamagePlayerWp = 0;
    /// <summary>
    /// Percent bonus from skin and pet, applied with integer division to both gun and weapon
    /// damage.
    /// </summary>
    protected int percentDmg = 0;
    /// <summary>
    /// Percent chance to nullify a hit: a roll in 0..99 below this value dodges.
    /// </summary>
    protected int dodge = 0;
    /// <summary>
    /// Percent chance that a melee hit applies the weapon's status effect in CheckEffWhenAttack.
    /// </summary>
    protected int maxEff = 0;
    protected int numberCoin = 0;
    /// <summary>
    /// Gun-9 roll in 0..99. Below 75 the next shot is attack1, otherwise attack2; it is rerolled
    /// when either animation completes, and starts at 0, so the first shot is attack1.
    /// </summary>
    protected int rdAtk = 0;
    /// <summary>
    /// Number of weapon-9 skill1 uses in the current window; see OnclickSkill1Rpc.
    /// </summary>
    protected int countSkillSword1 = 0;
    /// <summary>
    /// Hit points restored per kill when gun talent 5 is unlocked.
    /// </summary>
    int hpEnemyDie = 0;
    /// <summary>
    /// Hit points restored per second by cooldownHPtalent.
    /// </summary>
    int cdHP = 0;
    /// <summary>
    /// One-shot guard so guns 6 and 8 spawn their persistent effect once per charge; Gun6Rpc resets
    /// it.
    /// </summary>
    int count = 0;
    int countFire = 0;
    int countF = 0;
    /// <summary>
    /// Live horizontal speed. Effects change it, and currentSpeed keeps the value to restore.
    /// </summary>
    protected float speed = 4f;
    protected float maxBulletGun = 0;
    /// <summary>
    /// Live hit points despite its name: damage subtracts from it, and heals add to it up to
    /// currentHealth.
    /// </summary>
    protected float HealthMaxPlayer = 0;
    protected float healthSkin = 0;
    protected float healthPet = 0;
    /// <summary>
    /// Hit point cap, fixed when stats are built or on LevelUp. Percent-based heals and the health
    /// bar scale by it.
    /// </summary>
    protected float currentHealth = 0;
    protected float percentHp = 0;
    /// <summary>
    /// Scratch value written by the hit and knockback scans; it is also serialized.
    /// </summary>
    protected float distance = 0;
    /// <summary>
    /// Seconds the gun button has been held for charging guns. TinhTime adds to it; releases,
    /// knock-downs and EndTime reset it.
    /// </summary>
    protected float crrTime = 0;
    /// <summary>
    /// atkSpeedWp and atkSpeedGun are the live Spine timeScale values (raised during zodiac 0). The
    /// crr* fields keep the base values to return to.
    /// </summary>
    protected float atkSpeedWp = 0;
    protected float atkSpeedGun = 0;
    protected float crrAtkSpeedWp = 0;
    protected float crrAtkSpeedGun = 0;
    protected float percentatkSpeed = 0;
    /// <summary>
    /// Seconds between one-bullet refills: the gun's base cooldown reduced by gun talent 2.
    /// </summary>
    protected float cdGun;
    protected float currentSpeed;
    /// <summary>
    /// Remaining shield hit points during zodiac 1.
    /// </summary>
    float healthShield = 0;
    /// <summary>
    /// Duration of zodiac 0 and zodiac 3 effects, set in Start only for those two ids.
    /// </summary>
    float timeS = 0;
    public GameObject[] allSkill;
    public GameObject bullet1;
    public GameObject bullet2;
    public GameObject skill2Scythe;
    public GameObject bulletMusic1;
    public GameObject bulletMusic2;
    public GameObject laze;
    public GameObject skill2Double;
    public GameObject skill3Xoay;
    public GameObject skill1SwordAndShield;
    public GameObject skill3Cloud;
    public GameObject lightright;
    public GameObject lightleft;
    public GameObject lightThumb;
    public GameObject systemBullet;
    /// <summary>
    /// Sixteen ammo pips. Checkbangdan toggles indexes 0..15, so the array needs at least 16
    /// entries.
    /// </summary>
    public GameObject[] bulletGunAll;
    /// <summary>
    /// Base refill interval per gun, indexed by idGun, so idGun must be 0..9.
    /// </summary>
    protected float[] timeCdgun = { 1.5f, 1.2f, 4f, 7f, 1.5f, 1.8f, 1.5f, 0.6f, 1.5f, 3.5f };
    /// <summary>
    /// Extra object on the weapon prefab for weapons 1, 2 and 5. Update shows or hides it by
    /// action.
    /// </summary>
    protected GameObject special;

    public GameObject tmC;
    public GameObject tmG;

    public GameObject bulletRMlv1;
    public GameObject bulletRMlv2;
    public GameObject bulletRMlv3;
    public GameObject bulletHammer;

    protected GameObject effRM;
    public GameObject effRockMan;

    /// <summary>
    /// Tutorial pointer. It starts on the attack button and moves to the gun button, then to the
    /// first skill icon.
    /// </summary>
    protected GameObject tu;
    public GameObject effAtk;
    public GameObject effDef;
    public GameObject zodiaceff;
    public GameObject cartouche;
    public GameObject blood;
    public GameObject bloodForce;
    public GameObject bigShieldBlock;
    GameObject electric;
    GameObject music;
    GameObject _shield;
    GameObject effFire;
    GameObject effSock;
    GameObject effSlow;
    GameObject shieldBlock;
    /// <summary>
    /// Position recorded by InstanceShieldBlockPlayer. While GameManager.isBlock is set, Update
    /// keeps the player within 2.6 units of it.
    /// </summary>
    Vector3 posShield;
    //Player
    public GameObject[] playerchild = new GameObject[2];
    public GameObject lsword;
    public GameObject SoulLsword;
    public GameObject bulletElectric;
    public GameObject skill2Whip;
    /// <summary>
    /// The eight weapon-10 skill2 projectiles, kept so Skill2WhipReturn can pull them back.
    /// </summary>
    public GameObject[] _sk2Whip = new GameObject[8];
    public Transform Shadow;
    public Transform btnAtk;
    public Transform btnGun;

    /// <summary>
    /// Remote-copy loadout. Unlike the one-based GameManager levels, these level fields are used
    /// directly as zero-based Data row indexes.
    /// </summary>
    public int idSkinFake = 0;
    public int levelWeaponFake = 0;
    public int levelGunFake = 0;
    public int levelSkinFake = 0;
    public int levelTalentDefFake9 = 0;


    public int levelSkinFake0 = 0;
    public int levelSkinFake1 = 0;
    public int levelSkinFake2 = 0;
    public int levelSkinFake3 = 0;
    public int levelSkinFake4 = 0;
    public int levelSkinFake5 = 0;
    public int levelSkinFake6 = 0;
    public int levelSkinFake7 = 0;
    public int levelSkinFake8 = 0;
    public int levelSkinFake9 = 0;
    public int levelSkinFake10 = 0;
    public int levelSkinFake11 = 0;
    public int levelSkinFake12 = 0;
    private bool m_Local = false;
    public bool Local
    {
        get { return m_Local; }
        set { m_Local = value; }
    }

    /// <summary>
    /// Write-only: assigns the PhotonView id, which has to be in place before RPCs on this view can
    /// be routed.
    /// </summary>
    public int ViewID
    {
        set
        {
            photonView.viewID = value;
        }
    }
	private void Start()
	{
        // Resets weapon-9 skill1 charges for a fresh spawn.
        countSkillSword1 = 0;
		// Weapon 0 has no third skill, so its icon is hidden on the owned player, or on every copy
		// outside defense multiplayer.
		if (idWp == 0) {
			if (!GameManager.isDefenseMultiplayer || photonView.isMine) {
				if (allSkill [2] != null) {
					allSkill [2].SetActive (false);
				}
			}
		}
		// Order matters. SetDataPlayer fills percentatkSpeed before SetskeletonData reads it, and
		// OnPlayer can only find a SkeletonAnimation after the children exist.
		SetDataPlayer ();
		SetskeletonData ();
		OnPlayer ();
		if (!GameManager.isDefenseMultiplayer || photonView.isMine) {
			SettextHP ();
			SettextLevel ();
		}
		// The magazine starts full.
		countBullet = (int)maxBulletGun;
		cdGun = timeCdgun [idGun];
		// Gun talent 2 shortens the refill interval by a percent. For example, 1.5 s with a value
		// of 20 gives 1.5 − 0.3 = 1.2 s.
		cdGun = cdGun - ((cdGun * Data.TalentGun [2] [GameManager.levelTalentGun [2]]) / 100);
		// Per-kill heal as a percent of the cap, truncated. For example, 18926 × 5 / 100 gives
		// 946.
		hpEnemyDie = (int)((currentHealth * Data.TalentGun [5] [GameManager.levelTalentGun [5]]) / 100);
		// Regeneration starts only when defense talent 1 is unlocked; cooldownHPtalent then
		// reschedules itself every second.
		if (GameManager.levelTalentDef [1] > 0) {
			cdHP = (int)((currentHealth * Data.TalentDef [1] [GameManager.levelTalentDef [1]]) / 100);
			cooldownHPtalent ();
		}
		// The refill loop starts after 1 s, and TinhBullet then repeats every cdGun seconds.
		Invoke ("TinhBullet", 1f);
		if (!GameManager.isArena && !GameManager.isDefenseMultiplayer && GameManager.Tutorial == 0) {
			tutorial1 ();
		}
		// timeS stays 0 for other zodiac ids; only AfterLion and AfterPower wait on it.
		if (GameManager.idZodiac == 0) {
			timeS = Data.Constellation2 [0] [GameManager.levelZodiac [0]];
		} else if (GameManager.idZodiac == 3) {
			timeS = Data.Constellation2 [3] [GameManager.levelZodiac [3]];
		}

		// Only the owner looks up its country and announces its name, using buffered RPCs that
		// reach late joiners too.
		if (photonView.isMine) {
			GetFlag ();
		}
	}
    //SetEquimentPlayer
    public void SetEquipment(int idSkin)
    {
        // Each existing child gets the equipment id on all clients currently in the room.
        if (playerchild[0] != null)
        {
            photonView.RPC("SetEquipmentWpRpc", PhotonTargets.All, idSkin);
        }
        if (playerchild[1] != null)
        {
            photonView.RPC("SetEquipmentGunRpc", PhotonTargets.All, idSkin);
        }
    }
    private void GetFlag()
    {
        StartCoroutine(GetLocalTime()); 
    }

    /// <summary>
    /// Fetches a JSON geolocation response, reads "country_code", stores it and broadcasts it
    /// buffered. The name is broadcast even when the request fails.
    /// </summary>
    IEnumerator GetLocalTime()
    {
            string uploadUrl = "http://freegeoip.net/json/"; 
            WWW w = new WWW(uploadUrl);
            yield return w;
            if (w.error != null)
            {
                    Debug.Log(w.error);
            }
            else
            {
            var N = SimpleJSON.JSON.Parse(w.text);
            GameManager.countryCode = N["country_code"];
            photonView.RPC("SetCountry", PhotonTargets.AllBuffered, GameManager.countryCode);
            }
            photonView.RPC("SetName", PhotonTargets.AllBuffered, GameManager.userName);
	}


    [PunRPC]
    public void SetCountry(string country)
    {
        // Builds the flag from the country code on every copy; only the owner also writes
        // GameManager.countryCode.
        flagController.GetFlag(country, "Default", 21, new Vector3(0.3f, 0.3f, 0.3f));
        if (photonView.isMine)
        {
            GameManager.countryCode = country;
        }
    }

    [PunRPC]
    public void SetName(string _name)
    {
        txtPlayerName.text = _name;
        txtPlayerName.color = new Color(0, 1, 0.956862756f,1);
    }

	void tutorial1()
    {
        // Spawns the tutorial pointer under the attack button and points it at this player.
        // OnclickAttack, OnclickGun and OnclickSkill1 later move or remove it.
        tu = (GameObject)Instantiate(Resources.Load("Tutorial"));
        tu.transform.parent = btnAtk.transform;
        tu.transform.localPosition = Vector3.zero;
        tu.GetComponent<TutorialController>()._target = gameObject;
    }
	void TinhBullet()
    {
        // Adds one bullet up to the maximum, refreshes the pips, and schedules the next tick cdGun
        // seconds later. The chain runs for the object's lifetime. For example, with a maximum of
        // 10 and 1.2 s, an empty magazine is full after 12 s.
        if (countBullet < maxBulletGun)
        {
            countBullet += 1;
        }
        Checkbangdan();
        Invoke("TinhBullet", cdGun);
    }
    void Checkbangdan()
    {
        // Maps the fill fraction to 0..16 pips in sixteenths: 16 when full, otherwise ceil(16 ×
        // fraction) − 1, and 0 at or below 1/16. For example, 3 of 10 is 0.3; 16 × 0.3 = 4.8, so 5
        // − 1 = 4 pips.
        float bulletPer;
        int numberBullet = 0;
        bulletPer = (float)countBullet / maxBulletGun;
        if (bulletPer >= 1)
        {
            numberBullet = 16;
        }
        else if (bulletPer > 0.9375f)
        {
            numberBullet = 15;
        }
        else if (bulletPer > 0.875f)
        {
            numberBullet = 14;
        }
        else if (bulletPer > 0.8125f)
        {
            numberBullet = 13;
        }
        else if (bulletPer > 0.75f)
        {
            numberBullet = 12;
        }
        else if (bulletPer > 0.6875f)
        {
            numberBullet = 11;
        }
        else if (bulletPer > 0.625f)
        {
            numberBullet = 10;
        }
        else if (bulletPer > 0.5625f)
        {
            numberBullet = 9;
        }
        else if (bulletPer > 0.5f)
        {
            numberBullet = 8;
        }
        else if (bulletPer > 0.4375f)
        {
            numberBullet = 7;
        }
        else if (bulletPer > 0.375f)
        {
            numberBullet = 6;
        }
        else if (bulletPer > 0.3125f)
        {
            numberBullet = 5;
        }
        else if (bulletPer > 0.25f)
        {
            numberBullet = 4;
        }
        else if (bulletPer > 0.1875f)
        {
            numberBullet = 3;
        }
        else if (bulletPer > 0.125f)
        {
            numberBullet = 2;
        }
        else if (bulletPer > 0.0625)
        {
            numberBullet = 1;
        }
        else
        {
            numberBullet = 0;
        }
        // Pips below the count are shown and the rest hidden, so every frame of a refill redraws
        // all 16.
        for (int i = 0; i < 16; i++)
        {
            if (i < numberBullet)
            {
                bulletGunAll[i].SetActive(true);
            }
            else
            {
                bulletGunAll[i].SetActive(false);
            }
        }
    }

    protected void SettextLevel()
    {
        if (textMeshlevelPlayer != null)
        {
            textMeshlevelPlayer.text = GameManager.levelPlayer.ToString();
            textMeshlevelPlayer.Commit();
        }

    }



    protected void SetDataPlayer()
    {
        // The owner reads one-based levels from GameManager (hence − 1 on every table index). The
        // else branch reads the zero-based *Fake fields set for remote copies.
        if (photonView.isMine)
        {
            // A negative skin id means no skin, so dodge and skin damage and HP stay at 0.
            if (GameManager.idSkin >= 0)
            {
                dodge = Data.dodgeSkin[GameManager.idSkin][GameManager.levelSkin[GameManager.idSkin] - 1];
                // Defense talent 9 adds flat dodge points.
                if (GameManager.levelTalentDef[9] > 0)
                {
                    dodge += (int)Data.TalentDef[9][GameManager.levelTalentDef[9]];
                }
                damageSkin = Data.damageSkin[GameManager.idSkin][GameManager.levelSkin[GameManager.idSkin] - 1];
                healthSkin = Data.hpSkin[GameManager.idSkin][GameManager.levelSkin[GameManager.idSkin] - 1];
                // Skin 0 adds attack speed, skins 2, 3, 7, 9 and 11 add HP percent, and skins 5,
                // 6, 8, 10 and 12 add damage percent. Other skin ids fall through with no special
                // bonus.
                switch (GameManager.idSkin)
                {
                    case 0:
                        percentatkSpeed = Data.specialSkin[0][GameManager.levelSkin[0] - 1];
                        break;
                    case 2:
                        percentHp = Data.specialSkin[2][GameManager.levelSkin[2] - 1];
                        break;
                    case 3:
                        percentHp = Data.specialSkin[3][GameManager.levelSkin[3] - 1];
                        break;
                    case 5:
                        percentDmg = Data.specialSkin[5][GameManager.levelSkin[5] - 1];
                        break;
                    case 6:
                        percentDmg = Data.specialSkin[6][GameManager.levelSkin[6] - 1];
                        break;
                    case 7:
                        percentHp = Data.specialSkin[7][GameManager.levelSkin[7] - 1];
                        break;
                    case 8:
                        percentDmg = Data.specialSkin[8][GameManager.levelSkin[8] - 1];
                        break;
                    case 9:
                        percentHp = Data.specialSkin[9][GameManager.levelSkin[9] - 1];
                        break;
                    case 10:
                        percentDmg = Data.specialSkin[10][GameManager.levelSkin[10] - 1];
                        break;
                    case 11:
                        percentHp = Data.specialSkin[11][GameManager.levelSkin[11] - 1];
                        break;
                    case 12:
                        percentDmg = Data.specialSkin[12][GameManager.levelSkin[12] - 1];
                        break;
                }
            }
            // Pet bonuses add on top of the skin's percent.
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
            // Cap = 2000 + int(500 × level^1.4) + skin HP, then + int(cap × percentHp / 100). For
            // example, at level 10: 10^1.4 ≈ 25.12, giving 12559, so 14559; with 30% that is +
            // 4367 = 18926.
            HealthMaxPlayer = 2000 + (int)(500 * Mathf.Pow(GameManager.levelPlayer, 1.4f)) + healthSkin;
            HealthMaxPlayer = HealthMaxPlayer + (int)((HealthMaxPlayer * percentHp) / 100);
            // Defense talent 3 applies a further percent on the already boosted value, so the
            // bonuses compound.
            if (GameManager.levelTalentDef[3] > 0)
            {
                HealthMaxPlayer = HealthMaxPlayer + (int)((HealthMaxPlayer * Data.TalentDef[3][GameManager.levelTalentDef[3]]) / 100);
            }
            damagePlayer = 50 + (GameManager.levelPlayer * 50) + damageSkin;
            // A gun at level 0 is promoted to 1 so the − 1 index below stays in range.
            if (GameManager.levelGun[idGun] == 0)
            {
                GameManager.levelGun[idGun] = 1;
            }
            float dameGun = Data.damageGun[idGun][GameManager.levelGun[idGun] - 1];
            // Gun damage = base + table damage + table damage × gun talent 0 percent, then +
            // percentDmg percent with integer division. For example, 550 + 300 + 60 = 910, and
            // with 20% 910 + 182 = 1092.
            damagePlayerGun = damagePlayer + (int)dameGun + (int)((dameGun * Data.TalentGun[0][GameManager.levelTalentGun[0]]) / 100);
            damagePlayerGun = damagePlayerGun + ((damagePlayerGun * percentDmg) / 100);
            // Gun id 3 deals triple damage per bullet.
            if (idGun == 3)
            {
                damagePlayerGun = damagePlayerGun * 3;
            }
            float dameWp = Data.damageWp[idWp][GameManager.levelWeapon[idWp] - 1];
            damagePlayerWp = damagePlayer + (int)dameWp + (int)((dameWp * Data.TalentWp[0][GameManager.levelTalentWp[0]]) / 100);
            damagePlayerWp = damagePlayerWp + ((damagePlayerWp * percentDmg) / 100);
            // Keeps the unboosted weapon damage; Update derives damagePlayerWp from it each frame.
            curDamagePlayerWp = damagePlayerWp;
            maxBulletGun = Data.numberBulletGun[idGun][GameManager.levelGun[idGun] - 1];
            maxEff = Data.EffChanceWp[idWp][GameManager.levelWeapon[idWp] - 1];
            if (GameManager.levelTalentDef[2] > 0)
            {
                // Defense talent 3 raises movement speed by a percent; Start calls this once.
                speed = speed + (speed * Data.TalentDef[2][GameManager.levelTalentDef[2]]) / 100;
            }
            // Both values start equal: live hit points full, and the cap.
            currentHealth = HealthMaxPlayer;
            currentSpeed = speed;
        }
        else
        {
            // Remote copy. Skin and weapon and gun levels come from the *Fake fields, while player
            // level, pet and talent bonuses still come from GameManager.
            if (levelSkinFake >= 0)
            {
                dodge = Data.dodgeSkin[idSkinFake][levelSkinFake];
                if (levelTalentDefFake9 > 0)
                {
                    dodge += (int)Data.TalentDef[9][levelTalentDefFake9];
                }
                damageSkin = Data.damageSkin[idSkinFake][levelSkinFake];
                healthSkin = Data.hpSkin[idSkinFake][levelSkinFake];
                // Same bonus mapping as the owner branch; each skin id reads its own
                // levelSkinFakeN field.
                switch (idSkinFake)
                {
                    case 0:
                        percentatkSpeed = Data.specialSkin[0][levelSkinFake0];
                        break;
                    case 2:
                        percentHp = Data.specialSkin[2][levelSkinFake2];
                        break;
                    case 3:
                        percentHp = Data.specialSkin[3][levelSkinFake3];
                        break;
                    case 5:
                        percentDmg = Data.specialSkin[5][levelSkinFake5];
                        break;
                    case 6:
                        percentDmg = Data.specialSkin[6][levelSkinFake6];
                        break;
                    case 7:
                        percentHp = Data.specialSkin[7][levelSkinFake7];
                        break;
                    case 8:
                        percentDmg = Data.specialSkin[8][levelSkinFake8];
                        break;
                    case 9:
                        percentHp = Data.specialSkin[9][levelSkinFake9];
                        break;
                    case 10:
                        percentDmg = Data.specialSkin[10][levelSkinFake10];
                        break;
                    case 11:
                        percentHp = Data.specialSkin[11][levelSkinFake11];
                        break;
                    case 12:
                        percentDmg = Data.specialSkin[12][levelSkinFake12];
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
            HealthMaxPlayer = 2000 + (int)(500 * Mathf.Pow(GameManager.levelPlayer, 1.4f)) + healthSkin;
            HealthMaxPlayer = HealthMaxPlayer + (int)((HealthMaxPlayer * percentHp) / 100);
            if (GameManager.levelTalentDef[3] > 0)
            {
                HealthMaxPlayer = HealthMaxPlayer + (int)((HealthMaxPlayer * Data.TalentDef[3][GameManager.levelTalentDef[3]]) / 100);
            }
            damagePlayer = 50 + (GameManager.levelPlayer * 50) + damageSkin;
            // Writes GameManager.levelGun even here, although the table lookup below uses
            // levelGunFake.
            if (GameManager.levelGun[idGun] == 0)
            {
                GameManager.levelGun[idGun] = 1;
            }
            float dameGun = Data.damageGun[idGun][levelGunFake];
            damagePlayerGun = damagePlayer + (int)dameGun + (int)((dameGun * Data.TalentGun[0][GameManager.levelTalentGun[0]]) / 100);
            damagePlayerGun = damagePlayerGun + ((damagePlayerGun * percentDmg) / 100);
            if (idGun == 3)
            {
                damagePlayerGun = damagePlayerGun * 3;
            }
            float dameWp = Data.damageWp[idWp][levelWeaponFake];
			damagePlayerWp = damagePlayer + (int)dameWp + (int)((dameWp * Data.TalentWp[0][GameManager.levelTalentWp[0]]) / 100);
			damagePlayerWp = damagePlayerWp + ((damagePlayerWp * percentDmg) / 100);
            curDamagePlayerWp = damagePlayerWp;
            maxBulletGun = Data.numberBulletGun[idGun][levelGunFake];
            maxEff = Data.EffChanceWp[idWp][levelWeaponFake];
            if (GameManager.levelTalentDef[2] > 0)
            {
                speed = speed + (speed * Data.TalentDef[2][GameManager.levelTalentDef[2]]) / 100;
            }
            // As in the owner branch, the live value and the cap start equal.
            currentHealth = HealthMaxPlayer;
            currentSpeed = speed;
        }
    }
    protected void SetskeletonData()
    {
        // Loads prefabs "Wp/<idWp>" and "Gun/<idGun>" from Resources. Their Spine timeScale is
        // (table speed + skin percent) / 100; for example, 100 + 20 gives 1.2.
        if (photonView.isMine)
        {
            playerchild[0] = Instantiate(Resources.Load("Wp/" + idWp)) as GameObject;
            playerchild[1] = Instantiate(Resources.Load("Gun/" + idGun)) as GameObject;
            atkSpeedWp = (Data.atkSpeedWp[idWp][GameManager.levelWeapon[idWp] - 1] + percentatkSpeed) / 100;
            crrAtkSpeedWp = atkSpeedWp;
            atkSpeedGun = (Data.atkSpeedGun[idGun][GameManager.levelGun[idGun] - 1] + percentatkSpeed) / 100;
            crrAtkSpeedGun = atkSpeedGun;
            playerchild[0].GetComponent<SkeletonAnimation>().timeScale = crrAtkSpeedWp;
            playerchild[1].GetComponent<SkeletonAnimation>().timeScale = crrAtkSpeedGun;
            // Both children sit at the player's origin with unit scale, so flipping and positions
            // follow the parent.
            for (int i = 0; i < 2; i++)
            {
                playerchild[i].transform.parent = transform;
                playerchild[i].transform.localPosition = Vector3.zero;
                playerchild[i].transform.localScale = Vector3.one;
            }
            // The weapon is shown first, matching the initial isGun = false.
            playerchild[1].SetActive(false);
            // At weapon level 25 the weapon's full-level effect objects are switched on; weapon 0
            // is excluded, and the second effect is optional.
            if (idWp != 0)
            {
                GameObject Eff = null;
                GameObject Eff2 = null;
                Eff = playerchild[0].GetComponent<SpecialPlayer>().EffFullWeapon1;
                Eff2 = playerchild[0].GetComponent<SpecialPlayer>().EffFullWeapon2;
                // hieu ung full skill
                if (GameManager.levelWeapon[idWp] == 25)
                {
                    Eff.SetActive(true);
                    if (Eff2 != null)
                    {
                        Eff2.SetActive(true);
                    }
                }
            }
            // Weapons 1, 2 and 5 expose an extra object that Update toggles by action; weapon 9
            // instead moves lsword under the player, 0.5 above its origin.
            if (idWp == 2 || idWp == 1 || idWp == 5)
            {
                special = playerchild[0].GetComponent<SpecialPlayer>().special;
            }
            else if (idWp == 9 && photonView.isMine)
            {
                lsword.transform.parent = transform;
                lsword.transform.localPosition = new Vector3(0f, 0.5f, 0f);
            }
        }
        else
        {
            // Same setup for a remote copy, but speeds index the tables with the zero-based fake
            // levels.
            playerchild[0] = Instantiate(Resources.Load("Wp/" + idWp)) as GameObject;
            playerchild[1] = Instantiate(Resources.Load("Gun/" + idGun)) as GameObject;
            atkSpeedWp = (Data.atkSpeedWp[idWp][levelWeaponFake] + percentatkSpeed) / 100;
            crrAtkSpeedWp = atkSpeedWp;
            atkSpeedGun = (Data.atkSpeedGun[idGun][levelGunFake] + percentatkSpeed) / 100;
            crrAtkSpeedGun = atkSpeedGun;
            playerchild[0].GetComponent<SkeletonAnimation>().timeScale = crrAtkSpeedWp;
            playerchild[1].GetComponent<SkeletonAnimation>().timeScale = crrAtkSpeedGun;
            for (int i = 0; i < 2; i++)
            {
                playerchild[i].transform.parent = transform;
                playerchild[i].transform.localPosition = Vector3.zero;
                playerchild[i].transform.localScale = Vector3.one;
            }
            playerchild[1].SetActive(false);
            if (idWp != 0)
            {
                GameObject Eff = null;
                GameObject Eff2 = null;
                // The full-level check still reads GameManager.levelWeapon, not levelWeaponFake.
                Eff = playerchild[0].gameObject.GetComponent<SpecialPlayer>().EffFullWeapon1;
                Eff2 = playerchild[0].gameObject.GetComponent<SpecialPlayer>().EffFullWeapon2;
                // hieu ung full skill
                if (GameManager.levelWeapon[idWp] == 25)
                {
                    Eff.SetActive(true);
                    if (Eff2 != null)
                    {
                        Eff2.SetActive(true);
                    }
                }
            }
            if (idWp == 2 || idWp == 1 || idWp == 5)
            {
                special = playerchild[0].gameObject.GetComponent<SpecialPlayer>().special;
            }
            else if (idWp == 9 && photonView.isMine)
            {
                lsword.transform.parent = transform;
                lsword.transform.localPosition = new Vector3(0f, 0.5f, 0f);
            }
        }
    }

    [PunRPC]
    public void SetEquipmentWpRpc(int id)
    {
        // Equipment ids are applied only when the child carries an EquipmentClothes component.
        if (playerchild[0].HasComponent<EquipmentClothes>())
        {
            playerchild[0].gameObject.GetComponent<EquipmentClothes>().EquipmentSet(id);
        }
    }
    [PunRPC]
    public void SetEquipmentGunRpc(int id)
    {
        if (playerchild[1].HasComponent<EquipmentClothes>())
        {
            playerchild[1].gameObject.GetComponent<EquipmentClothes>().EquipmentSet(id);
        }
    }

    private void Update()
    {
        // In defense multiplayer the owner's shadow follows x at a fixed ground height of -2.85.
        if (GameManager.isDefenseMultiplayer && photonView.isMine)
        {
            Shadow.position = new Vector3(transform.position.x, -2.85f, 0);
        }
        if (!GameManager.isBlock)
        {
            // The stage spans x from -12 to 18.
            transform.position = new Vector3(Mathf.Clamp(transform.position.x, -12f, 18), transform.position.y, transform.position.z);
        }else
        {
            // While a shield wall is up, x is confined to within 2.6 of posShield, except that the
            // stage edge replaces the side beyond it. For example, a wall at -10 gives -12..-7.4,
            // one at 16 gives 13.4..18, and one at 3 gives 0.4..5.6.
            if(posShield.x < -9)
            {
                transform.position = new Vector3(Mathf.Clamp(transform.position.x, -12f, posShield.x + 2.6f), transform.position.y, transform.position.z);
            }else if(posShield.x > 15)
            {
                transform.position = new Vector3(Mathf.Clamp(transform.position.x, posShield.x - 2.6f, 18), transform.position.y, transform.position.z);
            }
            else
            {
                transform.position = new Vector3(Mathf.Clamp(transform.position.x, posShield.x - 2.6f, posShield.x + 2.6f), transform.position.y, transform.position.z);
            }
            
        }
        if (!isDeath)
        {
            // The ammo text is rebuilt every frame while alive.
            textMeshBullet.text = countBullet + " / " + maxBulletGun.ToString();
            textMeshBullet.Commit();
            // Running right is blocked by skills 1, 2 and 33, a swap, knock-down, charged focus
            // and stun. Weapons 1 and 2 hide their extra object while running; weapon 5 shows it
            // only on the ground.
            if (Run == 1 && !isSkill2 && !isSkill1 && !isSkill33 && !isSwap && !isNga && !isFocus1 && !isSock)
            {
                if (idWp == 2 || idWp == 1)
                {
                    special.SetActive(false);
                }
                else if (idWp == 5)
                {
                    if (!isJump)
                    {
                        special.SetActive(true);
                    }
                    else
                    {
                        special.SetActive(false);
                    }
                }
                skeletonAnimationHead.skeleton.flipX = false;
                if (photonView.isMine && lsword.activeSelf)
                {
                    lsword.GetComponent<SkeletonAnimation>().skeleton.flipX = false;
                }
                // During an attack no run velocity is applied. With gun 7 held, the player stands
                // in idle and x velocity is left as the gun click set it.
                if (!isAttack)
                {
                    if (!isMachine)
                    {
                        rigi.velocity = new Vector2(speed, rigi.velocity.y);
                        // While jumping or in skill3 the body still moves, but the run animation
                        // is not forced.
                        if (!isJump && !isSkill3)
                        {
                            SetAnim("run", true);
                        }
                    }
                    else
                    {
                        SetAnim("idle", true);
                    }
                }
            }
            else if (Run == 0 && !isSkill2 && !isSkill1 && !isSkill33 && !isSwap && !isNga && !isFocus1 && !isSock)
            {
                if (idWp == 2 || idWp == 1)
                {
                    special.SetActive(false);
                }
                else if (idWp == 5)
                {
                    if (!isJump)
                    {
                        special.SetActive(true);
                    }
                    else
                    {
                        special.SetActive(false);
                    }
                }
                skeletonAnimationHead.skeleton.flipX = true;
                if (photonView.isMine && lsword.activeSelf)
                {
                    lsword.GetComponent<SkeletonAnimation>().skeleton.flipX = true;
                }
                if (!isAttack)
                {
                    if (!isMachine)
                    {
                        rigi.velocity = new Vector2(-speed, rigi.velocity.y);
                        if (!isJump && !isSkill3)
                        {
                            SetAnim("run", true);
                        }
                    }
                    else
                    {
                        SetAnim("idle", true);
                    }
                }

            }
            else if (Run == -1 && !isAttack && !isJump && !isSkill2 && !isSkill1 && !isSkill3 && !isSwap && !isNga && !isFocus1 && !isSock)
            {
                if (idWp == 2 || idWp == 1)
                {
                    special.SetActive(false);
                }
                else if (idWp == 5)
                {
                    special.SetActive(false);
                }
                SetAnim("idle", true);
                rigi.velocity = new Vector2(0, rigi.velocity.y);
            }
            // Attack handling for both modes. Each combo step after the first needs a "chuyen"
            // event (chuyen true, numberAttack advanced) and a new click that reset isComplete to
            // false.
            if (isAttack && !isSkill1 && !isSkill2 && !isSkill3 && !isAttacking && !isSwap && !isNga && !isFocus1 && !isSock)
            {
                if (!isGun)
                {
                    FlipPlayer();
                    if (idWp == 2 || idWp == 1)
                    {
                        special.SetActive(true);
                    }
                    else if (idWp == 5)
                    {
                        special.SetActive(false);
                    }
                    // First melee step: attack1 on the ground, or, inside the short window after a
                    // jump, the aerial jumpatt1 with the body frozen and gravity off until that
                    // animation's "attack" event pulls it down.
                    if (numberAttack == 0 && chuyen == false)
                    {
                        if (!isJump && !isJumping)
                        {
                            SetAnim("attack1", false);
                        }
                        else if (isJump && isJumping)
                        {
                            rigi.velocity = Vector2.zero;
                            rigi.gravityScale = 0;
                            SetAnim("jumpatt1", false);
                        }
                        isComplete = true;
                    }
                    else if (numberAttack == 1 && chuyen && (isComplete == false))
                    {
                        SetAnim("attack2", false);
                        isComplete = true;
                    }
                    else if (numberAttack == 2 && chuyen && (isComplete == false))
                    {
                        SetAnim("attack3", false);
                        isComplete = true;
                    }
                    else if (numberAttack == 3 && chuyen && (isComplete == false))
                    {
                        if(idWp == 8)
                        {
                            isAtk4 = true;
                        }
                        SetAnim("attack4", false);
                        isComplete = true;
                    }
                    else if (isComplete == false)
                    {
                        SetAnim("attack1", false);
                    }
                }
                else
                {
                    FlipPlayer();
                    // First gun step, only on the ground. crrTime under 0.4 s counts as a tap;
                    // longer counts as a hold.
                    if (numberAttack == 0 && chuyen == false)
                    {
                        if (!isJump && !isJumping)
                        {
                            if (idGun != 6 && idGun != 8)
                            {
                                if (crrTime < 0.4f)
                                {
                                    // Gun 9 alternates shots by the rdAtk roll and needs ammo;
                                    // empty, it plays idle2 unless a shot is still in progress.
                                    if (idGun != 9)
                                    {
                                        SetAnim("attack1", false);
                                    }
                                    else if (countBullet > 0)
                                    {
                                        if (rdAtk < 75)
                                        {
                                            SetAnim("attack1", false);
                                        }
                                        else
                                        {
                                            SetAnim("attack2", false);
                                        }
                                        isAttackinging = true;
                                    }
                                    else if (!isAttackinging)
                                    {
                                        SetAnim("idle2", false);
                                    }
                                }
                                else
                                {
                                    // Held past 0.4 s, guns other than 6 and 8 enter charged focus
                                    // once: attack2 loops and a charge effect is spawned beside
                                    // the muzzle and parented to the player. crrTime grows only
                                    // through TinhTime, which runs for the isFocus guns 5, 6 and
                                    // 8.
                                    if (!isFocus1)
                                    {
                                        isFocus1 = true;
                                        SetAnim("attack2", true);
                                        if (isright)
                                        {
                                            effRM = Instantiate(effRockMan, transform.position + new Vector3(0.475f, 0.67f, 0f), Quaternion.identity);
                                        }
                                        else
                                        {
                                            effRM = Instantiate(effRockMan, transform.position + new Vector3(-0.475f, 0.67f, 0f), Quaternion.identity);
                                        }
                                        effRM.transform.parent = transform;
                                    }
                                }
                            }
                            else
                            {
                                // Gun 8 fires attack1 immediately. Gun 6 switches from attack1 to
                                // the looping attack2 after 0.4 s of holding.
                                if (idGun == 8)
                                {
                                    SetAnim("attack1", false);
                                }
                                else
                                {
                                    if (crrTime < 0.4f)
                                    {
                                        SetAnim("attack1", false);
                                    }
                                    else
                                    {
                                        SetAnim("attack2", true);
                                    }
                                }
                            }
                            // A grounded shot stops the body completely, including vertical
                            // velocity.
                            rigi.velocity = Vector2.zero;
                        }
                        isComplete = true;
                    }
                    else if (numberAttack == 1 && chuyen && (isComplete == false))
                    {
                        SetAnim("attack2", false);
                        isComplete = true;
                    }
                    else if (numberAttack == 2 && chuyen && (isComplete == false))
                    {
                        SetAnim("attack3", false);
                        isComplete = true;
                    }
                    else if (isComplete == false)
                    {
                        SetAnim("attack1", false);
                    }
                }

            }
            // The jump impulse is applied once: isComplete goes false here, and only landing or an
            // animation completing (through CheckFinish) sets it true again.
            if (isJump && !isSkill1 && !isSkill2 && !isSkill3 && !isAttack && isComplete && !isSwap && !isNga && !isFocus1)
            {
                SetAnim("jump", false);
                isComplete = false;
                rigi.AddForce(Vector2.up * 350);
            }
            // SetAnim ignores a request for the animation already playing, so requesting the skill
            // every frame does not restart it.
            if (isSkill1 && !isSkill2 && !isSkill3 && !isAttack && !isJump && !isSwap)
            {
                if (idWp == 2 || idWp == 1)
                {
                    special.SetActive(true);
                }
                else if (idWp == 5)
                {
                    special.SetActive(false);
                }
                SetAnim("skill1", false);
            }
            if (isSkill2 && !isSkill1 && !isSkill3 && !isAttack && !isJump && !isSwap)
            {
                if (idWp == 2 || idWp == 1)
                {
                    special.SetActive(true);
                }
                else if (idWp == 5)
                {
                    special.SetActive(false);
                }
                SetAnim("skill2", false);
            }
            if (isSkill3 && !isSkill2 && !isSkill1 && !isAttack && !isJump && !isSwap)
            {
                if (idWp == 2 || idWp == 1)
                {
                    special.SetActive(true);
                }
                else if (idWp == 5)
                {
                    special.SetActive(false);
                }
                SetAnim("skill3", false);
            }

        }
        // Charge time stops accumulating while knocked down.
        if (isFocus && !isNga)
        {
            TinhTime();
        }
        // GetComponentInChildren runs every frame, so the ghost trail follows whichever child
        // skeleton is active.
        if (isGhost)
        {
            GetComponentInChildren<SkeletonGhost>().ghostingEnabled = true;
        }
        else
        {
            GetComponentInChildren<SkeletonGhost>().ghostingEnabled = false;
        }
        // Owner only: within 5 units of an active SoulLsword, weapon damage is 1.5× the base,
        // using integer division (1000 becomes 1500). Otherwise it is reset to the base, which
        // overrides any other change to damagePlayerWp.
        if (photonView.isMine)
        {
            if (SoulLsword.activeSelf)
            {
                float distance = Mathf.Abs(transform.position.x - SoulLsword.transform.position.x);
                if (distance < 5)
                {
                    damagePlayerWp = (curDamagePlayerWp * 3) / 2;
                }
                else
                {
                    damagePlayerWp = curDamagePlayerWp;
                }
            }
            else
            {
                damagePlayerWp = curDamagePlayerWp;
            }
        }

    }

//				CAC CHIEU GUN
    void TinhTime()
    {
        // Adds frame time. For gun 5 the bar fills linearly for 2 s; for example, crrTime 1 puts
        // ClipRect.x at -0.5, and from 2 s it stays full.
        crrTime += Time.deltaTime;
        if (idGun == 5)
        {
            if (crrTime < 2)
            {
                clipPowerGun6.ClipRect = new Rect(-1 + (crrTime / 2), 0, 1, 1);
            }
            else
            {
                clipPowerGun6.ClipRect = new Rect(0, 0, 1, 1);
            }
        }
    }
    /// <summary>
    /// Releases a charged or held gun on all clients. Moving, knock-down and running out of ammo on
    /// guns 6 and 8 all call it.
    /// </summary>
    public void Gun6()
    {
        photonView.RPC("Gun6Rpc", PhotonTargets.All);
    }
    [PunRPC]
    public void Gun6Rpc()
    {
        // Does nothing in weapon mode.
        if (isGun)
        {
            if (idGun == 5)
            {
                // Gun 5 held past 0.4 s plays attack3, whose "attackS" event fires the charged
                // shot.
                if (crrTime >= 0.4f)
                {
                    SetAnim("attack3", false);
                }
            }
            // Gun 6 teardown: destroys the first child of the persistent music effect, stops
            // emission on the root and on particle children so particles fade out, and destroys
            // the root after 2 s.
            if (idGun == 6)
            {
                if (music != null)
                {
                    if (music.transform.childCount > 0 && music.transform.GetChild(0) != null)
                    {
                        Destroy(music.transform.GetChild(0).gameObject);
                    }
                    var emiss = music.transform.GetComponent<ParticleSystem>().emission;
                    emiss.enabled = false;
                    for (int i = 0; i < music.transform.childCount; i++)
                    {
                        if (music.transform.GetChild(i).GetComponent<ParticleSystem>() != null)
                        {
                            var emiss2 = music.transform.GetChild(i).GetComponent<ParticleSystem>().emission;
                            emiss2.enabled = false;
                        }
                    }
                    Destroy(music, 2);
                }
                count = 0;
                isFocus = false;
                crrTime = 0;
                isAttack = false;
            }
            else
            {
                // Other guns stop charging, and EndTime clears crrTime and the bar 0.1 s later, so
                // crrTime keeps its value until then.
                isFocus = false;
                CancelInvoke("EndTime");
                Invoke("EndTime", 0.1f);
            }
            // Gun 8 also removes its electric effect after 0.2 s and resets the spawn guard.
            if (idGun == 8)
            {
                if (electric != null)
                {
                    Destroy(electric, 0.2f);
                }
                isFocus = false;
                crrTime = 0;
                count = 0;
            }
        }

    }

    void EndTime()
    {
        // Resets charge time and empties the gun-5 bar.
        crrTime = 0;
        clipPowerGun6.ClipRect = new Rect(-1, 0, 1, 1);
    }

    void SetAnim(string nameAnim, bool loop)
    {
        // Restarts only on a name change, so a looping animation requested every frame keeps
        // playing. Replaying the same one-shot needs a different animation in between, such as
        // CheckFinish's idle.
        if (skeletonAnimationHead.AnimationName != nameAnim)
        {
            skeletonAnimationHead.state.SetAnimation(0, nameAnim, loop);
        }
    }
    void OnCollisionEnter2D(Collision2D other)
    {
        // Landing on a platform restores gravity (zeroed for jumpatt1) and ends whatever action
        // was running.
        if (other.gameObject.tag == "Platform")
        {
            rigi.gravityScale = 2;
            CheckFinish();
        }
    }
    void OnTriggerEnter2D(Collider2D other)
    {
        // Coin value comes from the CoinDrop component and is added to both the run total and the
        // overall total, with a floating number shown near the player.
        if (other.gameObject.tag == "Coin")
        {
            AudioController.Instance.SoundCoin();
            int coindrop = other.gameObject.GetComponent<CoinDrop>().numberCoin;
            GameObject text = Instantiate(tmC, transform.position + new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), UnityEngine.Random.Range(0.4f, 0.8f), 0), Quaternion.identity);
            text.GetComponent<TextmeshBlood>().blood = coindrop;
            GameManager.coinDrop += coindrop;
            GameManager.totalCoin += coindrop;
            Destroy(other.gameObject);
        }
        else if (other.gameObject.tag == "Gem")
        {
            AudioController.Instance.SoundGem();
            GameObject text = Instantiate(tmG, transform.position + new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), UnityEngine.Random.Range(0.4f, 0.8f), 0), Quaternion.identity);
            GameManager.gemDrop += 4;
            GameManager.totalGem += 4;
            Destroy(other.gameObject);
        }
        else if (other.gameObject.tag == "Medal")
        {
            AudioController.Instance.SoundGem();
            // Medals are counted through an RPC so every client's counters increase.
            photonView.RPC("AddMedal", PhotonTargets.All);
            Destroy(other.gameObject);
        }
        else if (other.gameObject.tag == "Def")
        {
            AudioController.Instance.SoundItemDef();
            // Def and Dmg pickups use CancelInvoke then Invoke, so a second pickup restarts the 10
            // s or 8 s timer instead of stacking.
            isDef = true;
            effDef.SetActive(true);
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
    [PunRPC]
    public void AddMedal()
    {
        // Runs on every client: each client's GameManager medal counters go up by one.
        GameManager.medalDrop++;
        GameManager.totalMedal++;
    }
    void AnimationComplete(TrackEntry entry)
    {
        // "up" ends the knock-down early and clears any charged state. "fall" chains into "up"
        // unless the player is dead, in which case the body stays down.
        if (entry.animation.name == "up")
        {
            isNga = false;
            isFocus1 = false;
            crrTime = 0;
            CancelInvoke("EndNga");
        }
        else if (entry.animation.name == "fall" && !isDeath)
        {
            SetAnim("up", false);
            crrTime = 0;
        }
        // Every one-shot animation finish resets the action flags through CheckFinish and returns
        // to idle; the looping run and idle are excluded.
        if (entry.animation.name != "run" && entry.animation.name != "idle")
		{
            CheckFinish();
            // After each gun-9 shot the next shot type is rerolled.
            if (isGun && idGun == 9)
            {
                if (entry.animation.name == "attack1" || entry.animation.name == "attack2")
                {
                    rdAtk = UnityEngine.Random.Range(0, 100);
                }
            }
            else if (!isGun && idWp == 9 && entry.animation.name == "skill1")
            {
                SetAnim("idle", true);
            }
			SetAnim("idle", true);
		}


	}
    void EndNga()
    {
        isNga = false;
    }
    public void getHit_Enemy(int damage, GameObject _Enemy)
    {
        // Randomises the hit to 90–110%, truncated to int.
        float newDamage = damage * UnityEngine.Random.Range(0.9f, 1.1f);
        damage = (int)newDamage;

        // Weapon talent 3 raises incoming damage by half of its table percent (divided by 200);
        // defense talent 0 then reduces it by its full percent. For example, 1050 with 10 gives
        // 1050 + 52 = 1102, and with 20 gives 1102 − 220 = 882.
        if (GameManager.levelTalentWp[3] > 0)
        {
            damage += (int)((damage * Data.TalentWp[3][GameManager.levelTalentWp[3]]) / 200);
        }
        if (GameManager.levelTalentDef[0] > 0)
        {
            damage -= (int)((damage * Data.TalentDef[0][GameManager.levelTalentDef[0]]) / 100);
        }
        // Without a shield and not knocked down, damage goes to hit points; while knocked down,
        // unshielded hits deal nothing.
        if (!isShield)
        {
            if (!isNga)
            {
                // Range(0, 100) returns 0..99, so dodge 15 is a 15% chance. A dodge zeroes the hit
                // and shows a miss text; otherwise Def halves it (882 becomes 441).
                int dod = UnityEngine.Random.Range(0, 100);
                if (dod < dodge)
                {
                    damage = 0;
                    Instantiate(Resources.Load("TextMeshMiss"), transform.position + new Vector3(UnityEngine.Random.Range(-0.3f, 0.3f), UnityEngine.Random.Range(1.8f, 2.8f), 0), Quaternion.identity);
                }
                else
                {
                    if (isDef)
                    {
                        damage /= 2;
                    }
                }
                HealthMaxPlayer -= damage;
                if(photonView.isMine && clipHealth != null)
                {
                    // Moves the bar left by the damage as a fraction of the cap; for example, 441
                    // / 18926 ≈ 0.023.
                    clipHealth.ClipRect = new Rect(clipHealth.ClipRect.x - damage / currentHealth, 0, 1, 1);
                }
                
                // Below a fifth of the cap, gun talent 7 turns on GameManager.isCrazy; heals above
                // that threshold clear it.
                if (HealthMaxPlayer < currentHealth / 5)
                {
                    if (GameManager.levelTalentGun[7] > 0)
                    {
                        GameManager.isCrazy = true;
                    }
                }
                if (!isDeath)
                {
                    // Defense talent 7… no: defense talent 6 reflects a percent of the final
                    // damage back to the attacking enemy with way 20; hits without an enemy
                    // (burns, returns) skip this.
                    if (GameManager.levelTalentDef[6] > 0)
                    {
                        if (_Enemy != null)
                        {
                            _Enemy.GetComponent<EnemyPUN>().Hit_Player((int)((damage * Data.TalentDef[6][GameManager.levelTalentDef[6]]) / 100), 20, false, false);
                        }
                    }
                    if (damage != 0)
                    {
                        GameObject text = Instantiate(blood, transform.position + new Vector3(UnityEngine.Random.Range(-0.3f, 0.3f), UnityEngine.Random.Range(1.8f, 2.8f), 0), Quaternion.identity);
                        text.GetComponent<TextmeshBlood>().blood = damage;
                        Instantiate(bloodForce, transform.position + new Vector3(UnityEngine.Random.Range(-0.1f, 0.1f), UnityEngine.Random.Range(0.4f, 0.8f), 0), Quaternion.Euler(0, 0, UnityEngine.Random.Range(0, 360)));
                    }
                }
                // Knock-down roll: values 98 and 99 trigger it, a 2% chance per hit. It happens
                // only outside skills, swaps, stun, charged focus and gun 7, and only the owner
                // broadcasts it.
                if (!isSkill1 && !isSkill2 && !isSkill3 && !isChangeSDA && !isSock && !isFocus1 && !isMachine)
                {
                    int attackNga = UnityEngine.Random.Range(0, 100);
                    if (attackNga > 97 && !isNga && photonView.isMine)
                    {
                        photonView.RPC("NgaXuong", PhotonTargets.All);
                    }
                }

            }
        }
        else
        {
            // While shielded the whole post-talent hit drains the shield. At 0 the scheduled
            // expiry is cancelled and the shield ends immediately.
            healthShield -= damage;
            if (healthShield <= 0)
            {
                healthShield = 0;
                CancelInvoke("EndShield");
                EndShield();
            }
        }

		// Death is decided once: effects are cleared, the fall plays, and the defense match is
		// reported lost.
		if (HealthMaxPlayer <= 0 && !isDeath)
        {
            isDeath = true;
            CheckEndDead();
            SetAnim("fall", false);
            if (idWp == 1 || idWp == 2 || idWp == 5)
            {
                special.SetActive(false);
            }
            DefensePUN.instance.Lose();
        }
	}
	[PunRPC]
	public void NgaXuong(){
		// Knock-down for 1.5 s. Held guns 6 and 8 are released, the extra object is hidden, and
		// any charge effect and charge time are discarded.
		isNga = true;
		Invoke("EndNga", 1.5f);
		SetAnim ("fall", false);
		if (idGun == 6 || idGun == 8) {
			Gun6 ();
		}
		if (idWp == 1 || idWp == 2 || idWp == 5) {
			special.SetActive (false);
		}
		if (effRM != null) {
			Destroy (effRM);
		}
		crrTime = 0;
	}
    /// <summary>
    /// Dispatcher for Spine events, keyed first by event name, then by weapon or gun id and
    /// animation name. HitEnemyBefore and HitEnemyAfter take range, a way code passed through to
    /// EnemyPUN.Hit_Player, damage and a skill flag. Multipliers use integer math; for example,
    /// (1000 × 3) / 2 is 1500.
    /// </summary>
    void ActiveSkill(TrackEntry entry, Spine.Event e)
    {
        // Opens the next combo step.
        if (e.Data.name == "chuyen")
        {
            numberAttack++;
            chuyen = true;
        }
        else if (e.Data.name == "attack")
        {
            if (!isGun)
            {
                // End of the aerial attack: gravity returns and the body is pushed down before
                // hitting.
                if (entry.animation.name == "jumpatt1")
                {
                    isJumping = false;
                    rigi.gravityScale = 2f;
                    rigi.AddForce(-Vector2.up * 200);
                    HitEnemyBefore(1.6f, 0, damagePlayerWp, false);
                }
                else
                {
                    // Weapon 0: skill2 hits at 1.5×, skill1 at 2/3 over a wider 2.4 range, and
                    // normal attacks at 1×.
                    if (idWp == 0)
                    {
                        if (entry.animation.name == "skill2")
                        {
                            AudioController.Instance.SoundNoneSkill1();
                            HitEnemyBefore(1.6f, 3, (damagePlayerWp * 3) / 2, true);
                        }
                        else if (entry.animation.name == "skill1")
                        {
                            AudioController.Instance.SoundNoneSkill1();
                            HitEnemyBefore(2.4f, 0, (damagePlayerWp * 2) / 3, true);
                        }
                        else
                        {
                            AudioController.Instance.SoundNoneAtk();
                            HitEnemyBefore(1.5f, 0, damagePlayerWp, false);
                        }
                    }
                    else if (idWp == 1)
                    {
                        AudioController.Instance.SoundNunAtk();
                        if (entry.animation.name == "skill2")
                        {
                            HitEnemyBefore(1.8f, 0, (damagePlayerWp * 3) / 2, true);
                        }
                        else if (entry.animation.name == "skill3")
                        {
                            // Only the owner's camera shakes; damage runs on every client.
                            if (photonView.isMine)
                            {
                                CMR.ShakeCamera();
                            }
                            HitEnemyBefore(1.8f, 0, (damagePlayerWp * 4), true);
                        }
                        else if (entry.animation.name == "skill1")
                        {
                            // Hits both in front and behind.
                            HitEnemyBefore(2f, 0, damagePlayerWp, true);
                            HitEnemyAfter(2f, 0, damagePlayerWp, true);
                        }
                        else
                        {
                            HitEnemyBefore(1.6f, 0, damagePlayerWp, false);
                        }
                    }
                    else if (idWp == 2)
                    {
                        AudioController.Instance.SoundSwordAtk();
                        if (entry.animation.name == "skill1")
                        {
                            // The sword's skill1 lunges forward and deals half damage per event.
                            DayPlayer(70f);
                            HitEnemyBefore(2f, 6, damagePlayerWp / 2, true);
                        }
                        else
                        {
                            HitEnemyBefore(2f, 0, damagePlayerWp, false);
                        }
                    }
                    else if (idWp == 3)
                    {
                        if (entry.animation.name == "skill1")
                        {
                            AudioController.Instance.SoundSwordAtk();
                            HitEnemyBefore(4f, 6, (damagePlayerWp * 3) / 2, true);
                        }
                        else if (entry.animation.name == "skill3")
                        {
                            HitEnemyBefore(1.8f, 6, (damagePlayerWp * 3) / 2, true);
                        }
                        else
                        {
                            AudioController.Instance.SoundSwordAtk();
                            HitEnemyBefore(1.8f, 0, damagePlayerWp, false);
                        }
                    }
                    else if (idWp == 4)
                    {
                        // With weapon talent 4, this hit uses damage × table / 100 instead of the
                        // plain value; for example, 1000 with 120 gives 1200.
                        if (entry.animation.name == "attack4")
                        {
                            AudioController.Instance.SoundXoayRange();
                            if (GameManager.levelTalentWp[4] > 0)
                            {
                                HitEnemyBefore(4.5f, 2, (int)((damagePlayerWp * Data.TalentWp[4][GameManager.levelTalentWp[4]]) / 100), false);
                            }
                            else
                            {
                                HitEnemyBefore(4.5f, 2, damagePlayerWp, false);
                            }
                        }
                        else if (entry.animation.name == "skill1")
                        {
                            AudioController.Instance.SoundXoayAtk();
                            // The first skill1 event snaps nearby enemies in front to 2.5 units
                            // ahead; later events of the same skill only hit.
                            if (countSkill == 0)
                            {
                                DayEnemy(2.5f, 0);
                                ++countSkill;
                            }
                            HitEnemyBefore(3.1f, 3, damagePlayerWp, true);
                        }
                        else if (entry.animation.name == "skill2")
                        {
                            AudioController.Instance.SoundXoayAtk();
                            // The first skill2 event lunges the player forward once.
                            if (countSkill == 0)
                            {
                                DayPlayer(500f);
                                ++countSkill;
                            }
                            HitEnemyBefore(2.2f, 3, damagePlayerWp, true);
                        }
                        else
                        {
                            AudioController.Instance.SoundXoayAtk();
                            HitEnemyBefore(1.6f, 0, damagePlayerWp, false);
                        }
                    }
                    else if (idWp == 5)
                    {
                        AudioController.Instance.SoundCloudAtk();
                        if (entry.animation.name == "skill2")
                        {
                            DayPlayer(90f);
                            HitEnemyBefore(2.4f, 1, damagePlayerWp, true);
                            HitEnemyAfter(2.4f, 1, damagePlayerWp, true);
                        }
                        else
                        {
                            HitEnemyBefore(2f, 3, damagePlayerWp, false);
                        }
                    }
                    else if (idWp == 6)
                    {
                        // Skill3 spawns a ShieldSpecial beside the player; facing right flips its
                        // x scale.
                        if (entry.animation.name == "skill3")
                        {
                            GameObject sk;
                            if (isright)
                            {
                                sk = Instantiate(Resources.Load("ShieldSpecial"), transform.position + new Vector3(0.5f, 0f, 0f), Quaternion.identity) as GameObject;
                                sk.transform.localScale = new Vector3(-1f, 1f, 1f);
                            }
                            else
                            {
                                sk = Instantiate(Resources.Load("ShieldSpecial"), transform.position + new Vector3(-0.5f, 0f, 0f), Quaternion.identity) as GameObject;
                            }
                        }
                        else if (entry.animation.name == "skill2")
                        {
                            HitEnemyBefore(4f, 0, damagePlayerWp, true);
                        }
                        else
                        {
                            AudioController.Instance.SoundPaladinAtk();
                            HitEnemyBefore(2.2f, 0, damagePlayerWp, false);
                        }
                    }
                    else if (idWp == 7)
                    {
                        if (entry.animation.name == "skill1")
                        {
                            AudioController.Instance.SoundPaladinSkill1();
                            // Camera shake happens once per skill1.
                            if (countSkill == 0)
                            {
                                if (photonView.isMine)
                                {
                                    CMR.ShakeCamera();
                                }
                                ++countSkill;
                            }
                            HitEnemyBefore(3.5f, 0, damagePlayerWp, true);
                        }
                        else if (entry.animation.name == "skill2")
                        {
                            AudioController.Instance.SoundPaladinSkill2();
                            HitEnemyBefore(6.4f, 0, (damagePlayerWp * 3) / 2, true);
                        }
                        else if (entry.animation.name == "skill3")
                        {
                            AudioController.Instance.SoundHammerSkill3();
                            HitEnemyBefore(2f, 0, damagePlayerWp / 2, true);
                            HitEnemyAfter(2f, 2, damagePlayerWp / 2, true);
                        }
                        else if (entry.animation.name == "attack3")
                        {
                            AudioController.Instance.SoundCloudSkill3();
                            HitEnemyBefore(2.5f, 0, damagePlayerWp, false);
                            if (photonView.isMine)
                            {
                                CMR.ShakeCamera();
                            }
                        }
                        else if (entry.animation.name == "attack2")
                        {
                            AudioController.Instance.SoundPaladin5();
                            HitEnemyBefore(2.2f, 0, damagePlayerWp, false);
                        }
                        else if (entry.animation.name == "attack1")
                        {
                            AudioController.Instance.SoundCloudAtk();
                            HitEnemyBefore(2.2f, 0, damagePlayerWp, false);
                        }
                        else
                        {
                            HitEnemyBefore(2.2f, 0, damagePlayerWp, false);
                        }
                    }
                    else if (idWp == 8)
                    {
                        if (entry.animation.name == "skill1")
                        {
                            AudioController.Instance.SoundScythe();
                            HitEnemyBefore(4.5f, 0, damagePlayerWp, true);
                        }
                        else if (entry.animation.name == "skill2")
                        {
                            // Spawns a Skill2Scythe child dealing half weapon damage, removed
                            // after 10 s.
                            GameObject skei = Instantiate(skill2Scythe);
                            skei.GetComponent<Skill2Scythe>().damage = damagePlayerWp / 2;
                            skei.transform.parent = transform;
                            skei.transform.localPosition = Vector3.zero;
                            Destroy(skei, 10f);
                        }
                        else if (entry.animation.name == "skill3")
                        {
                            AudioController.Instance.SoundScythe();
                            HitEnemyBefore(6.5f, 0, damagePlayerWp, true);
                            HitEnemyAfter(6.5f, 0, damagePlayerWp, true);
                        }
                        else
                        {
                            AudioController.Instance.SoundScythe();
                            HitEnemyBefore(2f, 0, damagePlayerWp, false);
                        }
                    }
                    else if (idWp == 9)
                    {
                        if (entry.animation.name == "attack2")
                        {
                            AudioController.Instance.SoundSwordAtk();
                            HitEnemyBefore(3.4f, 0, damagePlayerWp, false);
                        }
                        else if (entry.animation.name == "skill2")
                        {
                            // Owner only: shows the SoulLsword, slides it to the player's x over
                            // 0.5 s and hides it after 15 s. While within 5 units of it, Update
                            // raises weapon damage.
                            if (photonView.isMine)
                            {
                                SoulLsword.SetActive(true);
                                SoulLsword.transform.DOMoveX(transform.position.x, 0.5f).SetEase(Ease.Linear);
                                StartCoroutine(HideSoulLsword());
                            }
                        }
                        else if (entry.animation.name == "skill3")
                        {
                            if (photonView.isMine)
                            {
                                // Owner only: starts the long sword with 1.5× damage and hides it
                                // after 20 s.
                                lsword.SetActive(true);
                                lsword.GetComponent<SkillLongSword>().ChayStart(damagePlayerWp * 3 / 2);
                                StartCoroutine(HideLsword());
                            }
                        }
                        else
                        {
                            AudioController.Instance.SoundSwordAtk();
                            HitEnemyBefore(2.8f, 0, damagePlayerWp, false);
                        }
                    }
                    else if (idWp == 10)
                    {
                        if (entry.animation.name == "attack3")
                        {
                            HitEnemyBefore(2.8f, 0, damagePlayerWp, false);
                        }
                        else if (entry.animation.name == "attack4")
                        {
                            HitEnemyBefore(3.5f, 0, damagePlayerWp, false);
                        }
                        else if (entry.animation.name == "skill1")
                        {
                            HitEnemyBefore(6f, 2, damagePlayerWp, true);
                        }
                        else if (entry.animation.name == "skill2")
                        {
                            // First skill2 event: eight whips fan downward ahead of the player,
                            // direction x = ±(0.05 + 0.25i), y = -1. For example, i = 0 is about
                            // -87°, and i = 7 (x = 1.8) about -29°. Later events call them back.
                            if(countSkill == 0)
                            {
                                for (int i = 0; i < 8; i++)
                                {
                                    if (!isright)
                                    {
                                        Vector3 pos = transform.position + new Vector3(-1.4f, 2.8f, 0);
                                        Vector2 vec = new Vector2(-0.05f - i * 0.25f, -1f);
                                        float angle = Mathf.Atan2(vec.y, vec.x) * Mathf.Rad2Deg;
                                        ShowSkill2Whip(pos, vec, angle, i, PhotonNetwork.AllocateViewID());
                                    }
                                    else
                                    {

                                        Vector3 pos = transform.position + new Vector3(1.4f, 2.8f, 0);
                                        Vector2 vec = new Vector2(0.05f + i * 0.25f, -1f);
                                        float angle = Mathf.Atan2(vec.y, vec.x) * Mathf.Rad2Deg;
                                        ShowSkill2Whip(pos, vec, angle, i, PhotonNetwork.AllocateViewID());
                                    }
                                }
                            }
                            else
                            {
                                Vector3 posBack = transform.position + new Vector3(0f, 1f, 0f);
                                StartCoroutine(Skill2WhipReturn(posBack));
                            }
                            countSkill++;
                        }
                        else if (entry.animation.name == "skill3")
                        {
                            // Two Skill3Whip objects at 2× damage; the first goes right, the
                            // second keeps the prefab's default side.
                            for (int i = 0; i < 2; i++)
                            {
                                GameObject skill3Wp = Instantiate(Resources.Load("Skill3Whip"), transform.position, Quaternion.identity) as GameObject;
                                skill3Wp.GetComponent<Skill3WhipSword>().dmg = damagePlayerWp * 2;
                                if (i == 0)
                                {
                                    skill3Wp.GetComponent<Skill3WhipSword>().isRight = true;
                                }
                            }
                        }
                        else
                        {
                            HitEnemyBefore(2f, 0, damagePlayerWp, false);
                        }
                    }
                }
            }
            else
            {
                // Gun mode. Guns 1 and 3 and the default branch fire pistol bullets; 2, 4, 5, 6, 8
                // and 9 each have their own shot.
                if (idGun == 1)
                {
                    ShowBulletPistol(new Vector3(0.8f, 0.65f, 0), 0, PhotonNetwork.AllocateViewID());
                }
                else if (idGun == 2)
                {
                    ShowBulletShotGun();
                }
                else if (idGun == 3)
                {
                    ShowBulletPistol(new Vector3(0.8f, 0.65f, 0), 0, PhotonNetwork.AllocateViewID());
                }
                else if (idGun == 4)
                {
                    ShowbulletLaze(new Vector3(0.5f, 0.55f, 0));
                }
                else if (idGun == 5)
                {
                    // Gun 5 tap: one lv1 bullet at 1× (hs 2 / 2). Charge time is discarded unless
                    // still focusing.
                    if (countBullet > 0)
                    {
                        ShowBulletRM(0, 2,PhotonNetwork.AllocateViewID());
                        if (!isPower)
                        {
                            countBullet--;
                        }
                    }
                    else
                    {
                        AudioController.Instance.SoundErrorGun();
                    }
                    if (!isFocus)
                    {
                        crrTime = 0;
                    }
                }
                else if (idGun == 6)
                {
                    // Gun 6: attack1 fires a single note. Each held attack2 event drains one
                    // bullet and hits everything ahead within 5, spawning the music effect once;
                    // an empty magazine releases the hold.
                    if (entry.animation.name == "attack1")
                    {
                        if (countBullet > 0)
                        {
                            AudioController.Instance.SoundGunMusic1();
                            ShowBulletMusic();
                            if (!isPower)
                            {
                                countBullet--;
                            }
                        }
                    }
                    else
                    {
                        if (countBullet > 0)
                        {
                            HitEnemyGun(5f, damagePlayerGun);
                            if (count == 0)
                            {
                                ShowBulletMusic2();
                                count++;
                            }
                            if (!isPower)
                            {
                                countBullet--;
                            }
                        }
                        else
                        {
                            Gun6();
                        }
                    }
                }
                else if (idGun == 7)
                {
                    ShowBulletPistol(new Vector3(0.8f, 0.8f, 0), 1, PhotonNetwork.AllocateViewID());
                }
                else if (idGun == 8)
                {
                    // Gun 8 works like held gun 6, with range 6.2 and the electric effect.
                    if (countBullet > 0)
                    {
                        HitEnemyGun(6.2f, damagePlayerGun);
                        if (count == 0)
                        {
                            ShowBulletElectric();
                            count++;
                        }
                        if (!isPower)
                        {
                            countBullet--;
                        }
                    }
                    else
                    {
                        Gun6();
                    }
                }
                else if (idGun == 9)
                {
                    // Gun 9: attack1 hits within 6.8 at 1×. attack2 hits at 1.5× and shoves each
                    // enemy 1 unit back.
                    if (entry.animation.name == "attack1")
                    {
                        if (countBullet > 0)
                        {
                            AudioController.Instance.SoundAtkBall1();
                            HitEnemyGun(6.8f, damagePlayerGun);
                            if (!isPower)
                            {
                                countBullet--;
                            }
                        }
                    }
                    else
                    {
                        if (countBullet > 0)
                        {
                            AudioController.Instance.SoundAtkBall2();
                            HitEnemyGun(6.8f, (damagePlayerGun * 3) / 2);
                            DayEnemy(6.8f, 1);
                            if (!isPower)
                            {
                                countBullet--;
                            }
                        }
                    }
                }
                else
                {
                    // Any other gun id, including 0, fires the standard pistol bullet.
                    ShowBulletPistol(new Vector3(0.8f, 0.8f, 0), 0, PhotonNetwork.AllocateViewID());
                }
            }
        }
        else if (e.Data.name == "attack1")
        {
            if (!isGun)
            {
                if (idWp == 0)
                {
                    if (entry.animation.name == "skill2")
                    {
                        AudioController.Instance.SoundNoneSkill1();
                        HitEnemyBefore(1.6f, 1, damagePlayerWp, true);
                    }
                    else
                    {
                        AudioController.Instance.SoundNoneAtk();
                        HitEnemyBefore(1.5f, 1, damagePlayerWp, false);
                    }
                }
                else if (idWp == 1)
                {
                    AudioController.Instance.SoundNunAtk();
                    if (entry.animation.name == "skill2")
                    {
                        HitEnemyBefore(1.8f, 1, damagePlayerWp, true);
                    }
                }
                else if (idWp == 2)
                {
                    AudioController.Instance.SoundSwordAtk();
                    HitEnemyBefore(2f, 1, damagePlayerWp, false);
                }
                else if (idWp == 3)
                {
                    AudioController.Instance.SoundSwordAtk();
                    HitEnemyBefore(1.8f, 1, damagePlayerWp, false);
                }
                else if (idWp == 4)
                {
                    AudioController.Instance.SoundXoayAtk();
                    HitEnemyBefore(1.6f, 1, damagePlayerWp, false);
                }
                else if (idWp == 5)
                {
                    AudioController.Instance.SoundCloudAtk();
                    if (entry.animation.name == "skill1")
                    {
                        HitEnemyBefore(2f, 5, (damagePlayerWp * 3) / 2, true);
                    }
                    else
                    {
                        HitEnemyBefore(2f, 1, damagePlayerWp, false);
                    }
                }
                else if (idWp == 6)
                {
                    AudioController.Instance.SoundPaladinAtk();
                    HitEnemyBefore(2.4f, 1, damagePlayerWp, false);
                }
                else if (idWp == 9)
                {
                    AudioController.Instance.SoundSwordAtk();
                    HitEnemyBefore(2.8f, 1, damagePlayerWp, false);
                }
            }
            else
            {
                if (idGun == 7)
                {
                    ShowBulletPistol(new Vector3(1.1f, 0.7f, 0), 1, PhotonNetwork.AllocateViewID());
                }
                else
                {
                    ShowBulletPistol(new Vector3(0.8f, 0.9f, 0), 1, PhotonNetwork.AllocateViewID());
                }
            }
        }
        else if (e.Data.name == "attack2")
        {
            if (idWp == 0)
            {
                if (entry.animation.name == "skill1")
                {
                    AudioController.Instance.SoundNoneSkill1();
                    HitEnemyBefore(2f, 2, damagePlayerWp, true);
                }
                else if (entry.animation.name == "skill2")
                {
                    AudioController.Instance.SoundNoneSkill1();
                    HitEnemyBefore(1.5f, 2, damagePlayerWp, true);
                }
                else
                {
                    AudioController.Instance.SoundNoneAtk();
                    // As with the 4th hit elsewhere, weapon talent 4 replaces the damage with
                    // damage × table / 100.
                    if (GameManager.levelTalentWp[4] > 0)
                    {
                        HitEnemyBefore(1.5f, 2, (int)((damagePlayerWp * Data.TalentWp[4][GameManager.levelTalentWp[4]]) / 100), false);
                    }
                    else
                    {
                        HitEnemyBefore(1.5f, 2, damagePlayerWp, false);
                    }
                }
            }
            else if (idWp == 1)
            {
                AudioController.Instance.SoundNunAtk();
                if (entry.animation.name == "skill3")
                {
                    HitEnemyBefore(2f, 2, damagePlayerWp * 4, true);
                }
                else if (entry.animation.name == "skill1")
                {
                    HitEnemyBefore(2f, 6, damagePlayerWp, true);
                    HitEnemyAfter(2f, 6, damagePlayerWp, true);
                }
                else if (entry.animation.name == "skill2")
                {
                    HitEnemyBefore(2f, 2, damagePlayerWp * 2, true);
                }
                else
                {
                    if (GameManager.levelTalentWp[4] > 0)
                    {
                        HitEnemyBefore(1.8f, 2, (int)((damagePlayerWp * Data.TalentWp[4][GameManager.levelTalentWp[4]]) / 100), false);
                    }
                    else
                    {
                        HitEnemyBefore(1.8f, 2, damagePlayerWp, false);
                    }
                }
            }
            else if (idWp == 2)
            {
                if (entry.animation.name == "skill2")
                {
                    AudioController.Instance.SoundSwordSkill2();
                    // Sword skill2 deals 3.5× and skill3 5.5× per event; for example, 1000 gives
                    // 3500 and 5500.
                    HitEnemyBefore(4.2f, 2, (damagePlayerWp * 7) / 2, true);
                }
                else if (entry.animation.name == "skill3")
                {
                    AudioController.Instance.SoundSwordSkill3();
                    HitEnemyBefore(6f, 2, (damagePlayerWp * 11) / 2, true);
                }
                else if (entry.animation.name == "skill1")
                {
                    AudioController.Instance.SoundSwordAtk();
                    HitEnemyBefore(2f, 2, damagePlayerWp / 2, true);
                }
                else
                {
                    AudioController.Instance.SoundSwordAtk();
                    if (GameManager.levelTalentWp[4] > 0)
                    {
                        HitEnemyBefore(2f, 2, (int)((damagePlayerWp * Data.TalentWp[4][GameManager.levelTalentWp[4]]) / 100), false);
                    }
                    else
                    {
                        HitEnemyBefore(2f, 2, damagePlayerWp, false);
                    }
                }
            }
            else if (idWp == 3)
            {
                if (entry.animation.name == "skill3")
                {
                    AudioController.Instance.SoundSwordAtk();
                    HitEnemyBefore(1.8f, 6, (damagePlayerWp * 3) / 2, true);
                }
                else if (entry.animation.name == "skill1")
                {
                    AudioController.Instance.SoundSwordSkill2();
                    HitEnemyBefore(3.5f, 4, (damagePlayerWp * 3) / 2, true);
                }
                else
                {
                    AudioController.Instance.SoundSwordAtk();
                    if (GameManager.levelTalentWp[4] > 0)
                    {
                        HitEnemyBefore(1.8f, 2, (int)((damagePlayerWp * Data.TalentWp[4][GameManager.levelTalentWp[4]]) / 100), false);
                    }
                    else
                    {
                        HitEnemyBefore(1.8f, 2, damagePlayerWp, false);
                    }
                }
            }
            else if (idWp == 4)
            {
                AudioController.Instance.SoundXoayAtk();
                if (entry.animation.name == "skill1")
                {
                    HitEnemyBefore(3.1f, 4, (damagePlayerWp * 3) / 2, true);
                }
                else if (entry.animation.name == "skill2")
                {
                    HitEnemyBefore(2f, 4, (damagePlayerWp * 3) / 2, true);
                }
                else
                {
                    HitEnemyBefore(1.6f, 6, damagePlayerWp, false);
                }
            }
            else if (idWp == 5)
            {
                if (entry.animation.name == "skill1")
                {
                    AudioController.Instance.SoundCloudSkill3();
                    HitEnemyBefore(5f, 2, (damagePlayerWp * 2), true);
                    if (photonView.isMine)
                    {
                        CMR.ShakeCamera();
                    }
                }
                else if (entry.animation.name == "skill2")
                {
                    AudioController.Instance.SoundCloudAtk();
                    HitEnemyBefore(2.5f, 2, (damagePlayerWp * 3) / 2, true);
                }
                else
                {
                    AudioController.Instance.SoundCloudAtk();
                    if (photonView.isMine)
                    {
                        CMR.ShakeCamera();
                    }
                    if (GameManager.levelTalentWp[4] > 0)
                    {
                        HitEnemyBefore(2f, 2, (int)((damagePlayerWp * Data.TalentWp[4][GameManager.levelTalentWp[4]]) / 100), false);
                    }
                    else
                    {
                        HitEnemyBefore(2f, 2, damagePlayerWp, false);
                    }
                }
            }
            else if (idWp == 6)
            {
                if (entry.animation.name == "skill2")
                {
                    HitEnemyBefore(4f, 2, damagePlayerWp, true);
                }
                else
                {
                    AudioController.Instance.SoundPaladin5();
                    if (photonView.isMine)
                    {
                        CMR.ShakeCamera();
                    }
                    if (GameManager.levelTalentWp[4] > 0)
                    {
                        HitEnemyBefore(2.8f, 2, (int)((damagePlayerWp * Data.TalentWp[4][GameManager.levelTalentWp[4]]) / 100), false);
                    }
                    else
                    {
                        HitEnemyBefore(2.8f, 2, damagePlayerWp, false);
                    }
                }
            }
            else if (idWp == 7)
            {
                if (entry.animation.name == "skill1")
                {
                    HitEnemyBefore(3.5f, 2, damagePlayerWp, true);
                }
                else if (entry.animation.name == "skill2")
                {
                    HitEnemyBefore(6.4f, 2, (damagePlayerWp * 3) / 2, true);
                }
                else
                {
                    HitEnemyBefore(2f, 2, damagePlayerWp, false);
                    HitEnemyAfter(2f, 2, damagePlayerWp, false);
                }
            }
            else if (idWp == 8)
            {
                if (entry.animation.name == "skill1")
                {
                    AudioController.Instance.SoundScythe();
                    HitEnemyBefore(4.5f, 2, damagePlayerWp, true);
                }
                else if (entry.animation.name == "skill3")
                {
                    AudioController.Instance.SoundScythe();
                    HitEnemyBefore(6.5f, 2, (damagePlayerWp * 3) / 2, true);
                    HitEnemyAfter(6.5f, 2, (damagePlayerWp * 3) / 2, true);
                }
                else
                {
                    AudioController.Instance.SoundScythe();
                    if (GameManager.levelTalentWp[4] > 0)
                    {
                        HitEnemyBefore(2.5f, 2, (int)((damagePlayerWp * Data.TalentWp[4][GameManager.levelTalentWp[4]]) / 100), false);
                    }
                    else
                    {
                        HitEnemyBefore(2.5f, 2, damagePlayerWp, false);
                    }
                }
            }
            else if (idWp == 9)
            {
                if (entry.animation.name == "attack4")
                {
                    AudioController.Instance.SoundSwordAtk();
                    if (GameManager.levelTalentWp[4] > 0)
                    {
                        HitEnemyBefore(2.8f, 2, (int)((damagePlayerWp * Data.TalentWp[4][GameManager.levelTalentWp[4]]) / 100), false);
                    }
                    else
                    {
                        HitEnemyBefore(2.8f, 2, damagePlayerWp, false);
                    }
                }
                else
                {
                    AudioController.Instance.SoundScythe();
                    // Weapon 9 non-attack4 steps hit behind the player at 1.5×.
                    HitEnemyAfter(6f, 2, (damagePlayerWp * 3) / 2, true);
                }
            }
            else if (idWp == 10)
            {
                if (entry.animation.name == "attack4")
                {
                    if (GameManager.levelTalentWp[4] > 0)
                    {
                        HitEnemyBefore(3.5f, 2, (int)((damagePlayerWp * Data.TalentWp[4][GameManager.levelTalentWp[4]]) / 100), false);
                    }
                    else
                    {
                        HitEnemyBefore(3.5f, 2, damagePlayerWp, false);
                    }
                }
            }
        }
        else if (e.Data.name == "attack3")
        {
            // The "attack3" event hits behind the player for every weapon; only weapon 0 adds
            // sound.
            if (idWp == 0)
            {
                AudioController.Instance.SoundNoneAtk();
            }
            HitEnemyAfter(1.5f, 4, damagePlayerWp, false);
        }
        else if (e.Data.name == "attackS")
        {
            // "attackS" fires special projectiles or waves per weapon.
            if (!isGun)
            {
                if (idWp == 3)
                {
                    StartCoroutine(ShowSkill2Double());
                    if (photonView.isMine)
                    {
                        CMR.ShakeCamera();
                    }
                }
                else if (idWp == 4)
                {
                    AudioController.Instance.SoundXoayRange();
                    ShowSkill3Xoay();
                }
                else if (idWp == 5)
                {
                    AudioController.Instance.SoundCloudSkill3();
                    HitEnemyBefore(3f, 4, damagePlayerWp * 3, true);
                    StartCoroutine(ShowSkill3Cloud());
                    if (photonView.isMine)
                    {
                        CMR.ShakeCamera();
                    }
                }
                else if (idWp == 6)
                {
                    AudioController.Instance.SoundPaladinSkill1();
                    StartCoroutine(ShowSkill1SwordAndShield());
                    HitEnemyBefore(1.6f, 1, damagePlayerWp, true);
                    if (photonView.isMine)
                    {
                        CMR.ShakeCamera();
                    }

                }
                else if (idWp == 7)
                {
                    AudioController.Instance.SoundHammerFire();
                    ShowBulletHammer(PhotonNetwork.AllocateViewID());
                }
            }
            else
            {
                // Gun 5 release. With 2 s or more of charge and 10+ bullets it fires a lv3 bullet
                // at 5× (hs 10 / 2) and spends 10 bullets even while isPower is set; with fewer it
                // spends them all. With an empty magazine nothing is fired.
                if (idGun == 5)
                {
                    if (crrTime >= 2f)
                    {
                        if (countBullet >= 10)
                        {
                            ShowBulletRM(2, 10,PhotonNetwork.AllocateViewID());
                            countBullet -= 10;
                        }
                        else if (countBullet > 1)
                        {
                            ShowBulletRM(1, countBullet,PhotonNetwork.AllocateViewID());
                            countBullet = 0;
                        }
                        else if (countBullet == 1)
                        {
                            ShowBulletRM(0, 2, PhotonNetwork.AllocateViewID());
                            countBullet = 0;
                        }
                    }
                    else
                    {
                        // Partial charge fires one lv2 bullet sized by time. For example, 1.3 s
                        // gives int(6.5) = 6 bullets, so damage is ×3. A single remaining bullet
                        // falls back to a 1× lv1 shot.
                        int numberBullet = (int)(crrTime * 5);
                        if (countBullet >= numberBullet)
                        {
                            ShowBulletRM(1, numberBullet,PhotonNetwork.AllocateViewID());
                            if (!isPower)
                            {
                                countBullet -= numberBullet;
                            }
                        }
                        else
                        {
                            if (countBullet == 1)
                            {
                                ShowBulletRM(0, 2, PhotonNetwork.AllocateViewID());
                                countBullet = 0;
                            }
                            else
                            {
                                ShowBulletRM(1, countBullet, PhotonNetwork.AllocateViewID());
                                countBullet = 0;
                            }
                        }
                    }

                    // The charge is consumed and its effect removed.
                    crrTime = 0;
                    if (effRM != null)
                    {
                        Destroy(effRM);
                    }
                }
            }
        }
        else if (e.Data.name == "down")
        {
            // Ends the aerial descent the same way jumpatt1's "attack" event does.
            isJumping = false;
            rigi.gravityScale = 2f;
            rigi.AddForce(-Vector2.up * 200f);
        }
        else if (e.Data.name == "footstep")
        {
            // "footstep" lunges the body: weapon 3 forward 450, weapon 4 back 150, weapon 6
            // forward 500, weapon 8 forward 250. Weapon 9 teleports 3 units in the facing
            // direction, clamped to the stage.
            if (idWp == 3)
            {
                AudioController.Instance.SoundSwordSkill3();
                DayPlayer(450f);
            }
            else if (idWp == 4)
            {
                DayPlayer(-150f);
            }
            else if (idWp == 6)
            {
                AudioController.Instance.SoundPaladinSkill2();
                DayPlayer(500f);
            }
            else if (idWp == 8)
            {
                DayPlayer(250f);
            }
            else if (idWp == 9)
            {
                if (isright)
                {
                    transform.position = new Vector3(Mathf.Clamp(transform.position.x + 3f, -12f, 18), transform.position.y, transform.position.z);
                }
                else
                {
                    transform.position = new Vector3(Mathf.Clamp(transform.position.x - 3f, -12f, 18), transform.position.y, transform.position.z);
                }
            }
        }
    }
    void ShowSkill2Whip(Vector3 pos, Vector2 dir, float angle, int i,int viewID)
    {
        // Only the master client broadcasts the whip spawn; the view id was allocated by the
        // caller.
        if (PhotonNetwork.isMasterClient)
        {
            photonView.RPC("ShowSkill2WhipRpc", PhotonTargets.All, pos, dir, angle, i, viewID);
        }
    }
    [PunRPC]
    public void ShowSkill2WhipRpc(Vector3 pos, Vector2 dir, float angle, int i,int viewID)
    {
        // Slot i is overwritten on each cast. Each whip gets force 800 along its normalised
        // direction and 1.5× weapon damage.
        _sk2Whip[i] = Instantiate(skill2Whip, pos, Quaternion.Euler(new Vector3(0, 0, angle)));
        _sk2Whip[i].GetComponent<Rigidbody2D>().AddForce(dir.normalized * 800);
        _sk2Whip[i].GetComponent<BulletPlayerPUN2>().ViewID = viewID;
        _sk2Whip[i].GetComponent<BulletPlayerPUN2>().damageBullet = damagePlayerWp*3/2;
    }
    
    IEnumerator Skill2WhipReturn(Vector3 posBack)
	{
        // Whips return from slot 7 down to slot 0, 0.03 s apart. SetSpeedBased makes 35 a speed in
        // units per second. When slot 0 arrives, DestroyBullet removes all eight, including any
        // still in flight.
        for (int i = 7; i >= 0; i--)
        {
            yield return new WaitForSeconds(0.03f);
            if (i == 0)
            {
                if (_sk2Whip[i] != null)
                {
                    _sk2Whip[i].transform.DOMove(posBack, 35).SetEase(Ease.Linear).SetSpeedBased().OnComplete(DestroyBullet);
                }
            }
            else
            {
                if (_sk2Whip[i] != null)
                {
                    _sk2Whip[i].transform.DOMove(posBack, 35).SetEase(Ease.Linear).SetSpeedBased();
                }
            }
        }
        yield break;

    }
    void DestroyBullet()
    {
        for(int i = 0; i < 8; i++)
        {
            if (_sk2Whip[i] != null)
            {
                Destroy(_sk2Whip[i]);
            }
        }
    }
    IEnumerator HideSoulLsword()
    {
        // Fixed lifetimes; each cast starts its own timer.
        yield return new WaitForSeconds(15f);
        SoulLsword.SetActive(false);
    }
    IEnumerator HideLsword()
    {
        yield return new WaitForSeconds(20f);
        lsword.SetActive(false);
    }
    void ShowBulletElectric()
    {
        // Local only, not sent by RPC. It is stored in `electric` so Gun6Rpc can remove it, and x
        // is flipped when facing left.
        if (isright)
        {
            electric = Instantiate(bulletElectric, transform.position + new Vector3(0, 0.45f, 0), bulletElectric.transform.rotation);
        }
        else
        {
            electric = Instantiate(bulletElectric, transform.position + new Vector3(0, 0.45f, 0), bulletElectric.transform.rotation);
            electric.transform.localScale = new Vector3(-1, 1, 1);
        }
    }
    void ShowBulletHammer(int viewID)
    {
        photonView.RPC("ShowBulletHammerRpc", PhotonTargets.All, viewID);
    }
    [PunRPC]
    public void ShowBulletHammerRpc(int viewID)
    {
        GameObject bullet;
        // Hammer projectile, force 450 in the facing direction. Right-facing projectiles get x
        // scale -1, the same convention as pistol bullets.
        if (isright)
        {
            bullet = Instantiate(bulletHammer, transform.position + new Vector3(1f, 0.4f, 0), Quaternion.identity);
            bullet.GetComponent<Rigidbody2D>().AddForce(Vector2.right * 450);
            bullet.transform.localScale = new Vector3(-1, 1, 1);
        }
        else
        {
            bullet = Instantiate(bulletHammer, transform.position + new Vector3(-1f, 0.4f, 0), Quaternion.identity);
            bullet.GetComponent<Rigidbody2D>().AddForce(-Vector2.right * 450);
        }
        bullet.GetComponent<BulletPlayerPUN2>().ViewID = viewID;
        bullet.GetComponent<BulletPlayerPUN2>().damageBullet = damagePlayerWp;
    }
    void ShowBulletPistol(Vector3 pos, int sound, int viewID)
    {
        photonView.RPC("ShowBulletPistolRpc", PhotonTargets.All, pos,sound,viewID);
    }
    [PunRPC]
    public void ShowBulletPistolRpc(Vector3 pos, int sound,int viewID)
    {
        // Every client checks its own countBullet copy, which the owner's stream keeps in step.
        if (countBullet > 0)
        {
            if (sound == 0)
            {
                // Gun 0's shot sets TutorialNoSave to 5, which OnclickGun waits for before moving
                // the tutorial pointer to the first skill icon.
                if (idGun == 0)
                {
                    AudioController.Instance.SoundGun1();
                    GameManager.TutorialNoSave = 5;
                }
                else if (idGun == 1)
                {
                    AudioController.Instance.SoundGun2();
                }
                else
                {
                    AudioController.Instance.SoundGun4();
                }
            }
            GameObject bullet;
            if (isright)
            {
                if (idGun == 3)
                {
                    bullet = Instantiate(bullet2, transform.position + new Vector3(pos.x, pos.y, pos.z), Quaternion.identity);
                }
                else
                {
                    bullet = Instantiate(bullet1, transform.position + new Vector3(pos.x, pos.y, pos.z), Quaternion.identity);
                    // Gun 7 ejects a cartouche with random spin and an upward kick, removed after
                    // 3 s.
                    if (idGun == 7)
                    {
                        GameObject ctc = Instantiate(cartouche, transform.position + new Vector3(0.2f, 0.7f, 0f), Quaternion.Euler(new Vector3(0, 0, Random.Range(10, 360))));
                        ctc.GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-0.4f, 0.4f), Random.Range(1f, 1.5f)) * 160);
                        Destroy(ctc, 3f);
                    }
                }
                bullet.GetComponent<Rigidbody2D>().AddForce(Vector2.right * 550);
                bullet.transform.localScale = new Vector3(-1, 1, 1);
            }
            else
            {
                if (idGun == 3)
                {
                    bullet = Instantiate(bullet2, transform.position + new Vector3(-pos.x, pos.y, pos.z), Quaternion.identity);
                }
                else
                {
                    bullet = Instantiate(bullet1, transform.position + new Vector3(-pos.x, pos.y, pos.z), Quaternion.identity);
                }
                if (idGun == 7)
                {
                    GameObject ctc = Instantiate(cartouche, transform.position + new Vector3(-0.2f, 0.7f, 0f), Quaternion.Euler(new Vector3(0, 0, Random.Range(10, 360))));
                    ctc.GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-0.4f, 0.4f), Random.Range(1f, 1.5f)) * 160);
                    Destroy(ctc, 3f);
                }
                bullet.GetComponent<Rigidbody2D>().AddForce(-Vector2.right * 550);
            }
            bullet.GetComponent<BulletPlayerPUN2>().ViewID = viewID;
            bullet.GetComponent<BulletPlayerPUN2>().damageBullet = damagePlayerGun;
            // The bullet's type is the gun id, except gun 7, which keeps the prefab's type.
            if (idGun != 7)
            {
                bullet.GetComponent<BulletPlayerPUN2>().type = idGun;
            }
            // Each client decrements its own copy unless isPower is set.
            if (!isPower)
            {
                countBullet--;
            }
        }
        else
        {
            AudioController.Instance.SoundErrorGun();
        }
    }
    void ShowBulletRM(int type, int hs, int viewID)
    {
        photonView.RPC("ShowBulletRMRpc", PhotonTargets.All, type, hs,viewID);
    }
    [PunRPC]
    public void ShowBulletRMRpc(int type, int hs, int viewID)
    {
        GameObject bullet;
        // Type 0, 1 and 2 choose the lv1, lv2 and lv3 prefab. Damage is gun damage × hs / 2; for
        // example, 800 with hs 10 gives 4000.
        if (type == 0)
        {
            AudioController.Instance.SoundGun6();
            bullet = Instantiate(bulletRMlv1);
        }
        else if (type == 1)
        {
            AudioController.Instance.SoundGun6();
            bullet = Instantiate(bulletRMlv2);
        }
        else
        {
            AudioController.Instance.SoundGun6Special();
            bullet = Instantiate(bulletRMlv3);
        }
        if (isright)
        {
            bullet.transform.position = transform.position + new Vector3(0.7f, 0.7f, 0);
            bullet.GetComponent<Rigidbody2D>().AddForce(Vector2.right * 550f);
        }
        else
        {
            bullet.transform.position = transform.position + new Vector3(-0.7f, 0.7f, 0);
            bullet.transform.localScale = new Vector3(-1, 1, 1);
            bullet.GetComponent<Rigidbody2D>().AddForce(-Vector2.right * 550f);
        }
        bullet.GetComponent<BulletPlayerPUN2>().ViewID = viewID;
        bullet.GetComponent<BulletPlayerPUN2>().damageBullet = damagePlayerGun * hs / 2;
    }
    void ShowBulletShotGun()
    {
        // Seven pellets in a fan with y offsets 0, ±0.05, ±0.1 and ±0.15. The centre pellet is the
        // fastest (650) and the outer ones the slowest (450). One bullet is spent per blast.
        if (countBullet > 0)
        {
            AudioController.Instance.SoundGun3();

            if (isright)
            {
                LoadBullet(new Vector3(0.8f, 0.8f, 0f),new Vector2(1, 0f), 650f);
                LoadBullet(new Vector3(0.8f, 0.8f, 0f), new Vector2(1, 0.05f), 580f);
                LoadBullet(new Vector3(0.8f, 0.8f, 0f), new Vector2(1, -0.05f), 580f);
                LoadBullet(new Vector3(0.8f, 0.8f, 0f), new Vector2(1, 0.1f), 500f);
                LoadBullet(new Vector3(0.8f, 0.8f, 0f), new Vector2(1, -0.1f), 500f);
                LoadBullet(new Vector3(0.8f, 0.8f, 0f), new Vector2(1, 0.15f), 450f);
                LoadBullet(new Vector3(0.8f, 0.8f, 0f), new Vector2(1, -0.15f), 450f);
            }
            else
            {
                LoadBullet(new Vector3(-0.8f, 0.8f, 0f), new Vector2(-1, 0f), 650f);
                LoadBullet(new Vector3(-0.8f, 0.8f, 0f), new Vector2(-1, 0.05f), 580f);
                LoadBullet(new Vector3(-0.8f, 0.8f, 0f), new Vector2(-1, -0.05f), 580f);
                LoadBullet(new Vector3(-0.8f, 0.8f, 0f), new Vector2(-1, 0.1f), 500f);
                LoadBullet(new Vector3(-0.8f, 0.8f, 0f), new Vector2(-1, -0.1f), 500f);
                LoadBullet(new Vector3(-0.8f, 0.8f, 0f), new Vector2(-1, 0.15f), 450f);
                LoadBullet(new Vector3(-0.8f, 0.8f, 0f), new Vector2(-1, -0.15f), 450f);
            }
            if (!isPower)
            {
                countBullet--;
            }
        }
        else
        {
            AudioController.Instance.SoundErrorGun();
        }
    }
    void LoadBullet(Vector3 pos, Vector2 dir, float force)
    {
        // Each pellet is a separate RPC with its own view id, so a blast sends seven.
        photonView.RPC("LoadBulletRpc", PhotonTargets.All,pos,dir,force,PhotonNetwork.AllocateViewID());
    }
    [PunRPC]
    public void LoadBulletRpc(Vector3 pos, Vector2 dir, float force,int viewID)
    {
        // Rotation follows the direction vector. The x scale is set to -1 in both facings.
        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        GameObject bullet = Instantiate(bullet1, transform.position + new Vector3(pos.x, pos.y, pos.z), Quaternion.Euler(new Vector3(0, 0, angle)));
        bullet.GetComponent<Rigidbody2D>().AddForce(dir * force);
        bullet.GetComponent<BulletPlayerPUN2>().ViewID = viewID;
        bullet.GetComponent<BulletPlayerPUN2>().damageBullet = damagePlayerGun;
        bullet.GetComponent<BulletPlayerPUN2>().type = idGun;
        bullet.transform.localScale = new Vector3(-1, 1, 1);
    }

    void ShowbulletLaze(Vector3 pos)
    {
        // Local only. The beam is parented to the player, deals half gun damage and is told which
        // way it faces.
        if (countBullet > 0)
        {
            AudioController.Instance.SoundGun5();
            GameObject bullet;
            if (isright)
            {
                bullet = Instantiate(laze, transform.position + new Vector3(pos.x, pos.y, pos.z), Quaternion.identity);
            }
            else
            {
                bullet = Instantiate(laze, transform.position + new Vector3(-pos.x, pos.y, pos.z), Quaternion.identity);
                bullet.transform.localScale = new Vector3(-1, 1, 1);
            }
            bullet.transform.parent = transform;
            bullet.GetComponent<CompleteAnim>().isR = isright;
            bullet.GetComponent<CompleteAnim>().damage = damagePlayerGun / 2;
            if (!isPower)
            {
                countBullet--;
            }
        }
        else
        {
            AudioController.Instance.SoundErrorGun();
        }
    }
    void ShowBulletMusic()
    {
        photonView.RPC("ShowBulletMusicRpc", PhotonTargets.All, PhotonNetwork.AllocateViewID());
    }
    [PunRPC]
    public void ShowBulletMusicRpc(int viewID)
    {
        // Two objects: a visual rotated to the facing side, and a transparent bullet (alpha 0,
        // type 3) carrying the damage. Both are destroyed after 0.6 s, which limits the bullet's
        // reach.
        GameObject musicAtk; GameObject bullet;
        if (isright)
        {
            musicAtk = Instantiate(bulletMusic1, transform.position + new Vector3(0f, 0.5f, 0), Quaternion.Euler(0, 90, 0));
            bullet = Instantiate(bullet1, transform.position + new Vector3(0f, 0.5f, 0), Quaternion.identity);
            bullet.GetComponent<Rigidbody2D>().AddForce(Vector2.right * 400);
        }
        else
        {
            musicAtk = Instantiate(bulletMusic1, transform.position + new Vector3(0f, 0.5f, 0), Quaternion.Euler(180, 90, 0));
            bullet = Instantiate(bullet1, transform.position + new Vector3(0f, 0.5f, 0), Quaternion.identity);
            bullet.GetComponent<Rigidbody2D>().AddForce(-Vector2.right * 400);
        }
        bullet.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);
        bullet.GetComponent<BulletPlayerPUN2>().ViewID = viewID;
        bullet.GetComponent<BulletPlayerPUN2>().type = 3;
        bullet.GetComponent<BulletPlayerPUN2>().damageBullet = damagePlayerGun;
        Destroy(musicAtk, 0.6f);
        Destroy(bullet, 0.6f);
    }
    void ShowBulletMusic2()
    {
        // Local persistent effect for held gun 6, kept in `music` so Gun6Rpc can wind it down.
        if (isright)
        {
            music = Instantiate(bulletMusic2, transform.position + new Vector3(0f, 0.5f, 0), Quaternion.Euler(0, 90, 0));
        }
        else
        {
            music = Instantiate(bulletMusic2, transform.position + new Vector3(0f, 0.5f, 0), Quaternion.Euler(180, 90, 0));
        }
    }
    void DayPlayer(float forceDay)
    {
        // Pushes the body in the facing direction; a negative force pushes it backwards.
        if (!isright)
        {
            rigi.AddForce(-Vector2.right * forceDay);
        }
        else
        {
            rigi.AddForce(Vector2.right * forceDay);
        }
    }
    public virtual void HitEnemyBefore(float distanceCanAttack, int way, int damage, bool isSkill)
    {
        // Hits enemies within |dx| < range on the facing side. Facing left, only x strictly less
        // than the player's counts; facing right, x greater than or equal. For example, at x 0
        // facing right with range 2, enemies at 1.9 and 0 are hit, but not those at 2 or -0.5.
        for (int i = 0; i < GameManager.AllEnemy.Count; i++)
        {
			// Destroyed enemies left in the list test false and are skipped.
			if (GameManager.AllEnemy [i]) {
				distance = Mathf.Abs (transform.position.x - GameManager.AllEnemy [i].transform.position.x);
				if (distance < distanceCanAttack) {
					if (GameManager.AllEnemy [i].transform.position.x < transform.position.x && !isright) {
						GameManager.AllEnemy [i].GetComponent<EnemyPUN> ().Hit_Player (damage, way, isGun, isSkill);
						// The on-hit status roll happens only for normal attacks, not while any
						// skill flag is set.
						if (!isSkill1 && !isSkill2 && !isSkill3) {
							CheckEffWhenAttack (GameManager.AllEnemy [i]);
						}
						// Skips the right-facing test, which cannot match anyway.
						continue;
					}
				}

				if (distance < distanceCanAttack) {
					if (GameManager.AllEnemy [i].transform.position.x >= transform.position.x && isright) {
						GameManager.AllEnemy [i].GetComponent<EnemyPUN> ().Hit_Player (damage, way, isGun, isSkill);
						if (!isSkill1 && !isSkill2 && !isSkill3) {
							CheckEffWhenAttack (GameManager.AllEnemy [i]);
						}
					}
				}
			}

        }
        // Columns use the same side test but receive only the gun and skill flags, with no damage
        // value.
        for (int i = 0; i < GameManager.AllColumn.Count; i++)
        {
            float distance = Mathf.Abs(transform.position.x - GameManager.AllColumn[i].transform.position.x);
            if (distance < distanceCanAttack)
            {
                if (GameManager.AllColumn[i].transform.position.x < transform.position.x && !isright)
                {
                    GameManager.AllColumn[i].GetComponent<Rocket>().getHit(isGun, isSkill);
                    continue;
                }
            }

            if (distance < distanceCanAttack)
            {
                if (GameManager.AllColumn[i].transform.position.x >= transform.position.x && isright)
                {
                    GameManager.AllColumn[i].GetComponent<Rocket>().getHit(isGun, isSkill);
                }
            }
        }
	}
    void HitEnemyAfter(float distanceCanAttack, int way, int damage, bool isSkill)
    {
        // Mirror of HitEnemyBefore for enemies behind the player (facing left, x greater; facing
        // right, x less or equal), and it always passes false for the gun flag. Columns are still
        // tested on the facing side.
        for (int i = 0; i < GameManager.AllEnemy.Count; i++)
        {
			if (GameManager.AllEnemy [i]) {
				distance = Mathf.Abs (transform.position.x - GameManager.AllEnemy [i].transform.position.x);
				if (distance < distanceCanAttack) {
					if (GameManager.AllEnemy [i].transform.position.x > transform.position.x && !isright) {
						GameManager.AllEnemy [i].gameObject.GetComponent<EnemyPUN> ().Hit_Player (damage, way, false, isSkill);
						if (!isSkill1 && !isSkill2 && !isSkill3) {
							CheckEffWhenAttack (GameManager.AllEnemy [i]);
						}
						continue;
					}
				}
				if (distance < distanceCanAttack) {
					if (GameManager.AllEnemy [i].transform.position.x <= transform.position.x && isright) {
						GameManager.AllEnemy [i].gameObject.GetComponent<EnemyPUN> ().Hit_Player (damage, way, false, isSkill);
						if (!isSkill1 && !isSkill2 && !isSkill3) {
							CheckEffWhenAttack (GameManager.AllEnemy [i]);
						}
					}
				}

			}
        }
        for (int i = 0; i < GameManager.AllColumn.Count; i++)
        {
            float distance = Mathf.Abs(transform.position.x - GameManager.AllColumn[i].transform.position.x);
            if (distance < distanceCanAttack)
            {
                if (GameManager.AllColumn[i].transform.position.x < transform.position.x && !isright)
                {
                    GameManager.AllColumn[i].GetComponent<Rocket>().getHit(isGun, isSkill);
                    continue;
                }
            }

            if (distance < distanceCanAttack)
            {
                if (GameManager.AllColumn[i].transform.position.x >= transform.position.x && isright)
                {
                    GameManager.AllColumn[i].GetComponent<Rocket>().getHit(isGun, isSkill);
                }
            }
        }
	}

    void HitEnemyGun(float distanceCanAttack, int damage)
    {
        // Gun sweep: the same front-side test with way 0 and the gun flag set, and no status roll.
        // Columns are hit as a gun skill.
        for (int i = 0; i < GameManager.AllEnemy.Count; i++)
        {
            if (!GameManager.AllEnemy[i])
            {
                continue;
            }
            distance = Mathf.Abs(transform.position.x - GameManager.AllEnemy[i].transform.position.x);
            if (distance < distanceCanAttack)
            {
                if (GameManager.AllEnemy[i].transform.position.x < transform.position.x && !isright)
                {
                    GameManager.AllEnemy[i].GetComponent<EnemyPUN>().Hit_Player(damage, 0, true, false);
                    continue;
                }
            }

            if (distance < distanceCanAttack)
            {
                if (GameManager.AllEnemy[i].transform.position.x >= transform.position.x && isright)
                {
                    GameManager.AllEnemy[i].GetComponent<EnemyPUN>().Hit_Player(damage, 0, true, false);
                }
            }
        }
        for (int i = 0; i < GameManager.AllColumn.Count; i++)
        {
            float distance = Mathf.Abs(transform.position.x - GameManager.AllColumn[i].transform.position.x);
            if (distance < distanceCanAttack)
            {
                if (GameManager.AllColumn[i].transform.position.x < transform.position.x && !isright)
                {
                    GameManager.AllColumn[i].GetComponent<Rocket>().getHit(true, true);
                    continue;
                }
            }

            if (distance < distanceCanAttack)
            {
                if (GameManager.AllColumn[i].transform.position.x >= transform.position.x && isright)
                {
                    GameManager.AllColumn[i].GetComponent<Rocket>().getHit(true, true);
                }
            }
        }
    }
    void DayEnemy(float distanceDay, int type)
    {
        // Knockback on the facing side within range over 0.2 s. Type 0 places each enemy 2.5 units
        // in front of the player; type 1 shoves it 1 unit farther. For example, at player x 0
        // facing right, an enemy at 2 goes to 2.5 or to 3.
        for (int i = 0; i < GameManager.AllEnemy.Count; i++)
        {
			if (GameManager.AllEnemy [i]) {
				distance = Mathf.Abs (transform.position.x - GameManager.AllEnemy [i].transform.position.x);
				if (distance < distanceDay) {
					if (GameManager.AllEnemy [i].transform.position.x < transform.position.x && !isright) {
						if (type == 0) {
							GameManager.AllEnemy [i].GetComponent<EnemyPUN> ().transform.DOMoveX (transform.position.x - 2.5f, 0.2f).SetEase (Ease.Linear);
						} else {
							GameManager.AllEnemy [i].GetComponent<EnemyPUN> ().transform.DOMoveX (GameManager.AllEnemy [i].transform.position.x - 1f, 0.2f).SetEase (Ease.Linear);
						}

						continue;
					}
				}

				if (distance < distanceDay) {
					if (GameManager.AllEnemy [i].transform.position.x >= transform.position.x && isright) {
						if (type == 0) {
							GameManager.AllEnemy [i].GetComponent<EnemyPUN> ().transform.DOMoveX (transform.position.x + 2.5f, 0.2f).SetEase (Ease.Linear);
						} else {
							GameManager.AllEnemy [i].GetComponent<EnemyPUN> ().transform.DOMoveX (GameManager.AllEnemy [i].transform.position.x + 1f, 0.2f).SetEase (Ease.Linear);
						}
					}
				}

			}
        }
    }
    void ShowShield()
    {
        // Shield HP is a percent of the cap, truncated. The shield lasts the zodiac table's time
        // unless depleted earlier.
        healthShield = (int)((currentHealth * Data.Constellation[1][GameManager.levelZodiac[1]]) / 100);
        _shield = Instantiate(Resources.Load("Eff/EffShield"), transform.position + new Vector3(0, 0.5f, 0), Quaternion.identity) as GameObject;
        _shield.transform.parent = transform;
        _shield.GetComponent<ShieldController>().maxhpShield = healthShield;
        _shield.GetComponent<ShieldController>()._Player = gameObject;
        isShield = true;
        float timeshield = Data.Constellation2[1][GameManager.levelZodiac[1]];
        Invoke("EndShield", timeshield);
    }
    void EndShield()
    {
        isShield = false;
        // Hands the remaining shield HP to the controller before it explodes.
        _shield.GetComponent<ShieldController>().hpShield = healthShield;
        _shield.GetComponent<ShieldController>().Explode();
    }
    void ShowAssassin()
    {
        // Spawns a pet whose damage is a percent of the current weapon damage.
        GameObject pet = Instantiate(Resources.Load("Pet/4"), transform.position, Quaternion.identity) as GameObject;
        pet.GetComponent<PetAttackController>()._Player = gameObject;
        pet.GetComponent<PetAttackController>().damage = (int)((damagePlayerWp * Data.Constellation2[2][GameManager.levelZodiac[2]]) / 100);
    }
    IEnumerator ShowSkill3Cloud()
    {
        // Four clouds 0.05 s apart, starting 0.8 in front and 1 unit apart, each at 2× damage.
        // They are spawned locally, not through RPC.
        for (int i = 0; i < 4; i++)
        {
            yield return new WaitForSeconds(0.05f);
            AudioController.Instance.SoundCloudSkill3();
            GameObject sk;
            if (isright)
            {
                sk = Instantiate(skill3Cloud, transform.position + new Vector3(0.8f + 1f * i, 0, 0), Quaternion.identity);
            }
            else
            {
                sk = Instantiate(skill3Cloud, transform.position + new Vector3(-0.8f + -1f * i, 0, 0), Quaternion.identity);
                sk.transform.localScale = new Vector3(-1f, 1f, 1f);
            }
            sk.GetComponent<CompleteAnim>().damage = damagePlayerWp*2;
        }
    }
    IEnumerator ShowSkill2Double()
    {
        // Seven waves 0.05 s apart, each with its own view id, placed 0.5 + 0.7i in front (the
        // last, i = 6, at 4.7).
        for (int i = 0; i < 7; i++)
        {
            yield return new WaitForSeconds(0.05f);
            AudioController.Instance.SoundCloudSkill3();
			photonView.RPC ("ShowSkill2DoubleRpc",PhotonTargets.All,i,PhotonNetwork.AllocateViewID());
        }
    }
	[PunRPC]
	public void ShowSkill2DoubleRpc(int i, int viewID ){
		GameObject sk = null;
		if (isright)
		{
			sk = Instantiate(skill2Double, transform.position + new Vector3(0.5f + 0.7f * i, 0, 0), Quaternion.identity);
		}
		else
		{
			sk = Instantiate(skill2Double, transform.position + new Vector3(-0.5f + -0.7f * i, 0, 0), Quaternion.identity);
			sk.transform.localScale = new Vector3(-1f, 1f, 1f);
		}
        sk.GetComponent<BulletPlayerPUN2>().ViewID = viewID;
		sk.GetComponent<BulletPlayerPUN2>().damageBullet = damagePlayerWp * 3 / 2;
	}
    IEnumerator ShowSkill1SwordAndShield()
    {
        // Four waves 0.05 s apart, placed 1.5 + 0.7i in front, at 1.5× damage; the left-facing
        // ones are not flipped.
        for (int i = 0; i < 4; i++)
        {
            yield return new WaitForSeconds(0.05f);
            AudioController.Instance.SoundCloudSkill3();
            photonView.RPC("ShowSkill1SwordAndShieldRpc", PhotonTargets.All, i,PhotonNetwork.AllocateViewID());
        }
    }
    [PunRPC]
    public void ShowSkill1SwordAndShieldRpc(int i,int viewID)
    {
        GameObject sk = null;
        if (isright)
        {
            sk = Instantiate(skill1SwordAndShield, transform.position + new Vector3(1.5f + 0.7f * i, 0, 0), Quaternion.identity);
        }
        else
        {
            sk = Instantiate(skill1SwordAndShield, transform.position + new Vector3(-1.5f + -0.7f * i, 0, 0), Quaternion.identity);
        }
        sk.GetComponent<BulletPlayerPUN2>().ViewID = viewID;
        sk.GetComponent<BulletPlayerPUN2>().damageBullet = damagePlayerWp * 3 / 2;
    }
    void ShowSkill3Xoay()
    {
        photonView.RPC("ShowSkill3XoayRpc", PhotonTargets.All, PhotonNetwork.AllocateViewID());
    }
    [PunRPC]
    public void ShowSkill3XoayRpc(int viewID)
    {
        GameObject sk = Instantiate(skill3Xoay);
        // indexXoay is the weapon level divided by 5 with integer division; for example, level 25
        // gives 5 and level 12 gives 2. The projectile flies with force 800 at 3× damage.
        sk.GetComponent<Skill3Xoay>().indexXoay = GameManager.levelWeapon[idWp] / 5;
        if (isright)
        {
            sk.transform.position = transform.position + new Vector3(0.4f, 1, 0);
            sk.GetComponent<Rigidbody2D>().AddForce(Vector2.right * 800);
        }
        else
        {
            sk.transform.position = transform.position + new Vector3(-0.4f, 1, 0);
            sk.GetComponent<Rigidbody2D>().AddForce(-Vector2.right * 800);
        }
        sk.GetComponent<BulletPlayerPUN2>().ViewID = viewID;
        sk.GetComponent<BulletPlayerPUN2>().damageBullet = damagePlayerWp * 3;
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
        // Run and isright are set locally, and remote copies get them from the stream. Any
        // directional input also sends Gun6, releasing a held gun.
        lightThumb.SetActive(true);
        if (_vec.x < 0 && !isSkill1 && !isSkill2 && !isSkill33 && !isNga && !isFocus1 && !isSock)
        {
            Run = 0;
            isright = false;
            Gun6();
        }
        else if (_vec.x >= 0 && !isSkill1 && !isSkill2 && !isSkill33 && !isNga && !isFocus1 && !isSock)
        {
            Run = 1;
            isright = true;
            Gun6();
        }
        // Only exact ±1 input lights an arrow; other input values turn both off.
        if (_vec.x == 1)
        {
            lightleft.SetActive(false);
            lightright.SetActive(true);
        }
        else if (_vec.x == -1)
        {
            lightleft.SetActive(true);
            lightright.SetActive(false);
        }
        else
        {
            lightleft.SetActive(false);
            lightright.SetActive(false);
        }
    }

    public void OnStopPlayer()
    {
        Run = -1;
        lightThumb.SetActive(false);
        lightleft.SetActive(false);
        lightright.SetActive(false);
    }
    public void OnclickAttack()
    {
        // Tutorial step 1: after the first attack the pointer moves to the gun button.
        photonView.RPC("OnclickAttackRpc", PhotonTargets.All);
        if (GameManager.Tutorial == 0 && !GameManager.isArena && !GameManager.isDefense)
        {
            tu.transform.parent = btnGun.transform;
            tu.transform.localPosition = new Vector3(0, 0, -2);
        }
    }
    public void OnclickGun()
    {
        photonView.RPC("OnclickGunRpc", PhotonTargets.All);
        // The pointer moves to the first skill icon only after a gun-0 shot has set TutorialNoSave
        // to 5.
        if (GameManager.Tutorial == 0 && GameManager.TutorialNoSave == 5 && !GameManager.isArena && !GameManager.isDefense)
        {
            tu.transform.parent = allSkill[0].transform;
            tu.transform.localPosition = new Vector3(0, 0, -2);
        }

    }
    [PunRPC]
    public void OnclickAttackRpc()
    {
        // Refused during skills, knock-down, aerial attack, death or weapon 8's fourth step.
        // Switching from the gun goes through ChangeSDA, which plays attack1 itself and clears
        // isAttack before it is set again below.
        if (!isSkill1 && !isSkill2 && !isSkill3 && !isNga && !isJumpAtk && !isDeath && !isAtk4)
        {
            if (isGun)
            {
                isChangeSDA = true;
                isGun = false;
                ChangeSDA();
            }
            isMachine = false;
            isAttack = true;
            isComplete = false;
            rigi.velocity = new Vector2(0f, rigi.velocity.y);
        }
    }
    [PunRPC]
    public void OnclickGunRpc()
    {
        // Switching to the gun plays "swap". Guns 5, 6 and 8 start charging; gun 7 holds the
        // player in place.
        if (!isSkill1 && !isSkill2 && !isSkill3 && !isNga && !isDeath)
        {
            if (!isGun)
            {
                isChangeSDA = true;
                isGun = true;
                ChangeSDA();
            }
            isAttack = true;
            if (idGun == 5 || idGun == 6 || idGun == 8)
            {
                isFocus = true;
            }
            else if (idGun == 7)
            {
                isMachine = true;
            }
            isComplete = false;
            rigi.velocity = new Vector2(0f, rigi.velocity.y);
        }
    }
    public void OnclickJump()
    {
        // Checked locally before broadcasting, so the jump sound and RPC only happen when the jump
        // is allowed.
        if (!isAttack && !isSkill1 && !isSkill2 && !isSkill3 && !isNga && !isJump && !isSock && !isMachine)
        {
            AudioController.Instance.SoundJump();
            photonView.RPC("OnclickJumpRpc", PhotonTargets.All);
        }
    }
    [PunRPC]
    public void OnclickJumpRpc()
    {
        // Every client opens the aerial-attack window.
        isJump = true;
        isJumping = false;
        StartCoroutine(CanAttackJump());
    }
    public void OnclickSkill1()
    {
        // Checked locally; the tutorial step below runs whether or not the skill fired.
        if (!isAttack && !isSkill2 && !isSkill3 && !isNga && !isJump && !isSock)
        {
            AudioController.Instance.SoundButtonAll();
            photonView.RPC("OnclickSkill1Rpc", PhotonTargets.All);

        }
        if (GameManager.Tutorial == 1)
        {
            if (tu != null)
            {
                Destroy(tu);
            }
            _UIGamePlay.StartInstanceStage1();
        }
    }
    [PunRPC]
    public void OnclickSkill1Rpc()
    {
        // Skills always switch to the weapon first.
        if (isGun)
        {
            isGun = false;
            ChangeSDA();
        }
        rigi.velocity = Vector2.zero;
        isMachine = false;
        // Weapon 9 allows three skill1 uses per window. The first starts a 10 s timer; the third
        // resets the count and starts the icon cooldown at once. If the timer fires first,
        // CountDownSkill1Sword starts the cooldown. For example, uses at 0 s, 3 s and 5 s start
        // the cooldown at 5 s; two uses start it at 10 s.
        if (idWp == 9)
        {
            // isSkill1 stays set until CheckFinish, so extra clicks during the animation do not
            // count.
            if (!isSkill1)
            {
                isSkill1 = true;
                if(countSkillSword1 == 0)
                {
                    Invoke("CountDownSkill1Sword", 10f);
                }
                countSkillSword1++;
                if(countSkillSword1 == 3)
                {
                    countSkillSword1 = 0;
                    CancelInvoke("CountDownSkill1Sword");
                    if (photonView.isMine)
                    {
                        allSkill[0].GetComponent<IconSkillController>().UseSkill();
                    }
                }
            }
        }
        else
        {
            isSkill1 = true;
            if (photonView.isMine)
            {
                allSkill[0].GetComponent<IconSkillController>().UseSkill();
            }
        }
    }
    private void CountDownSkill1Sword()
    {
        countSkillSword1 = 0;
        if (photonView.isMine)
        {
            allSkill[0].GetComponent<IconSkillController>().UseSkill();
        }
    }
    public void OnclickSkill2()
    {
        // Runs only on the local client, with no RPC. Remote copies see isSkill2 through the
        // stream.
        if (!isAttack && !isSkill1 && !isSkill3 && !isNga && !isJump && !isSock)
        {
            AudioController.Instance.SoundButtonAll();
            if (isGun)
            {
                isGun = false;
                ChangeSDA();
            }
            rigi.velocity = Vector2.zero;
            isSkill2 = true;
            isMachine = false;
            if (photonView.isMine)
            {
                allSkill[1].GetComponent<IconSkillController>().UseSkill();
            }
        }
    }
    public void OnclickSkill3()
    {
        // Like skill2 this runs locally. The icon cooldown starts here without an ownership check.
        if (!isAttack && !isSkill2 && !isSkill1 && !isNga && !isJump)
        {
            AudioController.Instance.SoundButtonAll();
            if (isGun)
            {
                isGun = false;
                ChangeSDA();
            }
            rigi.velocity = Vector2.zero;
            isSkill3 = true;
            isMachine = false;
            if (idWp != 7)
            {
                isSkill33 = true;
            }
            allSkill[2].GetComponent<IconSkillController>().UseSkill();
        }
    }
    void CheckFinish()
    {
        // isAttack and isAttackinging are cleared in every case. While knocked down only movement
        // and skill flags reset, so the fall/up chain keeps control; once dead nothing else is
        // touched.
        isAttackinging = false;
        isAttack = false;
        if (!isNga && !isDeath)
        {
            isAttack = false;
            isAttacking = false;
            numberAttack = 0;
            isComplete = true;
            isJumping = false;
            chuyen = false;
            isJump = false;
            isSkill1 = false;
            isSkill2 = false;
            isMove = false;
            isSkill3 = false;
            isSkill33 = false;
            isSwap = false;
            countSkill = 0;
            isChangeSDA = false;
            isFocus1 = false;
            isJumpAtk = false;
            isAtk4 = false;
            SetAnim("idle", true);
        }
        else if(isNga)
        {
            isAttacking = false;
            isJumping = false;
            isJump = false;
            isSkill1 = false;
            isSkill2 = false;
            isJumpAtk = false;
        }

    }

    void MovePlayer(float force)
    {
        // Applies one impulse per action; isMove stays true until CheckFinish.
        if (!isMove)
        {
            if (!isright)
            {
                rigi.AddForce(-Vector2.right * force);
            }
            else
            {
                rigi.AddForce(Vector2.right * force);
            }
            isMove = true;
        }
    }

    void FlipPlayer()
    {
        // Facing left flips the skeleton; the owner's long sword follows.
        if (isright)
        {
            skeletonAnimationHead.skeleton.flipX = false;
            if (photonView.isMine && lsword.activeSelf)
            {
                lsword.GetComponent<SkeletonAnimation>().skeleton.flipX = false;
            }
        }
        else
        {
            skeletonAnimationHead.skeleton.flipX = true;
            if (photonView.isMine && lsword.activeSelf)
            {
                lsword.GetComponent<SkeletonAnimation>().skeleton.flipX = true;
            }
        }
    }

    void ChangeSDA()
    {
        // Shows exactly one child; systemBullet is visible only in gun mode.
        if (!isGun)
        {
            systemBullet.SetActive(false);
            if (playerchild[0] != null)
            {
                playerchild[0].SetActive(true);
            }
            if (playerchild[1] != null)
            {
                playerchild[1].SetActive(false);
            }
            isGun = false;
        }
        else
        {
            systemBullet.SetActive(true);
            if (playerchild[1] != null)
            {
                playerchild[1].SetActive(true);
            }
            if (playerchild[0] != null)
            {
                playerchild[0].SetActive(false);
            }
            isGun = true;
        }
      
        // Unsubscribes from the old skeleton before OnPlayer picks up the newly active one;
        // reversing the order would leave the old handlers attached.
        DisPlayer();
        OnPlayer();
        FlipPlayer();
        isAttack = false;
        // Plays the entry animation directly, bypassing SetAnim, so it restarts even if already
        // current. "swap" sets isSwap, which blocks movement until it completes.
        if (!isGun)
        {
            skeletonAnimationHead.state.SetAnimation(0, "attack1", false);
        }
        else
        {
            isSwap = true;
            skeletonAnimationHead.state.SetAnimation(0, "swap", false);
        }

        
    }


    protected void OnPlayer()
    {
        // Subscribing twice to the same skeleton would make every event fire twice, so each call
        // must be paired with DisPlayer.
        skeletonAnimationHead = GetComponentInChildren<SkeletonAnimation>();
        skeletonAnimationHead.state.Complete += AnimationComplete;
        skeletonAnimationHead.state.Event += ActiveSkill;
    }

    void DisPlayer()
    {
        skeletonAnimationHead.state.Complete -= AnimationComplete;
        skeletonAnimationHead.state.Event -= ActiveSkill;
    }
    void OnDisable()
    {
        DisPlayer();
    }

    IEnumerator CanAttackJump()
    {
        // Opens the jumpatt1 window 0.05 s into the jump and closes it 0.3 s later.
        yield return new WaitForSeconds(0.05f);
        isJumping = true;
        yield return new WaitForSeconds(0.3f);
        isJumping = false;
    }

    void CheckEffWhenAttack(GameObject ene)
    {
        // Melee only: a roll in 0..99 below maxEff applies the weapon's status effect. Weapons 0
        // and 10 have no case.
        if (!isGun)
        {
            int effrd = UnityEngine.Random.Range(0, 100);
            if (effrd < maxEff)
            {
                switch (idWp)
                {
                    case 1:
                        ene.GetComponent<EnemyPUN>().Sock();
                        break;
                    case 2:
                        ene.GetComponent<EnemyPUN>().Slow();
                        break;
                    case 3:
                        ene.GetComponent<EnemyPUN>().Fire(damagePlayerWp);
                        break;
                    case 4:
                        ene.GetComponent<EnemyPUN>().Ice();
                        break;
                    case 5:
                        ene.GetComponent<EnemyPUN>().Sock();
                        break;
                    case 6:
                        ene.GetComponent<EnemyPUN>().Ice();
                        break;
                    case 7:
                        ene.GetComponent<EnemyPUN>().Sock();
                        break;
                    case 8:
                        ene.GetComponent<EnemyPUN>().Slow();
                        break;
                    case 9:
                        ene.GetComponent<EnemyPUN>().Ice();
                        break;
                }
            }
        }
    }

    public void LevelUp()
    {
        AudioController.Instance.SoundLevelUp();
        SettextLevel();
        GameManager.totalPoint++;
        GameObject levelEff = (GameObject)Instantiate(Resources.Load("Eff/EffLevelUp"), transform.position + new Vector3(0, -0.4f, 0), Quaternion.identity);
        levelEff.transform.parent = transform;
        Destroy(levelEff, 0.8f);
        // Recomputes the cap with the SetDataPlayer formula for the new level, refills to full and
        // resets the bar; damage is not recomputed here.
        HealthMaxPlayer = 2000 + (int)(500 * Mathf.Pow(GameManager.levelPlayer, 1.4f)) + healthSkin;
        HealthMaxPlayer = HealthMaxPlayer + (int)((HealthMaxPlayer * percentHp) / 100);
        if (GameManager.levelTalentDef[3] > 0)
        {
            HealthMaxPlayer = HealthMaxPlayer + (int)((HealthMaxPlayer * Data.TalentDef[3][GameManager.levelTalentDef[3]]) / 100);
        }
        GameManager.isCrazy = false;
        currentHealth = HealthMaxPlayer;
        clipHealth.ClipRect = new Rect(0, 0, 1, 1);
    }
    protected void SettextHP()
    {
        if (textmeshHP != null)
        {
            // Shows the remaining heal stock, GameManager.totalHP.
            textmeshHP.text = GameManager.totalHP.ToString();
            textmeshHP.Commit();
        }
    }
    public void OnclickBuffHealth()
    {
        AudioController.Instance.SoundButtonAll();
        // Each use spends one stock and refills to the cap.
        if (GameManager.totalHP > 0 && !isDeath)
        {
            GameManager.totalHP--;
            GameObject buffHpEff = (GameObject)Instantiate(Resources.Load("Eff/EffHp"), transform.position - new Vector3(0, 0.4f, 0), Quaternion.identity);
            Destroy(buffHpEff, 0.5f);
            BuffHealth();
            SettextHP();
        }

    }
    public void BuffHealth()
    {
        GameManager.isCrazy = false;
        // Full heal: live hit points set to the cap.
        HealthMaxPlayer = currentHealth;
        if(clipHealth!= null)
        {
            clipHealth.ClipRect = new Rect(0, 0, 1, 1);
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
	
	#region HIEU UNG BOI DEN

	//HIEU UNG CHAY
	public void Fire()
    {
        // Burn of 6 ticks 0.5 s apart, the first one immediate, each dealing 1% of the cap less
        // defense talent 5. For example, a cap of 20000 gives 200 per tick, 1200 in total. Ticks
        // go through getHit_Enemy, so dodge, Def and knock-down rolls apply.
        if (!isDeath && !isFire)
        {
            isFire = true;
            countFire = 0;
            Firerun();
            effFire = Instantiate(Resources.Load("Eff/EffFire")) as GameObject;
            effFire.transform.parent = transform;
            effFire.transform.localPosition = Vector3.zero;
        }
    }
    public void FireBurn()
    {
        // Stronger burn: 10 ticks 1 s apart, each 2% of the cap. A repeat call restarts the count
        // instead of stacking. It shares effFire with Fire, and whichever finishes first removes
        // the effect.
        CancelInvoke("FireBurnRun");
        countF = 0;
        FireBurnRun();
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
        int dame = (int)(currentHealth / 50);
        if (GameManager.levelTalentDef[5] > 0)
        {
            dame -= (int)((dame * Data.TalentDef[5][GameManager.levelTalentDef[5]]) / 100);
        }
        getHit_Enemy(dame,null);
        if (countF < 10)
        {
            Invoke("FireBurnRun", 1f);
        }
        else
        {
            End();
            CancelInvoke("FireBurnRun");
        }
    }
    void Firerun()
    {
        countFire++;
        int dame = (int)(currentHealth / 100);
        if (GameManager.levelTalentDef[5] > 0)
        {
            dame -= (int)((dame * Data.TalentDef[5][GameManager.levelTalentDef[5]]) / 100);
        }
        getHit_Enemy(dame, null);
        if (countFire < 6)
        {
            Invoke("Firerun", 0.5f);
        }
        else
        {
            End();
            CancelInvoke("Firerun");
        }
    }
    // HIEU UNG DONG BANG
    public void Sock()
    {
        // Stun lasts 2 s, shortened by defense talent 5 (25 gives 1.5 s). Any slow is ended first
        // so its restore cannot undo the freeze.
        if (!isDeath && !isSkill1 && !isSkill2 && !isSkill3 && !isSock && !isFocus1 && !isNga)
        {
            float timeSock = 2f;
            if (GameManager.levelTalentDef[5] > 0)
            {
                timeSock -= (timeSock * Data.TalentDef[5][GameManager.levelTalentDef[5]]) / 100;
            }
            EndSlow();
            isSock = true;
            effSock = Instantiate(Resources.Load("Eff/EffSock")) as GameObject;
            effSock.transform.parent = transform;
            effSock.transform.localPosition = new Vector3(0.06f, 0.8f, 0);
            // Freezes the current skeleton and movement until EndSock.
            skeletonAnimationHead.timeScale = 0;
            speed = 0;
            Invoke("EndSock", timeSock);
        }
    }
    void EndSock()
    {
        isSock = false;
        // Restores base speed and the current attack speed, which may include the lion boost.
        speed = currentSpeed;
        SetCrrAttackSpeedafterEff();
        if (effSock != null)
        {
            Destroy(effSock);
        }
    }
    void End()
    {
        isFire = false;
        if (effFire != null)
        {
            Destroy(effFire);
        }
    }
    //HIE UNG LAM CHAM
    public void Slow()
    {
        // Slow lasts 3 s, shortened by defense talent 5. It halves speed and sets animation to
        // half the weapon attack speed.
        if (!isDeath && !isSkill1 && !isSkill2 && !isSkill3 && !isSock && !isFocus1 && !isNga && !isSlow)
        {
            float timeSlow = 3f;
            if (GameManager.levelTalentDef[5] > 0)
            {
                timeSlow -= (timeSlow * Data.TalentDef[5][GameManager.levelTalentDef[5]]) / 100;
            }
            isSlow = true;
            effSlow = Instantiate(Resources.Load("Eff/EffSlow")) as GameObject;
            effSlow.transform.parent = transform;
            effSlow.transform.localPosition = new Vector3(0.03f, 0.3f, 0);
            skeletonAnimationHead.timeScale = atkSpeedWp / 2;
            speed = currentSpeed / 2;
            Invoke("EndSlow", timeSlow);
        }
    }
    void EndSlow()
    {
        isSlow = false;
        speed = currentSpeed;
        SetCrrAttackSpeedafterEff();
        if (effSlow != null)
        {
            Destroy(effSlow);
        }
    }
	#endregion

	void CheckEndDead()
    {
        // On death, speed and child animation speeds are restored and stun and slow visuals
        // removed; their pending end calls still run.
        speed = currentSpeed;
        playerchild[0].GetComponent<SkeletonAnimation>().timeScale = atkSpeedWp;
        playerchild[1].GetComponent<SkeletonAnimation>().timeScale = atkSpeedGun;
        if (effSock != null)
        {
            Destroy(effSock);
        }
        if (effSlow != null)
        {
            Destroy(effSlow);
        }
    }
    public void InstanceCombo()
    {
        if (combo != null)
        {
            combo.gameObject.SetActive(true);
            combo.ComBoIncrease();
        }
    }
    public void AfterEnemyDie()
    {
        // Gun talent 5 heals a fixed amount per kill.
        if (GameManager.levelTalentGun[5] > 0)
        {
            buffHP(hpEnemyDie);
        }
        // Gun talent 6 adds a percent of base speed per kill for 2 s. Kills inside the window add
        // again and refresh the timer; for example, base 4 with 25 gives 5, then 6.
        if (GameManager.levelTalentGun[6] > 0)
        {
            speed = speed + (currentSpeed * Data.TalentGun[6][GameManager.levelTalentGun[6]]) / 100;
            isGhost = true;
            CancelInvoke("changeSpeed");
            Invoke("changeSpeed", 2f);
        }
    }
    void changeSpeed()
    {
        isGhost = false;
        // Speed is left alone while slowed or stunned, because EndSlow and EndSock restore it.
        if (!isSlow && !isSock)
        {
            speed = currentSpeed;
        }
    }
    void cooldownHPtalent()
    {
        // Heals cdHP each second, doubled while live hit points are below currentHealth × the
        // defense talent 4 table entry. The chain keeps running after death, since buffHP ignores
        // heals then.
        if (GameManager.levelTalentDef[4] > 0)
        {
            if (HealthMaxPlayer < currentHealth * Data.TalentDef[4][GameManager.levelTalentDef[4]])
            {
                buffHP(cdHP * 2);
            }
            else
            {
                buffHP(cdHP);
            }
        }
        else
        {
            buffHP(cdHP);
        }
        Invoke("cooldownHPtalent", 1f);
    }
    public void buffHP(float HP)
    {
        if (!isDeath)
        {
            // Adds to live hit points and moves the bar right by HP / cap. Overflow clamps to the
            // cap with a full bar. For example, 15000 + 1000 with a cap of 20000 moves x by 0.05.
            HealthMaxPlayer += HP;
            if (HealthMaxPlayer < currentHealth)
            {
                clipHealth.ClipRect = new Rect(clipHealth.ClipRect.x + HP / currentHealth, 0, 1, 1);
            }
            else
            {
                HealthMaxPlayer = currentHealth;
                clipHealth.ClipRect = new Rect(0, 0, 1, 1);
            }
            // Back at or above a fifth of the cap, the isCrazy state ends.
            if (HealthMaxPlayer >= currentHealth / 5)
            {
                GameManager.isCrazy = false;
            }
        }
    }
    public void DmgAfterCrit()
    {
        // Repeated crits refresh the 3 s window instead of stacking.
        GameManager.isCR = true;
        CancelInvoke("EndCrit");
        Invoke("EndCrit", 3f);
    }
    void EndCrit()
    {
        GameManager.isCR = false;
    }
    void OnclickSpecial()
    {
        // Spends the special meter and triggers the zodiac chosen in GameManager.idZodiac.
        GameManager.ExpSpecial = 0;
        _UIGamePlay.SetClipSpecial();
        GameManager.isZodiac = true;
        switch (GameManager.idZodiac)
        {
            case 0:
                ShowEffZodiac(0);
                GameManager.isLion = true;
                SetCrrAtkSpeedWhenLion();
                StartCoroutine(AfterLion());
                break;
            case 1:
                ShowEffZodiac(1);
                ShowShield();
                break;
            case 2:
                ShowEffZodiac(2);
                ShowAssassin();
                break;
            case 3:
                ShowEffZodiac(3);
                // Zodiac 3: shots stop spending ammo and the owner's skill icons switch to their
                // special cooldown until AfterPower.
                isPower = true;
                if (photonView.isMine)
                {
                    for (int i = 0; i < allSkill.Length; i++)
                    {
                        allSkill[i].GetComponent<IconSkillController>().SetTimeCoolDown();
                    }
                }
                StartCoroutine(AfterPower());
                break;
        }
    }
    void SetCrrAtkSpeedWhenLion()
    {
        // Boosts from the base speeds, so activating twice does not compound; for example, 1.2
        // with 25 gives 1.5.
        atkSpeedWp = crrAtkSpeedWp + (crrAtkSpeedWp * Data.Constellation[0][GameManager.levelZodiac[0]]) / 100;
        atkSpeedGun = crrAtkSpeedGun + (crrAtkSpeedGun * Data.Constellation[0][GameManager.levelZodiac[0]]) / 100;
        playerchild[0].GetComponent<SkeletonAnimation>().timeScale = atkSpeedWp;
        playerchild[1].GetComponent<SkeletonAnimation>().timeScale = atkSpeedGun;
    }
    void SetCrrAttackSpeedafterEff()
    {
        // Reapplies the live speeds, including any lion boost, after a stun or slow ends.
        playerchild[0].GetComponent<SkeletonAnimation>().timeScale = atkSpeedWp;
        playerchild[1].GetComponent<SkeletonAnimation>().timeScale = atkSpeedGun;
    }
    void SetCrrAttackSpeed()
    {
        // Restores the base speeds, but leaves the skeletons alone while slowed or stunned; their
        // end handlers apply the speed later.
        atkSpeedWp = crrAtkSpeedWp;
        atkSpeedGun = crrAtkSpeedGun;
        if (!isSlow && !isSock)
        {
            playerchild[0].GetComponent<SkeletonAnimation>().timeScale = crrAtkSpeedWp;
            playerchild[1].GetComponent<SkeletonAnimation>().timeScale = crrAtkSpeedGun;
        }
    }
    void ShowEffZodiac(int idZodiac)
    {
        zodiaceff.SetActive(true);
        Instantiate(Resources.Load("Zodiac/" + idZodiac), transform.position + new Vector3(0, 1f, 0), Quaternion.identity);
    }
    public void OffZodiacEff()
    {
        zodiaceff.SetActive(false);
    }
    IEnumerator AfterLion()
    {
        // Both zodiac timers wait timeS, which Start sets only for ids 0 and 3.
        yield return new WaitForSeconds(timeS);
        GameManager.isZodiac = false;
        GameManager.isLion = false;
        SetCrrAttackSpeed();
        OffZodiacEff();
    }
    IEnumerator AfterPower()
    {
        yield return new WaitForSeconds(timeS);
        isPower = false;
        GameManager.isZodiac = false;
        OffZodiacEff();
        if (photonView.isMine)
        {
            for (int i = 0; i < allSkill.Length; i++)
            {
                allSkill[i].GetComponent<IconSkillController>().SetTimeCoolDownNormal();
            }
        }
    }
    public void InstanceShieldBlockPlayer()
    {
        // Replaces any existing wall. It records the position Update confines the player around,
        // and a repeat call restarts the 10 s timer.
        if(shieldBlock != null)
        {
            Destroy(shieldBlock);
        }
        posShield = transform.position;
        // The wall is placed at the recorded x on a fixed height of -2.
        shieldBlock = Instantiate(bigShieldBlock, new Vector3(posShield.x,-2,0), Quaternion.identity);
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
    public void ReturnDamage(int damage)
    {
        // Takes 10% with integer division (95 gives 9) and runs it through the full getHit_Enemy
        // pipeline, so dodge and Def still apply.
        int damageReturn = damage * 10 / 100;
        getHit_Enemy(damageReturn, null);
    }


    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo infor)
    {
        // When the PhotonView observes this component, the owner writes 35 values and remote
        // copies read them back in the same order with the same types. maxBulletGun, the health
        // values, percentHp, distance and crrTime are floats. A new field must be added at the
        // same position in both lists.
        if (stream.isWriting)
        {
            stream.SendNext(idGun);
            stream.SendNext(idWp);
            stream.SendNext(isAttack);
            stream.SendNext(Run);
            stream.SendNext(countSkill);
            stream.SendNext(countBullet);
            stream.SendNext(damagePlayer);
            stream.SendNext(damageSkin);
            stream.SendNext(damagePlayerGun);
            stream.SendNext(damagePlayerWp);
            stream.SendNext(percentDmg);
            stream.SendNext(maxEff);
            stream.SendNext(maxBulletGun);
            stream.SendNext(HealthMaxPlayer);
            stream.SendNext(healthSkin);
            stream.SendNext(currentHealth);
            stream.SendNext(percentHp);
            stream.SendNext(distance);
            stream.SendNext(isright);
            stream.SendNext(isAttacking);
            stream.SendNext(isSkill1);
            stream.SendNext(isSkill2);
            stream.SendNext(isSkill3);
            stream.SendNext(isSkill33);
            stream.SendNext(chuyen);
            stream.SendNext(isJump);
            stream.SendNext(isJumping);
            stream.SendNext(isGun);
            stream.SendNext(isMachine);
            stream.SendNext(isMove);
            stream.SendNext(isSwap);
            stream.SendNext(isFocus);
            stream.SendNext(isJumpAtk);
            stream.SendNext(numberAttack);
            stream.SendNext(crrTime);
        }
        else
        {
            // Remote copies take stats, health and action flags from the owner, replacing what
            // their own SetDataPlayer computed.
            idGun = (int)stream.ReceiveNext();
            idWp = (int)stream.ReceiveNext();
            isAttack = (bool)stream.ReceiveNext();
            Run = (int)stream.ReceiveNext();
            countSkill = (int)stream.ReceiveNext();
            countBullet = (int)stream.ReceiveNext();
            damagePlayer = (int)stream.ReceiveNext();
            damageSkin = (int)stream.ReceiveNext();
            damagePlayerGun = (int)stream.ReceiveNext();
            damagePlayerWp = (int)stream.ReceiveNext();
            percentDmg = (int)stream.ReceiveNext();
            maxEff = (int)stream.ReceiveNext();
            maxBulletGun = (float)stream.ReceiveNext();
            HealthMaxPlayer = (float)stream.ReceiveNext();
            healthSkin = (float)stream.ReceiveNext();
            currentHealth = (float)stream.ReceiveNext();
            percentHp = (float)stream.ReceiveNext();
            distance = (float)stream.ReceiveNext();
            isright = (bool)stream.ReceiveNext();
            isAttacking = (bool)stream.ReceiveNext();
            isSkill1 = (bool)stream.ReceiveNext();
            isSkill2 = (bool)stream.ReceiveNext();
            isSkill3 = (bool)stream.ReceiveNext();
            isSkill33 = (bool)stream.ReceiveNext();
            chuyen = (bool)stream.ReceiveNext();
            isJump = (bool)stream.ReceiveNext();
            isJumping = (bool)stream.ReceiveNext();
            isGun = (bool)stream.ReceiveNext();
            isMachine = (bool)stream.ReceiveNext();
            isMove = (bool)stream.ReceiveNext();
            isSwap = (bool)stream.ReceiveNext();
            isFocus = (bool)stream.ReceiveNext();
            isJumpAtk = (bool)stream.ReceiveNext();
            numberAttack = (int)stream.ReceiveNext();
            crrTime = (float)stream.ReceiveNext();
        }
    }

}
