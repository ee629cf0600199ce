/*
 * Runs an automatic cannon on the master client. Each frame the master box-casts along the
 * cannon's facing for enemies, and when one is within 6 units and the 2 s cooldown has passed it
 * starts the "attack" animation and records the target position. The animation's "attack" event
 * then has the master allocate a view ID and RPC SetWayBullet to all clients, so each one spawns a
 * BulletPUN with that shared ID and tweens it along an arc to the recorded spot. When the
 * animation finishes, the cooldown resets and the cannon returns to idle. Upgrades spend diamonds
 * locally and broadcast the new level, which recomputes damage and the labels.
 */
using DG.Tweening;
using Photon;
using UnityEngine;

public class CannonGunPUN : Photon.MonoBehaviour {
    /// <summary>
    /// Two-point path: index 0 is the arc's raised midpoint and index 1 the target.
    /// </summary>
    Vector3[] posAttack = new Vector3[2];
    float current_time;
    float distance;
    GameObject _target;
    public GameObject bullet;
    RaycastHit2D hit;
    Vector3 pos;
    public Transform pointRay;
    public Transform pointAttack;
    public bool isRight;

    /// <summary>
    /// True from the start of the attack animation until it completes, so a new attack cannot
    /// restart the swing.
    /// </summary>
    bool isAttack;

    public tk2dTextMesh textMeshLevel;
    public tk2dTextMesh textMeshprice;

    int level = 1, price;

    int damage;
    public Spine.Unity.SkeletonAnimation skeletonCannon;

    // Start is called before the first frame update
    void Start() {
        // Both handlers must be registered before the first attack, or the bullet would never fire
        // and the cooldown would never reset.
        skeletonCannon.state.Complete += AnimComplete;
        skeletonCannon.state.Event += ActiveSkill;
        SetDamageLevel();
    }

    // Update is called once per frame
    void Update() {
        if (!PhotonNetwork.isMasterClient)
            return;
        // The cooldown timer keeps running even while GameManager.isStop halts targeting.
        current_time += Time.deltaTime;
        if (!GameManager.isStop) {
            if (isRight)
                hit = Physics2D.BoxCast(pointRay.position, new Vector2(0.1f, 5f), 0f, Vector2.right, 50, 1 << LayerMask.NameToLayer("Enemy"));
            else
                hit = Physics2D.BoxCast(pointRay.position, new Vector2(0.1f, 5f), 0f, -Vector2.right, 50, 1 << LayerMask.NameToLayer("Enemy"));
            if (hit.collider != null) {
                distance = Mathf.Abs(hit.collider.transform.position.x - pointRay.position.x);
                // Only horizontal distance counts, so an enemy 5 units away fires the cannon and
                // one 7 units away does not.
                if (distance < 6) {
                    attack();
                }
            }
        }
    }

    void AnimComplete(Spine.TrackEntry entry) {
        if (entry.animation.name == "attack") {
            isAttack = false;
            current_time = 0;
            if (skeletonCannon.AnimationName != "idle") {
                skeletonCannon.state.SetAnimation(0, "idle", true);
            }
        }
    }

    private void ActiveSkill(Spine.TrackEntry entry, Spine.Event e) {
        if (e.Data.name == "attack") {
            if (PhotonNetwork.isMasterClient) {
                // pos was captured when the animation started, so the shot aims where the enemy
                // stood then.
                photonView.RPC("SetWayBullet", PhotonTargets.All, pos, PhotonNetwork.AllocateViewID());
            }
        }
    }



    [PunRPC]
    public void SetWayBullet(Vector3 position, int viewID) {
        GameObject bulletP = Instantiate(bullet, pointAttack.position, Quaternion.identity);
        posAttack[1] = position;
        float distance = Vector3.Distance(posAttack[1], transform.position);
        // The control point sits halfway in x and 2/distance above the muzzle: a cannon at x=2
        // aiming at x=10 (distance 8) puts it at x=6 and 0.25 higher, and nearer targets get
        // taller arcs.
        posAttack[0] = new Vector3((posAttack[1].x + transform.position.x) / 2, bulletP.transform.position.y + (2 / distance), 0);
        // Moves at 8 units per second along a CatmullRom curve, sampled 10 times per segment and
        // facing along its path.
        bulletP.transform.DOPath(posAttack, 8, PathType.CatmullRom, PathMode.TopDown2D, 10).SetLookAt(0.1f).SetEase(DG.Tweening.Ease.Linear).SetSpeedBased(true);
        bulletP.GetComponent<BulletPUN>().ViewID = viewID;
        bulletP.GetComponent<BulletPUN>().damageBullet = damage;

    }

    public void attack() {
        // Fires only after more than 2 s since the last completed attack.
        if (current_time > 2f && !isAttack) {
            isAttack = true;
            pos = hit.collider.gameObject.transform.position;
            if (skeletonCannon.AnimationName != "attack") {
                skeletonCannon.state.SetAnimation(0, "attack", false);
            }
        } else {
            // While cooling down, the cannon shows idle unless it is in the middle of a swing.
            if (!isAttack && skeletonCannon.AnimationName != "idle") {
                skeletonCannon.state.SetAnimation(0, "idle", true);
            }
        }
    }


    void SetDamageLevel() {
        // level/100 is integer division, so the second term stays 75000 below level 100: level 1
        // gives 150000 and level 3 gives 300000; price truncates, so level 3 costs 4.
        damage = 75000 * level + (75000 * (1 + (level / 100)));
        textMeshLevel.text = "Lv " + level.ToString();
        textMeshLevel.Commit();
        price = (int)(1.5f * level);
        textMeshprice.text = price.ToString();
        textMeshprice.Commit();
    }

    public void OnclickUpgrade() {
        // The cost is the price for the current level, checked and spent from this client's
        // diamonds before the increment.
        if (GameManager.totalDiamond >= price) {
            GameManager.totalDiamond -= price;
            level++;
            // Sent to all clients, including this one, so every copy of the cannon reaches the
            // same level and damage.
            photonView.RPC("UpgradeSuccessful", PhotonTargets.All, level);
            DefensePUN.instance.SetDiamond(GameManager.totalDiamond);
        }
    }

    [PunRPC]
    public void UpgradeSuccessful(int level) {
        this.level = level;
        SetDamageLevel();
    }

}
