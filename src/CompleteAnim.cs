/*
 * Runs a one-shot Spine skill effect. Start subscribes to the skeleton's Complete and Event
 * callbacks, and type 9 also damages nearby enemies at once. An "attack" animation event calls
 * HitEnemy with a 6-unit reach. In the arena it hits players on a different team from _parent;
 * otherwise it hits enemies in GameManager.AllEnemy, but only on the side chosen by isR. Type 5
 * also deals damage through its trigger collider. When an animation completes, the object destroys
 * itself, going through PhotonNetwork in the arena when it owns the view.
 */
using UnityEngine;
using Photon;
using Spine;
using Spine.Unity;

public class CompleteAnim : Photon.MonoBehaviour, IPunObservable
{
    public int type;
    public SkeletonAnimation skeleton;
    /// <summary>
    /// Side flag: when true, HitEnemy reaches only targets at or right of this x; when false, only
    /// targets strictly left of it.
    /// </summary>
    public bool isR;
    public int damage;
    /// <summary>
    /// Scratch value shared by every loop; it holds only the last computed x gap.
    /// </summary>
    float distance;
    /// <summary>
    /// Owner in the arena: its PlayerArena team excludes allies, and while it is null no arena
    /// player is hit.
    /// </summary>
    public GameObject _parent;
    void Start()
    {
        // Complete also fires at the end of each loop of a looping animation, so the first
        // completion of any kind removes the effect.
        skeleton.state.Complete += CompleteAnimation;
        skeleton.state.Event += ActiveSkill;
        // Type 9 deals its damage once at spawn instead of waiting for an animation event.
        if (type == 9)
        {
            KillAllEnemy();
        }
    }

    void KillAllEnemy()
    {
        for (int i = 0; i < GameManager.AllEnemy.Count; i++)
        {
            // Only the horizontal gap counts and side is ignored: effect at x 3 and enemy at x 4.5
            // gives 1.5 < 2, so the enemy is hit.
            distance = Mathf.Abs(transform.position.x - GameManager.AllEnemy[i].transform.position.x);
            if (distance < 2f)
            {
                // The enemy script differs between multiplayer defense and single player, so the
                // matching component must be present.
                if (GameManager.isDefenseMultiplayer)
                {
                    GameManager.AllEnemy[i].GetComponent<EnemyPUN>().Hit_Player(damage, 0, false, true);
                }
                else
                {
                    GameManager.AllEnemy[i].GetComponent<EnemyController>().Hit_Player(damage, 0, false, true);
                }
            }
        }
    }

    void CompleteAnimation(Spine.TrackEntry entry)
    {
        // In the arena only the owner of the view destroys it, and PhotonNetwork.Destroy removes
        // it on the other clients too.
        if (GameManager.isArena && photonView != null)
        {
            if (photonView.isMine)
            {
                PhotonNetwork.Destroy(gameObject);
            }
        }
        else
        {
            // Outside the arena, or with no PhotonView, a local Destroy is enough.
            Destroy(gameObject);
        }
    }

    void ActiveSkill(Spine.TrackEntry entry, Spine.Event e)
    {
        // Only the event named attack deals damage; other Spine events pass through.
        if (e.Data.Name == "attack")
        {
            HitEnemy(6f);
        }
    }

    /// <summary>
    /// Example with isR false: a target at x 1 and the effect at x 4 give a gap of 3 &lt; 6, and
    /// the target is left of the effect, so it is hit; with isR true the same target is skipped.
    /// </summary>
    void HitEnemy(float distanceCanAttack)
    {
        if (GameManager.isArena)
        {
            for (int i = 0; i < (ArenaController.listPlayerArena.Count); i++)
            {
                // Destroyed Unity objects test as false, so stale entries in the list are skipped.
                if (ArenaController.listPlayerArena[i])
                {
                    distance = Mathf.Abs(transform.position.x - ArenaController.listPlayerArena[i].transform.position.x);
                    if (distance < distanceCanAttack)
                    {
                        if (ArenaController.listPlayerArena[i].transform.position.x < transform.position.x && !isR)
                        {
                            if(_parent != null)
                            {
                                // Teammates of the owner are not hit.
                                if(_parent.GetComponent<PlayerArena>().team != ArenaController.listPlayerArena[i].team)
                                {
                                    ArenaController.listPlayerArena[i].HitPlayerPVP(damage, _parent);
                                }
                            }                          
                        }
                    }
                    // The two side checks exclude each other (x below versus x at or above, with
                    // opposite isR), so each target is hit at most once per event.
                    if (distance < distanceCanAttack)
                    {
                        if (ArenaController.listPlayerArena[i].transform.position.x >= transform.position.x && isR)
                        {
                            if(_parent != null)
                            {
                                if(_parent.GetComponent<PlayerArena>().team != ArenaController.listPlayerArena[i].team)
                                {
                                    ArenaController.listPlayerArena[i].HitPlayerPVP(damage, _parent);
                                }
                            }
                        }
                    }
                }
                
            }
        }
        else
        {
            for (int i = 0; i < GameManager.AllEnemy.Count; i++)
            {
                if (GameManager.AllEnemy[i])
                {
                    distance = Mathf.Abs(transform.position.x - GameManager.AllEnemy[i].transform.position.x);
                    if (distance < distanceCanAttack)
                    {
                        if (GameManager.AllEnemy[i].transform.position.x < transform.position.x && !isR)
                        {
                            if (GameManager.isDefenseMultiplayer)
                            {
                                GameManager.AllEnemy[i].GetComponent<EnemyPUN>().Hit_Player(damage, 0, true, false);
                            }
                            else
                            {
                                GameManager.AllEnemy[i].GetComponent<EnemyController>().Hit_Player(damage, 0, true, false);
                            }
                        }
                    }
                    if (distance < distanceCanAttack)
                    {
                        if (GameManager.AllEnemy[i].transform.position.x >= transform.position.x && isR)
                        {
                            if (GameManager.isDefenseMultiplayer)
                            {
                                GameManager.AllEnemy[i].GetComponent<EnemyPUN>().Hit_Player(damage, 0, true, false);
                            }
                            else
                            {
                                GameManager.AllEnemy[i].GetComponent<EnemyController>().Hit_Player(damage, 0, true, false);
                            }
                        }
                    }
                }
                
            }
        }
        
    }

    /// <summary>
    /// Only type 5 reacts to contact: in the arena it hits a Player-tagged collider other than the
    /// owner and on another team; elsewhere it hits any Enemy-tagged collider.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        if (GameManager.isArena)
        {
            if (type == 5 && other.gameObject.CompareTag("Player") && other.gameObject != _parent)
            {
                if(_parent != null)
                {
                    if(_parent.GetComponent<PlayerArena>().team != other.gameObject.GetComponent<PlayerArena>().team)
                    {
                        other.gameObject.GetComponentInParent<PlayerArena>().HitPlayerPVP(damage, _parent);
                    }
                }
            }
        }
        else
        {
            if (type == 5 && other.gameObject.CompareTag("Enemy"))
            {
                if (GameManager.isDefenseMultiplayer)
                {
                    // GetComponentInParent lets a collider on a child object still reach the enemy
                    // script above it.
                    other.gameObject.GetComponentInParent<EnemyPUN>().Hit_Player(damage, 2, false, true);
                }
                else
                {
                    other.gameObject.GetComponentInParent<EnemyController>().Hit_Player(damage, 2, false, true);
                }
            }
        }
        
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo infor)
    {
        if (stream.isWriting)
        {

        }
        else
        {
        }
    }
}
