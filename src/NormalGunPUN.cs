/*
 * Machine-gun turret that tracks an enemy ahead and fires networked bullets. Every client
 * box-casts 50 units toward the side set by isRight and turns toward a hit within 6 units. When
 * nothing is hit, it eases back to zero rotation. Only the master calls attack, which fires at
 * most every 0.2 seconds. It broadcasts CreateBullet with a newly allocated view ID so every
 * client spawns a matching bullet. Level sets damage and price, and UpgradeSuccessful shares
 * upgrades with every client.
 */
using UnityEngine;
using DG.Tweening;

public class NormalGunPUN : Photon.MonoBehaviour
{
    float current_time;
    float distance;
    GameObject _target;
    public GameObject bullet;
    RaycastHit2D hit;

    public Transform pointRay;
    public Transform pointAttack;

    public bool isRight;

    public tk2dTextMesh textMeshLevel;
    public tk2dTextMesh textMeshprice;

    int price;

    int damage;

    int level = 1;
    
    void Start()
    {
        SetDamageLevel();
    }

    void Update()
    {
        // Counts time since the last shot; attack resets it only when it actually fires.
        current_time += Time.deltaTime;
        if (!GameManager.isStop)
        {
            if (isRight)
            {
                hit = Physics2D.BoxCast(pointRay.transform.position, new Vector2(0.1f, 5), 0, Vector2.right, 50, 1 << LayerMask.NameToLayer("Enemy"));
            }
            else
            {
                hit = Physics2D.BoxCast(pointRay.transform.position, new Vector2(0.1f, 5), 0, -Vector2.right, 50, 1 << LayerMask.NameToLayer("Enemy"));
            }

            if (hit.collider != null)
            {
                // Measured horizontally from pointRay; a hit beyond 6 units leaves the rotation
                // unchanged.
                distance = Mathf.Abs(hit.collider.transform.position.x - pointRay.transform.position.x);
                if (distance < 6)
                {
                    if (PhotonNetwork.isMasterClient)
                    {
                        attack();
                    }
                    if (isRight)
                    {
                        LookAtPos(hit.collider.transform.position + new Vector3(0, 1));
                    }
                    else
                    {
                        LookAtPos90(hit.collider.transform.position + new Vector3(0, 1));
                    }
                }
                
            }
            else
            {
                Quaternion newRot = Quaternion.Euler(0, 0, 0);
                transform.rotation = Quaternion.Slerp(transform.rotation, newRot, Time.deltaTime * 20.0f);
            }

            
        }
    }

    public void attack()
    {
        if (current_time > 0.2f)
        {
            // Aims half a unit above the enemy's pivot, measured from the muzzle; the angle
            // becomes the bullet's spawn rotation.
            Vector3 diffPos = hit.collider.transform.position + new Vector3(0, 0.5f) - pointAttack.transform.position;
            float angle = Mathf.Atan2(diffPos.y, diffPos.x) * Mathf.Rad2Deg;
            if (PhotonNetwork.isMasterClient)
            {
                // The master allocates the ID and sends it, so every client gives its copy of the
                // bullet the same view ID.
                photonView.RPC("CreateBullet", PhotonTargets.All, diffPos, angle, PhotonNetwork.AllocateViewID());
            }
            current_time = 0;
        }
    }

    [PunRPC]
    public void CreateBullet(Vector3 dir, float angle, int viewID)
    {
        GameObject _bullet = Instantiate(bullet, pointAttack.position, Quaternion.Euler(0, 0, angle));
        _bullet.GetComponent<Rigidbody2D>().AddForce(dir.normalized * 500);
        BulletPUN bulletPUN = _bullet.GetComponent<BulletPUN>();
        bulletPUN.ViewID = viewID;
        // Each client uses its own damage value, which the UpgradeSuccessful RPC keeps equal
        // across clients.
        bulletPUN.damageBullet = damage;

    }

    void LookAtPos(Vector2 posToLook)
    {
        Vector3 diffPos = new Vector3(posToLook.x, posToLook.y, 0) - transform.position;
        // Adds a 5-degree offset; with a Slerp factor of deltaTime × 20, the gun turns about a
        // third of the way per frame at 60 fps.
        float angle = Mathf.Atan2(diffPos.y, diffPos.x) * Mathf.Rad2Deg + 5;

        Quaternion q = Quaternion.AngleAxis(angle, Vector3.forward);
        transform.rotation = Quaternion.Slerp(transform.rotation, q, Time.deltaTime * 20.0f);
    }

    void LookAtPos90(Vector3 posToLook)
    {
        Vector3 diffPos = new Vector3(posToLook.x, posToLook.y, 0) - transform.position;
        // Negating the difference turns the angle by 180 degrees for the left-facing gun, with a
        // -5-degree offset.
        float angle = Mathf.Atan2(-diffPos.y, -diffPos.x) * Mathf.Rad2Deg - 5;

        Quaternion q = Quaternion.AngleAxis(angle, Vector3.forward);
        transform.rotation = Quaternion.Slerp(transform.rotation, q, Time.deltaTime * 20.0f);
    }

    void SetDamageLevel()
    {
        // Level 1 gives 25000 + 25000 = 50000; integer division doubles the second term from level
        // 100.
        damage = 25000 * level + 25000 * (1 + level/100);
        textMeshLevel.text = "Lv " + level;
        textMeshLevel.Commit();
        
        // Truncated: level 1 costs 1 diamond, and level 5 costs 6.
        price = (int)(1.2f * level);
        textMeshprice.text = price + "";
        textMeshprice.Commit();
    }

    public void OnclickUpgrade()
    {
        if (GameManager.totalDiamond >= price)
        {
            GameManager.totalDiamond -= price;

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
