/*
 * Runs a boss that chases the player and, once a 1.5-second cooldown has passed, picks among four
 * attacks using randomAtk and, for the first group, the distance. Spine key events do the work:
 * "attack" and "attack1" events call AtkPlayer with a reach or fire a bullet, "attackS" pulls the
 * player in front of the boss, and "footstep" lunges the boss next to the player.
 * AnimationComplete restarts the cooldown, rerolls randomAtk and clears the busy flags, including
 * cAtk, which counts the hits made within one animation.
 */
using UnityEngine;
using DG.Tweening;
using Spine.Unity;
using Spine;

public class Boss42 : EnemyController
{

    /// <summary>
    /// Hits dealt so far in the current animation; the first hit from attack3 or from an "attack1"
    /// event reaches 6 units and later hits 2.2.
    /// </summary>
    int cAtk;
    void Update()
    {
        transform.position = new Vector3(transform.position.x, transform.position.y, -transform.position.x / 100);
        if (_target == null)
        {
            FindPlayer();
        }
        else
        {
            distance = Mathf.Abs(transform.position.x - _target.transform.position.x);
        }
        if (!isdeath)
        {
            if (!GameManager.isStop)
            {
                currentTime += Time.deltaTime;


                if (!isdeath && _target != null)
                {
                    AnimBoss();
                }
            }
            else
            {
                SetAnim("idle", true);
                rigi.velocity = Vector2.zero;

            }
        }
    }

    void AnimBoss()
    {
        // isAtking is checked too, since it marks a chosen attack1 or attack2 that has not yet
        // completed.
        if (!isattack && !ishurt && isComplete &&
            !isAttacking && !isAtking && !isFall && !isFly && !isRun && !isMove && !isDown && !isSkill)
        {
            if (transform.position.x < _target.transform.position.x)
            {
                rigi.velocity = new Vector2(speed, rigi.velocity.y);
                skeletonAnimationHead.skeleton.flipX = false;
            }
            else
            {
                rigi.velocity = new Vector2(-speed, rigi.velocity.y);
                skeletonAnimationHead.skeleton.flipX = true;
            }
            SetAnim("run", true);
        }
        if (distance < distanceAttack && _target != null && !ishurt &&
            isComplete
            && !isFall && !isFly && !isMove && !isDown
            && !isSkill
            )
        {

            isattack = true;
            rigi.velocity = new Vector2(0, rigi.velocity.y);
            if (!isAttacking)
                FlipEnemy();

            // Play anim attack
            if (currentTime > 1.5)
            {
                isAttacking = true;

                // After each attack randomAtk is 0–11: 0–4 pick by distance, 5–7 play attack3 and
                // 8–11 play attack4.
                if (randomAtk < 5)
                {
                    // Attack 1 
                    if (distance < distanceAttack && distance > 2f && !isAtking)
                    {
                        // Beyond 2 units but inside distanceAttack the boss plays the shooting
                        // attack1, and at 2 or closer the melee attack2; isAtking stops either
                        // from restarting.
                        SetAnim("attack1", false);
                        isAtking = true;

                    }
                    else if (distance <= 2f && !isAtking)
                    {
                        // Attack 2
                        SetAnim("attack2", false);
                        isAtking = true;

                    }
                }
                else if (randomAtk < 8)
                {
                    SetAnim("attack3", false);
                }
                else
                {
                    SetAnim("attack4", false);

                }


            }
            else if (currentTime < 1.5f)
            {
                // Play IDle
                SetAnim("idle", true);
            }
        }
        // Moving past distanceAttackNone while idle clears all three attack flags so the chase
        // resumes.
        if (distance > distanceAttackNone && _target != null && !isAttacking && !isMove && !isDown && !isSkill)
        {
            isattack = false;
            isAttacking = false;
            isAtking = false;
        }

    }



