/*
 * Turret that scans a horizontal strip for enemies and, when one is within 6 units, plays a Spine
 * "attack" animation and lobs a bullet along a curved tween toward where that enemy stood. Update
 * casts the box and calls attack. attack records the target position in pos and starts the
 * animation. The bullet is spawned later by the animation's "attack" event, and the "attack"
 * completion handler resets the cooldown and returns to idle. isAttack and current_time together
 * allow one shot per animation, with a 2 second gap measured from the end of the previous attack.
 * Upgrades spend GameManager.totalDiamond and recompute damage, price and labels.
 */
using UnityEngine;
using DG.Tweening;
using Spine.Unity;
using Spine;
public class CannonGun : MonoBehaviour {
    private float current_time;
    private float distance;
    private GameObject _target;
    public GameObject bullet;
    private RaycastHit2D hit;
    private Vector3 pos;
    public Transform pointRay;
    public Transform pointAttack;
    public bool isRight;
    Vector3[] posAttack = new Vector3[2];
    private bool isAttack;
    public tk2dTextMesh textMeshLevel;
    public tk2dTextMesh textMeshprice;
    private int price;
    private int level = 1;
    private int damage;
    public SkeletonAnimation skeletonCannon;

    void Start() {
        // Both handlers have to be attached before the first attack; without Complete, isAttack
        // would never clear and no second shot could start.
        skeletonCannon.state.Complete += AnimComplete;
        skeletonCannon.state.Event += ActiveSkill;
        SetDamageLevel();
    }


    void Update() {
        current_time += Time.deltaTime;

        if (!GameManager.isStop)
        {
            if (isRight)
            {
                // The thin 0.1 by 5 box sweeps up to 50 units, but only colliders on the "Enemy"
                // layer register, and the first hit decides whether to fire.
                hit = Physics2D.BoxCast(pointRay.position, new Vector2(0.1f, 5), 0f, Vector2.right, 50, 1 << LayerMask.NameToLayer("Enemy"));
            }
            else
            {
                hit = Physics2D.BoxCast(pointRay.position, new Vector2(0.1f, 5), 0f, -Vector2.right, 50, 1 << LayerMask.NameToLayer("Enemy"));
            }

            if (hit.collider != null)
            {
                distance = Mathf.Abs(hit.collider.transform.position.x - pointRay.position.x);
                if (distance < 6f)
                {

                    attack();
                }
            }
        }
    }

    void AnimComplete(Spine.TrackEntry entry)
    {
        if (entry.Animation.Name == "attack")
        {
            isAttack = false;
            // The cooldown is counted from the end of the attack animation, not from its start.
            current_time = 0;
            if(skeletonCannon.AnimationName != "idle")
            skeletonCannon.state.SetAnimation(0,"idle",true);
        }
    }

    void ActiveSkill(Spine.TrackEntry entry, Spine.Event e)
    {
        if(e.Data.Name == "attack")
        {
            SetWayBullet();
        }
    }

    void SetWayBullet()
    {
        var bulletObj = Instantiate(bullet, pointAttack.position, Quaternion.identity);
        // pos was recorded when the attack began, so the bullet flies to that point even if the
        // enemy has moved since.
        posAttack[1] = pos;
        float distanceX = Vector3.Distance(posAttack[1], transform.position);
        // The control point sits halfway along x and is lifted by 2 / distance, e.g. a 4 unit span
        // lifts it 0.5 above the muzzle, so closer targets get a higher arc.
        posAttack[0] = new Vector3((posAttack[1].x + transform.position.x) / 2, bulletObj.transform.position.y + 2 / distanceX, 0);
        // With SetSpeedBased the 8 is units per second, so flight time grows with distance;
        // SetLookAt turns the bullet along the path.
        bulletObj.transform.DOPath(posAttack,8f, PathType.CatmullRom, PathMode.TopDown2D,10).SetLookAt(0.1f).SetSpeedBased().SetEase(Ease.Linear);
        bulletObj.GetComponent<BulletDefense>().damageBullet = damage;
    }


    public void attack()
    {
        if (current_time > 2f && !isAttack)
        {
            isAttack = true;
            pos = hit.collider.gameObject.transform.position;
            if(skeletonCannon.AnimationName != "attack")
            {
                skeletonCannon.state.SetAnimation(0,"attack",false);
            }
        }
        else
        {
            if (!isAttack)
            {
                if (skeletonCannon.AnimationName != "idle")
                {
                    skeletonCannon.state.SetAnimation(0, "idle", true);
                }
            }
        }
    }

    private void SetDamageLevel()
    {
        // level / 100 is integer division, so the second term stays 75000 until level 100; level 1
        // gives 150000.
        damage = 75000 * level + (75000 * (1 + level / 100));
        textMeshLevel.text = "Lv " + level.ToString();
        textMeshLevel.Commit();
        // The cast truncates, so level 1 costs 1 diamond and level 3 costs 4.
        price = (int)(1.5f * level);
        textMeshprice.text = price.ToString();
        textMeshprice.Commit();
    }


    public void OnclickUpgrade()
    {
        if (GameManager.totalDiamond >= price)
        {
            GameManager.totalDiamond -= price;
            level = level + 1;
            SetDamageLevel();
        }
    }
}
