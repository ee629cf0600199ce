/*
 * Rapid-fire turret that, like the cannon, box-casts a strip for enemies and engages one within 6
 * units. It fires straight physics bullets every 0.2 seconds and rotates itself toward the target.
 * Update casts, calls attack and turns the gun with LookAtPos or LookAtPos90 depending on isRight;
 * with no hit it eases back to zero rotation. attack spawns a bullet rotated toward the target,
 * pushes it with a force and passes on the current damage. Upgrades spend diamonds and recompute
 * damage, price and labels.
 */
using UnityEngine;

public class NormalGun : MonoBehaviour
{
    private float current_time;
    private float distance;
    private GameObject _target;
    public GameObject bullet;
    private RaycastHit2D hit;
    public Transform pointRay;
    public Transform pointAttack;
    public bool isRight;
    private int level = 1;
    public tk2dTextMesh textMeshLevel;
    public tk2dTextMesh textMeshprice;
    private int price;
    private int damage;
    // Use this for initialization
    void Start () {
        SetDamageLevel();
    }
	
	// Update is called once per frame
	void Update () {
        // The timer keeps counting while stopped, so the first shot after a pause can fire at
        // once.
        current_time += Time.deltaTime;
        if (!GameManager.isStop)
        {
            if (isRight)
            {
                hit = Physics2D.BoxCast(pointRay.position, new Vector2(0.1f, 5), 0f, Vector2.right, 50, 1 << LayerMask.NameToLayer("Enemy"));
            }
            else
            {
                hit = Physics2D.BoxCast(pointRay.position, new Vector2(0.1f, 5), 0f, -Vector2.right, 50, 1 << LayerMask.NameToLayer("Enemy"));
            }

            if (hit.collider != null)
            {
                distance = Mathf.Abs(hit.collider.transform.position.x - pointRay.position.x);
                if (distance < 6f)
                {

                    attack();
                    if (isRight)
                    {
                        // The barrel turns toward a point 1 unit above the enemy's origin.
                        LookAtPos(hit.collider.transform.position + new Vector3(0, 1f, 0));
                    }
                    else
                    {
                        LookAtPos90(hit.collider.transform.position + new Vector3(0, 1f, 0));
                    
                    }
                }
            }
            else
            {
                Quaternion newRot = Quaternion.Euler(0f, 0f, 0);
                // With t = deltaTime * 20, about a third of the remaining turn is covered per
                // frame at 60 fps.
                transform.rotation = Quaternion.Slerp(transform.rotation, newRot, Time.deltaTime * 20);
            }
        }
    }

    public void attack()
    {
                if (current_time > 0.2f)
                {
            // The bullet aims 0.5 above the enemy, lower than the point the barrel turns toward.
            Vector3 dir = (hit.collider.transform.position + new Vector3(0, 0.5f, 0)) - pointAttack.position;
                    float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
                    var bulletObj = Instantiate(bullet, pointAttack.position, Quaternion.Euler(0,0, angle));
                    // One AddForce of 500 along the unit direction; the resulting speed depends on
                    // the bullet's Rigidbody2D.
                    bulletObj.GetComponent<Rigidbody2D>().AddForce(dir.normalized * 500f);
                    bulletObj.GetComponent<BulletDefense>().damageBullet = damage;
                // The timer resets only when a shot fires, so shots are at least 0.2 seconds
                // apart.
                current_time = 0;
                }
    }
    private void LookAtPos(Vector2 posToLook)
    {
        Vector3 dir = new Vector3(posToLook.x, posToLook.y, 0)- this.transform.position;
        // Adds a 5 degree offset to the atan2 angle.
        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg +5;
        Quaternion newRot = Quaternion.AngleAxis(angle, Vector3.forward);
        transform.rotation = Quaternion.Slerp(transform.rotation, newRot, Time.deltaTime * 20);
    }
    private void LookAtPos90(Vector3 posToLook)
    {
        Vector3 dir = new Vector3(posToLook.x, posToLook.y, 0) - this.transform.position;
        // Negating dir measures the angle from the negative x axis, so a target straight to the
        // left gives 0 degrees instead of 180; 5 degrees are subtracted.
        float angle = Mathf.Atan2(-dir.y, -dir.x) * Mathf.Rad2Deg-5;
        Quaternion newRot = Quaternion.AngleAxis(angle, Vector3.forward);
        transform.rotation = Quaternion.Slerp(transform.rotation, newRot, Time.deltaTime * 20);
    }



    private void SetDamageLevel()
    {
        // Level 1 gives 50000, and the price at level 5 is (int)6.0 = 6.
        damage = 25000 * level + (25000 * (1 + level / 100));
        textMeshLevel.text = "Lv " + level.ToString();
        textMeshLevel.Commit();
        price = (int)(1.2f * level);
        textMeshprice.text = price.ToString();
        textMeshprice.Commit();
    }


    public void OnclickUpgrade()
    {
        if (GameManager.totalDiamond >= price)
        {
            GameManager.totalDiamond -= price;
            level = level + 1;
            SetDamageLevel();
        }
    }
}
