/*
 * Drives a player projectile whose behaviour comes entirely from the integer type. Start sets a
 * per-type lifetime, picks the sprite for type 30 and starts the endless spin for type 11.
 * Collisions are handled locally on each client, with no master check or RPC, by calling
 * EnemyPUN.Hit_Player directly. Types below 10 damage enemies and shields, some piercing and some
 * removed on the first hit, and they also knock down rockets. Type 30 damages any enemy it touches
 * and stops on the platform. The Explode helpers spawn effect prefabs carrying damageBullet and,
 * for most of them, the _tar target.
 */
using UnityEngine;
using DG.Tweening;
using Photon;

public class BulletPlayerPUN2 : Photon.MonoBehaviour {
    /// <summary>
    /// Lets the spawner give this object's PhotonView a known ID so RPCs such as SetColorAlpha
    /// reach it.
    /// </summary>
    public int ViewID { set { photonView.viewID = value; } }

    public int type, damageBullet;

    public GameObject _parent, _tar;

    public GameObject RK;

    public bool isSkill;

    /// <summary>
    /// Set on the first enemy hit so types 0–2 cannot deal damage twice when they touch two
    /// colliders before the deferred Destroy takes effect.
    /// </summary>
    bool isTrigger;

    /// <summary>
    /// Seven entries indexed by levelWeapon[10] / 5, so weapon levels 0–4 pick entry 0 and 30–34
    /// pick entry 6; the valid range is levels 0–34.
    /// </summary>
    string[] nameSpritesk2Whip = new string[] { "B3", "B3_2", "B3_3", "B3_4", "B3_5", "B3_6", "B3_6" };

    void Start() {
        // Lifetimes: type 5 lasts 0.3 s, 1 lasts 0.45 s, 16 lasts 2.5 s, 18 lasts 1.5 s, 15 lasts
        // 2 s and any other type except 20 and 30 lasts 0.7 s; types 20 and 30 get no timer here.
        if (type != 15 && type != 20 && type != 30) {
            if (type == 5) {
                DestroyObjectT(0.3f);
            } else if (type == 1) {
                DestroyObjectT(0.45f);
            } else if (type == 16) {
                DestroyObjectT(2.5f);
            } else if (type == 18) {
                DestroyObjectT(1.5f);
            } else {
                DestroyObjectT(0.7f);
            }
        } else {
            if (type == 15) DestroyObjectT(2);
            else if (type == 30) SetSpriteBullet();
        }
        if(type == 11) {
            Xoay();
        }
    }

    void SetSpriteBullet() {
        // Integer division by five, so for example weapon level 12 selects entry 2.
        int getLv = GameManager.levelWeapon[10] / 5;
        GetComponent<tk2dSprite>().SetSprite(nameSpritesk2Whip[getLv]);
    }

    void DestroyObjectT(float time) {
        // Both paths remove only the local instance after time seconds; no network destroy is
        // issued.
        if (photonView != null) {
            DestroyLocalObject(time);
        } else {
            DestroyLocalObject(time);
        }
    }

    void DestroyNetWork() {
        // Only the owning client may call PhotonNetwork.Destroy, which removes the object on every
        // client.
        if (photonView.isMine) {
            PhotonNetwork.Destroy(gameObject);
        }
    }

    void DestroyLocalObject(float time) {
        Destroy(gameObject, time);
    }

