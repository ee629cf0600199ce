/*
 * Creates a one-shot blast that deals dmg in Start according to its type. Types 0 and 2 reach 0.9
 * units on x, type 1 reaches 1.3, type 10 hits enemies in GameManager.AllEnemy within 1.8, and any
 * other type reaches 1.6. Player hits pass _tar to getHit_Enemy. In defense mode, the
 * MyTower-tagged tower also takes dmg when it is within the same reach.
 */
using UnityEngine;

namespace Spine
{
    public class Explode : MonoBehaviour
    {
        GameObject Player;
        GameObject Tower;
        float distance;
        public int dmg;
        public int type;
        public GameObject _tar;

        void Start()
        {
            // A Player-tagged object must exist, because both KillPlayer and KillEnemy read its
            // position.
            Player = GameObject.FindGameObjectWithTag("Player");
            // The tower is looked up only in defense mode, and KillPlayer uses it only under the
            // same flag.
            if (GameManager.isDefense)
            {
                Tower = GameObject.FindGameObjectWithTag("MyTower");
            }

            if (type == 0)
            {
                KillPlayer(0.9f);
            }
            else if (type == 1)
            {
                KillPlayer(1.3f);
            } 
            else if(type == 2)
            {
                KillPlayer(0.9f);
            }
            else if(type == 10)
            {
                KillEnemy();
            }
            else
            {
                KillPlayer(1.6f);
            }
        }

        void KillPlayer(float distan)
        {
            // Only the horizontal gap counts: a blast at x 2 and a player at x 2.8 give 0.8,
            // inside the 0.9 reach.
            distance = Mathf.Abs(transform.position.x - Player.transform.position.x);
            if (distance < distan)
            {
                Player.GetComponent<PlayerController>().getHit_Enemy(dmg, _tar);
            }
            
            if (GameManager.isDefense)
            {
                // Checked separately from the player, so one blast can hit both the player and the
                // tower.
                float distanceTower = Mathf.Abs(transform.position.x - Tower.transform.position.x);
                if(distanceTower < distan)
                {
                    Tower.GetComponent<MyTowerController>().GetHit(dmg);
                }
            }
        }

        void KillEnemy()
        {
            distance = Mathf.Abs(transform.position.x - Player.transform.position.x);
            for (int i = 0; i < GameManager.AllEnemy.Count; i++)
            {
                distance = Mathf.Abs(transform.position.x - GameManager.AllEnemy[i].transform.position.x);
                // Every enemy within range is hit, not only the nearest one.
                if (distance < 1.8f)
                {
                    GameManager.AllEnemy[i].GetComponent<EnemyController>().Hit_Player(dmg, 20, false, false);
                }
            }
        }
    }
}
