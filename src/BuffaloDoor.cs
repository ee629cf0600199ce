/*
 * Runs a player-side turret that locks onto the first enemy within 8 units in x and fires a
 * projectile every 5 seconds through its Spine attack animation. It can be levelled up with
 * diamonds to raise projectile damage. Update searches GameManager.AllEnemy until a target is
 * held, then Attack starts the clip. The clip's "attack" event spawns the BulletDefense
 * projectile, and its completion restarts the 5 s timer.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

public class BuffaloDoor : MonoBehaviour
{
    public SkeletonAnimation skeletonDoor;
    float curTime;
    public GameObject bullet;
    float distance;
    bool isAttack;
    GameObject _target;
    public tk2dTextMesh textMeshLevel;
    public tk2dTextMesh textMeshprice;
    int price;
    int level = 1;
    int damage;
    void Start()
    {
        skeletonDoor.state.Complete += AnimComplete;
        skeletonDoor.state.Event += ActiveSkill;
        SetDamageLevel();
    }
    void Update()
    {
        curTime += Time.deltaTime;
        // A destroyed target compares equal to null in Unity, so killing it starts a new search;
        // the first match in list order is taken, not the nearest.
        if(_target == null)
        {
            for (int i = 0; i < GameManager.AllEnemy.Count; i++)
            {
                distance = Mathf.Abs(GameManager.AllEnemy[i].transform.position.x - transform.position.x);
                if(distance < 8f)
                {
                    _target = GameManager.AllEnemy[i];
                    break;
                }
            }
        }
        else
        {
            Attack();
        }
    }
    void Attack()
    {
        // curTime counts from Start, so once 5 s have passed the first attack begins as soon as a
        // target is found.
        if (curTime >= 5f && !isAttack)
        {
            isAttack = true;
            // The check keeps the running clip from restarting when it is already set.
            if (skeletonDoor.AnimationName != "attack")
            {
                skeletonDoor.state.SetAnimation(0, "attack", false);
            }
        }
        else if (!isAttack)
        {
            if (skeletonDoor.AnimationName != "idle")
            {
                skeletonDoor.state.SetAnimation(0, "idle", true);
            }
        }
    }
    void AnimComplete(TrackEntry entry)
    {
        if (entry.animation.name == "attack")
        {
            isAttack = false;
            curTime = 0f;
            if (skeletonDoor.AnimationName != "idle")
            {
                skeletonDoor.state.SetAnimation(0, "idle", true);
            }
        }
    } 
    private void ActiveSkill(TrackEntry entry, Spine.Event e)
    {
        if (e.Data.name == "attack")
        {
            GameObject pro = Instantiate(bullet, transform.position, Quaternion.identity);
            if(_target != null)
            {
                // Force 300 pushes toward the target's side; shots going left also mirror the
                // sprite, and with no target the shot goes right.
                if (transform.position.x < _target.transform.position.x)
                {
                    pro.GetComponent<Rigidbody2D>().AddForce(Vector2.right * 300);
                    pro.GetComponent<BulletDefense>().isRight = true;
                }
                else
                {
                    pro.GetComponent<Rigidbody2D>().AddForce(-Vector2.right * 300);
                    pro.transform.localScale = new Vector3(-1f, 1f, 1f);
                    pro.GetComponent<BulletDefense>().isRight = false;
                }
            }
            else
            {
                pro.GetComponent<Rigidbody2D>().AddForce(Vector2.right * 300);
                pro.GetComponent<BulletDefense>().isRight = true;
            }
            pro.GetComponent<BulletDefense>().damageBullet = damage;
        }
    }
    void SetDamageLevel()
    {
        // level / 100 is integer division, so the second term stays 70000 until level 100: level 1
        // gives 70000 + 70000 = 140000, and level 100 gives 7000000 + 140000.
        damage = 70000 * level + 70000 * (1 + level / 100);
        textMeshLevel.text = "Lv " + level;
        textMeshLevel.Commit();
        price = 3 * level;
        textMeshprice.text = price.ToString();
        textMeshprice.Commit();
    }
    public void OnclickUpgrade()
    {
        // The cost is 3 times the current level, the price shown, taken before level rises;
        // SetDamageLevel then refreshes the damage, text and next price.
        if (GameManager.totalDiamond >= 3 * level)
        {
            GameManager.totalDiamond -= 3 * level;
            level++;
            textMeshLevel.text = "Lv " + level;
            textMeshLevel.Commit();
            SetDamageLevel();
        }
    }
}
