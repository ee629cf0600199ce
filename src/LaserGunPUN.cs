/*
 * Beam turret that locks onto one enemy and damages it every frame while the beam is shown. The
 * master client picks the first living enemy in GameManager.AllEnemy within 7 horizontal units.
 * Each frame it then broadcasts Attack with that enemy's view ID. Every client then takes the same
 * target, shows the beam and runs ShootBeamInDir, which draws the beam and applies damage. When
 * the target is cleared or destroyed, Update hides the beam parts. Level sets beam width, damage
 * and price, and UpgradeSuccessful passes upgrades to every client.
 */
using UnityEngine;
using DG.Tweening;

public class LaserGunPUN : Photon.MonoBehaviour
{
    [Header("Prefabs")]
    public GameObject beamStart;
    public GameObject beamEnd;
    public GameObject beam;
    GameObject _target;

	private LineRenderer line;

	public ParticleSystem _hat;

    bool isAttack;

    public int damage = 10;
	[Header("Adjustable Variables")]
	public float beamEndOffset = 1f;
	public float textureScrollSpeed = 8f;
	public float textureLengthScale = 3f;
    float distance;

	int level = 1;

	public tk2dTextMesh textMeshLevel;
    public tk2dTextMesh textMeshprice;

    int price;

    void Start()
    {
        line = beam.GetComponent<LineRenderer>();
        SetLine();
        SetDamageLevel();
    }

    private void SetLine()
    {
        // Width grows 0.05 per level from 0.2 and reaches the cap of 1 at level 16; level 1 gives
        // 0.25.
        float size = 0.2f + level * 0.05f;
        if (size > 1)
        {
            size = 1;
        }
        line.startWidth = size;
        line.endWidth = size;

        ParticleSystem.MainModule mainModule = _hat.main;
        mainModule.startSize = size;
    }

    private void Update()
    {
        if(_target == null)
        {
            beamStart.SetActive(false);
            beamEnd.SetActive(false);
            beam.SetActive(false);

            // Only the master chooses targets; other clients get their target through Attack.
            if (!PhotonNetwork.isMasterClient)
            {
                return;
            }

            for (int i = 0; i < GameManager.AllEnemy.Count; i++)
            {
                EnemyPUN enemy = GameManager.AllEnemy[i].GetComponent<EnemyPUN>();

                if (enemy != null)
                {
                    if (!enemy.isdeath)
                    {
                        distance = Mathf.Abs(enemy.transform.position.x - this.transform.position.x);
                        if (distance < 7)
                        {
                            _target = enemy.gameObject;
                            break;
                        }
                    }
                }
            }
        }
        else if (PhotonNetwork.isMasterClient)
        {
            photonView.RPC("Attack", PhotonTargets.All, _target.GetPhotonView().viewID);
        }
    }

    [PunRPC]
    public void Attack(int viewID)
    {
        PhotonView photon = PhotonView.Find(viewID);

        if (photon != null)
        {          
            _target = photon.gameObject;
            EnemyPUN enemy = _target.GetComponent<EnemyPUN>();
            if (_target != null && enemy != null)
            {
                if (!enemy.isdeath)
                {
                    beamStart.SetActive(true);
                    beamEnd.SetActive(true);
                    beam.SetActive(true);

                    // Aims half a unit above the enemy's pivot; negating this gun-minus-target
                    // difference gives the direction from the gun to the target.
                    Vector2 diffPos = transform.position - (_target.transform.position + new Vector3(0, 0.5f));
                    ShootBeamInDir(enemy, new Vector2(transform.position.x, transform.position.y), -diffPos);
                }
                else
                {
                    _target = null;
                }
            }
        }
    }

    void ShootBeamInDir(EnemyPUN enemy, Vector2 start, Vector2 dir)
	{
		line.positionCount = 2;
		line.SetPosition(0, start);
		beamStart.transform.position = start;

        Vector2 end = Vector2.zero;

		RaycastHit2D hit = Physics2D.Raycast (start, dir, 100, 1 << LayerMask.NameToLayer ("Enemy"));
		if (hit.collider != null)
		{
			// Pulls the beam end 0.2 units back along the beam from the hit point.
			end = hit.point - dir.normalized * 0.2f;
            // Damage goes to the chosen enemy, not necessarily to the collider the ray struck, and
            // runs on every client that receives Attack.
            enemy.Hit_Player(damage, 20, false, false);

        } else{
            end = new Vector2(transform.position.x, transform.position.y) + dir * 100;
        }
		
		beamEnd.transform.position = end;
		line.SetPosition(1, end);

		beamStart.transform.LookAt(beamEnd.transform.position);
		beamEnd.transform.LookAt(beamStart.transform.position);

		float distance = Vector3.Distance(start, end);
		// Tiles the texture once per textureLengthScale units, so a 6-unit beam with the default
		// of 3 repeats it twice; because this is sharedMaterial, every renderer using the material
		// changes too.
		line.sharedMaterial.mainTextureScale = new Vector2(distance / textureLengthScale, 1);
		line.sharedMaterial.mainTextureOffset -= new Vector2(Time.deltaTime * textureScrollSpeed, 0);
	}

    void SetDamageLevel()
    {
        // level / 100 is integer division, so the second term steps only every 100 levels: level 1
        // gives 4000 + 60000 = 64000, and level 100 gives 400000 + 120000 = 520000.
        damage = 4000 * level + 60000 * (1 + level / 100);
        textMeshLevel.text = "Lv " + level;
        textMeshLevel.Commit();
        
        // Truncated to int: level 1 costs 2, and level 3 costs 6 (2.2 × 3 = 6.6).
        price = (int)(2.2f * level);
        textMeshprice.text = price + "";
        textMeshprice.Commit();
    }

    public void OnclickUpgrade()
    {
        if(GameManager.totalDiamond >= price)
        {
            GameManager.totalDiamond -= price;

            level++;          
            photonView.RPC("UpgradeSuccessful", PhotonTargets.All, level);
            DefensePUN.instance.SetDiamond(GameManager.totalDiamond);
        }
    }

    [PunRPC]
    public void UpgradeSuccessful(int level)
    {
        this.level = level;
        SetLine();
        SetDamageLevel();
    }
}
