/*
 * Manages a destructible rocket. A hit that is neither gun nor skill lowers hp; at zero it plays
 * the non-looping die animation, and that animation's completion removes the rocket from
 * GameManager.AllColumn and destroys it. Gun or skill hits instead spawn a shield effect from
 * Resources on the side facing the player.
 */
using System.Collections.Generic;
using UnityEngine;
using Spine;
using Spine.Unity;

public class Rocket : MonoBehaviour {
    /// <summary>
    /// Six plain hits bring hp to zero.
    /// </summary>
    int hp = 6;
    int curhp;
    bool isExplode;
    public SkeletonAnimation skeleton;
    GameObject player;
    // Use this for initialization
    void Start () {
        player = GameObject.FindGameObjectWithTag("Player");
        skeleton.state.Complete += AnimComplete;
        curhp = hp;
	}
	
	void SetAnim(string nameAnim, bool loop) {
        if(skeleton.AnimationName != nameAnim)
        {
            skeleton.state.SetAnimation(0, nameAnim, loop);
        }
	}

    public void getHit(bool isGun, bool isSkill)
    {
        if(!isGun && !isSkill)
        {
            hp--;
            // isExplode makes SetDie run only once, however many hits follow.
            if(hp <= 0 && !isExplode)
            {
                SetDie();
            }
        }
        else
        {
            InstanceShield(new Vector3(0.6f, 0.5f, 0f));
        }
    }

    void AnimComplete(TrackEntry entry)
    {
        // Only the die animation's completion removes the rocket; other completions are ignored.
        if(entry.animation.name == "die")
        {
            GameManager.AllColumn.Remove(gameObject);
            Destroy(gameObject);
        }
    }

    void InstanceShield(Vector3 pos)
    {
        GameObject shield = Instantiate(Resources.Load("shield")) as GameObject;
        // If the player is left of the rocket, the shield appears 0.6 to the left and mirrored;
        // otherwise it appears 0.6 to the right, unmirrored, and 0.5 up in both cases.
        if (player.transform.position.x < transform.position.x)
        {
            shield.transform.position = transform.position + new Vector3(-pos.x, pos.y, 0f);
            shield.transform.localScale = new Vector3(-1f, 1f, 1f);
        }
        else
        {
            shield.transform.position = transform.position + new Vector3(pos.x, pos.y, 0f);
        }
    }

    public void SetDie()
    {
        isExplode = true;
        SetAnim("die", false);
    }
}
