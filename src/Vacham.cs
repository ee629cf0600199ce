/*
 * Deals fixed damage to enemies on trigger contact: a collider tagged "Enemy" or "EnemyShield" has
 * Hit_Player called with damage on EnemyPUN found in its parents during multiplayer defense mode,
 * otherwise on EnemyController.
 */
using UnityEngine;

public class Vacham : MonoBehaviour
{
    public int damage;
    void OnTriggerEnter2D(Collider2D target)
    {
        if(target.gameObject.CompareTag("Enemy")||target.gameObject.CompareTag("EnemyShield"))
        {
            if(GameManager.isDefenseMultiplayer)
            {
                target.gameObject.GetComponentInParent<EnemyPUN>().Hit_Player(damage,0,false,true);
            }
            else
            {
                target.gameObject.GetComponentInParent<EnemyController>().Hit_Player(damage,0,false,true);
            }
        }
    }
}
