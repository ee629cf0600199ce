/*
 * Drives a melee boss each frame. It chases the target, and once inside distanceAttack it waits
 * out a 1.5 s cooldown. Then it either swings (attack2 or attack3, chosen by range) or dashes with
 * a DOTween move that ends in attack1. Update recomputes the horizontal distance and calls
 * AnimBoss, which reads and sets the shared flags isattack, isAttacking, isAtking, isMove and
 * isSkill. AnimationComplete clears those flags and rolls the next randomAtk when an attack clip
 * ends, and ActiveSkill turns Spine "attack" events into damage checks.
 */
using UnityEngine;
using Spine.Unity;
using Spine;
using DG.Tweening;

public class Boss44 : EnemyController
{
    private void Update()
    {
        // Depth follows x, so sprites layer by horizontal position; for example x = 5 gives z =
        // -0.05.
        transform.position = new Vector3(transform.position.x, transform.position.y, -transform.position.x / 100f);
        if (_target == null)
        {
            FindPlayer();
        }
        else
        {
            // Only the horizontal gap counts, and every range test below reads it; it keeps its
            // last value while no target is held.
            distance = Mathf.Abs(transform.position.x - _target.transform.position.x);
        }
        if (!isdeath)
        {
            if (!GameManager.isStop)
            {
                // Cooldown timer for attacks; AnimationComplete resets it to 0 when an attack clip
                // ends.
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
    private void AnimBoss()
    {
        // Chasing needs every busy flag clear; moving right sets flipX true and moving left sets
        // it false.
        if (!isattack && !ishurt && isComplete && !isAttacking && !isAtking && !isFall && !isFly && !isRun && !isMove && !isDown && !isSkill)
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
        // This branch can run in the same frame as the chase branch above, and its zero x velocity
        // then overrides the chase velocity.
        if (distance < distanceAttack && _target != null && !ishurt && isComplete && !isFall && !isFly && !isMove && !isDown && !isSkill)
        {
            isattack = true;
            rigi.velocity = new Vector2(0f, rigi.velocity.y);
            if (!isAttacking)
            {
                FlipEnemy();
            }
            if (currentTime > 1.5f)
            {
                isAttacking = true;
                // AnimationComplete rolls Random.Range(0, 12), which gives 0 to 11, so values 0 to
                // 5 (6 in 12) pick a swing and the rest start the dash.
                if (randomAtk < 6)
                {
                    // The clip depends on range: at distance 3 (with distanceAttack above 3)
                    // attack2 plays, and at 2 attack3 plays; isAtking keeps the clip from
                    // restarting every frame.
                    if (distance < distanceAttack && distance > 2.2f && !isAtking)
                    {
                        SetAnim("attack2", false);
                        isAtking = true;
                    }
                    else if (distance <= 2.2f && !isAtking)
                    {
                        SetAnim("attack3", false); ;
                        isAtking = true;
                    }
                }
                else if (!isMove)
                {
                    isMove = true;
                    SetAnim("run2", true);
                    // The player's position is taken once, so the dash does not follow later
                    // movement.
                    posPlayer = _target.transform.position;
                    BossMove();
                }
            }
            else if (currentTime < 1.5f)
            {
                SetAnim("idle", true);
            }
        }
        // Beyond distanceAttackNone, with no attack or dash running, the attack flags drop so the
        // chase branch can run again.
        if (distance > distanceAttackNone && _target != null && !isAttacking && !isMove && !isDown && !isSkill)
        {
            isattack = false;
            isAttacking = false;
            isAtking = false;
        }
    }
    /// <summary>
    /// isSkill shuts both main branches of AnimBoss until attack1 completes. SetSpeedBased makes 6f
    /// a speed in units per second. Near an edge (x above 14 with the player left, or below -8 with
    /// the player right) the boss ends 5 units past the player; otherwise it stops 5 units short on
    /// its own side. For example, a boss at 16 with the player at 6 targets 1, a 15-unit run taking
    /// 2.5 s.
    /// </summary>
    private void BossMove()
    {
        isSkill = true;
        // Only the run2 animation is sped up; the tween speed does not depend on it.
        skeletonAnimationHead.timeScale = 2.5f;
        if (posPlayer.x < transform.position.x)
        {
            if (transform.position.x <= 14f)
            {
                skeletonAnimationHead.skeleton.flipX = true;
                transform.DOMoveX(posPlayer.x + 5f, 6f).SetEase(Ease.Linear).SetSpeedBased().OnComplete(EndMove);
            }
            else
            {
                skeletonAnimationHead.skeleton.flipX = false;
                transform.DOMoveX(posPlayer.x - 5f, 6f).SetEase(Ease.Linear).SetSpeedBased().OnComplete(EndMove);
            }
        }
        else
        {
            if (transform.position.x >= -8f)
            {
                skeletonAnimationHead.skeleton.flipX = false;
                transform.DOMoveX(posPlayer.x - 5f, 6f).SetEase(Ease.Linear).SetSpeedBased().OnComplete(EndMove);
            }
            else
            {
                skeletonAnimationHead.skeleton.flipX = true;
                transform.DOMoveX(posPlayer.x + 5f, 6f).SetEase(Ease.Linear).SetSpeedBased().OnComplete(EndMove);
            }
        }
    }
    /// <summary>
    /// Called by the dash tween's OnComplete; timeScale stays at 1.5 afterwards, since no other
    /// method here changes it.
    /// </summary>
    private void EndMove()
    {
        skeletonAnimationHead.timeScale = 1.5f;
        FlipEnemy();
        SetAnim("attack1", false);
    }
    public override void AnimationComplete(TrackEntry entry)
    {
        // Looping idle and run completions are ignored. run2 also loops, so each of its loop
        // completions passes through here and clears isMove mid-dash, which is why the dash is
        // held by isSkill.
        if (entry.animation.name != "idle" && entry.animation.name != "run")
        {
            if (entry.animation.name == "attack1" || entry.animation.name == "attack2" || entry.animation.name == "attack3")
            {
                if (entry.animation.name == "attack1")
                {
                    // Clearing isSkill only on attack1 ends the dash state and lets AnimBoss chase
                    // or attack again.
                    isSkill = false;
                }
                currentTime = 0f;
                randomAtk = Random.Range(0, 12);
            }
            isMove = false;
            // Restarts the hit counter for the three-event attack2 sequence.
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
            if (entry.animation.name == "attack1")
            {
                // attack1, the dash finisher, reaches farthest at 8 units but still needs the
                // facing match.
                AtkPlayer(8f);
            }
            else if (entry.animation.name == "attack2")
            {
                // Each attack2 event checks a farther band: first 2.2 to 3.2, second 3.5 to 4.5,
                // third 4.5 to 5.5; any later event matches no branch and deals nothing.
                if (countAttack == 0)
                {
                    AtkPlayer2(3.2f, 2.2f);
                }
                else if (countAttack == 1)
                {
                    AtkPlayer2(4.5f, 3.5f);
                }
                else if (countAttack == 2)
                {
                    AtkPlayer2(5.5f, 4.5f);
                }
                countAttack++;
            }
            else if (entry.animation.name == "attack3")
            {
                AtkPlayer3(6f);
            }
        }
    }
    private void AtkPlayer(float distanceA)
    {
        // Hits only when within distanceA and isRight agrees with the player's side: a player to
        // the left needs !isRight, and one to the right or level needs isRight. distance is
        // measured to _target while damage goes to player.
        if (distance < distanceA && (player.transform.position.x < transform.position.x && !isRight || player.transform.position.x >= transform.position.x && isRight))
        {
            player.GetComponent<PlayerController>().getHit_Enemy(damageEnemy, gameObject);
        }
    }
    private void AtkPlayer2(float distanceMax, float distanceMin)
    {
        if (distance <= distanceMax && distance >= distanceMin && (player.transform.position.x < transform.position.x && !isRight || player.transform.position.x >= transform.position.x && isRight))
        {
            player.GetComponent<PlayerController>().getHit_Enemy(damageEnemy, gameObject);
        }
    }
    private void AtkPlayer3(float distanceA)
    {
        // There is no facing test, so a player within distanceA on either side is hit.
        if (distance < distanceA)
        {
            player.GetComponent<PlayerController>().getHit_Enemy(damageEnemy, gameObject);
        }
    }
}
