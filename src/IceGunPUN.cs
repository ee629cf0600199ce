/*
 * Frost turret that slows enemies in a horizontal strip beside it. While the game is not stopped,
 * the master client box-casts each frame toward the side set by isRight. It then broadcasts
 * SlowEnemy for every enemy hit, so each client applies the slow locally. Level sets particle
 * speed, reach and upgrade price through checkDistanceFollowLevel. An upgrade charges diamonds on
 * the clicking client and sends the new level to all clients, which recompute those values.
 */
using UnityEngine;
using DG.Tweening;

public class IceGunPUN : Photon.MonoBehaviour
{
    public Transform pointRay;
    public bool isRight;
    private float distance;
    int price;
    RaycastHit2D[] hit;

    public ParticleSystem _par;

    int level = 1;

    public tk2dTextMesh textMeshlevel;
    public tk2dTextMesh textMeshprice;

    void Start()
    {
        checkDistanceFollowLevel();
    }

    private void checkDistanceFollowLevel()
    {
        ParticleSystem.MainModule main = _par.main;
        // Grows 0.27 per level and reaches the cap of 12 from level 34; level 1 gives 3.27.
        float startSpeed = 3 + 0.27f * level;
        if (startSpeed > 12)
        {
            startSpeed = 12;
        }
        main.startSpeed = startSpeed;

        // Reach grows 0.09 per level up to 6, also capped from level 34; level 1 gives 3.09 units.
        distance = 3 + 0.09f * level;
        if (distance > 6)
        {
            distance = 6;
        }
        textMeshlevel.text = "Lv " + level;
        textMeshlevel.Commit();
        
        // This is the price of the next upgrade: at level 1 it costs 2 diamonds.
        price = 2 * level;
        textMeshprice.text = price + "";
        textMeshprice.Commit();
    }

    void Update()
    {
        if(!GameManager.isStop && PhotonNetwork.isMasterClient)
        {
            if (isRight)
            {
                hit = Physics2D.BoxCastAll(pointRay.position, new Vector2(0.1f, 5), 0, Vector2.right, distance, 1 << LayerMask.NameToLayer("Enemy"));
            }
            else
            {
                hit = Physics2D.BoxCastAll(pointRay.position, new Vector2(0.1f, 5), 0, -Vector2.right, distance, 1 << LayerMask.NameToLayer("Enemy"));
            }

            for (int i = 0; i < hit.Length; i++)
            {
                // Sent once per enemy per frame for as long as the enemy stays in the strip, to
                // all clients including this one.
                photonView.RPC("SlowEnemy", PhotonTargets.All, hit[i].collider.gameObject.GetPhotonView().viewID);
            }
        }
    }

    [PunRPC]
    public void SlowEnemy(int viewID)
    {
        PhotonView photon = PhotonView.Find(viewID);
        if (photon != null)
        {
            EnemyPUN enemy = 
            photon.gameObject.GetComponent<EnemyPUN>();
            if (enemy!= null)
            {
                enemy.Slow();
            }
        }
    }

    void OnclickUpgrade()
    {
        if (GameManager.totalDiamond >= price)
        {
            GameManager.totalDiamond -= price;
            level++;
           
            photonView.RPC("UpgradeSuccessful",PhotonTargets.All,level);
            DefensePUN.instance.SetDiamond(GameManager.totalDiamond);
        }
    }

    [PunRPC]
    public void UpgradeSuccessful(int level)
    {
        this.level = level;
        checkDistanceFollowLevel();
    }

}
