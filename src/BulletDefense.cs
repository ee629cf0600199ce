/*
 * Applies a defensive projectile's damage to colliders tagged Enemy or EnemyShield, in a way set
 * by type. Type 1 explodes, type 2 pushes the enemy and keeps flying, and any other value hits
 * once and vanishes. Every projectile is removed 1.5 s after it starts.
 */
using UnityEngine;
using Spine.Unity;
using Spine;
using DG.Tweening;

public class BulletDefense : MonoBehaviour
{
    public int type;
    public int damageBullet;
    public bool isRight;
    private void Start()
    {
        Destroy(gameObject, 1.5f);
    }
    private void OnTriggerEnter2D(Collider2D target)
    {
        if (target.gameObject.CompareTag("Enemy") || target.gameObject.CompareTag("EnemyShield"))
        {
            if (type == 1)
            {
                ExplodeBoom();
            }
            else if(type == 2)
            {
                // EnemyController is found on a parent, so child colliders such as shields pass
                // damage to their owner.
                target.gameObject.GetComponentInParent<EnemyController>().Hit_Player(damageBullet, 20, false, false);
                // Type 2 is not destroyed here, so it can hit every enemy it passes until its
                // lifetime ends, pushing each 1 unit over 0.5 s.
                if (isRight)
                {
                    target.transform.DOMoveX(target.transform.position.x + 1f, 0.5f).SetEase(Ease.Linear);
                }
                else
                {
                    target.transform.DOMoveX(target.transform.position.x - 1f, 0.5f).SetEase(Ease.Linear);
                }
            }
            else
            {
                target.gameObject.GetComponentInParent<EnemyController>().Hit_Player(damageBullet, 20, false, false);
                Destroy(gameObject);
            }
        }
        else if (target.gameObject.CompareTag("Platform"))
        {
            // Only type 1 reacts to platforms, exploding on them.
            if(type == 1)
            {
                ExplodeBoom();
            }
        }
    }
    void ExplodeBoom()
    {
        // The explosion spawns at the projectile's x on a fixed y of -2.35 and carries the
        // projectile's damage.
        GameObject explode = Instantiate(Resources.Load("ExplodeBoss1"), new Vector3(transform.position.x, -2.35f, 0f), Quaternion.identity) as GameObject;
        explode.GetComponent<Spine.Explode>().dmg = damageBullet;
        explode.GetComponent<Spine.Explode>().type = 10;
        Destroy(gameObject);
    }
}
