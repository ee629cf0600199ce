/*
 * Frost emitter that, every frame while the game is not stopped, slows each enemy inside a
 * horizontal box. The box's reach and the particle speed grow with the gun's level.
 * checkDistanceFollowLevel derives both from the level, sets the price and refreshes the labels.
 * The upgrade handler spends diamonds and calls it again.
 */
using UnityEngine;

public class IceGun : MonoBehaviour
{
    public Transform pointRay;
    public bool isRight;
    private float distance;
    private int level = 1;
    private int price;
    private RaycastHit2D[] hit;
    public ParticleSystem _par;
    public tk2dTextMesh textMeshlevel;
    public tk2dTextMesh textMeshprice;


    void Start () {
        checkDistanceFollowLevel();
    }

    void checkDistanceFollowLevel()
    {
        var main = _par.main;
        float startSpeed = 3f + 0.27f * level;
        // Both caps first apply at level 34: speed 3 + 0.27 * 34 = 12.18 and reach 3 + 0.09 * 34 =
        // 6.06, while level 33 still gives 11.91 and 5.97.
        if (startSpeed > 12)
        {
            startSpeed = 12;
        }
        main.startSpeed = startSpeed;
        distance = 3f + 0.09f * level;
        if (distance > 6)
        {
            distance = 6;
        }

        textMeshlevel.text = "Lv " + level.ToString();
        textMeshlevel.Commit();
        price = 2 * level;
        textMeshprice.text = price.ToString();
        textMeshprice.Commit();
    }

    void Update () {

        if (!GameManager.isStop)
        {
            if (isRight)
            {
                hit = Physics2D.BoxCastAll(pointRay.position, new Vector2(0.1f, 5), 0f, Vector2.right, distance, 1 << LayerMask.NameToLayer("Enemy"));
            }
            else
            {
                hit = Physics2D.BoxCastAll(pointRay.position, new Vector2(0.1f, 5), 0f, -Vector2.right, distance, 1 << LayerMask.NameToLayer("Enemy"));
            }
            // Slow is called again every frame for every enemy collider inside the reach.
            for (int i = 0; i < hit.Length; i++)
            {
                hit[i].collider.gameObject.GetComponent<EnemyController>().Slow();
            }
        }
    }

    private void OnclickUpgrade()
    {
        if (GameManager.totalDiamond >= price)
        {
            GameManager.totalDiamond -= price;
            level = level + 1;
            checkDistanceFollowLevel();
        }
    }
}