    public override void AnimationComplete(TrackEntry entry)
    {
        // Loops are skipped so each idle or run cycle does not reset the state.
        if (entry.animation.name != "idle" && entry.animation.name != "run")

        {
            if (entry.animation.name == "attack1" || entry.animation.name == "attack2" || entry.animation.name == "attack3"
                 || entry.animation.name == "attack4")
            {
                currentTime = 0f;
                randomAtk = Random.Range(0, 12);
            }
            // Resetting cAtk makes the first hit of the next animation use the long reach again.
            cAtk = 0;
            isMove = false;
            countAttack = 0;
            ishurt = false;
            countBullet = 0;
            isAttacking = false;
            isAtking = false;
            isJump = false;
            isattack = false;
            isComplete = true;
            if (!isdeath)
            {
                rigi.velocity = new Vector2(0f, rigi.velocity.y);
            }
        }
    }

    public override void ActiveSkill(TrackEntry entry, Spine.Event e)
    {
        if (e.Data.name == "attack")
        {


            // An "attack" event shoots during attack1, hits at 2.2 during attack2, and during
            // attack3 hits at 6 on the first event and 2.2 after.
            if (entry.animation.name == "attack1")
            {
                ShootBullet();
            }
            else if (entry.animation.name == "attack2")
            {
                AtkPlayer(2.2f);
                
            }
            else if (entry.animation.name == "attack3")
            {
                if (cAtk > 0)
                {
                    AtkPlayer(2.2f);
                   
                }
                else
                {
                    AtkPlayer(6f);
                  
                }
                cAtk++;
            }


        }
        else if (e.Data.name == "attack1")
        {
            // An "attack1" event in any animation uses the same pattern: reach 6 for the first
            // hit, then 2.2.
            if (cAtk == 0)
            {
                AtkPlayer(6f);
             
            }
            else
            {
                AtkPlayer(2.2f);
               
            }

            cAtk++;
        }
        else if (e.Data.name == "attackS")
        {
            // The pull acts only when the player is on the side the boss faces, placing them 1.5
            // units in front within 0.1 seconds.
            if (player.transform.position.x < transform.position.x && !isRight)

            {
                player.transform.DOMoveX(transform.position.x - 1.5f, 0.1f).SetEase(Ease.Linear);


            }
            else if (player.transform.position.x >= transform.position.x && isRight)
            {
                player.transform.DOMoveX(transform.position.x + 1.5f, 0.1f).SetEase(Ease.Linear);

            }

        }
        else if (e.Data.name == "footstep")
        {
            // The boss lunges to 1.5 units on its own side of the player over 0.25 seconds; facing
            // right means it ends up left of the player.
            if (isRight)
                transform.DOMoveX(player.transform.position.x - 1.5f, 0.25f).SetEase(Ease.Linear);
            else
                transform.DOMoveX(player.transform.position.x + 1.5f, 0.25f).SetEase(Ease.Linear);

        }
    }
    void ShootBullet()
    {
        // The bullet spawns 0.88 units to the facing side, is pushed with a force of 300 that way,
        // and deals a sixth of damageEnemy.
        GameObject bulletIns = Instantiate(bullet);
        if (!isRight)
        {
            bulletIns.transform.position = this.transform.position + new Vector3(-0.88f, 0.94f, 0);
            bulletIns.GetComponent<Rigidbody2D>().AddForce(-Vector2.right * 300);
        }
        else
        {
            bulletIns.transform.position = this.transform.position + new Vector3(0.88f, 0.94f, 0);
            bulletIns.GetComponent<Rigidbody2D>().AddForce(Vector2.right * 300);
        }
        bulletIns.GetComponent<BulletController>().damageBullet = damageEnemy / 6;
        bulletIns.GetComponent<BulletController>()._tar = this.gameObject;
    }
    /// <summary>
    /// A hit lands only when the horizontal distance is under the given reach and the player is on
    /// the facing side; equal x counts as the right side.
    /// </summary>
    void AtkPlayer(float distanceA)
    {
        if (distance < distanceA)
        {
            if ((player.transform.position.x < transform.position.x && !isRight)
                || (player.transform.position.x >= transform.position.x && isRight))


            {

                player.GetComponent<PlayerController>().getHit_Enemy(damageEnemy, gameObject);
                
            }

        }
    }

}
