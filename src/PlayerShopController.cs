/*
 * Plays a shop preview of a Spine character attacking and spawns bullet1 copies when the animation
 * fires its "attack" event. OnEnable starts "attack1"; the Complete handler then chooses the next
 * animation by type, and the Event handler picks the bullet pattern. The event handlers are
 * attached in Start, so they need the skeleton that Awake fetched.
 */
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;

public class PlayerShopController : MonoBehaviour
{
    private SkeletonAnimation skeleton1;
    /// <summary>
    /// Chooses the follow-up animation and the bullet pattern; types without a case in ActiveSkill
    /// fire nothing.
    /// </summary>
    public int type;

    /// <summary>
    /// Counts completions for type 11 only; it is reset on each enable.
    /// </summary>
    private int count;

    public GameObject bullet1;
    private void Awake()
    {
        skeleton1 = GetComponent<SkeletonAnimation>();
    }

    void Start()
    {
        skeleton1.state.Complete += AnimationComplete;
        skeleton1.state.Event += ActiveSkill;
    }

    void OnEnable()
    {
        count = 0;
        Attack();
    }

    /// <summary>
    /// Type 18 goes to "idle2", other types except 11 go to "idle". Type 11 replays "attack1" while
    /// count is 0, 1 or 2, so the first attack plus three repeats play before "idle".
    /// </summary>
    void AnimationComplete(TrackEntry entry)
    {
       
        if (type != 11 && type != 18)
        {
            skeleton1.AnimationName = "idle";
        }
        else
        {
            if (type == 18)
            {
                skeleton1.AnimationName = "idle2";
            }
            else
            {
                if (count < 3)
                {
                    skeleton1.AnimationName = "attack1";
                }
                else
                {
                    skeleton1.AnimationName = "idle";
                }

                count++;
            }
        }

    }

    void ActiveSkill(TrackEntry entry, Spine.Event e)
    {
        // Compares the event's string form, so only an event that prints as "attack" spawns
        // bullets.
        if (e.ToString() == "attack")
        {
            if (type == 10)
            {
                ShowBulletPistol(new Vector3(1f, 1.4f, 0));
            }else if (type == 11)
            {
                ShowBulletPistol(new Vector3(1.2f, 1.2f, 0));
            }else if (type == 12)
            {
                ShowBulletShotGun();
            }else if (type == 13)
            {
                ShowBulletPistol(new Vector3(1.5f, 1.05f, 0));
            }else if (type == 14)
            {
                ShowbulletLaze();
            }else if (type == 15)
            {
                ShowBulletRM(new Vector3(1.4f, 1.18f, 0));
            }
        }
       
    }

    public void Attack()
    {
        // Looks the component up again here rather than relying on Awake, and only starts
        // "attack1" when the object is active and the skeleton is valid.
        skeleton1 = GetComponent<SkeletonAnimation>();
        
        if (gameObject.activeSelf && skeleton1.valid)
        {
            skeleton1.AnimationName = "attack1";
        }
        
    }
    
    void SetAnim(string nameAnim, bool loop)
    {
        if (skeleton1.AnimationName != nameAnim)
        {
            skeleton1.state.SetAnimation(0, nameAnim, loop);
        }
    }

    void ShowBulletPistol(Vector3 pos)
    {
        
        // The offset is relative to the character's position; the negative x scale mirrors the
        // bullet sprite, while RM bullets keep their scale.
        GameObject boom = Instantiate(bullet1, transform.position + new Vector3(pos.x, pos.y, pos.z), Quaternion.identity);
        boom.GetComponent<Rigidbody2D>().AddForce((Vector2.right) * 550);
        boom.transform.localScale = new Vector3(-1,1,1);
    }
    
    void ShowBulletRM(Vector3 pos)
    { 
        GameObject boom = Instantiate(bullet1, transform.position + new Vector3(pos.x,pos.y, pos.z), Quaternion.identity);
        boom.GetComponent<Rigidbody2D>().AddForce((Vector2.right)* 550);
    }

    void ShowbulletLaze()
    {
        Instantiate(bullet1,transform.position + new Vector3(1, 0.95f, 0), Quaternion.identity);
    }

    /// <summary>
    /// Five pellets fan out: the straight one gets 600, the ±0.05 pair 550 and the ±0.1 pair 500.
    /// </summary>
    void ShowBulletShotGun()
    {
        LoadBullet(new Vector2(1, 0f),600);
        LoadBullet(new Vector2(1, 0.05f),550);
        LoadBullet(new Vector2(1, -0.05f),550);
        LoadBullet(new Vector2(1, 0.1f),500);
        LoadBullet(new Vector2(1, -0.1f),500);
    }

    void LoadBullet(Vector2 dir,float force)
    {
        // The rotation follows the direction, e.g. (1, 0.1) gives atan2(0.1, 1) ≈ 5.7 degrees.
        float angle = Mathf.Atan2(dir.y,dir.x) * Mathf.Rad2Deg;
        GameObject boom = Instantiate(bullet1, transform.position + new Vector3(1.4f, 1.4f, 0), 
            Quaternion.Euler(new Vector3(0f,0f,(angle))));
        boom.GetComponent<Rigidbody2D>().AddForce(dir * force);
        
        boom.transform.localScale = new Vector3(-1,1,1);
    }
}
