/*
 * Ends the zodiac shield: it deals the damage the shield absorbed (maxhpShield minus hpShield,
 * cast to int) to each live enemy within 3 units horizontally, clears GameManager.isZodiac,
 * messages the player, then destroys itself.
 */
using UnityEngine;

public class ShieldController : MonoBehaviour
{
    public float hpShield, maxhpShield;
    public GameObject _Player;

    public void Explode()
    {
        int damage = (int)(maxhpShield - hpShield);
        for (int i = 0; i < GameManager.AllEnemy.Count; i++)
        {
            if (GameManager.AllEnemy[i] && Mathf.Abs(GameManager.AllEnemy[i].transform.position.x - transform.position.x) < 3f)
            {
                GameManager.AllEnemy[i].GetComponent<EnemyPUN>().Hit_Player(damage, 2, false, true);
            }
        }
        GameManager.isZodiac = false;
        _Player.SendMessage("OffZodiacEff");
        Destroy(gameObject);
    }
}
