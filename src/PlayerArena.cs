/*
 * Runs one networked arena fighter. Each client holds a copy per player, but only the owning copy
 * (photonView.isMine) computes stats, casts hit rays and spawns networked bullets; the other
 * copies follow the flags and stats that OnPhotonSerializeView streams from the owner. Button
 * handlers and RPCs set action flags such as Run, isAttack, isJump and isSkill1-3. Update turns
 * those flags into Spine animations and Rigidbody2D velocity, and Spine events routed to
 * ActiveSkill apply the damage at the right frame. A hit reaches its target through HitPlayerPVP,
 * which broadcasts getHit_Enemy with random values already rolled, so every client subtracts the
 * same amount. A death raises a Photon event that the killer's copy turns into a kill-feed line
 * and a combo count, and Hoisinh respawns the player with the default loadout after a countdown.
 */
using System.Collections;
using System.Collections.Generic;
using Com.LuisPedroFonseca.ProCamera2D;
using DG.Tweening;
using Facebook.Unity;
using ExitGames.Client.Photon;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Spine;
using Spine.Unity.Modules;

/// <summary>
/// Implementing IPunObservable makes Photon call OnPhotonSerializeView, where the owner writes its
/// state and every other copy reads it back in the same order.
/// </summary>
public class PlayerArena : Photon.PunBehaviour, IPunObservable
    {
        protected bool isAttacking;
        protected bool isAttack;
        protected bool isSkill1;
        protected bool isSkill2;
        protected bool isSkill3;
        protected bool isNga;
        /// <summary>
        /// Set by the Spine event "chuyen" in ActiveSkill together with numberAttack++. Update only
        /// moves on to attack2, attack3 or attack4 while this is true, and CheckFinish clears it
        /// when the action ends.
        /// </summary>
        protected bool chuyen;
        /// <summary>
        /// True from the hit that drops health to zero until Hoisinh finishes its wait. While it is
        /// set, input, the attack RPCs and most of the Update state machine are blocked.
        /// </summary>
        public bool isDeath;
        /// <summary>
        /// isJump marks a jump in progress. isJumping is true only inside the short window opened
        /// by CanAttackJump, and Update plays jumpatt1 only when both are true.
        /// </summary>
        protected bool isJump;
        protected bool isJumping;

        /// <summary>
        /// Chooses which child skeleton is shown: false shows the melee weapon in playerchild[0],
        /// true shows the gun in playerchild[1]. ChangeSDA flips it and swaps the children to
        /// match.
        /// </summary>
        public bool isGun;

        protected bool isMove;
        /// <summary>
        /// Facing direction. Every hit ray, bullet spawn offset, push force and skeleton flip reads
        /// it. OnMoveJoy sets it and the stream copies it to the other clients.
        /// </summary>
        protected bool isright = true;
        protected bool isSwap;
        /// <summary>
        /// Charging flag for guns 5 and 6, set by FireBullet. While it is true and the player is
        /// not knocked down, TinhTime adds frame time to crrTime. isFocus1 is a separate flag that
        /// marks the charge loop animation as started.
        /// </summary>
        protected bool isFocus;
        protected bool isJumpAtk;
        public Spine.Unity.SkeletonAnimation skeletonAnimationHead;


        public Rigidbody2D rigi;

        public tk2dClippedSprite clipHealth;
        public tk2dClippedSprite clipHealth2;
        public tk2dTextMesh textMeshBullet;

        /// <summary>
        /// Latch for combo steps. A new attack or jump press sets it false, Update sets it true
        /// once it has started an animation, and CheckFinish sets it true again. Each press
        /// therefore starts at most one new step.
        /// </summary>
        protected bool isComplete = true;

        /// <summary>
        /// Horizontal input state: 1 moves right, 0 moves left and -1 stands still. Update reads it
        /// every frame to set the velocity and pick the run or idle animation.
        /// </summary>
        protected int Run = -1;
        public CameraFollow CMR;
        public UIGamePlayController _UIGamePlay;
        /// <summary>
        /// Both ids index the Data tables and the Resources paths "Gun/&lt;id&gt;" and
        /// "Wp/&lt;id&gt;". Start resets both to 0, and idGun must stay within the seven entries of
        /// timeCdgun.
        /// </summary>
        protected int idGun = 1;
        protected int idWp = 4;
        /// <summary>
        /// Counts the chuyen events in the current combo. Values 1, 2 and 3 select attack2, attack3
        /// and attack4, and CheckFinish resets it to 0.
        /// </summary>
        protected int numberAttack = 0;
        /// <summary>
        /// Guards one-time effects inside a skill. The weapon 4 skill1 and skill2 branches push
        /// only while it is 0 and then increment it. CheckFinish resets it.
        /// </summary>
        protected int countSkill;
        /// <summary>
        /// Ammo left in the current gun. It is refilled from maxBulletGun at start, on gun change
        /// and on refresh, and each shot lowers it unless isPower skips the decrement.
        /// </summary>
        protected int countBullet;
        /// <summary>
        /// Derived attack stats. damagePlayer is 100 plus the skin bonus. The gun and weapon
        /// figures add their table damage to it and then add percentDmg percent, as SetDataWeapon
        /// shows.
        /// </summary>
        protected int damagePlayer, damageSkin, damagePlayerGun, damagePlayerWp, percentDmg, dodge, maxEff;
        protected int numberCoin;

        protected float speed = 4f;
        protected float maxBulletGun = 0f;
        /// <summary>
        /// HealthMaxPlayer is the value that hits lower and buffs raise, while currentHealth keeps
        /// the full amount. getHit_Enemy subtracts from the first and divides the health bar step
        /// by the second.
        /// </summary>
        protected float HealthMaxPlayer, healthSkin, currentHealth, percentHp;
        /// <summary>
        /// Scratch value for the horizontal distance in DayEnemy. It is also sent in the stream.
        /// </summary>
        protected float distance;
        /// <summary>
        /// Seconds a charging gun's attack has been held. Under 0.4 s counts as a tap, from 0.4 s
        /// the charge loop starts, and gun 5 reaches full charge at 2 s.
        /// </summary>
        protected float crrTime;
        /// <summary>
        /// atkSpeedWp and atkSpeedGun are the Spine time scales in use, which the Lion zodiac can
        /// raise. The crr copies keep the base values that SetCrrAttackSpeed restores.
        /// </summary>
        protected float atkSpeedWp;
        protected float atkSpeedGun;
        protected float crrAtkSpeedWp;
        protected float crrAtkSpeedGun;
        protected float percentatkSpeed;

        /// <summary>
        /// Per-gun value, indexed by idGun, copied into cdGun whenever a gun is set. TinhBullet
        /// uses cdGun as the delay between ammo icon refreshes.
        /// </summary>
        protected float[] timeCdgun = new float[7] {1.5f, 1.2f, 4f, 7f, 1.5f, 1.8f, 1.5f};
        protected float cdGun = 0f;
        protected float currentSpeed;

        /// <summary>
        /// Slot 0 holds the melee weapon skeleton and slot 1 the gun skeleton, both parented to
        /// this object. The one that matches isGun is the one shown.
        /// </summary>
        protected GameObject[] playerchild = new GameObject[2];

        /// <summary>
        /// Skill buttons, each with an IconSkillController for cooldowns. Index 2 is hidden while
        /// the weapon id is 0.
        /// </summary>
        public GameObject[] allSkill;

        public GameObject bullet1;
        public GameObject bullet2;
        public GameObject bulletMusic1;
        public GameObject bulletMusic2;
        public GameObject laze;
        public GameObject skill2Double;
        public GameObject skill3Xoay;
        public GameObject skill1SwordAndShield;
        public GameObject lightright, lightleft, lightThumb;
        public GameObject systemBullet;
        /// <summary>
        /// Sixteen ammo icons that Checkbangdan switches on and off. The array must hold at least
        /// 16 entries.
        /// </summary>
        public GameObject[] bulletGunAll;
        /// <summary>
        /// Extra object taken from the weapon's SpecialPlayer component, only for weapons 1, 2 and
        /// 5. Update and the skill branches show or hide it.
        /// </summary>
        protected GameObject special;
        public GameObject tmC;
        public GameObject tmG;
        public Transform Shadow;

        public Transform btnAtk;
        public Transform btnGun;

        /// <summary>
        /// Networked charge effect created when a gun charge loop starts. The owner destroys it on
        /// release or knockdown.
        /// </summary>
        protected GameObject effRM;
        public GameObject effRockMan;
        protected GameObject tu;

        public tk2dClippedSprite clipPowerGun6;

        public GameObject zodiaceff;

        private int hpEnemyDie ;
        
        private int cdHP;
        public tk2dTextMesh textmeshHP;
        /// <summary>
        /// Set for 10 seconds by a Def pickup; tangthu clears it again.
        /// </summary>
        private bool isDef =false;
        public GameObject effAtk;
        public GameObject effDef;
        public ComBoController combo;
        public ArenaController _arenaController;


        /// <summary>
        /// -1 means no skin. Values of 0 and above index Data.damageSkinArena, Data.hpSkinArena
        /// and, for some ids, Data.specialSkin.
        /// </summary>
        public int skinIDLocal = -1;

        protected int countWeapon = 0;

        /// <summary>
        /// Photon view ID of the last musicAttack2 object, so that Gun6 and ShowBulletMusic2 can
        /// find it and destroy it.
        /// </summary>
        private int localMusicID = 0;
        public PhotonPlayer playerPhoton;
        /// <summary>
        /// 0 or 1. It decides the spawn side, the position clamp, the badge sprite, the name color,
        /// the initial flip and which players a hit ray may damage.
        /// </summary>
        public int team = 0;
        private string _country = "us";
        /// <summary>
        /// When true, getHit_Enemy returns at once and the player takes no damage of any kind.
        /// </summary>
        public bool isMotal;
        /// <summary>
        /// True until a gun is chosen through FixWeapon. While it is set, RefreshData greys out the
        /// gun button and turns off its collider.
        /// </summary>
        public bool isFirst;
        public tk2dSprite _teamIcon;
        public FlagController _flag;
        public Text _namePlayer;
        public tk2dTextMesh _timeHoiSinhTxt;
        /// <summary>
        /// Respawn countdown in seconds. Hoisinh sets it to 10 on the owner, and Update counts it
        /// down and shows it.
        /// </summary>
        private float timeHoiSinh = 0f;
        public tk2dSprite _emo;
        /// <summary>
        /// Set once the gun charge loop has started. The movement branches, jumps, knockdown rolls
        /// and stuns all leave the player alone while it is set.
        /// </summary>
        private bool isFocus1 = false;
        public GameObject blood;
        public GameObject bloodForce;

        /// <summary>
        /// Makes the musicAttack2 stream spawn only once per held gun 6 attack. Gun6 resets it to
        /// 0.
        /// </summary>
        private int count = 0;

        public GameObject bulletRMlv1;
        public GameObject bulletRMlv2;
        public GameObject bulletRMlv3;
       private GameObject music;

       GameObject _shield;
       /// <summary>
       /// Shield hit points and the active flag for the zodiac shield. While isShield is set,
       /// damage goes to healthShield instead of health.
       /// </summary>
       private float healthShield;
       private bool isShield;
       public GameObject skill3Cloud;
        /// <summary>
        /// Set while an attack press is switching from gun to melee. getHit_Enemy does not roll for
        /// a knockdown while it is set.
        /// </summary>
        private bool isChangeSDA = false;

        private GameObject effFire;
        private bool isFire = false;
        private int countFire;
        /// <summary>
        /// While the zodiac power effect is active, most shot paths skip the ammo decrement.
        /// </summary>
        private bool isSock = false, isPower = false;
        private GameObject effSock;
        private bool isSlow = false;
        private GameObject effSlow;
        /// <summary>
        /// Copied onto the child SkeletonGhost's ghostingEnabled every frame; changeSpeed clears
        /// it.
        /// </summary>
        private bool isGhost;
        /// <summary>
        /// Duration of the Lion and power zodiac effects. Start reads it once from
        /// Data.Constellation2 for zodiac ids 0 and 3, at the current zodiac level.
        /// </summary>
        private float timeS;
        /// <summary>
        /// comboTimes counts kills credited to this player, each within 4 seconds of the previous
        /// one. EndCombo clears both values.
        /// </summary>
        private int timeDead = 0;
        private int comboTimes = 0;
        
        /// <summary>
        /// Sets up a fresh player with weapon 0, gun 0 and no skin. It computes the stats, builds
        /// both child skeletons and hooks the Spine callbacks, then starts the ammo icon refresh.
        /// The order matters: SetDataPlayer fills maxBulletGun before countBullet is copied from
        /// it.
        /// </summary>
        private void Start()
        {
idWp = 0;
            idGun = 0;
            skinIDLocal = -1;
            isFirst = true;
            // The gun ammo icons stay hidden until the player switches to the gun.
            systemBullet.SetActive(false);

            if (idWp == 0)
            {
                // Outside the arena, or for the local player's own copy, the third skill button is
                // hidden because weapon 0 has no third skill.
                if (!GameManager.isArena || photonView.isMine)
                {
                    allSkill[2].SetActive(false);
                }
            }

            SetDataPlayer();
            // SetskeletonData already subscribes the handlers. DisPlayer removes them and OnPlayer
            // adds them back on the active child, so each handler runs only once per Spine event.
            SetskeletonData();
            DisPlayer();
            OnPlayer();
            // Only the local player, or any player outside the arena, shows the HP text.
            if (!GameManager.isArena || photonView.isMine)
            {
                SettextHP();
            }

            // Truncates the float maximum. On remote copies maxBulletGun is still 0 at this point,
            // because SetDataPlayer only runs for the owner; the stream fills it later.
            countBullet = (int) maxBulletGun;
            // Zodiac ids 0 and 3 are the timed effects handled by AfterLion and AfterPower, so
            // only they need a duration.
            if (GameManager.idZodiac == 0)
            {
                timeS = Data.Constellation2[0][GameManager.levelZodiac[0]];
            }
            else if (GameManager.idZodiac == 3)
            {
                timeS = Data.Constellation2[3][GameManager.levelZodiac[3]];
            }
            // Starts the self-repeating ammo icon refresh after one second; TinhBullet schedules
            // itself again every cdGun seconds.
            Invoke("TinhBullet", 1);
                // Adds this player to the shared static list; RemovePlayer takes an entry out
                // again.
                ArenaController.listPlayerArena.Add(this);
        }

        /// <summary>
        /// Subscribes the kill handler to Photon events. The matching removal in OnDisable stops a
        /// disabled player from handling kills and prevents a second subscription when it is
        /// enabled again.
        /// </summary>
        private void OnEnable()
        {
            PhotonNetwork.OnEventCall += OnEventDead;
        }

        private void OnDisable()
        {
            PhotonNetwork.OnEventCall -= OnEventDead;
        }

        /// <summary>
        /// Broadcasts the emote to every client, this one included, through ShowNetEmo.
        /// </summary>
        public void ShowEmo(int indexEmo)
        {
            photonView.RPC("ShowNetEmo", PhotonTargets.All, indexEmo);
        }

        /// <summary>
        /// Shows the emote sprite named after its index and hides it after 3 s. The pending hide is
        /// cancelled first, so a new emote restarts the full 3 seconds.
        /// </summary>
        [PunRPC]
        private void ShowNetEmo(int indexEmo)
        {
            _emo.gameObject.SetActive(true);
            CancelInvoke("HideEmo");
            _emo.SetSprite(indexEmo.ToString());
            Invoke("HideEmo", 3f);
        }

        

        void HideEmo()
        {
            _emo.gameObject.SetActive(false);
        }

        /// <summary>
        /// Sends the local user's name and the new team to all clients, then starts the country
        /// flag lookup for this player.
        /// </summary>
        public void SetTeam(int teamNew)
        {
            photonView.RPC("SetName", PhotonTargets.All, GameManager.userName, teamNew);
            photonView.RPC("SetTeamCurrent", PhotonTargets.All, teamNew);
            GetFlag();
        }
        
        /// <summary>
        /// Team 0 gets the "bolt-shield" badge; any other value gets "winged-sword".
        /// </summary>
        [PunRPC]
        public void SetTeamCurrent(int teamnew)
        {
            this.team = teamnew;
            if (this.team == 0)
            {
                _teamIcon.SetSprite("bolt-shield");
            }
            else
            {
                _teamIcon.SetSprite("winged-sword");
            }
        }

        /// <summary>
        /// Removes the given player, which need not be this one, from the shared static list.
        /// </summary>
        public void RemovePlayer(PlayerArena _playerRemove)
        {
            ArenaController.listPlayerArena.Remove(_playerRemove);
        }

        /// <summary>
        /// Runs FixWeapon on every client, so that all copies rebuild the same skeleton and stats.
        /// </summary>
        public void ChangeWeapon(int type, int index)
        {
            photonView.RPC("FixWeapon", PhotonTargets.All, type, index);
        }

        /// <summary>
        /// Only changes this copy; the stream carries isMotal to the other copies.
        /// </summary>
        public void ChangeMortal(bool _isMotal)
        {
            this.isMotal = _isMotal;
        }

        /// <summary>
        /// type selects what changes: 0 is the melee weapon, 1 the gun and 2 the skin. Each case
        /// recomputes the matching stats, then the skeletons are rebuilt, ammo is refilled after a
        /// gun change, and CheckFinish clears any action in progress.
        /// </summary>
        [PunRPC]
        private void FixWeapon(int type, int index)
        {
            if (type == 0)
            {
                idWp = index;
                // The skill buttons belong to the local player, so only the owner updates them.
                // Weapon 0 hides the third button and every other weapon shows it.
                if (photonView.isMine)
                {
                    if (index > 0)
                    {
                        allSkill[2].SetActive(true);
                    }
                    else
                    {
                        allSkill[2].SetActive(false);
                    }

                    for (int i = 0; i < allSkill.Length; i++)
                    {
                        allSkill[i].GetComponent<IconSkillController>().ChangeButtonSkill(index);
                    }
                }

                SetDataWeapon();
            }
            else if (type == 1)
            {
                // Choosing a gun ends the isFirst state and brings the greyed gun button back to
                // full alpha with its collider on.
                if (btnGun != null)
                {
                    btnGun.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);
                    btnGun.GetComponent<BoxCollider>().enabled = true;
                }

                idGun = index;
                isFirst = false;
                // Sets the icon refresh delay for the new gun, so TinhBullet's next scheduled call
                // uses it.
                cdGun = timeCdgun[idGun];

                SetDataWeapon();
            }
            else if (type == 2)
            {
                // A skin change recomputes health, which also refills it and resets both bars to
                // full.
                skinIDLocal = index;
                SetDataSkin();
            }

            SetskeletonDataArena();
            if (type == 1)
            {
                // A new gun starts with a full magazine taken from its own maximum.
                countBullet = (int) maxBulletGun;
            }

            // Ends whatever animation was running, so the new skeleton starts in idle.
            CheckFinish();
        }

        /// <summary>
        /// Full state push, used after a respawn and for players who join late. It clears every
        /// action flag, applies the loadout, team and name, and rebuilds the stats and skeletons.
        /// clipRect is the health bar's x offset, where 0 shows a full bar.
        /// </summary>
        [PunRPC]
        private void RefreshData(int _idWp, int _idGun, int Skin, bool _isGun, bool _isFirst, int _team, string _name, float clipRect)
        {
            Run = -1;
            isAttack = false;
            isJump = false;
            isSkill2 = false;
            isSkill1 = false;
            isSkill3 = false;
            isSwap = false;
            isNga = false;
            isFocus1 = false;
            isSock = false;
            idWp = _idWp;
            idGun = _idGun;
            isFirst = _isFirst;
            isGun = _isGun;
            this.skinIDLocal = Skin;
            this.team = _team;
            // Called directly rather than by RPC, because this method already runs on every
            // receiving client.
            SetTeamCurrent(team);
            SetName(_name, team);
            if (isGun)
            {
                systemBullet.SetActive(true);
            }
            else
            {
                systemBullet.SetActive(false);
            }

            cdGun = timeCdgun[idGun];
            // A player who has not chosen a gun yet gets the gun button at half alpha with its
            // collider off.
            if (isFirst)
            {
                if (btnGun != null)
                {
                    btnGun.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0.5f);
                    btnGun.GetComponent<BoxCollider>().enabled = false;
                }
            }

            SetDataPlayer();
            SetskeletonDataArena();
            FlipPlayer();
            // Refills ammo from the maximum just computed; on a remote copy that maximum comes
            // from the stream.
            countBullet = (int) maxBulletGun;
            clipHealth.ClipRect = new Rect(clipRect, 0, 1, 1);
            if (clipHealth2 != null)
            {
                clipHealth2.ClipRect = new Rect(clipRect, 0, 1, 1);
            }
        }

        /// <summary>
        /// Only redraws the ammo icons and never adds ammo. While cdGun is still 0, the next call
        /// is scheduled with no delay.
        /// </summary>
        void TinhBullet()
        {
            Checkbangdan();
            Invoke("TinhBullet", cdGun);
        }

        /// <summary>
        /// Maps the ammo ratio onto 16 icons, rounding up in steps of 1/16. With 7 of 10 bullets
        /// the ratio is 0.7, which is above 11/16 (0.6875) but not above 12/16, so 11 icons show. A
        /// ratio of 1 or more shows all 16.
        /// </summary>
        void Checkbangdan()
        {
            float bulletPer;
            int numberBullet = 0;
            // If maxBulletGun is 0, any remaining ammo gives infinity and shows 16 icons. 0/0
            // gives NaN, which fails every comparison and falls through to 0.
            bulletPer = (float) countBullet / maxBulletGun;
            if (bulletPer >= 1f)
            {
                numberBullet = 16;
            }
            else if (bulletPer > 15f / 16f)
            {
                numberBullet = 15;
            }
            else if (bulletPer > 0.875f)
            {
                numberBullet = 14;
            }
            else if (bulletPer > 13f / 16f)
            {
                numberBullet = 13;
            }
            else if (bulletPer > 0.75f)
            {
                numberBullet = 12;
            }
            else if (bulletPer > 11f / 16f)
            {
                numberBullet = 11;
            }
            else if (bulletPer > 10f / 16f)
            {
                numberBullet = 10;
            }
            else if (bulletPer > 9f / 16f)
            {
                numberBullet = 9;
            }
            else if (bulletPer > 0.5f)
            {
                numberBullet = 8;
            }
            else if (bulletPer > 7f / 16f)
            {
                numberBullet = 7;
            }
            else if (bulletPer > 6f / 16f)
            {
                numberBullet = 6;
            }
            else if (bulletPer > 5f / 16f)
            {
                numberBullet = 5;
            }
            else if (bulletPer > 0.25f)
            {
                numberBullet = 4;
            }
            else if (bulletPer > 3f / 16f)
            {
                numberBullet = 3;
            }
            else if (bulletPer > 2f / 16f)
            {
                numberBullet = 2;
            }
            else if (bulletPer > 1f / 16f)
            {
                numberBullet = 1;
            }
            else
            {
                numberBullet = 0;
            }

            // Shows the first numberBullet icons and hides the rest, walking all 16 slots.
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

        /// <summary>
        /// Recomputes damage, ammo capacity and effect chance after a weapon or gun change,
        /// applying skin percentages first; it does not touch health. Skin ids other than 0, 2, 3,
        /// 5, 6, 7 and 8 set no percentage, so a value set by an earlier skin stays in place.
        /// </summary>
        void SetDataWeapon()
        {
            if (skinIDLocal >= 0)
            {
                damageSkin = Data.damageSkinArena[skinIDLocal][0];
                switch (skinIDLocal)
                {
                    case 0:
                        percentatkSpeed = Data.specialSkin[0][0];
                        break;

                    case 2:
                        percentHp = Data.specialSkin[2][0];
                        break;

                    case 3:
                        percentHp = Data.specialSkin[3][0];
                        break;
                    case 5:
                        percentDmg = Data.specialSkin[5][0];
                        break;
                    case 6:
                        percentDmg = Data.specialSkin[6][0];
                        break;
                    case 7:
                        percentHp = Data.specialSkin[7][0];
                        break;

                    case 8:
                        percentDmg = Data.specialSkin[8][0];
                        break;
                }
            }

            // Example: damageSkin 50 and a gun table damage of 30 give 150 and then 180. With
            // percentDmg 10 the integer step adds 18, for 198.
            damagePlayer = 100 + damageSkin;
            damagePlayerGun = damagePlayer + Data.damageGunArena[idGun][0];
            damagePlayerGun = damagePlayerGun + (damagePlayerGun * percentDmg / 100);
            // Gun 3 triples its damage after the percent bonus, so 198 becomes 594.
            if (idGun == 3)
            {
              damagePlayerGun =  damagePlayerGun * 3;
            }

            maxBulletGun = Data.numberBulletGun[idGun][0];
            // The weapon damage follows the same steps with the weapon table but without any
            // tripling.
            damagePlayerWp = damagePlayer + Data.damageWpArena[idWp][0];
            damagePlayerWp = damagePlayerWp + (damagePlayerWp * percentDmg / 100);
            // maxEff is a percent chance, checked in CheckEffWhenAttack.
            maxEff = Data.EffChanceWp[idWp][0];

            // currentSpeed is the base speed that the stun, slow and death handlers restore.
            currentSpeed = speed;
        }

        /// <summary>
        /// Recomputes health from the skin and resets both bars to full. The damage fields are left
        /// to SetDataWeapon, which FixWeapon does not call for skins.
        /// </summary>
        void SetDataSkin()
        {
            if (skinIDLocal >= 0)
            {
                damageSkin = Data.damageSkinArena[skinIDLocal][0];
                healthSkin = Data.hpSkinArena[skinIDLocal][0];
                switch (skinIDLocal)
                {
                    case 0:
                        percentatkSpeed = Data.specialSkin[0][0];
                        break;

                    case 2:
                        percentHp = Data.specialSkin[2][0];
                        break;

                    case 3:
                        percentHp = Data.specialSkin[3][0];
                        break;
                    case 5:
                        percentDmg = Data.specialSkin[5][0];
                        break;
                    case 6:
                        percentDmg = Data.specialSkin[6][0];
                        break;
                    case 7:
                        percentHp = Data.specialSkin[7][0];
                        break;

                    case 8:
                        percentDmg = Data.specialSkin[8][0];
                        break;
                }
            }

            // Mathf.Pow(1, 1.4f) is always 1, so the base is 2000 + 500 = 2500 before the skin
            // bonus. With healthSkin 300 and percentHp 10 the result is 2800 + 280 = 3080.
            HealthMaxPlayer = 2000 + (int) (500 * Mathf.Pow(1, 1.4f)) + healthSkin;
            HealthMaxPlayer = HealthMaxPlayer + (int) (HealthMaxPlayer * percentHp / 100f);
            // Current and full health start equal, so the first hit is measured against the full
            // value.
            currentHealth = HealthMaxPlayer;

            clipHealth.ClipRect = new Rect(0, 0, 1, 1);
            if (clipHealth2 != null)
            {
                clipHealth2.ClipRect = new Rect(0, 0, 1, 1);
            }
        }

        /// <summary>
        /// Owner-only stat pass used at start and on refresh, covering skin bonuses, health,
        /// damage, ammo capacity and effect chance. Remote copies leave their fields unchanged here
        /// and take these values from the stream.
        /// </summary>
        protected void SetDataPlayer()
        {
            if (photonView.isMine)
            {
                if (skinIDLocal >= 0)
                {
                    damageSkin = Data.damageSkinArena[skinIDLocal][0];
                    healthSkin = Data.hpSkinArena[skinIDLocal][0];
                    switch (skinIDLocal)
                    {
                        case 0:
                            percentatkSpeed = Data.specialSkin[0][0];
                            break;
                        case 2:
                            percentHp = Data.specialSkin[2][0];
                            break;
                        case 3:
                            percentHp = Data.specialSkin[3][0];
                            break;
                        case 5:
                            percentDmg = Data.specialSkin[5][0];
                            break;
                        case 6:
                            percentDmg = Data.specialSkin[6][0];
                            break;
                        case 7:
                            percentHp = Data.specialSkin[7][0];
                            break;
                        case 8:
                            percentDmg = Data.specialSkin[8][0];
                            break;
                    }
                }

                HealthMaxPlayer = 2000 + (int) (500 * Mathf.Pow(1, 1.4f)) + healthSkin;
                HealthMaxPlayer = HealthMaxPlayer + (int) (HealthMaxPlayer * percentHp / 100f);
                damagePlayer = 100 + damageSkin;
                damagePlayerGun = damagePlayer + Data.damageGunArena[idGun][0];
                damagePlayerGun = damagePlayerGun + (damagePlayerGun * percentDmg / 100);
                if (idGun == 3)
                {
                    damagePlayerGun =  damagePlayerGun * 3;
                }

                maxBulletGun = Data.numberBulletGun[idGun][0];
                damagePlayerWp = damagePlayer + Data.damageWpArena[idWp][0];
                damagePlayerWp = damagePlayerWp + (damagePlayerWp * percentDmg / 100);
                maxEff = Data.EffChanceWp[idWp][0];

                currentHealth = HealthMaxPlayer;
                currentSpeed = speed;
            }
        }


        /// <summary>
        /// Creates both child skeletons from Resources at start and sets their time scales. It
        /// parents them at this object's origin and shows the one that matches isGun, then hooks
        /// the Spine callbacks on it.
        /// </summary>
        protected void SetskeletonData()
        {
            playerchild[0] = Instantiate(Resources.Load("Wp/" + idWp)) as GameObject;
            playerchild[1] = Instantiate(Resources.Load("Gun/" + idGun)) as GameObject;
            // The table speeds are percentages: a table value of 100 plus a 20 skin bonus gives a
            // time scale of 1.2.
            atkSpeedGun = (Data.atkSpeedGun[idGun][0] + percentatkSpeed) / 100f;
            crrAtkSpeedGun = atkSpeedGun;

            atkSpeedWp = (Data.atkSpeedWp[idWp][0] + percentatkSpeed) / 100f;
            crrAtkSpeedWp = atkSpeedWp;
            playerchild[0].GetComponent<Spine.Unity.SkeletonAnimation>().timeScale = crrAtkSpeedWp;

            playerchild[1].GetComponent<Spine.Unity.SkeletonAnimation>().timeScale = crrAtkSpeedGun;
            for (int i = 0; i < 2; i++)
            {
                if (playerchild[i] != null)
                {
                    playerchild[i].transform.parent = transform;
                    playerchild[i].transform.localPosition = Vector3.zero;
                    playerchild[i].transform.localScale = Vector3.one;
                }
            }

            // Only weapons 1, 2 and 5 have a SpecialPlayer component with an extra object.
            if (idWp == 2 || idWp == 1 || idWp == 5)
            {
                special = playerchild[0].GetComponent<SpecialPlayer>().special;
            }

            if (isGun)
            {
                playerchild[0].SetActive(false);
                playerchild[1].SetActive(true);
                skeletonAnimationHead = playerchild[1].GetComponent<Spine.Unity.SkeletonAnimation>();
                skeletonAnimationHead.state.Complete += AnimationComplete;
                skeletonAnimationHead.state.Event += ActiveSkill;
            }
            else
            {
                playerchild[1].SetActive(false);
                playerchild[0].SetActive(true);
                skeletonAnimationHead = playerchild[0].GetComponent<Spine.Unity.SkeletonAnimation>();
                skeletonAnimationHead.state.Complete += AnimationComplete;
                skeletonAnimationHead.state.Event += ActiveSkill;
            }
            // Team 1 starts facing the other way.
            if (team == 1)
            {
                FlipPlayer();
            }
                
        }

        /// <summary>
        /// Rebuilds the child skeletons after a loadout change. It first unhooks the Spine
        /// callbacks from the old active skeleton, then replaces the children and applies the time
        /// scales and skin to both. Finally it hooks the callbacks onto whichever child is now
        /// active.
        /// </summary>
        protected void SetskeletonDataArena()
        {
			DisPlayer();
            // The weapon child is replaced only when its name differs from the wanted id.
            if (playerchild[0] != null && playerchild[0].name != idWp.ToString())
            {
                if (playerchild[0] != null)
                {
                    Destroy(playerchild[0]);
                }

                playerchild[0] = Instantiate(Resources.Load("Wp/" + idWp)) as GameObject;
            }

                // The gun child is destroyed, and the check below then decides whether a new one
                // is loaded from Resources.
                if (playerchild[1] != null)
                {
                    Destroy(playerchild[1]);
                }
                if (playerchild[1] == null || playerchild[1].name != idGun.ToString())
                {
                    playerchild[1] = Instantiate(Resources.Load("Gun/" + idGun)) as GameObject;     
                }

            // Only the owner recalculates the speeds. Other copies keep the crr values they
            // already hold.
            if (photonView.isMine)
            {
                atkSpeedWp = (Data.atkSpeedWp[idWp][0] + percentatkSpeed) / 100f;
                crrAtkSpeedWp = atkSpeedWp;
                atkSpeedGun = (Data.atkSpeedGun[idGun][0] + percentatkSpeed) / 100f;
                crrAtkSpeedGun = atkSpeedGun;
            }

            if (playerchild[0] != null)
            {
                playerchild[0].GetComponent<Spine.Unity.SkeletonAnimation>().timeScale = crrAtkSpeedWp;
               // The skin is applied to both children, so a later switch between weapon and gun
               // shows the same outfit.
               playerchild[0].GetComponent<EquipmentClothes>().EquipmentSet(skinIDLocal);
            }
            if (playerchild[1] != null)
            {
                playerchild[1].GetComponent<Spine.Unity.SkeletonAnimation>().timeScale = crrAtkSpeedGun;
                playerchild[1].GetComponent<EquipmentClothes>().EquipmentSet(skinIDLocal);
            }
            
            for (int i = 0; i < 2; i++)
            {
                if (playerchild[i] != null)
                {
                    playerchild[i].transform.parent = transform;
                    playerchild[i].transform.localPosition = Vector3.zero;
                    playerchild[i].transform.localScale = Vector3.one;
                }
            }

            // With the gun chosen and present, the melee child is hidden and the callbacks move to
            // the gun skeleton.
            if (isGun && playerchild[1] != null)
            {
                playerchild[0].SetActive(false);
                playerchild[1].SetActive(true);
                skeletonAnimationHead = playerchild[1].GetComponent<Spine.Unity.SkeletonAnimation>();
                skeletonAnimationHead.state.Complete += AnimationComplete;
                skeletonAnimationHead.state.Event += ActiveSkill;
            }
            else
            {
                if (playerchild[1] != null)
                {
                    playerchild[1].SetActive(false);
                }

                if (playerchild[0] != null)
                {
                    playerchild[0].SetActive(true);
                    skeletonAnimationHead = playerchild[0].GetComponent<Spine.Unity.SkeletonAnimation>();
                    skeletonAnimationHead.state.Complete += AnimationComplete;
                    skeletonAnimationHead.state.Event += ActiveSkill;
                }
            }

            // The extra object is only fetched when the weapon child actually has a SpecialPlayer
            // component.
            if (idWp == 2 || idWp == 1 || idWp == 5)
            {
                if (playerchild[0] != null)
                {
                    if (playerchild[0].GetComponent<SpecialPlayer>() != null)
                    {
                        special = playerchild[0].GetComponent<SpecialPlayer>().special;
                    }
                }
            }

            if (team == 1)
            {
                FlipPlayer();
            }
        }

        /// <summary>
        /// Runs on every copy. The owner also updates the respawn timer and shadow, and every copy
        /// clamps its position and turns the action flags into animation and velocity. The checks
        /// run in a fixed order: movement, attack, jump, then the three skills, and each branch
        /// excludes the states that would conflict with it.
        /// </summary>
        private void Update()
        {
            // Once the match has ended, nothing moves or animates.
            if (_arenaController != null && _arenaController.isEnd)
            {
                return;
            }

            if (photonView.isMine)
            {
                if (timeHoiSinh > 0)
                {
                    timeHoiSinh -= Time.deltaTime;
                    // Shows whole seconds left; 7.6 shows as 7.
                    _timeHoiSinhTxt.text = (int) timeHoiSinh + string.Empty;
                }
                else
                {
                    _timeHoiSinhTxt.text = "0";
                }

                // The shadow follows x at a fixed ground height.
                Shadow.position =
                new Vector3(transform.position.x, -2.55f,
                    0);
            }

            // Team 0 is clamped to x from -16 to 20 and team 1 to -12 to 24. z is set to a
            // hundredth of x.
            if (team == 0)
            {
                transform.position = new Vector3(Mathf.Clamp(transform.position.x, -16f, 20f),
                    transform.position.y, transform.position.x * .01f);
            }
            else
            {
                transform.position = new Vector3(Mathf.Clamp(transform.position.x, -12f, 24f),
                    transform.position.y, transform.position.x * .01f);
            }

            // Dead or knocked-down players skip the whole action state machine, ammo text
            // included.
            if (!isDeath && !isNga)
            {
                textMeshBullet.text = countBullet + " / " + maxBulletGun.ToString();
                textMeshBullet.Commit();

                // Moving right while no skill, swap, fall, charge or stun is active.
                if (Run == 1 && !isSkill2 && !isSkill1 && !isSkill3 && !isSwap && !isNga && !isFocus1 && !isSock)
                {
                        // Weapons 1 and 2 hide their extra object while running. Weapon 5 shows it
                        // on the ground and hides it in the air.
                        if (idWp == 2 || idWp == 1)
                        {
                            if (special != null)
                            {
                                special.SetActive(false);
                            }
                        }
                        else if (idWp == 5)
                        {
                            if (!isJump)
                            {
                                if (special != null)
                                {
                                    special.SetActive(true);
                                }
                            }
                            else if (special != null)
                            {
                                special.SetActive(false);
                            }
                        }

                        skeletonAnimationHead.skeleton.flipX = false;
                        // An attack in progress holds the player in place, so velocity is only set
                        // without one.
                        if (!isAttack)
                        {
                            rigi.velocity = new Vector2(speed, rigi.velocity.y);
                            if (!isJump)
                            {
                                SetAnim("run", true);
                            }
                        }
                    }
                    else if (Run == 0 && !isSkill2 && !isSkill1 && !isSkill3 && !isSwap && !isNga && !isFocus1 &&
                             !isSock)
                    {
                        if (idWp == 2 || idWp == 1)
                        {
                            if (special != null)
                            {
                                special.SetActive(false);
                            }
                        }

                        if (idWp == 5 && !isJump)
                        {
                            if (special != null)
                            {
                                special.SetActive(true);
                            }
                        }

                        skeletonAnimationHead.skeleton.flipX = true;
                        if (!isAttack)
                        {
                            rigi.velocity = new Vector2(-speed, rigi.velocity.y);
                            if (!isJump)
                            {
                                SetAnim("run", true);
                            }
                        }
                    }
                    else if (Run == -1 && !isAttack && !isJump && !isSkill2 && !isSkill1 && !isSkill3 && !isSwap &&
                             !isNga &&
                             !isFocus1
                             && !isSock)
                    {
                        if (idWp == 2 || idWp == 1)
                        {
                            if (special != null)
                            {
                                special.SetActive(false);
                            }
                        }
                        else if (idWp == 5)
                        {
                            if (special != null)
                            {
                                special.SetActive(false);
                            }
                        }

                        SetAnim("idle", true);
                        rigi.velocity = new Vector2(0, rigi.velocity.y);
                    }

                    // Starts the next attack step. Because isComplete becomes true once a step
                    // starts and only a new press clears it, a held isAttack does not restart the
                    // animation every frame.
                    if (isAttack && !isSkill1 && !isSkill2 && !isSkill3 && !isAttacking && !isSwap && !isNga && !isFocus1
                        && !isSock)
                    {
                        if (!isGun) //arme
                        {
                            // The skeleton is turned toward isright before every attack.
                            FlipPlayer();
                            if (idWp == 2 || idWp == 1)
                            {
                                if (special != null)
                                {
                                    special.SetActive(true);
                                }
                            }

                            // First step of a combo: a ground attack, or, inside the jump window,
                            // a mid-air attack. The mid-air attack freezes the body and turns
                            // gravity off until its attack or down event drops it again.
                            if (numberAttack == 0 && !chuyen)
                            {
                                if (!isJump && !isJumping)
                                {
                                    SetAnim("attack1", false);
                                }
                                else if (isJump && isJumping)
                                {
                                    rigi.velocity = Vector2.zero;
                                    rigi.gravityScale = 0.0f;
                                    SetAnim("jumpatt1", false);
                                }

                                isComplete = true;
                            }
                            else if (numberAttack == 1 && chuyen && !isComplete)
                            {
                                SetAnim("attack2", false);
                                isComplete = true;
                            }
                            else if (numberAttack == 2 && chuyen && !isComplete)
                            {
                                SetAnim("attack3", false);
                                isComplete = true;
                            }
                            else if (numberAttack == 3 && chuyen && !isComplete)
                            {
                                SetAnim("attack4", false);
                                isComplete = true;
                            }
                            else if (!isComplete)
                            {
                                SetAnim("attack1", false);
                            }
                        }
                        else //gun
                        {
                            FlipPlayer();
                            if (numberAttack == 0 && !chuyen)
                            {
                                // For guns other than 6, a press with less than 0.4 s of charge
                                // plays attack1. Past 0.4 s the attack2 charge loop starts once,
                                // guarded by isFocus1, and the owner spawns the networked charge
                                // effect on the facing side.
                                if (!isJump && !isJumping)
                                {
                                    if (idGun != 6)
                                    {
                                        if (crrTime < 0.4f)
                                        {
                                            SetAnim("attack1", false);
                                        }
                                        else
                                        {
                                            if (!isFocus1)
                                            {
                                                isFocus1 = true;
                                                SetAnim("attack2", true);
                                                if (photonView.isMine)
                                                {
                                                    if (isright)
                                                    {
                                                        effRM = PhotonNetwork.Instantiate(
                                                            "Arena/BulletPlayer/tu",
                                                            transform.position + new Vector3(0.475f, 0.67f, 0f),
                                                            Quaternion.identity, 0);
                                                    }
                                                    else
                                                    {
                                                        effRM = PhotonNetwork.Instantiate(
                                                            "Arena/BulletPlayer/tu",
                                                            transform.position + new Vector3(-0.475f, 0.67f, 0f),
                                                            Quaternion.identity, 0);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Gun 6 switches between the tap and loop animations and
                                        // spawns no charge effect here.
                                        if (crrTime < 0.4f)
                                        {
                                            SetAnim("attack1", false);
                                        }
                                        else
                                        {
                                            SetAnim("attack2", true);
                                        }
                                    }

                                    // Firing on the ground stops all movement.
                                    rigi.velocity = Vector2.zero;
                                }

                                isComplete = true;
                            }
                            else if (numberAttack == 1 && chuyen && !isComplete)
                            {
                                SetAnim("attack2", false);
                                isComplete = true;
                            }
                            else if (numberAttack == 2 && chuyen && !isComplete)
                            {
                                SetAnim("attack3", false);
                                isComplete = true;
                            }
                            else if (!isComplete)
                            {
                                SetAnim("attack1", false);
                            }
                        }
                    }

                    // A jump starts only after the previous action has completed. It adds an
                    // upward force of 350, and setting isComplete false keeps the force from being
                    // added again on the next frame.
                    if (isJump && !isSkill1 && !isSkill2 && !isSkill3 && !isAttack && isComplete && !isSwap && !isNga &&
                        !isFocus1)
                    {
                        SetAnim("jump", false);
                        isComplete = false;
                        rigi.AddForce(Vector2.up * 350);
                    }

                    // Skills play once. Weapons 1 and 2 show their extra object and weapon 5 hides
                    // it; the animation's events then apply the damage in ActiveSkill.
                    if (isSkill1 && !isSkill2 && !isSkill3 && !isAttack && !isJump && !isSwap)
                    {
                        if (special != null)
                        {
                            if (idWp == 2 || idWp == 1)
                            {
                                special.SetActive(true);
                            }
                            else if (idWp == 5)
                            {
                                special.SetActive(false);
                            }
                        }

                        SetAnim("skill1", false);
                    }


                    if (isSkill2 && !isSkill1 && !isSkill3 && !isAttack && !isJump && !isSwap)
                    {
                        if (special != null)
                        {
                            if (idWp == 2 || idWp == 1)
                            {
                                special.SetActive(true);
                            }
                            else if (idWp == 5)
                            {
                                special.SetActive(false);
                            }
                        }

                        SetAnim("skill2", false);
                    }

                    if (isSkill3 && !isSkill2 && !isSkill1 && !isAttack && !isJump && !isSwap)
                    {
                        if (special != null)
                        {
                            if (idWp == 2 || idWp == 1)
                            {
                                special.SetActive(true);
                            }
                            else if (idWp == 5)
                            {
                                special.SetActive(false);
                            }
                        }

                        SetAnim("skill3", false);
                    }
                
            }

            // Charge time only grows while the gun is charging and the player is not knocked down.
            if (isFocus && !isNga)
            {
                TinhTime();
            }

            // Looks for the ghost effect every frame and copies isGhost onto it when the child has
            // one.
            if (GetComponentInChildren<SkeletonGhost>() != null)
            {
                if (isGhost)
                {
                    GetComponentInChildren<SkeletonGhost>().ghostingEnabled = true;
                }
                else
                {
                    GetComponentInChildren<SkeletonGhost>().ghostingEnabled = false;
                }
            }
        }

        /// <summary>
        /// Adds frame time to crrTime. For gun 5 it also slides the charge bar from x = -1 (empty)
        /// to 0 (full) over 2 s, so at 1 s x is -0.5.
        /// </summary>
        void TinhTime()
        {
            crrTime += Time.deltaTime;
            if (idGun == 5)
            {
                if (crrTime < 2f)
                {
                    clipPowerGun6.ClipRect = new Rect(-1f + crrTime / 2f, 0, 1, 1);
                }
                else
                {
                    clipPowerGun6.ClipRect = new Rect(0f, 0f, 1, 1);
                }
            }
        }

        /// <summary>
        /// Ends a charge. It is called when the player moves or is knocked down, and for gun 6 when
        /// ammo runs out. Gun 5 with at least 0.4 s of charge plays attack3; gun 6 shuts down its
        /// stream effect; any other gun clears the charge a moment later.
        /// </summary>
        public void Gun6()
        {
            if (idGun == 5)
            {
                if (crrTime >= 0.4f)
                {
                    SetAnim("attack3", false);
                }
            }

            if (idGun == 6)
            {
                // Winds the gun 6 stream down gradually. It removes the first child and turns off
                // emission on the root and the remaining particle children, so existing particles
                // fade out, and the owner destroys the networked object found by localMusicID.
                if (music != null)
                {
                    if (music.transform.childCount > 0)
                    {
                        if (music.transform.GetChild(0) != null)
                        {
                            Destroy(music.transform.GetChild(0).gameObject);
                        }
                    }

                    ParticleSystem.EmissionModule _emission0 =
                        music.transform.GetComponent<ParticleSystem>().emission;
                    _emission0.enabled = false;
                    for (int i = 0; i < music.transform.childCount; i++)
                    {
                        if (music.transform.GetChild(i).GetComponent<ParticleSystem>() != null)
                        {
                            ParticleSystem.EmissionModule _emission =
                                music.transform.GetChild(i).GetComponent<ParticleSystem>().emission;
                            _emission.enabled = false;
                        }
                    }

                    GameObject localMusic = PhotonView.Find(localMusicID).gameObject;
                    if (localMusic != null)
                    {
                        if (photonView.isMine)
                        {
                            PhotonNetwork.Destroy(localMusic);
                        }
                    }
                }

                // count 0 lets the next held attack spawn a new musicAttack2.
                count = 0;
                isFocus = false;
                crrTime = 0;
            }
            else
            {
                // Other guns reset crrTime and the charge bar 0.1 s later in EndTime. Cancelling
                // first leaves only one reset pending.
                isFocus = false;
                CancelInvoke("EndTime");
                Invoke("EndTime", 0.1f);
            }
        }

        /// <summary>
        /// Resets the charge time and empties the gun 5 charge bar.
        /// </summary>
        void EndTime()
        {
            crrTime = 0;
            clipPowerGun6.ClipRect = new Rect(-1f, 0, 1, 1);
        }

        /// <summary>
        /// Starts an animation on track 0 only when it is not already playing. Update can therefore
        /// call it every frame without restarting loops.
        /// </summary>
        void SetAnim(string nameAnim, bool loop)
        {
            if (skeletonAnimationHead.AnimationName != nameAnim)
            {
                skeletonAnimationHead.state.SetAnimation(0, nameAnim, loop);
            }
        }

        /// <summary>
        /// Landing on a platform restores normal gravity, which the jump attack turns off, and ends
        /// the current action.
        /// </summary>
        void OnCollisionEnter2D(Collision2D other)
        {

            if (other.gameObject.tag == "Platform")
            {
                rigi.gravityScale = 2;
                CheckFinish();
            }
        }

        /// <summary>
        /// Handles pickups. Coins and gems add to the GameManager totals and show a floating
        /// number, while Def and Dmg start timed buffs. Cancelling the pending end before invoking
        /// again means a second pickup restarts the timer instead of ending the buff early.
        /// </summary>
        void OnTriggerEnter2D(Collider2D other)
        {
            if (other.gameObject.tag == "Coin")
            {
                AudioController.Instance.SoundCoin();
                // The coin amount comes from the pickup itself; a gem always counts as 2.
                int coindrop = other.gameObject.GetComponent<CoinDrop>().numberCoin;
                GameObject tm = Instantiate(tmC,
                    transform.position + new Vector3(Random.Range(-.5f, .5f), Random.Range(.4f, .8f), 0),
                    Quaternion.identity);
                tm.GetComponent<TextmeshBlood>().blood = coindrop;
                GameManager.coinDrop += coindrop;
                GameManager.totalCoin += coindrop;
                Destroy(other.gameObject);
            }
            else if (other.gameObject.tag == "Gem")
            {
                AudioController.Instance.SoundGem();

                Instantiate(tmG,
                    transform.position + new Vector3(Random.Range(-.5f, .5f), Random.Range(.4f, .8f), 0),
                    Quaternion.identity);

                GameManager.gemDrop += 2;
                GameManager.totalGem += 2;
                Destroy(other.gameObject);
            }
            else if (other.gameObject.tag == "Def")
            {
                AudioController.Instance.SoundItemDef();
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

        /// <summary>
        /// Spine completion callback. When "fall" finishes, "up" plays unless the player is dead;
        /// when "up" finishes, the knockdown ends. Any finished animation other than run and idle
        /// then ends the action through CheckFinish.
        /// </summary>
        private void AnimationComplete(TrackEntry entry)
        {
            if (entry.animation.name == "up")
            {
                isNga = false;
                isFocus1 = false;
                crrTime = 0;
                // The fallback timer from NgaXuong is no longer needed once the get-up has
                // finished.
                CancelInvoke("EndNga");
            }
            else if (entry.animation.name == "fall")
            {
                if (!isDeath)
                {
                    SetAnim("up", false);
                    crrTime = 0;
                }
            }

            if (entry.animation.name != "run" && entry.animation.name != "idle")
            {
                CheckFinish();
            }
        }

        /// <summary>
        /// Fallback end of a knockdown, 1.5 s after it began, in case the get-up animation has not
        /// finished by then.
        /// </summary>
        private void EndNga()
        {
            isNga = false;
        }


        /// <summary>
        /// Counts a kill on the UI only on the copy whose view ID matches the given id.
        /// </summary>
        [PunRPC]
        void TangKill(int id)
        {
            if (this.photonView.viewID == id)
            {
                _UIGamePlay.countKillArena++;
            }
        }

        /// <summary>
        /// RPC run on every client with the same arguments, so all copies agree. Damage is scaled
        /// by randomDamage and truncated, so 200 × 1.05 gives 210. The hit goes to the shield when
        /// one is up and otherwise to health, unless the player is already down. A roll above 95
        /// (96-99 out of 0-99, 4 in 100) knocks the player down.
        /// </summary>
        [PunRPC]
        public void getHit_Enemy(int damage, int _idPhoton, float randomDamage, int randomNga)
        {
            if (isMotal)
            {
                return;
            }

            float damageR = damage * randomDamage;
            damage = (int) damageR;
            if (!isShield)
            {
                if (!isNga)
                {
                    HealthMaxPlayer -= damage;
                    // The bar moves left by damage divided by full health: 250 damage against 2500
                    // moves x by 0.1. x = 0 is a full bar and -1 an empty one.
                    clipHealth.ClipRect = new Rect(clipHealth.ClipRect.x - damage / currentHealth, 0, 1, 1);
                    if (clipHealth2 != null)
                    {
                        clipHealth2.ClipRect = new Rect(clipHealth2.ClipRect.x - damage / currentHealth, 0, 1, 1);
                    }

                    if (!isDeath)
                    {
                        // Shows the floating damage number and a splash at a random angle; a zero
                        // hit shows neither.
                        if (damage != 0)
                        {
                            GameObject tmD = Instantiate(blood,
                                transform.position + new Vector3(Random.Range(-.3f, .3f), Random.Range(1.8f, 2.8f), 0),
                                Quaternion.identity);
                            tmD.GetComponent<TextmeshBlood>().blood = damage;

                            Instantiate(bloodForce,
                                transform.position + new Vector3(Random.Range(-.1f, .1f), Random.Range(.4f, .8f), 0),
                                Quaternion.Euler(0, 0, Random.Range(0, 360)));
                        }
                    }

                    // No knockdown during skills, a weapon switch, a stun or a gun charge.
                    if (!isSkill1 && !isSkill2 && !isSkill3 && !isChangeSDA && !isSock && !isFocus1)
                    {
                        if (randomNga > 95)
                        {
                            if (!isNga)
                            {
                                NgaXuong();
                            }
                        }
                    }
                }
            }
            else
            {
                // The shield takes the whole hit. When it runs out, EndShield runs at once and its
                // timed call is cancelled.
                healthShield -= damage;
                if (healthShield <= 0)
                {
                    healthShield = 0;
                    CancelInvoke("EndShield");
                    EndShield();
                }
            }

            // Setting isDeath makes the death handling run only once, even if more hits arrive
            // afterwards.
            if (HealthMaxPlayer <= 0f)
            {
                if (!isDeath)
                {
                    isDeath = true;
                    CheckEndDead();
                    if (idWp == 1 || idWp == 2 || idWp == 5)
                    {
                        special.SetActive(false);
                    }

                    // Only the victim's owner reports the kill, and only when a player caused it;
                    // burn ticks from Firerun pass 0. The event carries the victim's team, the
                    // victim's name and the killer's view ID as strings, the order OnEventDead
                    // expects.
                    if (photonView.isMine)
                    {
                        if (_idPhoton != 0)
                        {   
                            string[] _data = new string[3] {
                                team + string.Empty, _namePlayer.text, _idPhoton + string.Empty
                            };
                            byte eventcode = 0;
                            bool reliable = true;
                            PhotonNetwork.RaiseEvent(eventcode, _data, reliable, null);
                        }
                    }

                    // Called locally on each copy, because every copy is already running this RPC.
                    LenBangDemSo();
                }
            }
        }

        /// <summary>
        /// Knocks the player down. It plays fall, releases a gun 6 charge, hides the extra object
        /// and removes the charge effect. EndNga ends the state after 1.5 s if the get-up animation
        /// has not.
        /// </summary>
        private void NgaXuong()
        {
            isNga = true;
            CancelInvoke("EndNga");
            Invoke("EndNga", 1.5f);
            SetAnim("fall", false);
            if (idGun == 6)
            {
                Gun6();
            }

            if (idWp == 1 || idWp == 2 || idWp == 5)
            {
                special.SetActive(false);
            }

            if (effRM != null)
            {
                if (photonView.isMine)
                {
                    PhotonNetwork.Destroy(effRM);
                }
            }

            crrTime = 0;
        }

        /// <summary>
        /// Death handling: plays fall, clears every action flag and starts the respawn coroutine.
        /// </summary>
        [PunRPC]
        void LenBangDemSo()
        {
            SetAnim("fall", false);
            Run = -1;
            isAttack = false;
            isJump = false;
            isSkill2 = false;
            isSkill1 = false;
            isSkill3 = false;
            isSwap = false;
            isNga = false;
            isFocus1 = false;
            isSock = false;
            StartCoroutine(Hoisinh());
        }

        /// <summary>
        /// After 2 s, moves the body to a random point on its team's side (x from -16 to -14, or
        /// from 22 to 24). It then waits 10 s, with a countdown for the owner, and revives the
        /// player. The owner broadcasts RefreshData with the default loadout: weapon 0, gun 0, no
        /// skin, melee, isFirst and a full bar.
        /// </summary>
        IEnumerator Hoisinh()
        {
            yield return new WaitForSeconds(2f);
            if (team == 0)
            {
              transform.position =
                    new Vector3(Random.Range(-16f, -14f), 0.2f,
                        Random.Range(-16f, -14f) * .01f);
                
            }
            else
            {
                    transform.position =
                    new Vector3(Random.Range(22f, 24f), 0.2f,
                        Random.Range(22f, 24f) *  .01f);
            }

            if (photonView.isMine)
            {
                _timeHoiSinhTxt.gameObject.SetActive(true);
                timeHoiSinh = 10f;
            }

            yield return new WaitForSeconds(10f);
            isDeath = false;
            isAttack = false;
            SetAnim("idle", true);
            if (photonView.isMine)
            {
                timeHoiSinh = 0f;
                _timeHoiSinhTxt.gameObject.SetActive(false);
                photonView.RPC("RefreshData", PhotonTargets.All, 0, 0, -1, false, true,team,_namePlayer.text, 0f);
                if (idWp > 0)
                {
                    allSkill[2].SetActive(true);
                }
                else
                {
                    allSkill[2].SetActive(false);
                }

                // Resets the icons of the skill buttons to the weapon id the refresh set.
                for (int i = 0; i < allSkill.Length; i++)
                {
                    allSkill[i].GetComponent<IconSkillController>().ChangeButtonSkill(idWp);
                }
            }
        }

        /// <summary>
        /// Spine event callback where attacks take effect. The event name picks the moment (chuyen,
        /// attack, attack1-3, attackS, down or footstep), and the weapon or gun id plus the playing
        /// animation choose the reach, damage multiple, sound and effect. The multiples use integer
        /// math, so damagePlayerWp 201 × 3 / 2 gives 301.
        /// </summary>
        void ActiveSkill(TrackEntry entry, Spine.Event e)
        {
            // chuyen marks the frame from which the next combo step may start.
            if (e.Data.name == "chuyen")
            {
                numberAttack++;
                chuyen = true;
            }
            else if (e.Data.name == "attack")
            {
                if (!isGun)
                {
                    // The jump attack's hit lets the player fall again, with gravity back on and a
                    // downward force of 200.
                    if (entry.animation.name == "jumpatt1")
                    {
                        isJumping = false;
                        rigi.gravityScale = 2;
                        rigi.AddForce(-Vector2.up * 200);
                        HitEnemyBefore(1.6f, 0, damagePlayerWp, false);
                    }
                    else
                    {
                        if (idWp == 0)
                        {
                            if (entry.animation.name == "skill2")
                            {
                                AudioController.Instance.SoundNoneSkill1();

                                // A reach of 1.6 becomes a ray of 1.6 / 1.2, about 1.33 units,
                                // inside HitEnemyBefore.
                                HitEnemyBefore(1.6f, 3, damagePlayerWp * 3 / 2, true);
                            }
                            else if (entry.animation.name == "skill1")
                            {
                                AudioController.Instance.SoundNoneSkill1();

                                HitEnemyBefore(2.4f, 0, damagePlayerWp * 2 / 3, true);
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
                                HitEnemyBefore(1.8f, 0, damagePlayerWp * 3 / 2, true);
                            }
                            else if (entry.animation.name == "skill3")
                            {
                                if (photonView.isMine)
                                {
                                    // Camera shake only runs for the local player, since CMR
                                    // follows this client's view.
                                    CMR.ShakeCamera();
                                }

                                HitEnemyBefore(1.8f, 0, damagePlayerWp * 4, true);
                            }
                            else if (entry.animation.name == "skill1")
                            {
                                HitEnemyBefore(2f, 0, damagePlayerWp, true);
                                // This skill hits both in front of and behind the player.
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
                                // Pushes the player forward with a force of 70 before the hit.
                                DayPlayer(70);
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
                                HitEnemyBefore(4f, 6, damagePlayerWp * 3 / 2, false);
                            }
                            else if (entry.animation.name == "skill3")
                            {
                                HitEnemyBefore(1.8f, 6, damagePlayerWp * 3 / 2, true);
                            }
                            else
                            {
                                AudioController.Instance.SoundSwordAtk();
                                HitEnemyBefore(1.8f, 0, damagePlayerWp, false);
                            }
                        }
                        else if (idWp == 4)
                        {
                            if (entry.animation.name == "attack4")
                            {
                                AudioController.Instance.SoundXoayRange();
                                HitEnemyBefore(4.5f, 2, damagePlayerWp, false);
                            }
                            else if (entry.animation.name == "skill1")
                            {
                                AudioController.Instance.SoundXoayAtk();

                                // Only the first attack event of this skill moves enemies;
                                // countSkill blocks repeats until CheckFinish.
                                if (countSkill == 0)
                                {
                                    DayEnemy();
                                    countSkill++;
                                }

                                HitEnemyBefore(3.1f, 3, damagePlayerWp, true);
                            }
                            else if (entry.animation.name == "skill2")
                            {
                                AudioController.Instance.SoundXoayAtk();

                                if (countSkill == 0)
                                {
                                    DayPlayer(500f);
                                    countSkill++;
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
                                DayPlayer(90);
                                HitEnemyBefore(2.4f, 1, damagePlayerWp / 2, true);
                                HitEnemyAfter(2.4f, 1, damagePlayerWp / 2, true);
                            }
                            else
                            {
                                HitEnemyBefore(2f, 3, damagePlayerWp, false);
                            }
                        }
                        else if (idWp == 6)
                        {
                            // Skill 3 of weapon 6 creates a local shield object on each client,
                            // offset and mirrored toward the facing side, and tags it with this
                            // player's team.
                            if (entry.animation.name == "skill3")
                            {
                                GameObject sk;
                                if (isright)
                                {
                                    sk = Instantiate(Resources.Load("ShieldSpecial"),
                                        transform.position + new Vector3(.5f, 0, 0), Quaternion.identity) as GameObject;
                                    sk.transform.localScale = new Vector3(-1, 1, 1);
                                }
                                else
                                {
                                    sk = Instantiate(Resources.Load("ShieldSpecial"),
                                        transform.position + new Vector3(-.5f, 0, 0), Quaternion.identity) as GameObject;
                                }

                                sk.GetComponent<ShieldSkillController>().team = this.team;
                            }
                            else if (entry.animation.name == "skill2")
                            {
                                HitEnemyBefore(4f, 0, damagePlayerWp, false);
                            }
                            else
                            {
                                AudioController.Instance.SoundPaladinAtk();

                                HitEnemyBefore(2.2f, 0, damagePlayerWp, false);
                            }
                        }
                    }
                }
                else
                {
                    // Gun shots: guns 1 and 3 fire single bullets, gun 2 a spread, gun 4 a laser,
                    // gun 5 a lv1 shot on each event and gun 6 a music attack. Any other id fires
                    // a single bullet from a higher point.
                    if (idGun == 1)
                    {
                        ShowBulletPistol(new Vector3(.8f, .65f, 0), 0);
                    }
                    else if (idGun == 2)
                    {
                        ShowBulletShotGun();
                    }
                    else if (idGun == 3)
                    {
                        ShowBulletPistol(new Vector3(.8f, .65f, 0), 0);
                    }
                    else if (idGun == 4)
                    {
                        ShowbulletLaze(new Vector3(.5f, .55f, 0));

                    }
                    else if (idGun == 5)
                    {
                        // Gun 5 fires only while it has ammo. Without an active charge, crrTime
                        // goes back to 0.
                        if (countBullet > 0)
                        {
                            ShowBulletRM(0, 2);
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
                        //music
                        if (entry.animation.name == "attack1")
                        {
                            // The gun 6 tap (attack1) fires one slow bullet per event while ammo
                            // lasts.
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
                            // While held, gun 6 hits by ray on every event and spawns the stream
                            // effect once, and this path always uses ammo. With no ammo left, the
                            // charge ends through Gun6.
                            if (countBullet > 0)
                            {
                                HitEnemyGun(5f, damagePlayerGun);
                                if (count == 0)
                                {
                                    ShowBulletMusic2();
                                    count++;
                                }

                                countBullet--;
                            }
                            else
                            {
                                Gun6();
                            }
                        }
                    }
                    else
                    {
                        ShowBulletPistol(new Vector3(.8f, .8f, 0), 0);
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
                            HitEnemyBefore(2f, 5, damagePlayerWp * 3 / 2, true);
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
                }
                else
                {
                    // On attack1 events a gun fires from a higher point with sound mode 1, which
                    // skips the shot sound.
                    ShowBulletPistol(new Vector3(.8f, .9f, 0), 1);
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

                        HitEnemyBefore(1.5f, 2, damagePlayerWp, false);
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
                        HitEnemyBefore(1.8f, 2, damagePlayerWp, false);
                    }
                }
                else if (idWp == 2)
                {
                    if (entry.animation.name == "skill2")
                    {
                        AudioController.Instance.SoundSwordSkill2();

                        HitEnemyBefore(4.2f, 2, damagePlayerWp * 7 / 2, true);
                    }
                    else if (entry.animation.name == "skill3")
                    {
                        AudioController.Instance.SoundSwordSkill3();

                        HitEnemyBefore(6f, 2, damagePlayerWp * 11 / 2, true);
                    }
                    else if (entry.animation.name == "skill1")
                    {
                        AudioController.Instance.SoundSwordAtk();

                        HitEnemyBefore(2f, 2, damagePlayerWp / 2, true);
                    }
                    else
                    {
                        AudioController.Instance.SoundSwordAtk();

                        HitEnemyBefore(2f, 2, damagePlayerWp, false);
                    }
                }
                else if (idWp == 3)
                {
                    if (entry.animation.name == "skill3")
                    {
                        AudioController.Instance.SoundSwordAtk();

                        HitEnemyBefore(1.8f, 6, damagePlayerWp * 3 / 2, true);
                    }
                    else if (entry.animation.name == "skill1")
                    {
                        AudioController.Instance.SoundSwordSkill2();

                        HitEnemyBefore(3.5f, 4, damagePlayerWp * 3 / 2, true);
                    }
                    else
                    {
                        AudioController.Instance.SoundSwordAtk();
                        HitEnemyBefore(1.8f, 2, damagePlayerWp, false);
                    }
                }

                else if (idWp == 4)
                {
                    AudioController.Instance.SoundXoayAtk();
                    if (entry.animation.name == "skill1")
                    {
                        HitEnemyBefore(3.1f, 4, damagePlayerWp * 3 / 2, true);
                    }
                    else if (entry.animation.name == "skill2")
                    {
                        HitEnemyBefore(2f, 4, damagePlayerWp * 3 / 2, true);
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

                        HitEnemyBefore(5f, 2, damagePlayerWp * 2, true);

                        if (photonView.isMine)
                        {
                            CMR.ShakeCamera();
                        }
                    }
                    else if (entry.animation.name == "skill2")
                    {
                        AudioController.Instance.SoundCloudAtk();

                        HitEnemyBefore(2.5f, 2, damagePlayerWp * 3 / 2, true);
                    }
                    else
                    {
                        AudioController.Instance.SoundCloudAtk();

                        if (photonView.isMine)
                        {
                            CMR.ShakeCamera();
                        }

                        HitEnemyBefore(2f, 2, damagePlayerWp, false);
                    }
                }
                else if (idWp == 6)
                {
                    if (entry.animation.name == "skill2")
                    {
                        HitEnemyBefore(4f, 2, damagePlayerWp, false);
                    }
                    else
                    {
                        AudioController.Instance.SoundPaladin5();

                        if (photonView.isMine)
                        {
                            CMR.ShakeCamera();
                        }

                        HitEnemyBefore(2.8f, 2, damagePlayerWp, false);
                    }
                }
            }
            else if (e.Data.name == "attack3")
            {
                if (idWp == 0)
                {
                    AudioController.Instance.SoundNoneAtk();
                }

                // attack3 events always hit behind the player, whatever the weapon.
                HitEnemyAfter(1.5f, 4, damagePlayerWp, false);
            }
            else if (e.Data.name == "attackS")
            {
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
                        HitEnemyBefore(3, 4, damagePlayerWp * 3, true);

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
                        HitEnemyBefore(1.6f, 1, damagePlayerWp, false);

                        if (photonView.isMine)
                        {
                            CMR.ShakeCamera();
                        }
                    }
                }
                else
                {
                    // Releases a gun 5 charge. At full charge (2 s) it fires a lv3 shot worth 10
                    // bullets, or fewer when less ammo is left. Below full it fires crrTime × 5
                    // bullets: 1.3 s gives 6, whose damage is 6 / 2 = 3 times the gun damage. A
                    // single bullet left always becomes a lv1 shot.
                    if (idGun == 5)
                    {
                        if (crrTime >= 2f)
                        {
                            if (countBullet >= 10)
                            {
                                ShowBulletRM(2, 10);
                                countBullet -= 10;
                            }
                            else if (countBullet > 1)
                            {
                                ShowBulletRM(1, countBullet);
                                countBullet = 0;
                            }
                            else if (countBullet == 1)
                            {
                                ShowBulletRM(0, 2);
                                countBullet = 0;
                            }
                        }
                        else
                        {
                            int numberBullet = (int) (crrTime * 5);
                            if (countBullet >= numberBullet)
                            {
                                ShowBulletRM(1, numberBullet);
                                if (!isPower)
                                {
                                    countBullet -= numberBullet;
                                }
                            }
                            else if (countBullet == 1)
                            {
                                ShowBulletRM(0, 2);
                                countBullet = 0;
                            }
                            else
                            {
                                ShowBulletRM(1, countBullet);
                                countBullet = 0;
                            }
                        }

                        // The charge is used up, so the timer and the charge effect are cleared.
                        crrTime = 0;
                        if (effRM != null)
                        {
                            if (photonView.isMine)
                            {
                                PhotonNetwork.Destroy(effRM);
                            }
                        }
                    }
                }
            }
            else if (e.Data.name == "down")
            {
                // The down event ends a jump attack's hover and pulls the player back to the
                // ground.
                isJumping = false;
                rigi.gravityScale = 2;
                rigi.AddForce(-Vector2.up * 200);
            }
            else if (e.Data.name == "footstep")
            {
                // Footstep events push weapons 3 and 6 forward and weapon 4 backward.
                if (idWp == 3)
                {
                    AudioController.Instance.SoundSwordSkill3();
                    DayPlayer(450f);
                }
                else if (idWp == 4)
                {
                    DayPlayer(-150);
                }
                else if (idWp == 6)
                {
                    AudioController.Instance.SoundPaladinSkill2();
                    DayPlayer(500f);
                }
            }
        }

        void ShowBulletPistol(Vector3 pos, int sound)
        {
            CallBulletPistol(pos, sound);
        }

        /// <summary>
        /// With ammo, plays the shot sound when sound is 0, and the owner spawns a networked bullet
        /// at pos, mirrored on x when facing left, with force 550 and the gun damage. Without ammo
        /// only the error sound plays.
        /// </summary>
        void CallBulletPistol(Vector3 pos, int sound)
        {
            if (countBullet > 0)
            {
                if (sound == 0)
                {
                    if (idGun == 0)
                    {
                        AudioController.Instance.SoundGun1();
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

                if (photonView.isMine)
                {
                    GameObject bullet;
                    if (isright)
                    {
                        // Gun 3 uses the bullet2 prefab and every other gun bullet1.
                        if (idGun == 3)
                        {
                            bullet = PhotonNetwork.Instantiate("Arena/BulletPlayer/bullet2",
                                transform.position + new Vector3(pos.x, pos.y, pos.z), Quaternion.identity, 0);
                        }
                        else
                        {
                            bullet = PhotonNetwork.Instantiate("Arena/BulletPlayer/bullet1",
                                transform.position + new Vector3(pos.x, pos.y, pos.z), Quaternion.identity, 0);
                        }

                        bullet.GetComponent<Rigidbody2D>().AddForce(Vector2.right * 550);
                        bullet.transform.localScale = new Vector3(-1, 1, 1);
                    }
                    else
                    {
                        if (idGun == 3)
                        {
                            bullet = PhotonNetwork.Instantiate("Arena/BulletPlayer/bullet2",
                                transform.position + new Vector3(-pos.x, pos.y, pos.z), Quaternion.identity, 0);
                        }
                        else
                        {
                            bullet = PhotonNetwork.Instantiate("Arena/BulletPlayer/bullet1",
                                transform.position + new Vector3(-pos.x, pos.y, pos.z), Quaternion.identity, 0);
                        }

                        bullet.GetComponent<Rigidbody2D>().AddForce(-Vector2.right * 550);
                    }

                    bullet.GetComponent<BulletController>().damageBullet = damagePlayerGun;
                    bullet.GetComponent<BulletController>()._parent = this.gameObject;
                    bullet.GetComponent<BulletController>().type = idGun;
                    if (!isPower)
                    {
                        countBullet--;
                    }
                }
            }
            else
            {
                AudioController.Instance.SoundErrorGun();
            }
        }

        /// <summary>
        /// type picks the lv1, lv2 or lv3 prefab, and hs scales the damage as damagePlayerGun × hs
        /// / 2, so lv1 with hs 2 deals exactly the gun damage. Only the owner spawns the bullet,
        /// while every copy plays the sound.
        /// </summary>
        void ShowBulletRM(int type, int hs)
        {
            AudioController.Instance.SoundGun6();
            if (photonView.isMine)
            {
                GameObject bullet;
                if (type == 0)
                {
                    bullet = PhotonNetwork.Instantiate("Arena/BulletPlayer/bulletRMlv1",
                        isright
                            ? transform.position + new Vector3(.7f, 0.7f, 0)
                            : transform.position + new Vector3(-.7f, 0.7f, 0), Quaternion.identity, 0);
                }
                else if (type == 1)
                {
                    bullet = PhotonNetwork.Instantiate("Arena/BulletPlayer/bulletRMlv2",
                        isright
                            ? transform.position + new Vector3(.7f, 0.7f, 0)
                            : transform.position + new Vector3(-.7f, 0.7f, 0), Quaternion.identity, 0);
                }
                else
                {
                    bullet = PhotonNetwork.Instantiate("Arena/BulletPlayer/bulletRMlv3",
                        isright
                            ? transform.position + new Vector3(.7f, 0.7f, 0)
                            : transform.position + new Vector3(-.7f, 0.7f, 0), Quaternion.identity, 0);
                }

                if (isright)
                {
                    bullet.GetComponent<Rigidbody2D>().AddForce(Vector2.right * 550);
                }
                else
                {
                    bullet.transform.localScale = new Vector3(-1, 1, 1);
                    bullet.GetComponent<Rigidbody2D>().AddForce(-Vector2.right * 550);
                }

                bullet.GetComponent<BulletController>().damageBullet = damagePlayerGun * hs / 2;
                bullet.GetComponent<BulletController>()._parent = this.gameObject;
            }
        }

        /// <summary>
        /// Seven pellets in a fan: one straight and three pairs angled up and down, with less force
        /// the wider the angle. Together they use one ammo.
        /// </summary>
        void ShowBulletShotGun()
        {
            if (countBullet > 0)
            {
                AudioController.Instance.SoundGun3();
                if (isright)
                {
                    LoadBullet(new Vector3(.8f, .8f, 0), new Vector2(1, 0), 650f);
                    LoadBullet(new Vector3(.8f, .8f, 0), new Vector2(1, 0.05f), 580f);
                    LoadBullet(new Vector3(.8f, .8f, 0), new Vector2(1, -0.05f), 580f);
                    LoadBullet(new Vector3(.8f, .8f, 0), new Vector2(1, 0.1f), 500f);
                    LoadBullet(new Vector3(.8f, .8f, 0), new Vector2(1, -0.1f), 500f);
                    LoadBullet(new Vector3(.8f, .8f, 0), new Vector2(1, 0.15f), 450f);
                    LoadBullet(new Vector3(.8f, .8f, 0), new Vector2(1, -0.15f), 450f);
                }
                else
                {
                    LoadBullet(new Vector3(-.8f, .8f, 0), new Vector2(-1, 0), 650f);
                    LoadBullet(new Vector3(-.8f, .8f, 0), new Vector2(-1, 0.05f), 580f);
                    LoadBullet(new Vector3(-.8f, .8f, 0), new Vector2(-1, -0.05f), 580f);
                    LoadBullet(new Vector3(-.8f, .8f, 0), new Vector2(-1, 0.1f), 500f);
                    LoadBullet(new Vector3(-.8f, .8f, 0), new Vector2(-1, -0.1f), 500f);
                    LoadBullet(new Vector3(-.8f, .8f, 0), new Vector2(-1, 0.15f), 450f);

                    LoadBullet(new Vector3(-.8f, .8f, 0), new Vector2(-1, -0.15f), 450f);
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

        /// <summary>
        /// Turns the bullet to face its direction; (1, 0.1) gives atan2 of about 5.7 degrees. Only
        /// the owner spawns it.
        /// </summary>
        void LoadBullet(Vector3 pos, Vector2 dir, float force)
        {
            if (photonView.isMine)
            {
                float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
                GameObject bullet = PhotonNetwork.Instantiate("Arena/BulletPlayer/bullet1",
                    transform.position + new Vector3(pos.x, pos.y, pos.z), Quaternion.Euler(new Vector3(0, 0, angle)), 0);
                bullet.GetComponent<Rigidbody2D>().AddForce(dir * force);
                bullet.GetComponent<BulletController>().damageBullet = damagePlayerGun;
                bullet.GetComponent<BulletController>()._parent = this.gameObject;
                bullet.GetComponent<BulletController>().type = idGun;
                bullet.transform.localScale = new Vector3(-1, 1, 1);
            }
        }

        /// <summary>
        /// The owner spawns the networked laser, which carries half the gun damage and the facing
        /// side. Every copy also creates a local beam visual parented to the player.
        /// </summary>
        void ShowbulletLaze(Vector3 pos)
        {
            if (countBullet > 0)
            {
                AudioController.Instance.SoundGun5();
                GameObject laz;
                if (photonView.isMine)
                {
                    GameObject bullet;
                    if (isright)
                    {
                        bullet = PhotonNetwork.Instantiate("Arena/BulletPlayer/bulletlaze",
                            transform.position + new Vector3(pos.x, pos.y, pos.z), Quaternion.identity, 0);
                    }
                    else
                    {
                        bullet = PhotonNetwork.Instantiate("Arena/BulletPlayer/bulletlaze",
                            transform.position + new Vector3(-pos.x, pos.y, pos.z), Quaternion.identity, 0);
                    }

                    bullet.GetComponent<CompleteAnim>().isR = isright;
                    bullet.GetComponent<CompleteAnim>().damage = damagePlayerGun / 2;
                    bullet.GetComponent<CompleteAnim>()._parent = this.gameObject;
                }

                if (isright)
                {
                    laz = Instantiate(laze, transform.position + new Vector3(pos.x, pos.y, pos.z), Quaternion.identity);
                }
                else
                {
                    laz = Instantiate(laze, transform.position + new Vector3(-pos.x, pos.y, pos.z),
                        Quaternion.identity);
                    laz.transform.localScale = new Vector3(-1, 1, 1);
                }

                laz.transform.parent = this.transform;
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

        /// <summary>
        /// The owner spawns a musicAttack1 effect that is removed after 0.6 s and a slow bullet
        /// (force 250) of type 3, whose alpha is set on every client by RPC.
        /// </summary>
        void ShowBulletMusic()
        {
            //music
            if (photonView.isMine)
            {
                if (isright)
                {
                    GameObject musicAtk = PhotonNetwork.Instantiate("Arena/BulletPlayer/musicAttack1",
                        transform.position + new Vector3(0, 0.5f, 0), Quaternion.Euler(0, 90, 0), 0);
                    GameObject bullet = PhotonNetwork.Instantiate("Arena/BulletPlayer/bullet1",
                        transform.position + new Vector3(0, 0.5f, 0), Quaternion.identity, 0);
                    bullet.GetComponent<Rigidbody2D>().AddForce(Vector2.right * 250);
                    bullet.GetComponent<BulletController>().photonView.RPC("SetColorAlpha", PhotonTargets.All);
                    bullet.GetComponent<BulletController>().type = 3;
                    bullet.GetComponent<BulletController>().damageBullet = damagePlayerGun;
                    bullet.GetComponent<BulletController>()._parent = this.gameObject;
                    musicAtk.GetComponent<PhotonDestroyTimeBullet>().DestroyTime(.6f);
                }
                else
                {
                    GameObject musicAtk = PhotonNetwork.Instantiate("Arena/BulletPlayer/musicAttack1",
                        transform.position + new Vector3(0, 0.5f, 0), Quaternion.Euler(180, 90, 0), 0);
                    GameObject bullet = PhotonNetwork.Instantiate("Arena/BulletPlayer/bullet1",
                        transform.position + new Vector3(0, 0.5f, 0), Quaternion.identity, 0);
                    bullet.GetComponent<Rigidbody2D>().AddForce(-Vector2.right * 250);
                    bullet.GetComponent<BulletController>().photonView.RPC("SetColorAlpha", PhotonTargets.All);
                    bullet.GetComponent<BulletController>().type = 3;
                    bullet.GetComponent<BulletController>().damageBullet = damagePlayerGun;
                    bullet.GetComponent<BulletController>()._parent = this.gameObject;
                    musicAtk.GetComponent<PhotonDestroyTimeBullet>().DestroyTime(.6f);
                }
            }
        }

        /// <summary>
        /// Keeps at most one stream effect: it destroys the previous one by view ID, spawns a new
        /// one facing the current side and stores the new ID.
        /// </summary>
        void ShowBulletMusic2()
        {
            //music
            if (photonView.isMine)
            {
                if (PhotonView.Find(localMusicID) != null)
                {
                    GameObject localMusic = PhotonView.Find(localMusicID).gameObject;
                    if (localMusic != null)
                    {
                        if (photonView.isMine)
                        {
                            PhotonNetwork.Destroy(localMusic);
                        }
                    }
                }


                if (isright)
                {
                    music = PhotonNetwork.Instantiate("Arena/BulletPlayer/musicAttack2",
                        transform.position + new Vector3(0, 0.5f, 0),
                        Quaternion.Euler(0, 90, 0), 0);
                }
                else
                {
                    music = PhotonNetwork.Instantiate("Arena/BulletPlayer/musicAttack2",
                        transform.position + new Vector3(0, 0.5f, 0),
                        Quaternion.Euler(180, 90, 0), 0);
                }

                this.localMusicID = music.GetPhotonView().viewID;
            }
        }

        /// <summary>
        /// Adds a horizontal force along the facing side; a negative value pushes the player
        /// backward.
        /// </summary>
        void DayPlayer(float forceDay)
        {
            if (!isright)
            {
                rigi.AddForce(-Vector2.right * forceDay);
            }
            else
            {
                rigi.AddForce(Vector2.right * forceDay);
            }
        }

        /// <summary>
        /// Rolls the damage factor (0.9 to 1.1) and the knockdown roll (0 to 99) once here and
        /// sends them in the RPC, so that every client applies the same numbers.
        /// </summary>
        public void HitPlayerPVP(int currentdamage, GameObject attacker)
        {
            float randomdame = Random.Range(0.9f, 1.1f);
            int randomnga = Random.Range(0, 100);
            if (attacker == null || attacker.GetPhotonView() != null)
            {
                photonView.RPC("getHit_Enemy", PhotonTargets.All, (currentdamage), attacker.GetPhotonView().viewID, randomdame, randomnga);
            }
        }

        /// <summary>
        /// Owner-only melee hit. It casts a ray from 0.2 above the pivot toward the facing side,
        /// over distanceCanAttack / 1.2, on the Player layer, and damages every PlayerArena hit
        /// that is not this one and belongs to the other team.
        /// </summary>
        public void HitEnemyBefore(float distanceCanAttack, int way, int damage, bool isSkill)
        {
            if (photonView.isMine)
            {
                    RaycastHit2D[] hits = Physics2D.RaycastAll(
                        new Vector2(transform.position.x, transform.position.y + .2f),
                        isright ? Vector2.right : Vector2.left, distanceCanAttack / 1.2f,
                        1 << LayerMask.NameToLayer("Player"));
                    if (hits.Length > 0)
                    {
                        foreach (var hit in hits)
                        {
                            PlayerArena player = hit.collider.GetComponent<PlayerArena>();
                            if (player != null)
                            {
                                if (player != this)
                                {
                                    if (player.team != this.team)
                                    {
                                        player.HitPlayerPVP((damage), this.gameObject);
                                    }
                                }
                            }
                        }
                    }
            }
        }

        /// <summary>
        /// Same test as HitEnemyBefore, but the ray points away from the facing side, so it hits
        /// players behind.
        /// </summary>
        void HitEnemyAfter(float distanceCanAttack, int way, int damage, bool isSkill)
        {
            if (photonView.isMine)
            {
                RaycastHit2D[] hits = Physics2D.RaycastAll(
                    new Vector2(transform.position.x, transform.position.y + .2f),
                    isright ? Vector2.left : Vector2.right, distanceCanAttack / 1.2f,
                    1 << LayerMask.NameToLayer("Player"));
                if (hits.Length > 0)
                {
                    foreach (var hit in hits)
                    {
                        PlayerArena player = hit.collider.GetComponent<PlayerArena>();
                        if (player != null)
                        {
                            if (player != this)
                            {
                                if (player.team != this.team)
                                {
                                    player.HitPlayerPVP(damage, this.gameObject);
                                }
                            }
                        }
                    }
                }
            }
        }
        
        

        /// <summary>
        /// Ray test used by gun 6 while held, cast in the direction opposite isright as in
        /// HitEnemyAfter.
        /// </summary>
        private void HitEnemyGun(float distanceCanAttack, int damage)
        {
            if (photonView.isMine)
            {
                RaycastHit2D[] hits = Physics2D.RaycastAll(
                    new Vector2(transform.position.x, transform.position.y + .2f),
                    isright ? Vector2.left : Vector2.right, distanceCanAttack / 1.2f,
                    1 << LayerMask.NameToLayer("Player"));
                if (hits.Length > 0)
                {
                    foreach (var hit in hits)
                    {
                        PlayerArena player = hit.collider.GetComponent<PlayerArena>();
                        if (player != null)
                        {
                            if (player != this)
                            {
                                if (player.team != this.team)
                                {
                                    player.HitPlayerPVP((damage), this.gameObject);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each live enemy within 2.5 units on the facing side, runs a 0.2 s linear DOTween
        /// move that puts it exactly 2.5 units from the player.
        /// </summary>
        void DayEnemy()
        {
            for (int i = 0; i < GameManager.AllEnemy.Count; i++)
            {
                // Destroyed enemies still in the list test false here and are skipped.
                if (GameManager.AllEnemy[i])
                {
                    distance = Mathf.Abs(transform.position.x - GameManager.AllEnemy[i].transform.position.x);
                    if (distance < 2.5f)
                    {
                        if (GameManager.AllEnemy[i].transform.position.x < transform.position.x && !isright)
                        {
                            GameManager.AllEnemy[i].GetComponent<EnemyController>().transform
                                .DOMoveX(transform.position.x - 2.5f, 0.2f).SetEase(Ease.Linear);
                        }
                    }

                    if (distance < 2.5f)
                    {
                        if (GameManager.AllEnemy[i].transform.position.x >= transform.position.x && isright)
                        {
                            GameManager.AllEnemy[i].GetComponent<EnemyController>().transform
                                .DOMoveX(transform.position.x + 2.5f, 0.2f).SetEase(Ease.Linear);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The shield's HP is a zodiac-level percentage of full health: 20 percent of 2500 gives
        /// 500. The shield lasts the level's duration, and EndShield runs then or when the shield
        /// breaks.
        /// </summary>
        private void ShowShield()
        {
            healthShield = (int) (currentHealth * Data.Constellation[1][GameManager.levelZodiac[1]] / 100f);
            _shield = Instantiate(Resources.Load("Eff/EffShield"), transform.position + new Vector3(0, .5f, 0),
                Quaternion.identity) as GameObject;
            _shield.transform.parent = transform;
            _shield.GetComponent<ShieldController>().maxhpShield = healthShield;
            _shield.GetComponent<ShieldController>()._Player = this.gameObject;
            isShield = true;
            float timeshield = Data.Constellation2[1][GameManager.levelZodiac[1]];
            Invoke("EndShield", timeshield);
        }

        /// <summary>
        /// Ends the shield and hands its remaining HP to ShieldController before it explodes.
        /// </summary>
        void EndShield()
        {
            isShield = false;
            _shield.GetComponent<ShieldController>().hpShield = healthShield;
            _shield.GetComponent<ShieldController>().Explode();
        }

        /// <summary>
        /// Spawns a pet whose damage is a zodiac-level percentage of the weapon damage: 50 percent
        /// of 300 gives 150.
        /// </summary>
        void ShowAssassin()
        {
            GameObject pet = Instantiate(Resources.Load("Pet/3"), transform.position, Quaternion.identity) as GameObject;
            pet.GetComponent<PetAttackController>()._Player = this.gameObject;
            pet.GetComponent<PetAttackController>().damage =
                (int) (damagePlayerWp * Data.Constellation2[2][GameManager.levelZodiac[2]] / 100);
        }

        /// <summary>
        /// Four cloud hits 0.05 s apart, placed 0.8, 1.8, 2.8 and 3.8 units ahead, each dealing
        /// twice the weapon damage. Only the owner spawns them, and every copy plays the sounds.
        /// </summary>
        private IEnumerator ShowSkill3Cloud()
        {
            for (int i = 0; i < 4; i++)
            {
                yield return new WaitForSeconds(.05f);
                AudioController.Instance.SoundCloudSkill3();

                if (photonView.isMine)
                {
                    GameObject sk;
                    if (isright)
                    {
                        sk = PhotonNetwork.Instantiate("Arena/BulletPlayer/SkillCloud",
                            this.transform.position + new Vector3(.8f + 1f * i, 0, 0), Quaternion.identity, 0);
                    }
                    else
                    {
                        sk = PhotonNetwork.Instantiate("Arena/BulletPlayer/SkillCloud",
                            this.transform.position + new Vector3(-.8f + -1f * i, 0, 0), Quaternion.identity, 0);
                        sk.transform.localScale = new Vector3(-1, 1, 1);
                    }

                    sk.GetComponent<CompleteAnim>().damage = damagePlayerWp * 2;
                    sk.GetComponent<CompleteAnim>()._parent = this.gameObject;
                }
            }
        }

        /// <summary>
        /// Seven blades 0.05 s apart, from 0.5 to 4.7 units ahead in steps of 0.7, each dealing 1.5
        /// times the weapon damage.
        /// </summary>
        private IEnumerator ShowSkill2Double()
        {
            for (int i = 0; i < 7; i++)
            {
                yield return new WaitForSeconds(.05f);
                AudioController.Instance.SoundCloudSkill3();
                if (photonView.isMine)
                {
                    GameObject sk;

                    if (isright)
                    {
                        sk = PhotonNetwork.Instantiate("Arena/BulletPlayer/SkillKiemDoi",
                            this.transform.position + new Vector3(.5f + .7f * i, 0, 0), Quaternion.identity, 0);
                    }
                    else
                    {
                        sk = PhotonNetwork.Instantiate("Arena/BulletPlayer/SkillKiemDoi",
                            this.transform.position + new Vector3(-.5f + -.7f * i, 0, 0), Quaternion.identity, 0);
                        sk.transform.localScale = new Vector3(-1, 1, 1);
                    }

                    sk.GetComponent<BulletController>().damageBullet = (int) (damagePlayerWp * 3 / 2f);
                    sk.GetComponent<BulletController>()._parent = this.gameObject;
                }
            }
        }

        /// <summary>
        /// Four strikes 0.05 s apart, from 1.5 to 3.6 units ahead, each dealing 1.5 times the
        /// weapon damage.
        /// </summary>
        private IEnumerator ShowSkill1SwordAndShield()
        {
            for (int i = 0; i < 4; i++)
            {
                yield return new WaitForSeconds(.05f);
                AudioController.Instance.SoundCloudSkill3();
                if (photonView.isMine)
                {
                    GameObject sk;

                    if (isright)
                    {
                        sk = PhotonNetwork.Instantiate("Arena/BulletPlayer/SkillSwordAndShield",
                            this.transform.position + new Vector3(1.5f + .7f * i, 0, 0), Quaternion.identity, 0);
                    }
                    else
                    {
                        sk = PhotonNetwork.Instantiate("Arena/BulletPlayer/SkillSwordAndShield",
                            this.transform.position + new Vector3(-1.5f + -.7f * i, 0, 0), Quaternion.identity, 0);
                    }

                    sk.GetComponent<BulletController>().damageBullet = (int) (damagePlayerWp * 3 / 2f);
                    sk.GetComponent<BulletController>()._parent = this.gameObject;
                }
            }
        }

        /// <summary>
        /// The owner throws a spinning projectile with force 800 that deals 1.5 times the weapon
        /// damage.
        /// </summary>
        private void ShowSkill3Xoay()
        {
            if (photonView.isMine)
            {
                GameObject xoay;
                if (isright)
                {
                    xoay = PhotonNetwork.Instantiate("Arena/BulletPlayer/Skill3Xoay",
                        transform.position + new Vector3(.4f, 1, 0), Quaternion.identity, 0);
                    xoay.transform.position = transform.position + new Vector3(.4f, 1, 0);
                    xoay.GetComponent<Rigidbody2D>().AddForce(Vector2.right * 800);
                }
                else
                {
                    xoay = PhotonNetwork.Instantiate("Arena/BulletPlayer/Skill3Xoay",
                        transform.position + new Vector3(-.4f, 1, 0), Quaternion.identity, 0);
                    xoay.GetComponent<Rigidbody2D>().AddForce(-Vector2.right * 800);
                }

                xoay.GetComponent<Skill3Xoay>().indexXoay = 0;
                xoay.GetComponent<BulletController>().damageBullet = (int) (damagePlayerWp * 1.5f);
                xoay.GetComponent<BulletController>()._parent = this.gameObject;
            }
        }

        public void MoveLeft()
        {
            if (_arenaController != null && _arenaController.isEnd)
            {
                return;
            }
            OnMoveJoy(Vector2.left);
        }

        public void MoveRight()
        {
            if (_arenaController != null && _arenaController.isEnd)
            {
                return;
            }
            OnMoveJoy(Vector2.right);
        }

        /// <summary>
        /// Any x below 0 moves left and 0 or above moves right, unless a skill, fall, charge or
        /// stun is running. Moving also calls Gun6, which ends any gun charge. The side lights only
        /// come on for exactly -1 or 1.
        /// </summary>
        public void OnMoveJoy(Vector2 _vec)
        {
            if (_arenaController != null && _arenaController.isEnd)
            {
                return;
            }
            if (!this.isDeath)
            {
                lightThumb.SetActive(true);
                if (_vec.x < 0 && !isSkill1 && !isSkill2 && !isSkill3 && !isNga && !isFocus1 && !isSock)
                {
                    Run = 0;
                    isright = false;
                    Gun6();
                }
                else if (_vec.x >= 0 && !isSkill1 && !isSkill2 && !isSkill3 && !isNga && !isFocus1 && !isSock)
                {
                    Run = 1;
                    isright = true;
                    Gun6();
                }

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
        }

        /// <summary>
        /// Stops horizontal input and turns off the joystick lights.
        /// </summary>
        public void OnStopPlayer()
        {
            Run = -1;
            lightThumb.SetActive(false);
            lightleft.SetActive(false);
            lightright.SetActive(false);
        }

        /// <summary>
        /// The attack button goes through an RPC to all clients, so every copy sets the same flags.
        /// </summary>
        public void OnclickAttack()
        {
            photonView.RPC("ReleaseAttack", PhotonTargets.All);
        }

        /// <summary>
        /// Melee press. It switches from gun to melee first if needed, then sets isAttack, clears
        /// the latch and stops horizontal motion.
        /// </summary>
        [PunRPC]
        void ReleaseAttack()
        {
            if (!isSkill1 && !isSkill2 && !isSkill3 && !isNga && !isJumpAtk && !isDeath)
            {
                if (isGun)
                {
                    isChangeSDA = true;
                    isGun = false;
                    ChangeSDA();
                }

                isAttack = true;
                isComplete = false;
                rigi.velocity = new Vector2(0, rigi.velocity.y);

            }

            // Outside the arena during tutorial stage 0, reparents tu under the gun button.
            if (GameManager.Tutorial == 0 && !GameManager.isArena)
            {
                tu.transform.parent = btnGun.transform;
                tu.transform.localPosition = new Vector3(0, 0, -2);
            }
        }

        public void OnclickGun()
        {
            photonView.RPC("FireBullet", PhotonTargets.All);
        }

        /// <summary>
        /// Gun press. It switches to the gun if needed, and guns 5 and 6 also start charging.
        /// </summary>
        [PunRPC]
        void FireBullet()
        {
            if (!isSkill1 && !isSkill2 && !isSkill3 && !isNga && !isDeath)
            {
                if (!isGun)
                {
                    isChangeSDA = true;
                    isGun = true;
                    ChangeSDA();
                }

                isAttack = true;
                if (idGun == 5 || idGun == 6)
                {
                    isFocus = true;
                }

                isComplete = false;
                rigi.velocity = new Vector2(0, rigi.velocity.y);
            }

            if (GameManager.Tutorial == 0 && GameManager.TutorialNoSave == 5 && !GameManager.isArena)
            {
                tu.transform.parent = allSkill[0].transform;
                tu.transform.localPosition = new Vector3(0, 0, -2);
            }
        }

        /// <summary>
        /// Runs locally only, and the flags reach other copies through the stream. isAttack is
        /// cleared first, so a jump cancels an attack press. CanAttackJump opens the window for a
        /// jump attack.
        /// </summary>
        public void OnclickJump()
        {
            isAttack = false;
            if (!isAttack && !isSkill1 && !isSkill2 && !isSkill3 && !isNga && !isJump && !isSock)
            {
                AudioController.Instance.SoundJump();
                isJump = true;
                isJumping = false;
                StartCoroutine(CanAttackJump());
            }
        }

        /// <summary>
        /// Starts skill 1 on every client. It switches back to melee when the gun was out, stops
        /// all motion, and on the owner starts the button cooldown.
        /// </summary>
        [PunRPC]
        public void OnclickSkill1(bool _isGun)
        {
            if (!isAttack && !isSkill2 && !isSkill3 && !isNga && !isJump && !isSock)
            {
                AudioController.Instance.SoundButtonAll();

                if (_isGun)
                {
                    isGun = false;
                    ChangeSDA();
                }

                rigi.velocity = Vector2.zero;
                isSkill1 = true;
                if (photonView.isMine)
                {
                    allSkill[0].GetComponent<IconSkillController>().UseSkill();
                }
            }

            // In tutorial stage 1, pressing the skill also removes tu and starts the next tutorial
            // stage.
            if (GameManager.Tutorial == 1)
            {
                if (tu != null)
                {
                    Destroy(tu);
                }

                _UIGamePlay.StartInstanceStage1();
            }
        }

        /// <summary>
        /// Same as skill 1 for the second skill button.
        /// </summary>
        [PunRPC]
        public void OnclickSkill2(bool _isGun)
        {
            if (!isAttack && !isSkill1 && !isSkill3 && !isNga && !isJump && !isSock)
            {
                AudioController.Instance.SoundButtonAll();

                if (_isGun)
                {
                    isGun = false;
                    ChangeSDA();
                }

                rigi.velocity = Vector2.zero;
                isSkill2 = true;
                if (photonView.isMine)
                {
                    allSkill[1].GetComponent<IconSkillController>().UseSkill();
                }
            }
        }

        /// <summary>
        /// Same as the other skills for the third button; unlike them, it does not check isSock.
        /// </summary>
        [PunRPC]
        public void OnclickSkill3(bool _isGun)
        {
            if (!isAttack && !isSkill2 && !isSkill1 && !isNga && !isJump)
            {
                AudioController.Instance.SoundButtonAll();

                if (_isGun)
                {
                    isGun = false;
                    ChangeSDA();
                }

                rigi.velocity = Vector2.zero;
                isSkill3 = true;
                if (photonView.isMine)
                {
                    allSkill[2].GetComponent<IconSkillController>().UseSkill();
                }
            }
        }

        /// <summary>
        /// Ends the current action. When the player is alive and standing, it clears every action
        /// flag and counter and returns to idle. During a knockdown it only clears attack, jump and
        /// the first two skill flags, so the fall continues.
        /// </summary>
        void CheckFinish()
        {
            isAttack = false;
            if (!isNga && !isDeath)
            {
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
                isSwap = false;
                countSkill = 0;
                isChangeSDA = false;
                isFocus1 = false;
                isJumpAtk = false;
                SetAnim("idle", true);
            }
            else if (isNga)
            {
                isAttacking = false;
                isJumping = false;
                isJump = false;
                isSkill1 = false;
                isSkill2 = false;
                isJumpAtk = false;
            }
        }

        /// <summary>
        /// Applies one push per action; isMove blocks repeats until CheckFinish clears it.
        /// </summary>
        void MovePlayer(float force)
        {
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

        /// <summary>
        /// Mirrors the active skeleton to match isright, when one is set.
        /// </summary>
        public void FlipPlayer()
        {
            if (skeletonAnimationHead != null)
            {
                if (isright)
                {
                    skeletonAnimationHead.skeleton.flipX = false;
                }
                else
                {
                    skeletonAnimationHead.skeleton.flipX = true;
                }
            }
        }

        /// <summary>
        /// Switches between the melee and gun children, then moves the Spine callbacks: DisPlayer
        /// unhooks the old skeleton and OnPlayer hooks the new one. The new child must already be
        /// active, because GetComponentInChildren skips inactive objects. Switching to melee plays
        /// attack1 and switching to the gun plays swap.
        /// </summary>
        void ChangeSDA()
        {
            if (!isGun)
            {
                systemBullet.SetActive(false);
                playerchild[0].SetActive(true);
                playerchild[1].SetActive(false);
                isGun = false;
            }
            else
            {
                systemBullet.SetActive(true);
                playerchild[1].SetActive(true);
                playerchild[0].SetActive(false);
                isGun = true;
            }

            DisPlayer();
            OnPlayer();
            FlipPlayer();
            if (!isGun)
            {
                SetAnim("attack1", false);
            }
            else
            {
                isSwap = true;
                SetAnim("swap", false);
            }
        }

        /// <summary>
        /// Call this only after DisPlayer has unhooked the previous skeleton, or the handlers run
        /// more than once per event.
        /// </summary>
        protected void OnPlayer()
        {
            skeletonAnimationHead = GetComponentInChildren<Spine.Unity.SkeletonAnimation>();
            skeletonAnimationHead.state.Complete += AnimationComplete;
            skeletonAnimationHead.state.Event += ActiveSkill;
        }

        void DisPlayer()
        {
            if (skeletonAnimationHead != null)
            {
                skeletonAnimationHead.state.Complete -= AnimationComplete;
                skeletonAnimationHead.state.Event -= ActiveSkill;
            }
        }

        /// <summary>
        /// isJumping is true from 0.05 s to 0.35 s after the jump press, the window in which an
        /// attack becomes jumpatt1.
        /// </summary>
        IEnumerator CanAttackJump()
        {
            yield return new WaitForSeconds(.05f);
            isJumping = true;
            yield return new WaitForSeconds(.3f);
            isJumping = false;
        }

        /// <summary>
        /// Rolls 0-99 against maxEff, so maxEff 15 gives a 15 in 100 chance. Each weapon id from 1
        /// to 6 maps to one status on the enemy; weapon 0 and guns never roll.
        /// </summary>
        private void CheckEffWhenAttack(GameObject ene)
        {
            if (!isGun)
            {
                int rd = Random.Range(0, 100);
                if (rd < maxEff)
                {
                    switch (idWp)
                    {
                        case 1:
                            ene.GetComponent<EnemyController>().Sock();
                            break;
                        case 2:
                            ene.GetComponent<EnemyController>().Slow();
                            break;
                        case 3:
                            ene.GetComponent<EnemyController>().Fire(damagePlayerWp);
                            break;
                        case 4:
                            ene.GetComponent<EnemyController>().Ice();
                            break;
                        case 5:
                            ene.GetComponent<EnemyController>().Sock();
                            break;
                        case 6:
                            ene.GetComponent<EnemyController>().Ice();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Plays a level-up effect for 0.8 s and sets both health values to 500 plus the skin
        /// bonus, with full bars.
        /// </summary>
        public void LevelUp()
        {
            AudioController.Instance.SoundLevelUp();

            GameObject levelUp = (GameObject) Instantiate(Resources.Load("Eff/EffLevelUp"),
                transform.position + new Vector3(0, -.4f, 0), Quaternion.identity);

            levelUp.transform.parent = this.transform;
            Destroy(levelUp, .8f);
            HealthMaxPlayer = 500 + healthSkin;
            GameManager.isCrazy = false;
            currentHealth = HealthMaxPlayer;
            clipHealth.ClipRect = new Rect(0, 0, 1, 1);
            if (clipHealth2 != null)
            {
                clipHealth2.ClipRect = new Rect(0, 0, 1, 1);
            }
        }
        
        /// <summary>
        /// Shows the shared GameManager HP total as text.
        /// </summary>
        protected void SettextHP()
        {
                textmeshHP.text = GameManager.totalHP + "";
                textmeshHP.Commit();
        }

        void OnclickBuffHealth()
        {
            AudioController.Instance.SoundButtonAll();
        }

        /// <summary>
        /// Refills health to full and resets both bars.
        /// </summary>
        public void BuffHealth()
        {
            GameManager.isCrazy = false;
            HealthMaxPlayer = currentHealth;
            clipHealth.ClipRect = new Rect(0, 0, 1, 1);
            if (clipHealth2 != null)
            {
                clipHealth2.ClipRect = new Rect(0, 0, 1, 1);
            }
        }

        /// <summary>
        /// End of the Dmg pickup buff, called 8 s after pickup.
        /// </summary>
        void tangdamage()
        {
            GameManager.isDmg = false;
            effAtk.SetActive(false);
        }

        /// <summary>
        /// End of the Def pickup buff, called 10 s after pickup.
        /// </summary>
        void tangthu()
        {
            effDef.SetActive(false);
            isDef = false;
        }

        /// <summary>
        /// Burn status, one at a time. Firerun deals the first tick at once and then one every 0.5
        /// s.
        /// </summary>
        public void Fire()
        {
            if (!isDeath)
            {
                if (!isFire)
                {
                    isFire = true;
                    countFire = 0;
                    Firerun();
                    effFire = Instantiate(Resources.Load("Eff/EffFire")) as GameObject;
                    effFire.transform.parent = transform;
                    effFire.transform.localPosition = Vector3.zero;
                }
            }
        }

        /// <summary>
        /// Each tick deals a hundredth of full health, 25 on 2500 before the random factor, through
        /// getHit_Enemy with killer ID 0. After the sixth tick the burn ends, so it spans 2.5 s.
        /// </summary>
        void Firerun()
        {
            countFire++;
            int damageTrain = (int) (currentHealth / 100f);
            getHit_Enemy(damageTrain, 0, Random.Range(0.9f, 1.1f), Random.Range(0, 100));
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

        /// <summary>
        /// Two-second stun that is not applied during skills, a charge, a knockdown or another
        /// stun. It ends any slow first so the two never overlap, then freezes the skeleton with
        /// time scale 0 and sets speed to 0.
        /// </summary>
        public void Sock()
        {
            if (!isDeath)
            {
                if (!isSkill1 && !isSkill2 && !isSkill3 && !isSock && !isFocus1 && !isNga)
                {
                    float timeSock = 2;
                    EndSlow();
                    isSock = true;
                    effSock = Instantiate(Resources.Load("Eff/EffSock")) as GameObject;
                    effSock.transform.parent = transform;
                    effSock.transform.localPosition = new Vector3(.06f, 0.8f, 0f);
                    skeletonAnimationHead.timeScale = 0;
                    speed = 0;
                    Invoke("EndSock", timeSock);
                }
            }
        }

        /// <summary>
        /// Restores speed and time scale. SetCrrAttackSpeedafterEff uses atkSpeedWp, so an active
        /// Lion bonus carries over.
        /// </summary>
        void EndSock()
        {
            isSock = false;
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

        /// <summary>
        /// Three-second slow: the skeleton runs at half the weapon time scale and movement at half
        /// speed.
        /// </summary>
        public void Slow()
        {
            if (!isDeath)
            {
                if (!isSkill1 && !isSkill2 && !isSkill3 && !isSock && !isFocus1 && !isNga && !isSlow)
                {
                    float timeSlow = 3;
                    isSlow = true;
                    effSlow = Instantiate(Resources.Load("Eff/EffSlow")) as GameObject;
                    effSlow.transform.parent = transform;
                    effSlow.transform.localPosition = new Vector3(0.03f, 0.3f, 0f);
                    skeletonAnimationHead.timeScale = atkSpeedWp / 2;
                    speed = currentSpeed / 2f;
                    Invoke("EndSlow", timeSlow);
                }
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

        /// <summary>
        /// On death, restores speed and time scales and removes the stun and slow effects, so the
        /// respawned player starts clean.
        /// </summary>
        void CheckEndDead()
        {
            speed = currentSpeed;
            playerchild[0].GetComponent<Spine.Unity.SkeletonAnimation>().timeScale = atkSpeedWp;
            if (playerchild[1] != null)
            {
                playerchild[1].GetComponent<Spine.Unity.SkeletonAnimation>().timeScale = atkSpeedGun;
            }

            if (effSock != null)
            {
                Destroy(effSock);
            }

            if (effSlow != null)
            {
                Destroy(effSlow);
            }
        }

        /// <summary>
        /// Shows the combo display and raises its count.
        /// </summary>
        public void InstanceCombo()
        {
            combo.gameObject.SetActive(true);
            combo.ComBoIncrease();
        }

        public void AfterEnemyDie()
        {
        }

        /// <summary>
        /// Clears the ghost trail and restores speed, unless a slow or stun still holds it down.
        /// </summary>
        void changeSpeed()
        {
            isGhost = false;
            if (!isSlow && !isSock)
            {
                speed = currentSpeed;
            }
        }

        /// <summary>
        /// Adds HP. If health is still below full, the bar moves right by HP over full health (250
        /// on 2500 is 0.1); otherwise health is capped at full and the bars reset. isCrazy is
        /// cleared once health is at least a fifth of full.
        /// </summary>
        public void buffHP(float HP)
        {
            if (!isDeath)
            {
                HealthMaxPlayer = HealthMaxPlayer + HP;
                if (HealthMaxPlayer < currentHealth)
                {
                    clipHealth.ClipRect = new Rect(clipHealth.ClipRect.x + HP / (currentHealth), 0, 1, 1);
                    if (clipHealth2 != null)
                    {
                        clipHealth2.ClipRect = new Rect(clipHealth2.ClipRect.x + HP / (currentHealth), 0, 1, 1);
                    }
                }
                else
                {
                    HealthMaxPlayer = currentHealth;
                    clipHealth.ClipRect = new Rect(0, 0, 1, 1);
                    if (clipHealth2 != null)
                    {
                        clipHealth2.ClipRect = new Rect(0, 0, 1, 1);
                    }
                }

                if (HealthMaxPlayer >= currentHealth / 5)
                {
                    GameManager.isCrazy = false;
                }
            }
        }

        void cooldownHPtalent()
        {
        }

        /// <summary>
        /// Sets the shared crit flag for 3 s; a new call restarts the timer.
        /// </summary>
        public void DmgAfterCrit()
        {
            GameManager.isCR = true;
            CancelInvoke("EndCrit");
            Invoke("EndCrit", 3f);
        }

        void EndCrit()
        {
            GameManager.isCR = false;
        }

        /// <summary>
        /// Spends the special gauge and starts the zodiac effect for GameManager.idZodiac. 0 raises
        /// attack speed until AfterLion, 1 raises a shield, 2 summons a pet, and 3 sets isPower and
        /// switches skill cooldowns until AfterPower.
        /// </summary>
        void OnclickSpecial()
        {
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
                    isPower = true;
                    for (int i = 0; i < allSkill.Length; i++)
                    {
                        allSkill[i].GetComponent<IconSkillController>().SetTimeCoolDown();
                    }

                    StartCoroutine(AfterPower());
                    break;
            }
        }

        /// <summary>
        /// Raises both time scales by a zodiac-level percentage of the base speed: 1.2 with 25
        /// percent gives 1.5.
        /// </summary>
        void SetCrrAtkSpeedWhenLion()
        {
            atkSpeedWp = crrAtkSpeedWp +
                         (crrAtkSpeedWp * (Data.Constellation[0][GameManager.levelZodiac[0]]) / 100);
            atkSpeedGun = crrAtkSpeedGun + (crrAtkSpeedGun *
                                            (Data.Constellation[0][GameManager.levelZodiac[0]]) / 100);
            playerchild[0].GetComponent<Spine.Unity.SkeletonAnimation>().timeScale = atkSpeedWp;
            if (playerchild[1] != null)
            {
                playerchild[1].GetComponent<Spine.Unity.SkeletonAnimation>().timeScale = atkSpeedGun;
            }
        }

        /// <summary>
        /// Applies the current, possibly boosted, speeds to the skeletons after a stun or slow
        /// ends.
        /// </summary>
        void SetCrrAttackSpeedafterEff()
        {
            playerchild[0].GetComponent<Spine.Unity.SkeletonAnimation>().timeScale = atkSpeedWp;
            if (playerchild[1] != null)
            {
                playerchild[1].GetComponent<Spine.Unity.SkeletonAnimation>().timeScale = atkSpeedGun;
            }
        }

        /// <summary>
        /// Restores the base speeds. The skeletons only receive them when no slow or stun is
        /// active; EndSlow or EndSock apply them later otherwise.
        /// </summary>
        void SetCrrAttackSpeed()
        {
            atkSpeedWp = crrAtkSpeedWp;
            atkSpeedGun = crrAtkSpeedGun;
            if (!isSlow && !isSock)
            {
                playerchild[0].GetComponent<Spine.Unity.SkeletonAnimation>().timeScale = crrAtkSpeedWp;
                if (playerchild[1] != null)
                {
                    playerchild[1].GetComponent<Spine.Unity.SkeletonAnimation>().timeScale = crrAtkSpeedGun;
                }
            }
        }

        /// <summary>
        /// Shows the zodiac aura and spawns the effect for the given zodiac id above the player.
        /// </summary>
        void ShowEffZodiac(int idZodiac)
        {
            zodiaceff.SetActive(true);
            Instantiate(Resources.Load("Zodiac/" + idZodiac), transform.position + new Vector3(0, 1, 0),
                Quaternion.identity);
        }

        public void OffZodiacEff()
        {
            zodiaceff.SetActive(false);
        }

        /// <summary>
        /// Waits out the Lion duration, then clears the shared flags and restores the base attack
        /// speed.
        /// </summary>
        IEnumerator AfterLion()
        {
            yield return new WaitForSeconds(timeS);
            GameManager.isZodiac = false;

            GameManager.isLion = false;
            SetCrrAttackSpeed();
            OffZodiacEff();
        }

        /// <summary>
        /// Waits out the power duration, then makes shots use ammo again and restores the normal
        /// skill cooldowns.
        /// </summary>
        IEnumerator AfterPower()
        {
            yield return new WaitForSeconds(timeS);
            isPower = false;
            GameManager.isZodiac = false;
            OffZodiacEff();
            for (int i = 0; i < allSkill.Length; i++)
            {
                allSkill[i].GetComponent<IconSkillController>().SetTimeCoolDownNormal();
            }
        }
//IPunObservable
        public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo infor)
        {
            // The owner writes and the other copies read the same fields in the same order and
            // with the same types. A field added to one branch must go at the same position in the
            // other, or every later value is read into the wrong field.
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

                stream.SendNext(chuyen);

                stream.SendNext(isJump);

                stream.SendNext(isJumping);

                stream.SendNext(isGun);

                stream.SendNext(isMove);

                stream.SendNext(isSwap);

                stream.SendNext(isFocus);

                stream.SendNext(isJumpAtk);

                stream.SendNext(numberAttack);

                stream.SendNext(crrTime);

                stream.SendNext(countWeapon);

                stream.SendNext(skinIDLocal);

                stream.SendNext(team);

                stream.SendNext(isMotal);

                stream.SendNext(isFirst);
            }
            else
            {
                // Remote copies overwrite their state here, so flags set on them locally by RPCs
                // are replaced by the owner's values on the next update.
                idGun = (int) stream.ReceiveNext();

                idWp = (int) stream.ReceiveNext();

                isAttack = (bool) stream.ReceiveNext();

                Run = (int) stream.ReceiveNext();

                countSkill = (int) stream.ReceiveNext();

                countBullet = (int) stream.ReceiveNext();

                damagePlayer = (int) stream.ReceiveNext();

                damageSkin = (int) stream.ReceiveNext();

                damagePlayerGun = (int) stream.ReceiveNext();

                damagePlayerWp = (int) stream.ReceiveNext();

                percentDmg = (int) stream.ReceiveNext();

                maxEff = (int) stream.ReceiveNext();

                maxBulletGun = (float) stream.ReceiveNext();

                HealthMaxPlayer = (float) stream.ReceiveNext();

                healthSkin = (float) stream.ReceiveNext();

                currentHealth = (float) stream.ReceiveNext();

                percentHp = (float) stream.ReceiveNext();

                distance = (float) stream.ReceiveNext();

                isright = (bool) stream.ReceiveNext();

                isAttacking = (bool) stream.ReceiveNext();

                isSkill1 = (bool) stream.ReceiveNext();

                isSkill2 = (bool) stream.ReceiveNext();

                isSkill3 = (bool) stream.ReceiveNext();

                chuyen = (bool) stream.ReceiveNext();

                isJump = (bool) stream.ReceiveNext();

                isJumping = (bool) stream.ReceiveNext();

                isGun = (bool) stream.ReceiveNext();

                isMove = (bool) stream.ReceiveNext();

                isSwap = (bool) stream.ReceiveNext();

                isFocus = (bool) stream.ReceiveNext();

                isJumpAtk = (bool) stream.ReceiveNext();

                numberAttack = (int) stream.ReceiveNext();

                crrTime = (float) stream.ReceiveNext();

                countWeapon = (int) stream.ReceiveNext();

                skinIDLocal = (int) stream.ReceiveNext();

                team = (int)stream.ReceiveNext();

                isMotal = (bool) stream.ReceiveNext();

                isFirst = (bool) stream.ReceiveNext();
            }
        }

        /// <summary>
        /// Runs on every PlayerArena for each kill event, and only the copy whose view ID equals
        /// the killer ID in data[2] reacts. That copy adds a kill-feed line with its own name and
        /// team and the victim's name and team. It also counts combos: each kill within 4 s of the
        /// last raises comboTimes until EndCombo resets it.
        /// </summary>
        void OnEventDead(byte eventcode, object content, int senderid)
        {
            if (eventcode == 0)
            {
                PhotonPlayer otherPlayer = PhotonPlayer.Find(senderid);
                string[] data = (string[]) content;
                if (data.Length > 0) 
                {
                    if (this.photonView.viewID.ToString() == data[2])
                    {                    
                        if (_arenaController != null)
                        {
                            _arenaController.SetKillLayer(this._namePlayer.text, this.team, data[1], int.Parse(data[0]));
                        }

                        if (_UIGamePlay != null)
                        {
                            timeDead = 4;
                            comboTimes++;
                            CancelInvoke("EndCombo");
                            Invoke("EndCombo", 4f);
                            _UIGamePlay.SetCombo(comboTimes);
                            this._UIGamePlay.countKillArena++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs 4 s after the last kill and resets the combo count.
        /// </summary>
        void EndCombo()
        {
            timeDead = 0;
            comboTimes = 0;
        }

        /// <summary>
        /// Sends the current loadout, team, name and health bar offset straight to a newly joined
        /// player, so that their copy matches.
        /// </summary>
        public override void OnPhotonPlayerConnected(PhotonPlayer _otherPlayer)
        {
            photonView.RPC("RefreshData", _otherPlayer, idWp, idGun, skinIDLocal, isGun, isFirst , this.team ,this._namePlayer.text,
                this.clipHealth.ClipRect.x);
        }

      /// <summary>
      /// Starts the country flag lookup once the room has been joined.
      /// </summary>
      public override void OnJoinedRoom()
      {
          base.OnJoinedRoom();
          GetFlag();
      }

      

      private void GetFlag()
      {
          StartCoroutine(GetLocalTime());
      }

      /// <summary>
      /// Asks a web geolocation service for this device's country code. On success it sends the
      /// code with a buffered RPC, so players who join later also receive it; on error it only
      /// logs, and _country keeps its default.
      /// </summary>
      IEnumerator GetLocalTime()
      {
            string uploadUrl = "https://api.ipstack.com/check?access_key=YOUR_IPSTACK_ACCESS_KEY&format=1";

            WWW w = new WWW(uploadUrl);

            yield return w;

            if (w.error != null)
            {
                Debug.Log("Error : " + w.error);
            }
            else
            {
                SimpleJSON.JSONNode N = SimpleJSON.JSON.Parse(w.text);
                _country = (string) N["country_code"];
                  
                photonView.RPC("SetCountry", PhotonTargets.AllBuffered, _country);
            }
      }

      /// <summary>
      /// Shows the flag for the given country code and stores the code.
      /// </summary>
      [PunRPC] 
      void SetCountry(string country)
      {
          _flag.GetFlag(country,"Default",21,new Vector3(.3f,.3f,.3f));
          _country = country;
      }

      /// <summary>
      /// Sets the name label and gives team 0 and team 1 different fixed colors.
      /// </summary>
      [PunRPC] 
      void SetName(string _name, int _team)
      {
          _namePlayer.text = _name;
          if (_team == 0)
          {
              _namePlayer.color = new Color(0, 1, 0.95686275f);
          }
          else
          {
              _namePlayer.color = new Color(1, 0, 0.5176471f);
          }
      }
}
