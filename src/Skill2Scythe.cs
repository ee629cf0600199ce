/*
 * Hits the EnemyPUN found up the parent chain of any trigger collider tagged Enemy or EnemyShield,
 * using damage.
 */
using UnityEngine;

public class Skill2Scythe : MonoBehaviour
{
    public int damage;

    void OnTriggerEnter2D(Collider2D target)
    {
        if (target.gameObject.CompareTag("Enemy") || target.gameObject.CompareTag("EnemyShield"))
        {
            target.gameObject.GetComponentInParent<EnemyPUN>().Hit_Player(damage, 0, false, true);
        }
    }
}
