/*
 * Handles hits for a cannon shell, with the master client alone deciding what was struck and
 * broadcasting each hit by RPC keyed on the enemy's PhotonView ID, so every client applies the
 * same damage through EnemyPUN.Hit_Player. Type 1 is splash damage: on touching an enemy, shield
 * or platform it damages every enemy in GameManager.AllEnemy within 1.8 units horizontally. Type 2
 * damages its target and pushes it one unit in the isRight direction, and other types do plain
 * single-target damage. The spawner must set ViewID so the RPCs reach the matching copy of the
 * shell on each client.
 */
using UnityEngine;
using DG.Tweening;
using Photon;

public class BulletPUN : Photon.MonoBehaviour {
    /// <summary>
    /// Assigning the view ID lets every client's locally instantiated copy share one allocated ID,
    /// so an RPC sent from the master's copy lands on the others.
    /// </summary>
    public int ViewID { set { photonView.viewID = value; } }

    public int type, damageBullet;

    public bool isRight;

    Rigidbody2D rigid2D;


    void Awake() {
        rigid2D = gameObject.GetComponent<Rigidbody2D>();
    }

    void Start() {
        // Caps the shell's life at 1.5 s whether or not anything is hit.
        Destroy(gameObject, 1.5f);
    }

    void OnTriggerEnter2D(Collider2D target) {
        // Only the master detects hits; each RPC below already applies damage on every client, so
        // letting others run this too would multiply the damage.
        if (!PhotonNetwork.isMasterClient)
            return;

        if (target.gameObject.CompareTag("Enemy") || target.gameObject.CompareTag("EnemyShield")) {
            if (type == 1) {
                // Splash test uses x distance only, so height is ignored: with the shell at x=3,
                // an enemy at x=4.5 is 1.5 away and is hit, while one at x=5 is 2.0 away and is
                // not.
                for (int i = 0; i < GameManager.AllEnemy.Count; i++) {
                    float distance = Mathf.Abs(transform.position.x - GameManager.AllEnemy[i].transform.position.x);
                    if (distance < 1.8f) {
                        photonView.RPC("CannonRpc", PhotonTargets.All, GameManager.AllEnemy[i].GetPhotonView().viewID);
                    }
                }
                // This local Destroy removes only the master's copy, and CannonRpc does not
                // destroy, so the other copies end on the timer set in Start.
                Destroy(gameObject);
            } else if (type == 2) {
                // Neither this branch nor BuffaloRpc destroys the shell, so a type 2 shell can
                // strike several enemies until its timer runs out.
                photonView.RPC("BuffaloRpc", PhotonTargets.All, target.gameObject.GetPhotonView().viewID);

            } else {
                photonView.RPC("NormalRpc", PhotonTargets.All, target.gameObject.GetPhotonView().viewID);
            }
        } else if (target.gameObject.CompareTag("Platform")) {
            // Platform contact matters only for type 1, so a shell that misses still bursts on the
            // ground.
            if (type == 1) {
                for (int i = 0; i < GameManager.AllEnemy.Count; i++) {
                    float distance = Mathf.Abs(transform.position.x - GameManager.AllEnemy[i].transform.position.x);
                    if (distance < 1.8f) {
                        photonView.RPC("CannonRpc", PhotonTargets.All, GameManager.AllEnemy[i].GetPhotonView().viewID);
                    }
                }
                Destroy(gameObject);
            }
        }
    }

    public void AddForce(Vector2 force) {
        if (rigid2D != null)
            rigid2D.AddForce(force);
    }


    void ExplodeBoom() {
        // Spawns a ground-level explosion at fixed y -2.35 that carries this shell's damage and
        // type 10, then removes the shell.
        GameObject explode;
        explode = Instantiate(Resources.Load("ExplodeBoss1"),
            new Vector3(transform.position.x, -2.35f, 0), Quaternion.identity) as GameObject;
        explode.GetComponent<Spine.Explode>().dmg = damageBullet;
        explode.GetComponent<Spine.Explode>().type = 10;
        Destroy(this.gameObject);
    }

    [PunRPC]
    public void NormalRpc(int viewID) {
        // The local variable hides the inherited photonView and refers to the enemy's view; the
        // shell is removed only once an EnemyPUN was found and hit.
        PhotonView photonView = PhotonView.Find(viewID);
        if (photonView != null) {
            EnemyPUN enemyPUN = photonView.gameObject.GetComponentInParent<EnemyPUN>();
            if (enemyPUN != null) {
                enemyPUN.Hit_Player(damageBullet, 20, false, false);
                Destroy(gameObject);
            }
        }
    }


    [PunRPC]
    public void CannonRpc(int viewID) {
        PhotonView photonView = PhotonView.Find(viewID);

        if (photonView != null) {
            EnemyPUN enemyPUN = photonView.gameObject.GetComponentInParent<EnemyPUN>();
            if (enemyPUN != null) {
                enemyPUN.Hit_Player(damageBullet, 20, false, false);
            }
        }
    }

    [PunRPC]
    public void BuffaloRpc(int viewID) {
        PhotonView photonView = PhotonView.Find(viewID);
        if (photonView != null) {
            GameObject gameEnemy = photonView.gameObject;
            if (gameEnemy != null) {
                gameEnemy.gameObject.GetComponentInParent<EnemyPUN>().Hit_Player(damageBullet, 20, false, false);
                // Moves the enemy one unit along x over 0.5 s at linear speed, away from the side
                // the shell came from.
                if (isRight)
                    gameEnemy.transform.DOMoveX(gameEnemy.transform.position.x + 1, 0.5f).SetEase(DG.Tweening.Ease.Linear);
                else {
                    gameEnemy.transform.DOMoveX(gameEnemy.transform.position.x - 1, 0.5f).SetEase(DG.Tweening.Ease.Linear);

                }
            }
        }
    }
}
