/*
 * A pet that follows the player at a fixed offset and, once a second, hits an enemy within 4 units
 * horizontally. After ten seconds it clears GameManager.isZodiac, tells the player to switch off
 * its effect and removes itself.
 */
using UnityEngine;

namespace Spine
{
    public class PetAttackController : MonoBehaviour
    {
        public GameObject _Player;
        public int damage;
        float curTime;

        void Start()
        {
            Invoke("EndPet", 10f);
        }

        void Update()
        {
            transform.position = _Player.transform.position + new Vector3(-0.8f, 1f, 0);
            curTime += Time.deltaTime;
            // curTime is set back to 0 instead of reduced, so any time past one second is dropped.
            if (curTime >= 1f)
            {
                curTime = 0;
                for (int i = 0; i < GameManager.AllEnemy.Count; i++)
                {
                    if (GameManager.AllEnemy[i] && Mathf.Abs(GameManager.AllEnemy[i].transform.position.x - transform.position.x) < 4f)
                    {
                        GameManager.AllEnemy[i].GetComponent<EnemyPUN>().Hit_Player(damage, 0, false, true);
                        // Only the first enemy in list order that is alive and in reach is struck
                        // each second.
                        break;
                    }
                }
            }
        }

        void EndPet()
        {
            GameManager.isZodiac = false;
            _Player.SendMessage("OffZodiacEff");
            Destroy(gameObject);
        }
    }
}
