/*
 * Lightning turret that strikes every living enemy within 7 horizontal units once every 5 seconds.
 * The master client runs the timer and sends one CreateBullet RPC per enemy to all clients. Each
 * client then calls LightingHit with its own damage value. Level sets damage and price, and
 * UpgradeSuccessful passes upgrades to every client.
 */
using UnityEngine;
using DG.Tweening;

public class LightingGunPUN : Photon.MonoBehaviour
{
    public int damage;

    float distance;
    float curTime;

    int level = 1;

    public tk2dTextMesh textMeshLevel;
    public tk2dTextMesh textMeshprice;

    int price;

    void Start()
    {
        SetDamageLevel();
    }

    void Update()
    {
        if (PhotonNetwork.isMasterClient)
        {
            curTime += Time.deltaTime;
            if (curTime >= 5)
            {
                for (int i = 0; i < GameManager.AllEnemy.Count; i++)
                {
                    EnemyPUN enemy = GameManager.AllEnemy[i].GetComponent<EnemyPUN>();

                    if (enemy != null)
                    {
                        if (!enemy.isdeath)
                        {
                            distance = Mathf.Abs(enemy.transform.position.x - this.transform.position.x);
                            if (distance < 7)
                            {
                                photonView.RPC("CreateBullet", PhotonTargets.All, enemy.photonView.viewID);
                            }
                        }
                    }
                }
                // The timer is set back to zero rather than reduced by 5, so any time beyond 5
                // seconds is dropped.
                curTime = 0;
            }
        }
    }

    [PunRPC]
    public void CreateBullet(int viewID)
    {
        PhotonView photon = PhotonView.Find(viewID);

        if (photon != null)
        {
            photon.GetComponent<EnemyPUN>().LightingHit(damage);
        }
    }

    void SetDamageLevel()
    {
        // Integer division: level 1 gives 100000 + 100000 = 200000, and the second term doubles
        // only from level 100.
        damage = 100000 * level + 100000 * (1 + level/100);
        textMeshLevel.text = "Lv " + level;
        textMeshLevel.Commit();

        price = (int)(3.5f * level);
        textMeshprice.text = price + "";
        textMeshprice.Commit();
    }

    public void OnclickUpgrade()
    {
        // Recomputes the same truncated price as SetDamageLevel: level 1 costs 3, and level 2
        // costs 7.
        if (GameManager.totalDiamond >= (int)(3.5f * level))
        {
            GameManager.totalDiamond -= (int)(3.5f * level);

            level++;
            
            photonView.RPC("UpgradeSuccessful", PhotonTargets.All, level);
            DefensePUN.instance.SetDiamond(GameManager.totalDiamond);
        }
    }

    [PunRPC]
    public void UpgradeSuccessful(int level)
    {
        this.level = level;
        SetDamageLevel();
    }
}
