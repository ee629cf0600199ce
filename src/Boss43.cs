/*
 * Runs a boss that chases the player and, once a 1.5-second cooldown has passed, chooses among
 * three attacks using randomAtk. Spine key events then deal melee hits through AtkPlayer or spawn
 * an Egg prefab. AnimationComplete restarts the cooldown, rerolls the choice and clears the busy
 * flags so that AnimBoss can act again.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

public class Boss43 : EnemyController
{
    /// <summary>
    /// Prefab spawned by attack3; it needs an EggController, which is given the damage.
    /// </summary>
    public GameObject Egg;
    void Update()
    {
        // Depth follows x, so x = 3 gives z = -0.03.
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
                // While the game is stopped the boss holds idle with zero velocity.
                SetAnim("idle", true);
                rigi.velocity = Vector2.zero;

            }
        }
    }


  

    void AnimBoss()
    {
        if (!isattack && !ishurt && isComplete &&
            !isAttacking && !isAtking && !isFall && !isFly && !isRun && !isMove && !isDown && !isSkill)
        {
            if (transform.position.x < _target.transform.position.x)
            {
                rigi.velocity = new Vector2(speed, rigi.velocity.y);
                // Here flipX true means moving right, toward the target.
                skeletonAnimationHead.skeleton.flipX = true;
            }
            else
            {
                rigi.velocity = new Vector2(-speed, rigi.velocity.y);
                skeletonAnimationHead.skeleton.flipX = false;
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
                // isAttacking stays set until AnimationComplete, which blocks re-facing and
                // chasing mid-attack.
                isAttacking = true;

                // After the first reroll randomAtk is 0–11: 0–5 play attack1 (half the time), 6–8
                // attack2 and 9–11 attack3.
                if (randomAtk < 6)
                {
                    // Attack 1 
                    SetAnim("attack1", false);
                   
                }
                else if (randomAtk < 9)
                {
                    // Attack 2
                    SetAnim("attack2", false);
                }
                else 
                {
                    // Dan
                    SetAnim("attack3", false);

                }



            }
            else if (currentTime < 1.5f)
            {
                // Play IDle
                SetAnim("idle", true);
            }
        }
        // Leaving beyond distanceAttackNone while not attacking clears the flags so the chase
        // branch runs again.
        if (distance > distanceAttackNone && _target != null && !isAttacking && !isMove && !isDown && !isSkill)
        {
            isattack = false;
            isAttacking = false;
            isAtking = false;
        }

    }



    public override void AnimationComplete(TrackEntry entry)
    {
        // Idle and run loops are skipped so that each loop does not reset the state.
        if (entry.animation.name != "idle" && entry.animation.name != "run")

        {
            if (entry.animation.name == "attack1" || entry.animation.name == "attack2" || entry.animation.name == "attack3" )
            {
                // Restarting currentTime makes the boss idle 1.5 seconds before the next attack.
                currentTime = 0f;
                randomAtk = Random.Range(0, 12);
            }
            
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
        // An "attack" event hits at 2.6 during attack2 and spawns an egg during attack3; during
        // attack1 it does nothing, since attack1 uses its own "attack1" event.
        if (e.Data.name == "attack")
        {
          
            if (entry.animation.name == "attack2")
            {
                AtkPlayer(2.6f);
                
            }
            else if (entry.animation.name == "attack3")
            {
                InstanceEgg();
            }


        }
        else if (e.Data.name == "attack1")
        {
            
            // The "attack1" event makes a 2.6-unit hit and then calls DayPlayer with 2.
            AtkPlayer(2.6f);
            DayPlayer(2f);
        }
       
    }

    /// <summary>
    /// A hit lands only when the horizontal distance is under the reach and the player is on the
    /// side the boss faces.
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

    void InstanceEgg()
    {
        GameObject egg = Instantiate(Egg, transform.position, Quaternion.identity);
        // The egg spawns at the boss position and carries a fifteenth of damageEnemy.
        egg.GetComponent<EggController>().damage = damageEnemy/15;
    }



}
