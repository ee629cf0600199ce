/*
 * Every 5 seconds, strikes each living enemy within 8 horizontal units with LightingHit, with
 * damage and price scaled by level.
 */
using UnityEngine;

public class LightingGun : MonoBehaviour
{
    public int damage;
    private int level = 1;
    private float distance;
    private float curTime;
    public tk2dTextMesh textMeshLevel;
    public tk2dTextMesh textMeshprice;
    private int price;


    void Start () {
        SetDamageLevel();
    }

    void Update()
    {
        // The timer runs whether or not GameManager.isStop is set, and it resets only after a
        // strike pass.
        curTime += Time.deltaTime;
        if (curTime >= 5)
        {
            for (int i = 0; i < GameManager.AllEnemy.Count; i++)
            {

                if (!GameManager.AllEnemy[i].GetComponent<EnemyController>().isdeath)
                {
                    distance = Mathf.Abs(GameManager.AllEnemy[i].transform.position.x - transform.position.x);
                    if (distance < 8f)
                    {
                        GameManager.AllEnemy[i].GetComponent<EnemyController>().LightingHit(damage);
                    }
                }
            }

            curTime = 0;
        }
    }

    private void SetDamageLevel()
    {
        // Level 1 gives 200000; level / 100 is integer division, so the second term is fixed below
        // level 100.
        damage = 100000 * level + (100000 * (1 + level / 100));
        textMeshLevel.text = "Lv " + level.ToString();
        textMeshLevel.Commit();
        price = (int)(3.5f * level);
        textMeshprice.text = price.ToString();
        textMeshprice.Commit();
    }

    public void OnclickUpgrade()
    {
        // This matches price, e.g. 3 diamonds at level 1 and 7 at level 2.
        if (GameManager.totalDiamond >= (int)(3.5f * level))
        {
            GameManager.totalDiamond -= (int)(3.5f * level);
            level = level + 1;
            SetDamageLevel();
        }
    }
}
