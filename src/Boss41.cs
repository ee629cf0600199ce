/*
 * Runs a boss that, each frame, walks toward the player it has found and attacks at close range
 * once a 1.5-second cooldown has passed. Once 30 seconds of non-skill time build up, it starts a
 * skill sequence. Spine animation-complete callbacks chain that sequence: "jump" moves it to x =
 * -12, then "up", then "attack3", whose "attack" events lob curved bullets. A 10-second coroutine
 * then plays "attack4_1", the looping "attack4_2" runs a tween to x = 18, and "attack4_3" clears
 * isSkill. currentTime sets the melee rhythm and currentTimeA sets the skill timing, and
 * AnimationComplete resets both.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Spine.Unity;
using Spine;

public class Boss41 : EnemyController
{
    /// <summary>
    /// Seconds counted only while no skill sequence runs; at 30 or more AnimBoss stops meleeing and
    /// starts the jump, and the jump and attack4_3 completions reset it to 0.
    /// </summary>
    float currentTimeA;

    /// <summary>
    /// Bullets fired in the current attack3; its parity alternates between two spawn offsets, and
    /// AnimationComplete sets it back to 0.
    /// </summary>
    int _countBullet;
    /// <summary>
    /// The speed-based run tween from attack4_1, kept so that pausing or dying can kill it mid-run.
    /// </summary>
    Tween _tw;
    /// <summary>
    /// Reused two-point bullet path: index 1 is the landing point and index 0 a raised point just
    /// before it.
    /// </summary>
    Vector3[] posAtk = new Vector3[2];
    void Update()
    {
        // Depth follows x, for example x = 5 gives z = -0.05, so bodies at different x get
        // different z.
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
                if (!isSkill)
                {
                    currentTimeA += Time.deltaTime;
                }
                if (!isdeath && _target != null)
                {
                    AnimBoss();
                }
            }
            else
            {
                // While the game is stopped the boss holds idle with zero velocity, and any
                // running tween is killed so it cannot keep moving the boss.
                SetAnim("idle", true);
                rigi.velocity = Vector2.zero;
                if (_tw != null) _tw.Kill();
            }
        }
    }

    void AnimBoss()
    {
        // Chasing happens only when no attack, hurt, skill or movement flag is set; here flipX
        // true means moving right.
        if (!isattack && !ishurt && isComplete &&
            !isAttacking && !isFall && !isFly && !isRun && !isMove && !isDown && !isSkill)
        {
            if (transform.position.x < _target.transform.position.x)
            {
                rigi.velocity = new Vector2(speed, rigi.velocity.y);
                skeletonAnimationHead.skeleton.flipX = true;
            }
            else
            {
                rigi.velocity = new Vector2(-speed, rigi.velocity.y);
                skeletonAnimationHead.skeleton.flipX = false;
            }
            SetAnim("run", true);
        }
        // Under 30 seconds of non-skill time the melee branch runs; otherwise the skill sequence
        // is started.
        if(currentTimeA <30)
        { 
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
                    // isAttacking stays true until AnimationComplete clears it, which blocks
                    // FlipEnemy and the chase while the swing plays.
                    isAttacking = true;

                    // AnimationComplete rerolls randomAtk to 0–7, so 0–5 pick attack1 (6 in 8) and
                    // 6–7 pick attack2.
                    if (randomAtk < 6)
                    {
                        // Attack 1 
                        SetAnim("attack1", false);

                    }
                    else if (randomAtk < 8)
                    {
                        // Attack 2
                        SetAnim("attack2", false);
                    }



                }
                else if (currentTime < 1.5f)
                {
                    // Play IDle
                    SetAnim("idle", true);
                }
            }
            // Walking beyond distanceAttackNone without an attack in progress clears the attack
            // flags so the chase branch can run again.
            if (distance > distanceAttackNone && _target != null && !isAttacking && !isMove && !isDown && !isSkill)
            {
                isattack = false;
                isAttacking = false;
            }
        }
        else
        {
            if (!isSkill
                           && !isAttacking  && !isFire)
            {
                // isSkill freezes currentTimeA and blocks chasing and melee until attack4_3
                // completes; isShield lasts until attack3 completes.
                isattack = true;
                isSkill = true;
                isShield = true;
                rigi.velocity = new Vector2(0, rigi.velocity.y);
                SetAnim("jump", false);
            }
        }
    }



    public override void AnimationComplete(TrackEntry entry)
    {
        // Looping animations are skipped because each loop would fire this callback and reset
        // state; attack4_2 instead ends through CompleteRun when its tween finishes.
        if (entry.animation.name != "idle" && entry.animation.name != "run" && entry.animation.name != "attack4_2")

        {
            if (entry.animation.name == "attack1" || entry.animation.name == "attack2"
                 )
            {
                // Restarting currentTime makes the next melee wait 1.5 seconds of idle.
                currentTime = 0f;
                randomAtk = Random.Range(0, 8);
            } 
            
            else if (entry.animation.name == "jump")
            {
                currentTimeA = 0f;
                skeletonAnimationHead.skeleton.flipX = true;
                isRight = true;
                // Starts the skill from the left limit, facing right, at the same -12 used as the
                // footstep clamp.
                transform.position = new Vector3(-12f, transform.position.y, transform.position.z);
                    SetAnim("up",false);
            }
            else if (entry.animation.name == "up")
            {
                    SetAnim("attack3", false);
            }
            else if (entry.animation.name == "attack3")
            {
                isShield = false;
                SetAnim("idle", true);
                StartCoroutine(AfterSkill());
            }
            else if (entry.animation.name == "attack4_1")
            {
                SetAnim("attack4_2", true);
                // Speed-based, so 3.5 is units per second: from x = -12 the 30-unit run takes
                // about 8.6 seconds before CompleteRun fires.
                _tw = transform.DOMoveX(18, 3.5f)
                   .SetSpeedBased(true)
                   .SetEase(Ease.Linear).OnComplete(CompleteRun);
            }
            else if(entry.animation.name == "attack4_3")
            {
                // Ending the skill lets currentTimeA count again from 0, so the next sequence
                // comes 30 seconds later.
                isSkill = false;
                currentTimeA = 0;
            } 
            // Shared reset after each non-looping animation; setting isComplete and clearing the
            // busy flags lets AnimBoss choose the next action.
            isMove = false;
            countAttack = 0;
            ishurt = false;
            _countBullet = 0;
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
        // An "attack" key event fires a bullet during attack3 and calls the inherited melee hit in
        // any other animation.
        if (e.Data.name == "attack")
        {
            if (entry.animation.name == "attack3")
            {
                ShowBullet();
            }
            else
                attackPlayer();
        }
        else if (e.Data.name == "footstep")
        {
            // Each footstep tweens 2 units in the facing direction at 5 units per second, clamped
            // to [-12, 18], so from x = 17 the target stops at 18.
            if (isRight)
                transform.DOMoveX(Mathf.Clamp(transform.position.x + 2f,-12f,18f), 5f).SetSpeedBased(true).SetEase(Ease.Linear);
            else
                transform.DOMoveX(Mathf.Clamp(transform.position.x - 2f,-12f,18f), 5f).SetSpeedBased(true).SetEase(Ease.Linear);

        }
    }
    void ShowBullet()
    {
        GameObject bulletIns;
        // Even counts spawn at offset (0.75, 2.4) and odd counts at (1.2, 2.7).
        if (_countBullet % 2 == 0)
        {
            bulletIns = Instantiate(bullet, this.transform.position + new Vector3(0.75f, 2.4f, 0), Quaternion.identity);
        }
        else
        {
            bulletIns = Instantiate(bullet, this.transform.position + new Vector3(1.2f, 2.7f, 0), Quaternion.identity);
        }
        _countBullet++;
        // Integer Random.Range excludes the maximum, so the landing x is a whole number from -2 to
        // 17.
        posAtk[1] = new Vector3(Random.Range(-2, 18), -1.9f, 0);
        float distanceTarget = Vector2.Distance(posAtk[1], this.transform.position);
        // The raised point sits 1 unit left of the landing point and 0.6 times the boss-to-landing
        // distance above the spawn, so a landing 10 units away lifts it 6 units.
        posAtk[0] = new Vector3(posAtk[1].x - 1, bulletIns.transform.position.y + (distanceTarget * 0.6f), 0);
        // Catmull-Rom path at 12 units per second; SetLookAt turns the bullet along its path.
        bulletIns.transform.DOPath(posAtk, 12f, PathType.CatmullRom, PathMode.TopDown2D, 10, null).SetLookAt(0.01f).SetEase(Ease.Linear).SetSpeedBased(true);
        bulletIns.GetComponent<BulletController>()._tar = this.gameObject;

    }
    public override void Hit_Player(int damage, int wayMove, bool isG, bool isSkill)
    {
        base.Hit_Player(damage, wayMove, isG, isSkill);
        if (isdeath)
        {
            // The run tween is killed on death so a dead boss stops moving.
            if (_tw != null) _tw.Kill();
        }

    }
    System.Collections.IEnumerator AfterSkill()
    {
        // After attack3 the boss idles for 10 seconds with isSkill still set before attack4_1
        // starts the run.
        yield return new WaitForSeconds(10f);
        SetAnim("attack4_1", false);

    }
    void CompleteRun()
    {
        SetAnim("attack4_3", false);

    }
    void OnTriggerEnter2D(Collider2D tar)
    {
        // Rocket-tagged triggers call BuffHP on the boss and SetDie on the rocket.
        if (tar.gameObject.tag == "Rocket")
        {
            BuffHP();
            tar.gameObject.GetComponent<Rocket>().SetDie();

        }

    }

}
