/*
 * Beam weapon that locks onto the first living enemy within 8 horizontal units. Each frame until
 * that enemy dies, it draws a LineRenderer beam toward it and damages whichever enemy the beam's
 * ray hits. Update either searches for a target, hiding the beam parts, or calls Attack. Attack
 * aims just above the target and hands off to ShootBeamInDir for the raycast, damage and visuals.
 * Level raises beam width and particle size through SetLine, and damage and price through
 * SetDamageLevel.
 */
using UnityEngine;

public class LazeGun : MonoBehaviour
{
    [Header("Prefabs")]
    public GameObject beamStart;
    public GameObject beamEnd;
    public GameObject beam;
    private GameObject _target;
    private LineRenderer line;
    [Header("Adjustable Variables")]
    public float beamEndOffset = 1f;
    public float textureScrollSpeed = 8f;
    public float textureLengthScale = 3f;
    public ParticleSystem _hat;
    private bool isAttack;
    private int level = 1;
    public int damage = 10;
    private float distance;
    public tk2dTextMesh textMeshLevel;
    public tk2dTextMesh textMeshprice;
    private int price;

    // Use this for initialization
    void Start () {
        // line has to be fetched before SetLine runs, because SetLine writes its widths.
        line = beam.GetComponent<LineRenderer>();
        SetLine();
        // This overwrites the inspector value of damage with the level formula.
        SetDamageLevel();
    }

    void SetLine()
    {
        float width = 0.2f + 0.05f * level;
        // The cap is reached at level 16, where 0.2 + 0.05 * 16 = 1.
        if (width > 1)
        {
            width = 1;
        }
        line.startWidth = width;
        line.endWidth = width;
        var main = _hat.main;
        main.startSize = width;
    }
        // Update is called once per frame
    void Update () {
        if (_target == null)
        {
            beamStart.SetActive(false);
            beamEnd.SetActive(false);
            beam.SetActive(false);

            // The first qualifying enemy in list order wins, not the nearest, and the beam only
            // appears from the next frame.
            for (int i = 0; i < GameManager.AllEnemy.Count; i++)
            {

                if (!GameManager.AllEnemy[i].GetComponent<EnemyController>().isdeath)
                { 
                distance = Mathf.Abs(GameManager.AllEnemy[i].transform.position.x - transform.position.x);
                    if (distance < 8f)
                    {
                        _target = GameManager.AllEnemy[i];
                        break;
                    }
                }
            }
        }
        else
        {
            Attack();
        }
    }

    void Attack()
    {

        if (!_target.GetComponent<EnemyController>().isdeath)
        {
            beamStart.SetActive(true);
            beamEnd.SetActive(true);
            beam.SetActive(true);

            // The beam aims 0.5 units above the target's origin; dir points from target to gun,
            // hence the negation below.
            Vector2 dir = (transform.position) - (_target.transform.position+ new Vector3(0,0.5f,0));

            ShootBeamInDir(transform.position, -dir);
        }
        else
        {
            _target = null;
        }
    }

    void ShootBeamInDir(Vector2 start, Vector2 dir)
    {
        line.positionCount = 2;
        line.SetPosition(0, start);
        beamStart.transform.position = start;

        Vector2 end = Vector2.zero;
        RaycastHit2D hit = Physics2D.Raycast(start, dir, 100, 1 << LayerMask.NameToLayer("Enemy"));

        if (hit.collider != null)
        {
            // The ray can hit a different enemy standing in front of the target, and that enemy
            // takes the damage every frame; the beam ends 0.2 short of the hit point.
            end = hit.point - (dir.normalized * 0.2f);
            hit.collider.gameObject.GetComponent<EnemyController>().Hit_Player(damage, 20, false, false);

        }
            else
            {
                end = new Vector2(transform.position.x, transform.position.y) + (dir*100);
            }

        beamEnd.transform.position = end;

        line.SetPosition(1, end);

        beamStart.transform.LookAt(beamEnd.transform.position);
        beamEnd.transform.LookAt(beamStart.transform.position);

        float distance = Vector3.Distance(start, end);


        // The texture repeats once per textureLengthScale units, e.g. a 6 unit beam with scale 3
        // shows it twice; sharedMaterial changes reach every renderer using that material.
        line.sharedMaterial.mainTextureScale = new Vector2(distance / textureLengthScale, 1);
        line.sharedMaterial.mainTextureOffset -= new Vector2(Time.deltaTime * textureScrollSpeed, 0);

    }

    private void SetDamageLevel()
    {
        // Level 1 gives 4000 + 60000 = 64000, and the second term stays 60000 until level 100.
        damage = 4000 * level + (60000 * (1 + level / 100));
        textMeshLevel.text = "Lv " + level.ToString();
        textMeshLevel.Commit();
        price = (int)(2.2f * level);
        textMeshprice.text = price.ToString();
        textMeshprice.Commit();
    }


    public void OnclickUpgrade()
    {
        if (GameManager.totalDiamond >= price)
        {
            GameManager.totalDiamond -= price;
            level = level + 1;
            SetLine();
            SetDamageLevel();
        }
    }
}
