/*
 * Runs a networked tower-defense match on Photon: it builds the scene and the local player, runs
 * the enemy waves from both sides, rolls item drops when enemies die, shows the wave and diamond
 * counters, and ends the game with a win or lose screen. Start broadcasts ConfirmLoadedPlayer, and
 * the first confirmation starts two self-rescheduling spawn loops on the master client. The
 * right-side loop also advances the wave whenever the shared GameManager.AllEnemy list empties.
 * Diamond totals and wave numbers are pushed to every client by RPC. Drops use view IDs allocated
 * by the master, so each client's local copy matches.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using DG.Tweening;
using PathologicalGames;

public class DefensePUN : Photon.PunBehaviour
{
    /// <summary>
    /// Side of the arena an enemy enters from; SpawnWaveDefense picks the x position from it.
    /// </summary>
    private enum TypeWave
    {
        LEFT, RIGHT
    }

    /// <summary>
    /// Set in Awake to the latest instance so that DiamondPUN and other scripts can reach it.
    /// </summary>
    public static DefensePUN instance;

    [SerializeField]
    private UIGamePlayController scrUIGamePlay;
    [SerializeField]
    private SpawnPool pools;
    [SerializeField]
    private tk2dTextMesh txtStage;
    [SerializeField]
    private tk2dTextMesh txtWave;
    [SerializeField]
    private tk2dTextMesh txtDiamond;
    [SerializeField]
    private GameObject goTutorial;
    [SerializeField]
    private GameObject goJoystickUI;
    [SerializeField]
    private Transform pointMid;
    [SerializeField]
    private Transform pointInstanceBG;
    [SerializeField]
    private Transform pointInstancePlatform;
    [SerializeField]
    private GameObject pfDiamond;
    [SerializeField]
    private GameObject pfMedal;
    [SerializeField]
    private GameObject pfPlayerPUN;
    [SerializeField]
    private GameObject btnGunUI;
    [SerializeField]
    private GameObject btnAttackUI;
    [SerializeField]
    private GameObject btnJumpUI;
    [SerializeField]
    private GameObject btnSkillUI;
    [SerializeField]
    private GameObject btnHpUI;
    [SerializeField]
    private tk2dTextMesh txtPlayerLevel;
    [SerializeField]
    private tk2dTextMesh txtPlayerHP;
    [SerializeField]
    private tk2dClippedSprite clipPlayerHP;
    [SerializeField]
    private CameraFollow cameraFollow;
    [SerializeField]
    private CameraFollow[] cameraFollows;
    [SerializeField]
    private ComBoController comboController;
    [SerializeField]
    private GameObject skill1Player;
    [SerializeField]
    private GameObject skill2Player;
    [SerializeField]
    private GameObject skill3Player;
    [SerializeField]
    private GameObject lightRight;
    [SerializeField]
    private GameObject lightLeft;
    [SerializeField]
    private GameObject lightThumb;
    [SerializeField]
    private GameObject skillSoulLongSowrd;
    [SerializeField]
    private GameObject soulLongSword;
    [SerializeField]
    private Transform shadowPlayer;
    [SerializeField]
    private Transform btnAttackPlayer;
    [SerializeField]
    private Transform btnGunPlayer;

    public bool isPlaying = false;
    private bool isJoined = false;

    /// <summary>
    /// Number of enemies spawned in the current wave, counted from both sides. Awake sets it to 10,
    /// so the first empty-list check in SpawnEnemiesFromRight counts as a finished wave and starts
    /// wave 0.
    /// </summary>
    private int countEnemyOfTurn;
    /// <summary>
    /// Zero-based wave index. It starts at -1, and the label shows it plus one.
    /// </summary>
    private int countWave;
    /// <summary>
    /// Spawn cap for the current wave, computed by MaxWaveCalculate. At 0, no enemy spawns until
    /// the first wave starts.
    /// </summary>
    private int maxWave = 0;
    /// <summary>
    /// When false, both spawn loops stop rescheduling. EndCheckWave restarts them after a 10-second
    /// break.
    /// </summary>
    private bool isWaveEnded = true;

    /// <summary>
    /// Incremented once per ConfirmLoadedPlayer RPC that arrives. The game starts on the first one.
    /// </summary>
    private int loadedPlayers = 0;

    /// <summary>
    /// checkWin and checkLose make Win and Lose exclusive: once one has fired, the other does
    /// nothing.
    /// </summary>
    private bool checkWin = false;
    private bool checkLose = false;

    public PlayerPUN playerPUN;

    private readonly int[] numberDiamondStageDef = { 0, 25, 120, 450, 1000, 2000, 5500, 9000, 16000 };
    private readonly int[] numberWave = { 0, 10, 50, 200, 500, 1000, 3000, 5000, 10000 };

    const int MAX_PLAYERS = 1;

    Tween healthTween;
    /// <summary>
    /// Remaining seconds of the health-buff cooldown, driven from 15 down to 0 by healthTween
    /// through HealthClip.
    /// </summary>
    int timeCoutHealth = 0;
    /// <summary>
    /// Becomes true only when a cooldown tween completes. The first press needs no flag because no
    /// tween exists yet.
    /// </summary>
    bool canBuffHealth = false;

    public tk2dTextMesh txtTimeClipHealth;
    public tk2dClippedSprite _healthClip;

    /// <summary>
    /// Resets the shared GameManager match state. It runs before Start, so the enemy list is empty
    /// when the spawn loops first test it.
    /// </summary>
    private void Awake()
    {
        instance = this;

        countEnemyOfTurn = 10;
        countWave = -1;

        isJoined = false;
        isWaveEnded = true;
        isPlaying = false;
        GameManager.isStop = false;

        GameManager.isDefenseMultiplayer = true;
        GameManager.AllEnemy.Clear();

        // Restores normal speed, because Win and Lose slow time to 0.5.
        Time.timeScale = 1;
    }

    // Use this for initialization
    void Start()
    {
        goJoystickUI.SetActive(false);

        btnGunUI.SetActive(false);
        btnAttackUI.SetActive(false);
        btnJumpUI.SetActive(false);
        btnSkillUI.SetActive(false);
        btnHpUI.SetActive(false);

        txtStage.text = "Tower Defense";

        // countWave is -1 here, so the label reads "Wave 0".
        SetWaveToText(countWave);
        SetDiamondToText(GameManager.totalDiamond);

        InstanceBackground();

        photonView.RPC("ConfirmLoadedPlayer", PhotonTargets.All);

        Invoke("SpawnPlayer", 1f);
    }

    /// <summary>
    /// Clears this player's room properties. On the master client it also destroys all networked
    /// objects, and if others remain it hands the master role to the next player and leaves the
    /// room. A non-master client stops after clearing its properties.
    /// </summary>
    private void OnDestroy()
    {

        Debug.Log("Defense PUN OnDestroy");

        ExitGames.Client.Photon.Hashtable props = new ExitGames.Client.Photon.Hashtable()
        {
            {"Index", null},
            {"Active", null},
            {"Ready", null}
        };
        PhotonNetwork.player.SetCustomProperties(props);

        if (PhotonNetwork.isMasterClient)
        {
            PhotonNetwork.DestroyAll();
        }

        if (!PhotonNetwork.isMasterClient)
        {
            return;
        }

        if (PhotonNetwork.room.PlayerCount <= 1)
        {
            return;
        }

        PhotonNetwork.SetMasterClient(PhotonNetwork.masterClient.GetNext());
        PhotonNetwork.LeaveRoom(true);
    }

    [PunRPC]
    public void CreatePlayer(bool local, int viewID)
    {
        GameObject player = Instantiate(this.pfPlayerPUN, new Vector3(3f, -2.2f, 0f), Quaternion.identity);

        PlayerPUN script = player.GetComponent<PlayerPUN>();
        script.Local = local;
        script.ViewID = viewID;

        if (local)
        {
            script.textMeshlevelPlayer = txtPlayerLevel;
            script.textmeshHP = txtPlayerHP;
            script.clipHealth = clipPlayerHP;
            script.CMR = cameraFollow;

            script.combo = comboController;

            script.allSkill[0] = skill1Player;
            script.allSkill[1] = skill2Player;
            script.allSkill[2] = skill3Player;

            script.lightright = lightRight;
            script.lightleft = lightLeft;
            script.lightThumb = lightThumb;
            script.lsword = skillSoulLongSowrd;
            script.SoulLsword = soulLongSword;
            script.Shadow = shadowPlayer;
            script.btnAtk = btnAttackPlayer;
            script.btnGun = btnGunPlayer;

            goJoystickUI.SetActive(true);
            btnGunUI.SetActive(true);
            btnAttackUI.SetActive(true);
            btnJumpUI.SetActive(true);
            btnSkillUI.SetActive(true);
            btnHpUI.SetActive(true);

            playerPUN = script;
        }
    }

    #region Button UI

    /// <summary>
    /// Each button handler below forwards to the local player and does nothing until SpawnPlayer or
    /// CreatePlayer has set playerPUN.
    /// </summary>
    public void OnPlayerGun6()
    {
        if (playerPUN != null)
        {
            playerPUN.Gun6();
        }
    }

    public void OnPlayerGun()
    {
        if (playerPUN != null)
        {
            playerPUN.OnclickGun();
        }
    }

    public void OnPlayerAttack()
    {
        if (playerPUN != null)
        {
            playerPUN.OnclickAttack();
        }
    }

    public void OnPlayerJump()
    {
        if (playerPUN != null)
        {
            playerPUN.OnclickJump();
        }
    }

    public void OnPlayerSkill1()
    {
        if (playerPUN != null)
        {
            playerPUN.OnclickSkill1();
        }
    }

    public void OnPlayerSkill2()
    {
        if (playerPUN != null)
        {
            playerPUN.OnclickSkill2();
        }
    }

    public void OnPlayerSkill3()
    {
        if (playerPUN != null)
        {
            playerPUN.OnclickSkill3();
        }
    }

    public void OnPlayerJoyMove(Vector2 value)
    {
        if (playerPUN != null)
        {
            playerPUN.OnMoveJoy(value);
        }
    }

    public void OnPlayerStopMove()
    {
        if (playerPUN != null)
        {
            playerPUN.OnStopPlayer();
        }
    }

    /// <summary>
    /// Starts a 15-second cooldown after applying the buff. The first press (no tween yet) always
    /// buffs. Later presses buff only after CompleteHealthBuff has set canBuffHealth, so presses
    /// during a running countdown are ignored.
    /// </summary>
    public void OnClickHealth()
    {

        if (playerPUN == null)
        {
            return;
        }

        if (healthTween != null)
        {
            if (canBuffHealth)
            {
                playerPUN.OnclickBuffHealth();

                timeCoutHealth = 15;

                canBuffHealth = false;
                
                txtTimeClipHealth.gameObject.SetActive(true);

                // Tweens HealthClip linearly from its current value (15) to 0 over 15 seconds.
                // Each integer step updates the label and clip.
                healthTween = DOTween.To(() => HealthClip
                                          , x => HealthClip = x
                                            , 0, 15).SetEase(Ease.Linear).OnComplete(CompleteHealthBuff);
            }
        }
        else
        {
            timeCoutHealth = 15;

            txtTimeClipHealth.gameObject.SetActive(true);

            canBuffHealth = false;

            playerPUN.OnclickBuffHealth();

            healthTween = DOTween.To(() => HealthClip
                                          , x => HealthClip = x
                                            , 0, 15).SetEase(Ease.Linear).OnComplete(CompleteHealthBuff);
        }
    }

    /// <summary>
    /// Re-enables the button and hides the countdown once the tween reaches 0.
    /// </summary>
    void CompleteHealthBuff()
    {
        canBuffHealth = true;
        healthTween.Complete();
        txtTimeClipHealth.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Setting it stores the value, writes it to the label and shifts the clip rect's y by value/15
    /// - 1: 15 gives 0, 0 gives -1, and 7 gives about -0.53. Negative values use y 0.
    /// </summary>
    public int HealthClip
    {
        get
        {
            return timeCoutHealth;
        }

        set
        {
             
            timeCoutHealth = value;
            txtTimeClipHealth.text = timeCoutHealth.ToString() + "";

            if (value < 0)
            {
                _healthClip.ClipRect = new Rect(0, 0, 1f, 1f);
            }
            else
            {
                _healthClip.ClipRect = new Rect(0, ((float)value / 15 - 1), 1f, 1f);
            }


        }
    }

    #endregion

    #region TileMap -> Text

    /// <summary>
    /// Broadcasts the total so every client, including this one, runs SetDiamondToText.
    /// </summary>
    public void SetDiamond(int diamond)
    {
        photonView.RPC("SetDiamondToText", PhotonTargets.All, diamond);
    }

    [PunRPC]
    public void SetDiamondToText(int diamond)
    {
        // Overwrites the local total with the sender's value, so all clients hold the same count.
        GameManager.totalDiamond = diamond;

        txtDiamond.text = diamond.ToString();
        txtDiamond.Commit();
    }

    [PunRPC]
    public void SetWaveToText(int countWave)
    {
        // Also updates the local wave index, which non-master clients rely on to scale enemies and
        // diamond rewards.
        this.countWave = countWave;

        txtWave.text = "Wave " + (countWave + 1).ToString();
        txtWave.Commit();
    }

    #endregion

    #region Instantiate Player

    [PunRPC]
    public void ConfirmLoadedPlayer()
    {
        loadedPlayers++;

        if (loadedPlayers == 1)
        {
            isPlaying = true;
            if (PhotonNetwork.isMasterClient)
            {
                SpawnEnemiesFromLeft();
                SpawnEnemiesFromRight();
            }
        }
    }

    void SpawnPlayer()
    {
        // Networked instantiate, so other clients get this player too. The position matches the
        // one used in CreatePlayer.
        GameObject player = PhotonNetwork.Instantiate("DefenseMultiplayer/PlayerPUN", new Vector3(3f, -2.2f, 0f), Quaternion.identity, 0);

        PlayerPUN script = player.GetComponent<PlayerPUN>();

        script.idWp = GameManager.idWp;
        script.idGun = GameManager.idGun;
        script.idSkinFake = GameManager.idSkin;

        // The stored levels are reduced by one before being handed to the player.
        script.levelWeaponFake = GameManager.levelWeapon[GameManager.idWp] - 1;

        script.levelGunFake = GameManager.levelGun[GameManager.idGun] - 1;

        // A negative skin id means no skin: only levelSkinFake is set, to -1. Otherwise indices 0
        // to 12 of levelSkin are read, so that array needs at least 13 entries.
        if (GameManager.idSkin >= 0)
        {
            script.levelSkinFake = GameManager.levelSkin[GameManager.idSkin] - 1;

            script.levelSkinFake0 = GameManager.levelSkin[0] - 1;
            script.levelSkinFake1 = GameManager.levelSkin[1] - 1;
            script.levelSkinFake2 = GameManager.levelSkin[2] - 1;
            script.levelSkinFake3 = GameManager.levelSkin[3] - 1;
            script.levelSkinFake4 = GameManager.levelSkin[4] - 1;
            script.levelSkinFake5 = GameManager.levelSkin[5] - 1;
            script.levelSkinFake6 = GameManager.levelSkin[6] - 1;
            script.levelSkinFake7 = GameManager.levelSkin[7] - 1;
            script.levelSkinFake8 = GameManager.levelSkin[8] - 1;
            script.levelSkinFake9 = GameManager.levelSkin[9] - 1;
            script.levelSkinFake10 = GameManager.levelSkin[10] - 1;
            script.levelSkinFake11 = GameManager.levelSkin[11] - 1;
            script.levelSkinFake12 = GameManager.levelSkin[12] - 1;
        }
        else
        {
            script.levelSkinFake = -1;
        }

        script.levelTalentDefFake9 = GameManager.levelTalentDef[9];

        script.textMeshlevelPlayer = txtPlayerLevel;
        script.textmeshHP = txtPlayerHP;
        script.clipHealth = clipPlayerHP;
        script.CMR = cameraFollow;

        script.combo = comboController;

        script.allSkill[0] = skill1Player;
        script.allSkill[1] = skill2Player;
        script.allSkill[2] = skill3Player;

        script.lightright = lightRight;
        script.lightleft = lightLeft;
        script.lightThumb = lightThumb;
        script.lsword = skillSoulLongSowrd;
        script.SoulLsword = soulLongSword;
        script.Shadow = shadowPlayer;
        script.btnAtk = btnAttackPlayer;
        script.btnGun = btnGunPlayer;

        goJoystickUI.SetActive(true);
        btnGunUI.SetActive(true);
        btnAttackUI.SetActive(true);
        btnJumpUI.SetActive(true);
        btnSkillUI.SetActive(true);
        btnHpUI.SetActive(true);

        playerPUN = script;

        // Equipment is applied a second later, not immediately.
        Invoke("InvokeEquipment", 1f);

        foreach (CameraFollow item in cameraFollows)
        {
			item.Player = player;
        }
    }

    void InvokeEquipment()
    {
        playerPUN.SetEquipment(GameManager.idSkin);
    }

    #endregion

    #region Instantiate Enemy

    /// <summary>
    /// Master-only loop that spawns one left enemy every 0.5 to 1.5 seconds while the wave is below
    /// its cap. Once isWaveEnded is false it stops rescheduling and cancels any pending call.
    /// </summary>
    void SpawnEnemiesFromLeft()
    {
        if (isWaveEnded)
        {
            if (countEnemyOfTurn < maxWave)
            {
                SpawnWaveDefense(TypeWave.LEFT);
            }

            Invoke("SpawnEnemiesFromLeft", Random.Range(0.5f, 1.5f));
        }
        else
        {
            CancelInvoke("SpawnEnemiesFromLeft");
        }
    }

    /// <summary>
    /// Same loop for the right side, plus wave control. When AllEnemy is empty and this wave
    /// spawned at least one enemy, it resets the count, advances the wave, updates the record tier
    /// and cap, and broadcasts the new number. At every tenth wave (10, 20, ...) it clears
    /// isWaveEnded, so this call cancels itself and EndCheckWave restarts both loops after 10
    /// seconds.
    /// </summary>
    void SpawnEnemiesFromRight()
    {
        if (CheckListEnemiesDied(0) && countEnemyOfTurn > 0)
        {
            countEnemyOfTurn = 0;
            countWave++;
            SetWave();
            MaxWaveCalculate();

            if (countWave % 10 == 0 && countWave != 0)
            {
                isWaveEnded = false;

                Invoke("EndCheckWave", 10);
            }

            photonView.RPC("SetWaveToText", PhotonTargets.All, countWave);
        }

        if (isWaveEnded)
        {
            if (countEnemyOfTurn < maxWave)
            {
                SpawnWaveDefense(TypeWave.RIGHT);
            }

            Invoke("SpawnEnemiesFromRight", Random.Range(0.5f, 1.5f));
        }
        else
        {
            CancelInvoke("SpawnEnemiesFromRight");
        }
    }

    void SpawnWaveDefense(TypeWave type)
    {
        Vector3 spawnPos = Vector3.zero;

        // Random.Range with ints excludes the upper bound, so ids 0 to 9 are picked. Each id names
        // a prefab under DefenseMultiplayer.
        int idEnemy = Random.Range(0, 10);

        if(type == TypeWave.LEFT)
        {
            if(idEnemy == 13)
            {
                spawnPos = new Vector3(-12f, -1.60f, 0f);
            }
            else
            {
                spawnPos = new Vector3(-12f, -2.05f, 0f);
            }
        }
        else if (type == TypeWave.RIGHT)
        {
            if (idEnemy == 13)
            {
                spawnPos = new Vector3(18f, -1.60f, 0f);
            }
            else
            {
                spawnPos = new Vector3(18f, -2.05f, 0f);
            }
        }

        if (PhotonNetwork.isMasterClient)
        {
            // A scene object stays in the room independent of this player. Every client is then
            // told to configure it by view ID.
            GameObject go = PhotonNetwork.InstantiateSceneObject("DefenseMultiplayer/" + idEnemy, spawnPos, Quaternion.identity,
                                                0,
                                                null);

            photonView.RPC("SetEnemyProperties", PhotonTargets.All, go.GetPhotonView().viewID);

            // Counted only on the master, which is the only client that runs the cap checks.
            countEnemyOfTurn++;
        }
    }

    [PunRPC]
    public void SetEnemyProperties(int viewID)
    {
        GameObject go = PhotonView.Find(viewID).gameObject;
        
        EnemyPUN script = go.gameObject.GetComponent<EnemyPUN>();

        script.SetDataDefense(1.2f * (countWave + 1), 0.60f * (countWave + 1), countWave + 1);

        script.EnemyKilled += OnDeath;

        GameManager.AllEnemy.Add(go);
    }

    [PunRPC]
    public void CreateEnemy(int idEnemy, Vector3 spawnPos, int viewId)
    {
        GameObject preRef = Resources.Load("DefenseMultiplayer/" + idEnemy) as GameObject;

        if (preRef != null)
        {
            GameObject go = pools.Spawn(preRef, spawnPos, Quaternion.identity).gameObject;

            EnemyPUN script = go.gameObject.GetComponent<EnemyPUN>();
            script.ViewID = viewId;

            script.SetDataDefense(1.2f * (countWave + 1), 0.60f * (countWave + 1), countWave + 1);

            script.EnemyKilled += OnDeath;

            GameManager.AllEnemy.Add(go);

            countEnemyOfTurn++;
        }
    }

    /// <summary>
    /// Master-only drop roll over 0 to 399. 397 to 399 gives a medal (3 in 400), 327 to 396 a
    /// diamond (70), 309 to 326 a damage item (18), 291 to 308 a defense item (18), and anything
    /// lower gives nothing.
    /// </summary>
    public void OnDeath(object sender, EnemyPUN.DeathParams<Vector3> e)
    {
        if (!PhotonNetwork.isMasterClient)
        {
            return;
        }

        int ramdomDrop = Random.Range(0, 400);

        if (ramdomDrop > 396)
        {
            // The master allocates the view ID so every client's locally created medal shares it.
            photonView.RPC("DropMedal", PhotonTargets.All, e.param, PhotonNetwork.AllocateViewID());
        }
        else if (ramdomDrop > 326)
        {
            photonView.RPC("DropDiamond", PhotonTargets.All, e.param, PhotonNetwork.AllocateViewID());
        }
        else if (ramdomDrop > 308)
        {
            DropDamage(e.param);
        }
        else if (ramdomDrop > 290)
        {
            DropDefense(e.param);
        }
    }

    /// <summary>
    /// Ends the break that every tenth wave starts, and restarts both spawn loops.
    /// </summary>
    void EndCheckWave()
    {
        isWaveEnded = true;
        SpawnEnemiesFromLeft();
        SpawnEnemiesFromRight();
    }

    /// <summary>
    /// True when the shared enemy list holds at most the given count; it is called with 0 to mean
    /// none alive.
    /// </summary>
    bool CheckListEnemiesDied(int number)
    {
        bool check = false;

        if (GameManager.AllEnemy.Count <= number)
        {
            check = true;
        }
        else
        {
            check = false;
        }

        return check;
    }

    /// <summary>
    /// Cap grows by half an enemy per wave: wave 0 gives 12, wave 10 gives 17, and from wave 576 it
    /// stays at 300.
    /// </summary>
    void MaxWaveCalculate()
    {
        maxWave = (int)(12 + 0.5f * countWave);

        if (maxWave > 300)
        {
            maxWave = 300;
        }
    }

    /// <summary>
    /// Maps the wave index to a tier from 0 to 8 (10, 50, 200, 500, 1000, 3000, 5000 and 10000 are
    /// the bounds). The stored record is only ever raised.
    /// </summary>
    void SetWave()
    {
        int key = 0;

        if (countWave >= 10 && countWave < 50)
        {
            key = 1;
        }
        else if (countWave >= 50 && countWave < 200)
        {
            key = 2;
        }
        else if (countWave >= 200 && countWave < 500)
        {
            key = 3;
        }
        else if (countWave >= 500 && countWave < 1000)
        {
            key = 4;
        }
        else if (countWave >= 1000 && countWave < 3000)
        {
            key = 5;
        }
        else if (countWave >= 3000 && countWave < 5000)
        {
            key = 6;
        }
        else if (countWave >= 5000 && countWave < 10000)
        {
            key = 7;
        }
        else if (countWave >= 10000)
        {
            key = 8;
        }

        if (key > GameManager.key_waveDefense)
        {
            GameManager.key_waveDefense = key;
        }
    }

    #endregion

    #region Intantinate Something

    /// <summary>
    /// Loads one of eight backgrounds, 0 to 7, by random index and parents it under pointInstanceBG
    /// at local x -7.
    /// </summary>
    void InstanceBackground()
    {
        if (GameManager.isDefenseMultiplayer)
        {
			int key = Random.Range (0, 8);

			Object BgReference = Resources.Load("Arena/BG/"+key);
			GameObject background = (GameObject)Object.Instantiate(BgReference);
	
			background.transform.parent = pointInstanceBG;
			background.transform.localPosition = new Vector3 (-7f, 0f, 0f);
        }
    }

    [PunRPC]
    public void DropMedal(Vector3 position, int viewID)
    {
        GameObject go = Instantiate(this.pfMedal, position, Quaternion.identity);
        go.GetComponent<MedalPUN>().ViewID = viewID;
        go.GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-0.3f, 0.3f), Random.Range(1.2f, 1.6f)) * 240f);
    }

    [PunRPC]
    public void DropDiamond(Vector3 position, int viewID)
    {
        GameObject go = Instantiate(this.pfDiamond, position, Quaternion.identity);
        go.GetComponent<DiamondPUN>().ViewID = viewID;
        go.GetComponent<DiamondPUN>().countWave = countWave;
    }

    /// <summary>
    /// Networked instantiate, so the item appears on every client. OnDeath calls it only on the
    /// master.
    /// </summary>
    public void DropDamage(Vector3 position)
    {
        GameObject go = PhotonNetwork.Instantiate("itemDmg", position, Quaternion.identity, 0);
        go.GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-0.3f, 0.3f), Random.Range(1.2f, 1.6f)) * 220f);
    }

    public void DropDefense(Vector3 position)
    {
        GameObject go = PhotonNetwork.Instantiate("itemDef", position, Quaternion.identity, 0);
        go.GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-0.3f, 0.3f), Random.Range(1.2f, 1.6f)) * 220f);
    }

    #endregion

    #region Win -> Lose

    /// <summary>
    /// Slows time to half and shows the lose screen. WaitForSeconds uses scaled time, so the
    /// 2-second wait in AfterLose lasts about 4 real seconds.
    /// </summary>
    public void Lose()
    {
        if (!checkWin)
        {
            checkLose = true;
            Time.timeScale = 0.5f;
            GameManager.isStop = true;
            StartCoroutine(AfterLose());
        }
    }

    public void Win()
    {
        if (!checkLose)
        {
            checkWin = true;
            GameManager.isStop = true;
            Time.timeScale = 0.5f;
            StartCoroutine(AfterWin());
        }
    }

    IEnumerator AfterWin()
    {
        yield return new WaitForSeconds(2f);

        AudioController.Instance.SoundWin();

        goJoystickUI.SetActive(false);

        GameObject stWin = Instantiate(Resources.Load("UIGamePlay/SystemWin")) as GameObject;

        stWin.GetComponent<SystemWinController>().countKillE = ArenaController.countKill;

        stWin.transform.parent = pointMid;
        stWin.transform.localPosition = Vector3.zero;
    }

    IEnumerator AfterLose()
    {
        yield return new WaitForSeconds(2f);

        AudioController.Instance.SoundLose();

        goJoystickUI.SetActive(false);

        GameObject stL = Instantiate(Resources.Load("UIGamePlay/SystemLoseGameDefense")) as GameObject;
        // The lose screen receives the zero-based wave index.
        stL.GetComponent<SystemLoseGameDefense>().Wave = countWave;
        stL.transform.parent = pointMid;
        stL.transform.localPosition = Vector3.zero;
    }
    #endregion

    #region Network

    /// <summary>
    /// Connects first if needed. When already connected, it goes straight to joining through
    /// OnConnectedToMaster.
    /// </summary>
    public void Connect()
    {
        if (!PhotonNetwork.connected)
        {
            PhotonNetwork.playerName = "Player " + UnityEngine.Random.Range(1, 9999);
            PhotonNetwork.ConnectUsingSettings("defense_1.0");
        }
        else
        {
            OnConnectedToMaster();
        }
    }

    public void Disconnect()
    {
        PhotonNetwork.Disconnect();
    }

    void JoinOrCreateRoom()
    {
        RoomOptions roomOptions = new RoomOptions();

        roomOptions.MaxPlayers = MAX_PLAYERS;

        // The room gets a random numbered name and holds at most MAX_PLAYERS.
        PhotonNetwork.JoinOrCreateRoom("Room" + UnityEngine.Random.Range(1, 9999), roomOptions, TypedLobby.Default);
    }

    void JoinRandomRoom()
    {
        PhotonNetwork.JoinRandomRoom();
    }

    /// <summary>
    /// Tries a random room first. OnPhotonRandomJoinFailed falls back to JoinOrCreateRoom.
    /// </summary>
    public override void OnConnectedToMaster()
    {
        JoinRandomRoom();
    }

    public override void OnJoinedRoom()
    {
        isJoined = true;

        if (goTutorial != null)
        {
            goTutorial.SetActive(false);
        }
    }

    public override void OnPhotonRandomJoinFailed(object[] codeAndMsg)
    {
        JoinOrCreateRoom();
    }

    /// <summary>
    /// A client that becomes master takes over the spawn loops, since only the master spawns
    /// enemies.
    /// </summary>
    public override void OnMasterClientSwitched(PhotonPlayer newMasterClient)
    {
        base.OnMasterClientSwitched(newMasterClient);

        if (newMasterClient == PhotonNetwork.player)
        {
            SpawnEnemiesFromLeft();
            SpawnEnemiesFromRight();
        }
    }
    #endregion
}