    /// <summary>
    /// Makes the sprite fully transparent over the network while the object and its collider stay
    /// alive.
    /// </summary>
    [PunRPC]
    void SetColorAlpha() {
        GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0);
    }

    void OnTriggerEnter2D(Collider2D target) {
        if (type < 10) {
            if (target.gameObject.CompareTag("Enemy")) {
                // Types 0–2 stop at the first enemy, types 3–6 pass through dealing damage, type 9
                // bursts into a hammer explosion, and types 7 and 8 pierce with the third
                // Hit_Player argument false.
                if (type < 3) {
                    if (!isTrigger) {
                        isTrigger = true;
                        target.gameObject.GetComponentInParent<EnemyPUN>().Hit_Player(damageBullet, 0, true, isSkill);
                        Destroy(gameObject);
                    }

                } else if (type < 7) {
                    target.gameObject.GetComponentInParent<EnemyPUN>().Hit_Player(damageBullet, 0, true, isSkill);
                } else {
                    if (type == 9) {
                        ExplodeHammer();
                        Destroy(gameObject);
                    } else {
                        target.gameObject.GetComponentInParent<EnemyPUN>().Hit_Player(damageBullet, 0, false, isSkill);
                    }
                }
            } else if (target.gameObject.CompareTag("EnemyShield")) {
                // On shields the limit is <= 3, so type 3 is removed on a shield even though it
                // pierces plain enemies.
                if (type <= 3) {
                    target.gameObject.GetComponentInParent<EnemyPUN>().Hit_Player(damageBullet, 0, true, isSkill);
                    Destroy(gameObject);
                } else if (type < 7) {
                    target.gameObject.GetComponentInParent<EnemyPUN>().Hit_Player(damageBullet, 0, true, isSkill);
                } else {
                    if (type == 9) {
                        ExplodeHammer();
                        Destroy(gameObject);
                    } else {
                        target.gameObject.GetComponentInParent<EnemyPUN>().Hit_Player(damageBullet, 0, false, isSkill);
                    }
                }
            } else if (target.gameObject.CompareTag("Rocket")) {
                // Any type below 10 brings a rocket down and is used up.
                target.gameObject.GetComponentInParent<Rocket>().getHit(true, true);
                Destroy(gameObject);
            }
        } else {
            // Types 10 and above other than 30 ignore collisions entirely.
            if (type == 30) {
                if (target.gameObject.CompareTag("Enemy") || target.gameObject.CompareTag("EnemyShield")) {
                    target.gameObject.GetComponentInParent<EnemyPUN>().Hit_Player(damageBullet, 20, false, true);
                } else if (target.gameObject.CompareTag("Platform")) {
                    // Stops the projectile and snaps it to ground height y -2.15 so it lies on the
                    // platform.
                    GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                    transform.position = new Vector3(transform.position.x, 0f - 2.15f, 0f);
                }
            }
        }
    }

    /// <summary>
    /// One full turn every 0.25 s; FastBeyond360 allows the whole -360 degree sweep, and loops of
    /// -1 repeat forever.
    /// </summary>
    void Xoay() {
        transform.DORotate(new Vector3(0, 0, -360), 0.25f, DG.Tweening.RotateMode.FastBeyond360).SetEase(DG.Tweening.Ease.Linear).SetLoops(-1, DG.Tweening.LoopType.Restart);
    }

    /// <summary>
    /// The boss explosions spawn at ground height y -2.15 under the bullet and pass on its damage
    /// and target.
    /// </summary>
    void ExplodeBoom() {
        GameObject explode;
		explode = Instantiate(Resources.Load("ExplodeBoss1"), new Vector3(transform.position.x, 0f - 2.15f, 0), Quaternion.identity) as GameObject;
		explode.GetComponent<Spine.Explode>().dmg = damageBullet;
        explode.GetComponent<Spine.Explode>()._tar = _tar;
	}

    void ExplodeBoss7() {
        GameObject explode;
        explode = Instantiate(Resources.Load("ExplodeBoss7"), new Vector3(transform.position.x, 0f - 2.15f, 0), Quaternion.identity) as GameObject;
        explode.GetComponent<Spine.Explode>().dmg = damageBullet;
        explode.GetComponent<Spine.Explode>()._tar = _tar;
    }
    void ExplodeBoom2() {
        GameObject explode;
        explode = Instantiate(Resources.Load("ExplodeBoss5"), new Vector3(transform.position.x, 0f - 2.15f, 0), Quaternion.identity) as GameObject;
        explode.GetComponent<Spine.Explode>().dmg = damageBullet;
        explode.GetComponent<Spine.Explode>()._tar = _tar;
    }
    void ExplodeBoom3() {
        GameObject explode;
        // Unlike the boss effects, this one spawns exactly at the bullet's position.
        explode = Instantiate(Resources.Load("ExplodeEnemy12"), transform.position, Quaternion.identity) as GameObject;
        explode.GetComponent<Spine.Explode>().dmg = damageBullet;
        explode.GetComponent<Spine.Explode>()._tar = _tar;
    }

    void ExplodeHammer()
    {
		GameObject explode;
        explode = Instantiate(Resources.Load("ExplodeHammer"), transform.position, Quaternion.identity) as GameObject;
        // The hammer effect takes its damage through CompleteAnim rather than Spine.Explode.
        explode.GetComponent<CompleteAnim>().damage = damageBullet;
    }

    void ExplodeSlow() {
        // Spawns the effect prefab only; no damage or target is passed to it.
        Instantiate(Resources.Load("ExplodeEnemy15"), transform.position, Quaternion.identity);

    }
    void ExplodeFire() {
        Instantiate(Resources.Load("ExplodeEnemy10"), transform.position, Quaternion.identity);

    }
}
