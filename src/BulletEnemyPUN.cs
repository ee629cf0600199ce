/*
 * An enemy bullet that removes itself after two seconds. On its first trigger contact it deals
 * damageBullet to a player or the own tower and is destroyed, while a shield or platform only
 * destroys it and any other tag lets it pass.
 */
using UnityEngine;

public class BulletEnemyPUN : Photon.MonoBehaviour
{
    public int damageBullet;
    public GameObject _tar;

    void Start()
    {
        Destroy(gameObject, 2f);
    }

    void OnTriggerEnter2D(Collider2D target)
    {
        if (target.gameObject.CompareTag("Player"))
        {
            target.gameObject.GetComponent<PlayerPUN>().getHit_Enemy(damageBullet, _tar);
            Destroy(gameObject);
        }
        else if (target.gameObject.CompareTag("MyTower"))
        {
            target.gameObject.GetComponent<CastlePUN>().GetHit(damageBullet);
            Destroy(gameObject);
        }
        else if (target.gameObject.CompareTag("Shield") || target.gameObject.CompareTag("Platform"))
        {
            Destroy(gameObject);
        }
    }
}
