/*
 * Runs the first boss of a pair. On Start it spawns its partner from Resources "Enemy/452", links
 * the partner back to itself and adds it to GameManager.AllEnemy. Each frame it chases the target,
 * and after a 1.5 s cooldown in range it picks one of three attacks by a weighted roll; Spine
 * "attack" and "footstep" events then move the boss or player and apply damage. If it dies while
 * the partner lives, it lies down to heal and revives after 20 s at half health. If it dies when
 * the partner is already dead, both play their death and Win is called.
 */
using UnityEngine;
using Spine.Unity;
using Spine;
using DG.Tweening;

public class Boss45 : EnemyController
{
    private GameObject boss452;
    public override void Start()
    {
        base.Start();
        // The loaded prefab must carry a Boss452 component, or GetComponent on the next line
        // returns null and the assignment throws.
        boss452 = Instantiate(Resources.Load("Enemy/452")) as GameObject;
        boss452.GetComponent<Boss452>().Boss45 = gameObject;
        GameManager.AllEnemy.Add(boss452);
    }
    private void Update()
    {
        // z follows x, as in the other bosses, so sprites layer by horizontal position.
        transform.position = new Vector3(transform.position.x, transform.position.y, -transform.position.x / 100f);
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
    private void AnimBoss()
    {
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
                // Weighted pick over randomAtk 0 to 11 as rolled in AnimationComplete: 0 to 5
                // attack1 (6 in 12), 6 to 9 attack2 (4 in 12), 10 and 11 attack3 (2 in 12).
                if (randomAtk < 6)
                {
                    SetAnim("attack1", false);
                }
                else if (randomAtk < 10)
                {
                    SetAnim("attack2", false);
                }
                else
                {
                    SetAnim("attack3", false); ;
                }
            }
            else if (currentTime < 1.5f)
            {
                SetAnim("idle", true);
            }
        }
        if (distance > distanceAttackNone && _target != null && !isAttacking && !isMove && !isDown && !isSkill)
        {
            isattack = false;
            isAttacking = false;
            isAtking = false;
        }
    }
    public override void AnimationComplete(TrackEntry entry)
    {
        if (entry.animation.name != "idle" && entry.animation.name != "run")
        {
            if (entry.animation.name == "attack1" || entry.animation.name == "attack2" || entry.animation.name == "attack3")
            {
                currentTime = 0f;
                randomAtk = Random.Range(0, 12);
            }
            else if (entry.animation.name == "heal")
            {
                // heal leads into looping heal2, and 20 s later RevivalA plays repawn unless
                // DeathTrust has cancelled it.
                SetAnim("heal2", true);
                Invoke("RevivalA", 20f);
            }
            else if (entry.animation.name == "repawn")
            {
                // On revival the collider and physics come back and the maximum becomes half of
                // currentHealthMax, for example 1000 gives 500; the bar's clip rect starts at x
                // 0.5.
                isdeath = false;
                GetComponent<Collider2D>().enabled = true;
                rigi.isKinematic = false;
                barHP.SetActive(true);
                HealthMaxEnemy = (currentHealthMax / 2f);
                ClipHealthEnemy.ClipRect = new Rect(0.5f, 0f, 1f, 1f);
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
    private void RevivalA()
    {
        SetAnim("repawn", false);
    }
    public override void ActiveSkill(TrackEntry entry, Spine.Event e)
    {
        if (e.Data.name == "attack")
        {
            if (entry.animation.name == "attack1")
            {
                AtkPlayer(2.4f);
            }
            else if (entry.animation.name == "attack2")
            {
                if (countAttack == 0)
                {
                    // On the first attack2 event, a player closer than 2.2 is shoved 1.3 units in
                    // the isRight direction over 0.2 s. The damage check right after still uses
                    // the pre-shove distance, because the tween has only just started.
                    if (distance < 2.2)
                    {
                        if (isRight)
                        {
                            player.transform.DOMoveX(player.transform.position.x + 1.3f, 0.2f).SetEase(Ease.Linear);
                        }
                        else
                        {
                            player.transform.DOMoveX(player.transform.position.x - 1.3f, 0.2f).SetEase(Ease.Linear);
                        }
                    }
                    AtkPlayer(2.4f);
                }
                else
                {
                    AtkPlayer(2.4f);
                }
                countAttack++;
            }
            else if (entry.animation.name == "attack3")
            {
                // attack3 hits on either side within 1.8 units and also calls Sock on the player.
                AtkPlayer3(1.8f);
            }
        }
        else if (e.Data.name == "footstep")
        {
            // Footsteps in attack2 step the boss 1 unit forward; footsteps in any other clip slide
            // it to 0.5 units right of the player's x in 0.25 s, whichever side the player is on.
            if (entry.animation.name == "attack2")
            {
                if (isRight)
                {
                    transform.DOMoveX(transform.position.x + 1f, 0.2f).SetEase(Ease.Linear);
                }
                else
                {
                    transform.DOMoveX(transform.position.x - 1f, 0.2f).SetEase(Ease.Linear);
                }
            }
            else
            {
                transform.DOMoveX(player.transform.position.x + 0.5f, 0.25f).SetEase(Ease.Linear);
            }
        }
    }
    private void AtkPlayer(float distanceA)
    {
        if (distance < distanceA && (player.transform.position.x < transform.position.x && !isRight || player.transform.position.x >= transform.position.x && isRight))
        {
            player.GetComponent<PlayerController>().getHit_Enemy(damageEnemy, gameObject);
        }
    }
    private void AtkPlayer3(float distanceA)
    {
        if (distance < distanceA)
        {
            player.GetComponent<PlayerController>().getHit_Enemy(damageEnemy, gameObject);
            player.GetComponent<PlayerController>().Sock();
        }
    }
    /// <summary>
    /// If the partner is already dead, both play their final death and the level is won. Otherwise
    /// the collider is disabled and the body made kinematic so the boss lies still and untouchable
    /// while healing, which means the pair must be finished within the 20 s revival window.
    /// </summary>
    public override void DieSpecial()
    {
        rigi.velocity = Vector2.zero;
        if (boss452.GetComponent<EnemyController>().isdeath)
        {
            boss452.GetComponent<Boss452>().DeathTrust();
            DeathTrust();
            _UIGamePlay.GetComponent<UIGamePlayController>().Win();
        }
        else
        {
            GetComponent<Collider2D>().enabled = false;
            rigi.isKinematic = true;
            SetAnim("heal", false);
        }
    }
    /// <summary>
    /// Also called by the partner. Cancelling RevivalA stops a pending repawn; changeColor is
    /// invoked by name 0.8 s after the die clip starts.
    /// </summary>
    public void DeathTrust()
    {
        CancelInvoke("RevivalA");
        SetAnim("die", false);
        Invoke("changeColor", 0.8f);
    }
}
