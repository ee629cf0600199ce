/*
 * An area attack that repeats once a second. ChayStart stores the damage and restarts the cycle,
 * each tick hits enemies within 3 units horizontally and schedules the next one, and disabling the
 * object stops it.
 */
using UnityEngine;

public class SkillLongSword : MonoBehaviour
{
    int damage;

    public void ChayStart(int dmg)
    {
        damage = dmg;
        // Cancelling first keeps a second ChayStart from running two overlapping loops.
        CancelInvoke("Chay");
        Chay();
    }

    void Chay()
    {
        for (int i = 0; i < GameManager.AllEnemy.Count; i++)
        {
            if (GameManager.AllEnemy[i] && Mathf.Abs(GameManager.AllEnemy[i].transform.position.x - transform.position.x) < 3f)
            {
                GameManager.AllEnemy[i].GetComponent<EnemyPUN>().Hit_Player(damage, 0, false, true);
            }
        }
        Invoke("Chay", 1f);
    }

    void OnDisable()
    {
        CancelInvoke("Chay");
    }
}
