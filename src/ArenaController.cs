/*
 * Runs one networked arena match on each client: it connects to Photon, joins a random room or
 * creates one, spawns the local player, puts it on a team and hands it the scene's UI and camera
 * references. Shared match state lives in room custom properties (StartTime, CountBox, MoneyTeamA,
 * MoneyTeamB), and OnPhotonCustomRoomPropertiesChanged copies them into the fields that Update
 * reads. Update runs a countdown of about ten minutes from PhotonNetwork.time, and on the master
 * client it also closes the room, ends the match and spawns weapon boxes. Win, Lose and
 * CheckEndGame settle the result, with isEnd keeping it to one outcome, while the button handlers
 * pass input on to the local PlayerArena.
 */
using ExitGames.Client.Photon;
using Photon;
using Spine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ArenaController : PunBehaviour
{
    public GameObject _player;
    public PlayerArena _playerController;

    [HeaderAttribute("Player Settings")]
    public tk2dClippedSprite clipHealth;

    public tk2dTextMesh textMeshlevelPlayer;
    /// <summary>
    /// Static list that ArenaProtect reads every frame; OnPhotonPlayerDisconnected removes entries
    /// that have been destroyed or have lost their owner.
    /// </summary>
    public static List<PlayerArena> listPlayerArena = new List<PlayerArena>();

    public CameraFollow CMR;
    public UIGamePlayController _UIGamePlay;
    public GameObject[] allSkill;
    public GameObject lightright;
    public GameObject lightleft;
    public GameObject lightThumb;
    public tk2dTextMesh textmeshHP;
    public Transform Shadow;
    public Transform btnAtk;
    public Transform btnGun;
    public ComBoController combo;
    public CameraFollow[] cameraFL;
    /// <summary>
    /// Reward mode: 0 makes each join add 10000 to team money and Win pay out coins; 1 makes each
    /// join add 30 and Win pay out gems.
    /// </summary>
    public static int modePlay;
    private int count;

    /// <summary>
    /// Gates PlayerMove and hides the wait text when true. OnCreatedRoom clears it for the room
    /// creator, and Update sets it again once the red team has a player; while it stays false with
    /// under 400 s left, the master ends the match.
    /// </summary>
    private bool isCanMove = true;
    private GameObject _playerIsn;

    /// <summary>
    /// Photon ID of the tagged player, kept the same on all clients through the TaggedPlayer RPC.
    /// </summary>
    public static int playerWhoIsIt = 0;
    private static PhotonView ScenePhotonView;
    public bool isEnd;
    public static int countKill;
    public static int gemBonus;
    public static int coinBonus;

    public tk2dTextMesh timeArenaTxt;
    /// <summary>
    /// Quotient timeToEnd / 35 of the last box spawn. Update runs many frames within the same
    /// second, so this stops more than one pair of boxes spawning for the same slot.
    /// </summary>
    private int timesBoxLeft = 0;
    private int moneyTeamA;
    private int moneyTeamB;
    private int moneyEndGameTeamA;
    private int moneyEndGameTeamB;
    private bool isStart;
    private bool outOfTime;
    /// <summary>
    /// timeTeam counts down in Update, and isTeam picks the display (1 shows red, 2 shows blue,
    /// anything else hides both); both are streamed in OnPhotonSerializeView.
    /// </summary>
    public float timeTeam;
    public int isTeam;
    public tk2dTextMesh _timeTeamRed;
    public tk2dTextMesh _timeTeamBlue;

    public GameObject _waitTxt;
    public tk2dSprite[] team1Players;
    public tk2dSprite[] team2Players;
    public GameObject _layerKiller;
    public Transform contentListKiller;

    public EmotionControl[] _listIcon;

    /// <summary>
    /// Statics keep their values across scene loads, so the bonuses are zeroed here before a new
    /// match can add to them.
    /// </summary>
    private void Awake()
    {
        gemBonus = 0;
        coinBonus = 0;
        isEnd = false;
        GameManager.isArena = true;
    }

    private bool isShowEmo;

    #region REALTIME UI

    /// <summary>
    /// Toggles the emotion panel: each call sends every icon to its grid slot or back to the hidden
    /// spot, depending on the isShowEmo flag.
    /// </summary>
    public void ShowEmotion()
    {
        if (isShowEmo)
        {
            isShowEmo = false;

            for (int i = 0, n = _listIcon.Length; i < n; i++) _listIcon[i].HideEmotion();
        }
        else
        {
            isShowEmo = true;

            for (int i = 0, n = _listIcon.Length; i < n; i++) _listIcon[i].ShowEmotion();
        }
    }

    #endregion REALTIME UI

    public void Start()
    {
        // The view is cached statically so that TagPlayer can send RPCs. The version string passed
        // next separates players by game version, so clients only match with others that use the
        // same string.
        ScenePhotonView = GetComponent<PhotonView>();
        PhotonNetwork.ConnectUsingSettings("arena_1.0");
    }

    public override void OnConnectedToMaster()
    {
        PhotonNetwork.JoinRandomRoom();
    }

    /// <summary>
    /// No open room was found, so a new one is named "Arena" plus a random number from 1 to 9998;
    /// if that name already exists, JoinOrCreateRoom joins it.
    /// </summary>
    public override void OnPhotonRandomJoinFailed(object[] codeAndMsg)
    {
        PhotonNetwork.JoinOrCreateRoom("Arena" + UnityEngine.Random.Range(1, 9999), new RoomOptions(), TypedLobby.Default);
    }

    public void SetKillLayer(string nameKiller, int teamKiller, string nameVictim, int teamVictim)
    {
        // Sent to all clients, the sender included, so every client adds the same entry to its
        // kill feed.
        photonView.RPC("SetKillerWorld", PhotonTargets.All, nameKiller, teamKiller, nameVictim, teamVictim);
    }

    [PunRPC]
    private void SetKillerWorld(string nameKiller, int teamKiller, string nameVictim, int teamVictim)
    {
        GameObject layerKill = Instantiate(_layerKiller);
        layerKill.transform.SetParent(contentListKiller, false);
        layerKill.GetComponent<LayerKill>().SettingLayerKill(nameKiller, teamKiller, nameVictim, teamVictim);
    }

    /// <summary>
    /// Hands the scene references to the freshly spawned player, dims and disables the gun button,
    /// and picks a team. The new player joins the smaller team, and a tie is a coin flip. It
    /// returns 0 for blue (spawn x in -16..-14) and 1 for red (spawn x in 22..24). Example: red 2,
    /// blue 1 → blue, at x ≈ -15 and z ≈ -0.15.
    /// </summary>
    private int SettingPlayer(GameObject _playerIns)
    {
        _playerController = _playerIns.GetComponent<PlayerArena>();
        _playerController.clipHealth2 = clipHealth;
        _playerController.CMR = CMR;
        _playerController._UIGamePlay = _UIGamePlay;
        _playerController.allSkill = allSkill;
        _playerController.lightright = lightright;
        _playerController.lightleft = lightleft;
        _playerController.lightThumb = lightThumb;
        _playerController.Shadow = Shadow;
        _playerController.btnAtk = btnAtk;
        if (btnGun != null)
        {
            btnGun.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0.5f);
            btnGun.GetComponent<BoxCollider>().enabled = false;
        }

        _playerController.btnGun = btnGun;
        _playerController.combo = combo;
        _playerController.textmeshHP = textmeshHP;
        _playerController._arenaController = this;
        _playerController.playerPhoton = PhotonNetwork.player;
        btnAtk.GetComponent<BtnAttackController>().playerArena = _playerController;
        if (btnGun != null)
        {
            btnGun.GetComponent<BtnAttackController>().playerArena = _playerController;
        }
        foreach (CameraFollow item in cameraFL)
        {
            item.Player = _playerIns;
        }
        if (PunTeams.PlayersPerTeam[PunTeams.Team.red].Count > PunTeams.PlayersPerTeam[PunTeams.Team.blue].Count)
        {
            PhotonNetwork.player.SetTeam(PunTeams.Team.blue);
            _playerController.transform.position = new Vector3(UnityEngine.Random.Range(-16f, -14f), 0.2f, UnityEngine.Random.Range(-16f, -14f) * 0.01f);
            _playerController.SetTeam(0);

            return 0;
        }
        else if (PunTeams.PlayersPerTeam[PunTeams.Team.red].Count == PunTeams.PlayersPerTeam[PunTeams.Team.blue].Count)
        {
            int randomTeam = UnityEngine.Random.Range(0, 2);
            if (randomTeam == 0)
            {
                PhotonNetwork.player.SetTeam(PunTeams.Team.blue);
                _playerController.transform.position = new Vector3(UnityEngine.Random.Range(-16f, -14f), 0.2f, UnityEngine.Random.Range(-16f, -14f) * 0.01f);
                _playerController.SetTeam(0);

                return 0;
            }
            else
            {
                PhotonNetwork.player.SetTeam(PunTeams.Team.red);
                _playerController.transform.position = new Vector3(UnityEngine.Random.Range(22f, 24f), 0.2f, UnityEngine.Random.Range(22f, 24f) * 0.01f);
                _playerController.SetTeam(1);

                return 1;
            }
        }
        else
        {
            PhotonNetwork.player.SetTeam(PunTeams.Team.red);
            _playerController.transform.position = new Vector3(UnityEngine.Random.Range(22f, 24f), 0.2f, UnityEngine.Random.Range(22f, 24f) * 0.01f);
            _playerController.SetTeam(1);

            return 1;
        }
    }

    #region TIME & UPDATE

    private bool hasStartTime;
    private double startTime;

    /// <summary>
    /// Nothing runs until StartTime has arrived through the room properties.
    /// </summary>
    private void Update()
    {
        if (isEnd)
        {
            return;
        }
        if (!hasStartTime) return;
        // All clients share PhotonNetwork.time, so they compute the same countdown. Example: start
        // 1000.0, now 1130.4 → elapsed 130 → 469 → shown as "7:49"; the seconds get no padding, so
        // 125 shows as "2:5".
        int timeToEnd = 599 - (int)(PhotonNetwork.time - startTime);
        timeArenaTxt.text = (timeToEnd / 60) + ":" + (timeToEnd % 60);
        if (timeToEnd > 0)
        {
            timeTeam -= Time.deltaTime;
            if (isTeam == 1)
            {
                _timeTeamRed.gameObject.SetActive(true);
                _timeTeamBlue.gameObject.SetActive(false);
                _timeTeamRed.text = ((int)timeTeam / 60) + ":" + ((int)timeTeam % 60);
            }
            else if (isTeam == 2)
            {
                _timeTeamRed.gameObject.SetActive(false);
                _timeTeamBlue.gameObject.SetActive(true);
                _timeTeamBlue.text = ((int)timeTeam / 60) + ":" + ((int)timeTeam % 60);
            }
            else
            {
                _timeTeamRed.gameObject.SetActive(false);
                _timeTeamBlue.gameObject.SetActive(false);
            }
            // Movement resumes for the creator once the red team has at least one player.
            if (!isCanMove && (PunTeams.PlayersPerTeam[PunTeams.Team.red].Count > 0))
            {
                isCanMove = true;
            }
            if (isCanMove)
            {
                _waitTxt.SetActive(false);
            }
            else
            {
                _waitTxt.SetActive(true);
            }
            CheckTeam();
        }
        else if (isStart && PhotonNetwork.isMasterClient)
        {
            if (GameObject.FindWithTag("ArenaTarget") != null)
            {
                GameObject.FindWithTag("ArenaTarget").GetPhotonView().RPC("CheckEndGameTime",
                PhotonTargets.All);
            }
            isEnd = true;
        }

        if (PhotonNetwork.isMasterClient)
        {
            // The match ends early with winner value 3 if the creator is still waiting for
            // opponents after 199 s.
            if (timeToEnd != 0 && timeToEnd < 400 && !isCanMove && isStart && PhotonNetwork.isMasterClient)
            {
                if (GameObject.FindWithTag("ArenaTarget") != null)
                {
                    GameObject.FindWithTag("ArenaTarget").GetComponent<TargetController>().CheckEndGame(3);
                }
                isEnd = true;
            }
            // With under 200 s left, the room is closed to new joiners, once only.
            if ((timeToEnd != 0) && (timeToEnd < 200) && !outOfTime)
            {
                PhotonNetwork.room.IsOpen = false;
                outOfTime = true;
            }
            // Boxes spawn every 35 s. Example: at timeToEnd 455 the slot is 13; later frames in
            // that second see 13 again and skip. Both sides get the same random index, 1..6.
            if ((timeToEnd % 35 == 0) && ((timeToEnd / 35) != timesBoxLeft))
            {
                int rand = UnityEngine.Random.Range(1, 7);
                timesBoxLeft = (timeToEnd / 35);
                GameObject boxLeft = PhotonNetwork.InstantiateSceneObject("Arena/BoxWeapon2", new Vector3(UnityEngine.Random.Range(-16f, -14f), 0.2f, UnityEngine.Random.Range(-16f, -14f) * 0.01f), transform.rotation, 0, null);
                GameObject boxRight = PhotonNetwork.InstantiateSceneObject("Arena/BoxWeapon2", new Vector3(UnityEngine.Random.Range(22f, 24f), 0.2f, UnityEngine.Random.Range(22f, 24f) * 0.01f), transform.rotation, 0, null);
                boxLeft.GetComponent<BoxWeapon>().photonView.RPC("ChangeTypeBox", PhotonTargets.All, 0, rand);
                boxRight.GetComponent<BoxWeapon>().photonView.RPC("ChangeTypeBox", PhotonTargets.All, 0, rand);

                // Publishing CountBox updates timesBoxLeft on every client, so a new master after
                // a switch does not spawn boxes again for the same slot.
                ExitGames.Client.Photon.Hashtable props = new ExitGames.Client.Photon.Hashtable();
                props.Add("CountBox", timesBoxLeft);

                PhotonNetwork.room.SetCustomProperties(props);
            }
        }
    }

    #endregion TIME & UPDATE

    #region Handle button control

    /// <summary>
    /// Shows the picked emotion on the player, then toggles the panel, which closes it if it was
    /// open.
    /// </summary>
    public void MakeEmo(int indexEmo)
    {
        _playerController.ShowEmo(indexEmo);
        ShowEmotion();
    }

    public void OnPlayerClickAttack()
    {
        if (_playerController != null)
        {
            _playerController.OnclickAttack();
        }
    }

    public void OnPlayerGun6()
    {
        if (_playerController != null)
        {
            _playerController.Gun6();
        }
    }

    public void OnclickSkill1()
    {
        if (_playerController != null)
        {
            // The RPC goes to all clients, each skill with the current isGun flag, so every copy
            // of this player plays it.
            _playerController.photonView.RPC("OnclickSkill1", PhotonTargets.All, _playerController.isGun);
        }
    }

    public void OnclickSkill2()
    {
        if (_playerController != null)
        {
            _playerController.photonView.RPC("OnclickSkill2", PhotonTargets.All, _playerController.isGun);
        }
    }

    public void OnclickSkill3()
    {
        if (_playerController != null)
        {
            _playerController.photonView.RPC("OnclickSkill3", PhotonTargets.All, _playerController.isGun);
        }
    }

    public void PlayerMove(Vector2 dir)
    {
        if (_playerController != null && isCanMove)
        {
            _playerController.OnMoveJoy(dir);
        }
    }

    public void StopPlayePhotonNetwork()
    {
        if (_playerController != null)
        {
            _playerController.OnStopPlayer();
        }
    }

    public void OnClickJump()
    {
        if (_playerController != null)
        {
            _playerController.OnclickJump();
        }
    }

    public void ClickChangeWeapon()
    {
        if (_playerController != null)
        {
            _playerController.ChangeWeapon(0, 2);
        }
    }

    #endregion Handle button control

    /// <summary>
    /// These values reach other clients through OnPhotonSerializeView when this client owns the
    /// view.
    /// </summary>
    public void SetTimeTeam(float time, int team)
    {
        timeTeam = time;
        isTeam = team;
    }

    #region RPC Callback for Master Client

    public override void OnJoinedRoom()
    {
        // The player spawns off the arena at x = 100 with no team, and SettingPlayer then moves it
        // to its team's side.
        _playerIsn = PhotonNetwork.Instantiate("Arena/Player", new Vector3(100f, 0.2f, 0), transform.rotation, 0);
        PhotonNetwork.player.SetTeam(PunTeams.Team.none);
        count++;
        // The money totals are read, changed and written back: the joiner's team gains 10000 in
        // mode 0, else 30. Example: A = 10000, B = 0, a mode 0 join on blue (0) → A = 20000. Both
        // keys are always written, which SetMoneyTeam relies on.
        if (PhotonNetwork.room.CustomProperties.ContainsKey("MoneyTeamA"))
        {
            moneyTeamA = (int)PhotonNetwork.room.CustomProperties["MoneyTeamA"];
                    }
                    if (PhotonNetwork.room.CustomProperties.ContainsKey("MoneyTeamB"))
                    {
                        moneyTeamB = (int)PhotonNetwork.room.CustomProperties["MoneyTeamB"];
                    }
                    if (SettingPlayer(_playerIsn) == 0)
                    {
                        if (modePlay == 0)
                        {
                            moneyTeamA += 10000;
                        }
                        else
                        {
                            moneyTeamA += 30;

                        }
                    }
                    else
                    {
                        if (modePlay == 0)
                        {
                            moneyTeamB += 10000;
                        }
                        else
                        {
                            moneyTeamB += 30;

                        }
                    }

                    ExitGames.Client.Photon.Hashtable props = new ExitGames.Client.Photon.Hashtable();
                    props.Add("MoneyTeamA", moneyTeamA);
                    props.Add("MoneyTeamB", moneyTeamB);
                    PhotonNetwork.room.SetCustomProperties(props);
        // The first player in the room starts as the tagged player.
        if (PhotonNetwork.playerList.Length == 1)
        {
            playerWhoIsIt = PhotonNetwork.player.ID;
        }
    }

    public override void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable propertiesThatChanged)
    {
        if (propertiesThatChanged.ContainsKey("StartTime"))
        {
            hasStartTime = true;
            startTime = (double)propertiesThatChanged["StartTime"];
        }

        // Any change to the money is read from the full room properties, since only one key may be
        // in the changed set.
        if (propertiesThatChanged.ContainsKey("MoneyTeamA") || propertiesThatChanged.ContainsKey("MoneyTeamB"))
                {
                    SetMoneyTeam((int)PhotonNetwork.room.CustomProperties["MoneyTeamA"], (int)PhotonNetwork.room.CustomProperties["MoneyTeamB"]);
                }

        if (propertiesThatChanged.ContainsKey("CountBox"))
        {
            timesBoxLeft = (int)propertiesThatChanged["CountBox"];
        }
    }

    /// <summary>
    /// Runs only for the room creator. It spawns the shared ArenaTarget, resets money and holds
    /// movement. StartTime comes from the server-synced clock, so every client's countdown agrees.
    /// </summary>
    public override void OnCreatedRoom()
    {
        PhotonNetwork.InstantiateSceneObject("Arena/ArenaTarget", new Vector3(0, -1.94f, 0), transform.rotation, 0, null);
        moneyTeamA = 0;
        moneyTeamB = 0;
        isStart = true;
        isCanMove = false;
        if (!PhotonNetwork.isMasterClient)
        {
            return;
        }

        ExitGames.Client.Photon.Hashtable props = new ExitGames.Client.Photon.Hashtable();
        props.Add("StartTime", PhotonNetwork.time);
        props.Add("CountBox", 0);
        PhotonNetwork.room.SetCustomProperties(props);
    }

    public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        // The loop runs backwards so that removing an entry does not skip the one after it.
        for (int i = listPlayerArena.Count - 1; i >= 0; i--)
        {
            if (listPlayerArena[i] == null || listPlayerArena[i].photonView.owner == null)
            {
                listPlayerArena.Remove(listPlayerArena[i]);
            }
        }
        if (PhotonNetwork.isMasterClient)
        {
            // If the tagged player left, the master takes the tag itself.
            if (otherPlayer.ID == playerWhoIsIt)
            {
                this.TagPlayer(PhotonNetwork.player.ID);
            }
        }
    }

    /// <summary>
    /// Fills each team's slot sprites in order. Example: red has 2 players and 3 slots → red, red,
    /// nonTeam.
    /// </summary>
    private void CheckTeam()
    {
        for (int i = 0; i < team1Players.Length; i++)
        {
            if (i < PunTeams.PlayersPerTeam[PunTeams.Team.red].Count)
            {
                team1Players[i].SetSprite("redTeam");
            }
            else
            {
                team1Players[i].SetSprite("nonTeam");
            }
        }
        for (int i = 0; i < team2Players.Length; i++)
        {
            if (i < PunTeams.PlayersPerTeam[PunTeams.Team.blue].Count)
            {
                team2Players[i].SetSprite("blueTeam");
            }
            else
            {
                team2Players[i].SetSprite("nonTeam");
            }
        }
    }

    public override void OnPhotonPlayerConnected(PhotonPlayer otherPlayer)
    {
        // The master sends the current tag again so that the new player learns it.
        if (PhotonNetwork.isMasterClient)
        {
            this.TagPlayer(playerWhoIsIt);
        }
    }

    [PunRPC]
    public void TaggedPlayer(int playerID)
    {
        playerWhoIsIt = playerID;
    }

    public void TagPlayer(int playerID)
    {
        if (ScenePhotonView != null)
        {
            ScenePhotonView.RPC("TaggedPlayer", PhotonTargets.All, playerID);
        }
    }

    /// <summary>
    /// When the app is paused, the master role goes to the next player, if there is one, so the
    /// master-only timer, end-of-match and box logic keeps running.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (pause && PhotonNetwork.isMasterClient)
        {
            if (PhotonNetwork.room.PlayerCount != 1)
            {
                if (PhotonNetwork.masterClient.GetNext() != null)
                {
                    PhotonNetwork.SetMasterClient(PhotonNetwork.masterClient.GetNext());
                }
            }
        }
    }

    public override void OnMasterClientSwitched(PhotonPlayer newMasterClient)
    {
        base.OnMasterClientSwitched(newMasterClient);
        if (newMasterClient == PhotonNetwork.player)
        {
            Debug.Log("Master");
        }
    }

    /// <summary>
    /// Also keeps end-of-match copies of the totals, which Win divides among the team.
    /// </summary>
    [PunRPC]
    private void SetMoneyTeam(int teamAM, int teamBM)
        {
            _UIGamePlay.SetMoney(teamAM, teamBM);
            moneyTeamA = teamAM;
            moneyTeamB = teamBM;
            moneyEndGameTeamA = teamAM;
            moneyEndGameTeamB = teamBM;
        }

    #endregion RPC Callback for Master Client
    public void Lose()
    {
        if (!isEnd)
        {
            _UIGamePlay.Lose();
            isEnd = true;
            if (PhotonNetwork.isMasterClient)
            {
                Debug.Log("vao");
                PhotonNetwork.room.IsOpen = false;
            }
        }
    }

    /// <summary>
    /// The reward is the total money of both teams divided by the size of the player's own team.
    /// The size defaults to 1 when isTeam is neither 1 nor 2. Example: A 20000 + B 10000, red has 2
    /// players → 15000 coins in mode 0.
    /// </summary>
    public void Win()
    {
        if (!isEnd)
        {
            int playerInTeam = 1;
            if (isTeam == 1)
            {
                playerInTeam = PunTeams.PlayersPerTeam[PunTeams.Team.red].Count;
            }
            else if (isTeam == 2)
            {
                playerInTeam = PunTeams.PlayersPerTeam[PunTeams.Team.blue].Count;
            }
            if (modePlay == 0)
            {
                Debug.Log(moneyEndGameTeamA + "va " + moneyEndGameTeamB + "va " + playerInTeam);
                coinBonus = (moneyEndGameTeamA + moneyEndGameTeamB) / playerInTeam;
            }
            else if (modePlay == 1)
            {
                gemBonus = (moneyEndGameTeamA + moneyEndGameTeamB) / playerInTeam;
            }

            _UIGamePlay.Win();
            isEnd = true;

            if (PhotonNetwork.isMasterClient)
            {
                PhotonNetwork.room.IsOpen = false;
            }
        }
    }

    /// <summary>
    /// Each client decides its own outcome by comparing the local player's team with the winning
    /// team index.
    /// </summary>
    [PunRPC]
    private void CheckEndGame(int _isTeam)
    {
        if (_playerController != null)
        {
            if (_playerController.team == _isTeam)
            {
                Win();
            }
            else
            {
                Lose();
            }
        }
    }

    #region PHOTON NETWORK

    /// <summary>
    /// The reads must follow the order of the writes: isEnd, timeTeam, isTeam.
    /// </summary>
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo infor)
    {
        if (stream.isWriting)
        {
            stream.SendNext(isEnd);
            stream.SendNext(timeTeam);
            stream.SendNext(isTeam);
        }
        else
        {
            try
            {
                isEnd = (bool)stream.ReceiveNext();
            }
            catch { }
            timeTeam = (float)stream.ReceiveNext();
            isTeam = (int)stream.ReceiveNext();
        }
    }

    /// <summary>
    /// Losing the connection sends the client back to the Shop scene.
    /// </summary>
    public override void OnDisconnectedFromPhoton()
    {
        SceneManager.LoadScene("Shop");
    }

    #endregion PHOTON NETWORK
}
