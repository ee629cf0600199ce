/*
 * Runs a networked arena capture point. On the owning client it counts down the holding team's
 * timer, checks which team's live players stand within 2 units, and moves a capture value between
 * 0 and 5. An unheld point goes to the first team present. A lone opposing team drains the value,
 * and at 0 ChangeFlag hands the point over, restarts a 90-second timer and spawns a weapon box.
 * When the timer expires, CheckEndGame goes to all clients, and each one calls Win or Lose by
 * comparing its own player's team. progressTarget, isTeam and time stream from the owner to the
 * others, and each instance redraws the flag, light, bars and timer from them every frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using ArabicSupport;
using Photon;
using ExitGames.Client.Photon;
using Spine.Unity;

public class TargetController : PunBehaviour, IPunObservable
{
    /// <summary>
    /// Point holder: 0 is none, 1 red and 2 blue, going by the sprites and skins; players use team
    /// 0 for blue and 1 for red.
    /// </summary>
    public int isTeam;
	/// <summary>
	/// Capture value from 0 to 5; a new capture sets it to 5 and the holder refills it at 1 per
	/// second.
	/// </summary>
	public float progressTarget;
	public Image progressBar;
    public Image progressVerBar1, progressVerBar2;
    public Sprite redProgressBar, blueProgressBar, redProgressBarVer, blueProgressBarVer;
    public tk2dSprite lightArena;
    GameObject boxWeaponIns;

    public SkeletonAnimation animFlag;
    public tk2dTextMesh txtTime;
    public float time;
   /// <summary>
   /// Makes the timer-expiry branch send CheckEndGame only once.
   /// </summary>
   private bool isEndTeam;
    ArenaController _arenaController;
    public bool sentChangeFlag;
    void Start()
    {
        isTeam = 0;
		progressTarget = 0;
	}
	void OnEnable(){
        // The arena controller is found by tag on enable, and CheckEndGame searches again if it is
        // still missing.
        _arenaController = GameObject.FindWithTag("ArenaController").GetComponent<ArenaController>();
    }
    [PunRPC]
    public void CheckEndGame(int _isTeam){

        if(_arenaController == null)
        {
            _arenaController = GameObject.FindWithTag("ArenaController").GetComponent<ArenaController>();

        }

        if(_arenaController != null && _arenaController._playerController != null)
        {
            // 3 makes every client win; otherwise only players whose team equals the value win, so
            // when red holds the point 1 is sent and team-1 players win.
            if (_isTeam == 3)
                _arenaController.Win();
            else if (_arenaController._playerController.team == _isTeam)
                _arenaController.Win();
            else
                _arenaController.Lose();
        }
        
    }

    [PunRPC]
    void CheckEndGameTime()
    {
        // Only the owner sends, mapping holder 1 to player team 1 and holder 2 to player team 0.
        if (photonView.isMine)
          {  if (isTeam == 1)
                photonView.RPC("CheckEndGame", PhotonTargets.All, 1);
            else if (isTeam == 2)
                photonView.RPC("CheckEndGame", PhotonTargets.All, 0);
            else
                Debug.Log("team3 win");

        }
    }
    void Update()
    {
        // The match runs only on the owner while it has not ended; other clients get its values
        // through OnPhotonSerializeView.
        if (_arenaController != null && !_arenaController.isEnd && photonView.isMine)
        {
            if (time > 0)
            {
                time -= Time.deltaTime;
                // Minutes and whole seconds without zero padding, so 65.4 shows as "1:5".
                txtTime.text = (int)(time / 60) + ":" + (int)(time % 60);
            }
            else if(!isEndTeam)
            {
                if (isTeam == 1)
                {
                    photonView.RPC("CheckEndGame", PhotonTargets.All, 1);
                    isEndTeam = true;
                }
                else if (isTeam == 2)
                {
                    photonView.RPC("CheckEndGame", PhotonTargets.All, 0);
                    isEndTeam = true;
                }
            }

            // Counts live players within 2 units horizontally, treating team 0 as blue and any
            // other team as red.
            bool hasRed = false;
            bool hasBlue = false;
            for (int i = 0; i < ArenaController.listPlayerArena.Count; i++)
            {
                if (ArenaController.listPlayerArena[i] != null && !ArenaController.listPlayerArena[i].isDeath) {
                    float khoangCachTeam = Mathf.Abs(ArenaController.listPlayerArena[i].transform.position.x - transform.position.x);
                    if (khoangCachTeam < 2f) {
                        if (ArenaController.listPlayerArena[i].team == 0)
                            hasBlue = true;
                        else
                            hasRed = true;
                    }
                }
                    
            }


            // While both teams are present the value is frozen; it changes only when one team or
            // none is near.
            if (!hasRed || !hasBlue)
            {
            // An unheld point with no value goes straight to the team present, with blue checked
            // first.
            if (progressTarget == 0 && isTeam == 0) {
               if(hasBlue)
                    ChangeFlag(90, 2, true);
                else if(hasRed)
                    ChangeFlag(90, 1, true);
            }
            else if (progressTarget < 5 && isTeam == 1 && hasRed) {
                // The holding red team tops the value back up toward 5 while alone on the point.
                progressVerBar1.sprite = redProgressBarVer;
                progressVerBar2.sprite = blueProgressBarVer;
                progressTarget += Time.deltaTime;
                if (progressTarget > 5)
                    progressTarget = 5;
            }
            else if (progressTarget >= 0 && isTeam != 1 && hasRed) {
                // Red alone on a point it does not hold drains it at 1 per second, so from 5 the
                // point turns red after 5 seconds.
                progressVerBar1.sprite = blueProgressBarVer;
                progressVerBar2.sprite = redProgressBarVer;
                progressTarget -= Time.deltaTime;
                if (progressTarget <= 0)
                    ChangeFlag(90, 1, false);
            }
            else if (progressTarget < 5 && isTeam == 2 && hasBlue) {
                // The holding blue team refills toward 5 the same way.
                progressVerBar1.sprite = blueProgressBarVer;
                progressVerBar2.sprite = redProgressBarVer;
                progressTarget += Time.deltaTime;
                if (progressTarget > 5)
                    progressTarget = 5;
            }
            else if (progressTarget >= 0 && isTeam != 2 && hasBlue) {
                // Blue alone on a point it does not hold drains it, and at 0 or below the point
                // turns blue.
                progressVerBar1.sprite = redProgressBarVer;
                progressVerBar2.sprite = blueProgressBarVer;
                progressTarget -= Time.deltaTime;
                if (progressTarget <= 0)
                    ChangeFlag(90, 2, false);
            }
            }
        }

        // Runs on every instance, so clients use the streamed values to redraw.
        txtTime.text = (int)(time / 60) + ":" + (int)(time % 60);
        if (isTeam == 1) {
            lightArena.SetSprite("lightred");
            animFlag.skeleton.SetSkin("swordRed");
			progressBar.gameObject.SetActive(true);
			progressBar.sprite = redProgressBar;
			txtTime.gameObject.SetActive(true);
            txtTime.color = new Color(1, 0, 0, 1);
		} else if(isTeam == 2){
            lightArena.SetSprite("light");
            animFlag.skeleton.SetSkin("shieldBlue");
			progressBar.gameObject.SetActive(true);
			progressBar.sprite = blueProgressBar;
			txtTime.gameObject.SetActive(true);
            txtTime.color = new Color(0, 0, 1, 1);
		} else{
            lightArena.SetSprite("lightWhite");
            animFlag.skeleton.SetSkin("White");
			progressBar.gameObject.SetActive(false);
			txtTime.gameObject.SetActive(false);
		}

        if (progressTarget == 0) {
            progressVerBar1.fillAmount =
            progressVerBar2.fillAmount =
                progressBar.fillAmount = 0;
        }
		else{
            // The bars fill by value / 5: at 2.5, progressBar and bar 1 are half full and bar 2
            // shows the remaining half.
            progressVerBar2.fillAmount = 1 - Mathf.Abs(progressTarget / 5);
            progressVerBar1.fillAmount = Mathf.Abs(progressTarget / 5);
			progressBar.fillAmount = Mathf.Abs(progressTarget / 5);
		}
    }
    /// <summary>
    /// Hands the point to a team with a fresh timer, then creates a shared weapon box at (0, 2, 0).
    /// Range(0, 100) &gt; 50 is true for 51–99, so 49 in 100 boxes get type 1 with index 0–5 and
    /// the rest type 2 with index 0–8.
    /// </summary>
    [PunRPC]
    void ChangeFlag(int _time, int _team, bool isFirst){
        SetTeamTarget(_team, _time);
        boxWeaponIns = PhotonNetwork.InstantiateSceneObject("Arena/BoxWeapon", new Vector3(0,2,0), this.transform.rotation, 0, null);
        if (Random.Range(0, 100) > 50)
        {
            boxWeaponIns.GetComponent<BoxWeapon>().photonView.RPC("ChangeTypeBox", PhotonTargets.All, 1, Random.Range(0, 6));
        }
        else
        {
            boxWeaponIns.GetComponent<BoxWeapon>().photonView.RPC("ChangeTypeBox", PhotonTargets.All, 2, Random.Range(0, 9));
        }


    }

    public override void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable propertiesThatChanged)
    {
    }

    public override void OnCreatedRoom()
    {
    }
    /// <summary>
    /// A nonzero team sets the timer and holder, sets the value to 5 and informs the arena
    /// controller; the visuals are applied for any team, and 0 shows the neutral white look.
    /// </summary>
    void SetTeamTarget(int _team, int _time)
    {
        if (_team != 0)
        {
            time = _time;
            isTeam = _team;
            if (isTeam == 2)
            {
                progressVerBar1.sprite = blueProgressBarVer;
                progressVerBar2.sprite = redProgressBarVer;
            }
            else
            {
                progressVerBar2.sprite = blueProgressBarVer;
                progressVerBar1.sprite = redProgressBarVer;
            }
            if (_arenaController != null)
            {
                _arenaController.SetTimeTeam(_time, _team);
            }
            progressTarget = 5;
        }
        if (_team == 1)
        {
            lightArena.SetSprite("lightred");
            animFlag.skeleton.SetSkin("swordRed");
            progressBar.gameObject.SetActive(true);
            progressBar.sprite = redProgressBar;
            txtTime.gameObject.SetActive(true);
            txtTime.color = new Color(1, 0, 0, 1);
        }
        else if (_team == 2)
        {
            lightArena.SetSprite("light");
            animFlag.skeleton.SetSkin("shieldBlue");
            progressBar.gameObject.SetActive(true);
            progressBar.sprite = blueProgressBar;
            txtTime.gameObject.SetActive(true);
            txtTime.color = new Color(0, 0, 1, 1);
        }
        else
        {
            lightArena.SetSprite("lightWhite");
            animFlag.skeleton.SetSkin("White");
            progressBar.gameObject.SetActive(false);
            txtTime.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// The reader must take the values in the same order and types the writer sends: float value,
    /// int holder, float time.
    /// </summary>
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo infor)
    {
        if (stream.isWriting)
        {
            stream.SendNext(progressTarget);
            stream.SendNext(isTeam);
            stream.SendNext(time);
        }
        else
        {
            progressTarget = (float)stream.ReceiveNext();
            isTeam = (int)stream.ReceiveNext();
            time = (float)stream.ReceiveNext();
        }
    }
}
