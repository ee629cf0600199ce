/*
 * Runs a stationary enemy that turns toward the Player-tagged object and attacks it at close
 * range. Update counts the time since the last attack. Within 1.4 units on x, it plays the
 * non-looping attack once more than 4 s have passed. The Spine attack event deals damage if the
 * player is still in range. Completing any non-idle animation resets the timer and returns to
 * idle.
 */
using UnityEngine;
using Spine;
using Spine.Unity;

public class EggController : MonoBehaviour {
    public SkeletonAnimation skeletonEgg;
    GameObject _Player;
    float distance;
    /// <summary>
    /// Seconds since the last finished attack animation; it counts from spawn, so the first attack
    /// can come after 4 s.
    /// </summary>
    float curTime;
    /// <summary>
    /// Set while the player is in range; it stops idle from being forced if the player leaves
    /// mid-attack, and it is cleared when a non-idle animation completes.
    /// </summary>
    bool isattack;
    public int damage;

    // Use this for initialization
    void Start () {
        _Player = GameObject.FindGameObjectWithTag("Player");
        skeletonEgg.state.Complete += CompleteAnimation;
        skeletonEgg.state.Event += ActiveSkill;
    }
	
	// Update is called once per frame
	void Update () {
        curTime += Time.deltaTime;
        if (_Player == null)
        {
            // Searches again each frame until a player exists, holding idle meanwhile.
            _Player = GameObject.FindGameObjectWithTag("Player");
            SetAnim("idle", true);
            return;
        }
        distance = Mathf.Abs(transform.position.x - _Player.transform.position.x);
        if (distance < 1.4f && _Player != null)
        {
            isattack = true;
            if (transform.position.x < _Player.transform.position.x)
            {
                skeletonEgg.skeleton.flipX = true;
            }
            else
            {
                skeletonEgg.skeleton.flipX = false;
            }
            if (curTime > 4f)
            {
                SetAnim("attack", false);
            }
            else
            {
                SetAnim("idle", true);
            }
        }
        else
        {
            if (!isattack)
            {
                SetAnim("idle", true);
            }
        }
    }

    void CompleteAnimation(TrackEntry entry)
    {
        if (entry.animation.name != "idle")
        {
            if(entry.animation.name == "attack")
            {
                curTime = 0f;
            }
            SetAnim("idle", true);
            isattack = false;
        }
    }

    void ActiveSkill(TrackEntry entry, Spine.Event e)
    {
        if (e.Data.Name == "attack")
        {
            // Uses the distance from the latest Update, so a player who moved beyond 1.4 before
            // the event fired takes no damage.
            if(distance < 1.4f)
            {
                _Player.GetComponent<PlayerController>().getHit_Enemy(damage, null);
            }
        }
    }

    void SetAnim(string name, bool loop)
    {
        // Skipping a matching name keeps the looping idle from restarting every frame.
        if (skeletonEgg.AnimationName != name)
        {
            skeletonEgg.state.SetAnimation(0, name, loop);
        }
    }

}
