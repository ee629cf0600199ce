/*
 * Runs the ranged half of the boss pair spawned by Boss45, which sets the Boss45 field to itself.
 * It keeps its distance: between 2.5 units and distanceAttack it throws a spinning projectile or
 * strikes, and closer than 2.5 it runs back and forth across the arena. Healing, revival at half
 * health and the joint final death follow the same steps as Boss45, with each boss checking the
 * other's isdeath in DieSpecial.
 */
using UnityEngine;
using Spine.Unity;
using Spine;
using DG.Tweening;

public class Boss452 : EnemyController
{
    public GameObject Boss45;
    private GameObject bl1;
    private void Update()
    {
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
        // The attack band is strictly between 2.5 and distanceAttack, and unlike Boss45 this test
        // does not check isMove, isDown or isSkill.
        if (distance < distanceAttack && distance > 2.5f && _target != null && !ishurt && isComplete && !isFall && !isFly && !isRun)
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
                // randomAtk 8 to 11 (4 in 12) picks the melee attack1, and 0 to 7 (8 in 12) picks
                // the thrown attack2.
                if (randomAtk > 7)
                {
                    SetAnim("attack1", false);
                }
                else
                {
                    SetAnim("attack2", false);
                }
            }
            else if (currentTime < 1.5f)
            {
                SetAnim("idle", true);
            }
        }
        else if (distance < 2.5f && _target != null && !ishurt && isComplete && !isFall && !isFly && !isAttacking)
        {
            // Too close, so it flees; isRun shuts the chase and attack branches, and this branch
            // requires !isAttacking, so a started attack finishes first.
            isRun = true;
            // typeMove flips only past the bounds: beyond x 18 it heads left, below -11 it heads
            // right, and in between it keeps its heading, so it paces edge to edge at speedA while
            // the player stays close.
            if (transform.position.x > 18f)
            {
                typeMove = 0;
            }
            if (transform.position.x < -11f)
            {
                typeMove = 1;
            }
            if (typeMove == 0)
            {
                rigi.velocity = new Vector2(-speedA, rigi.velocity.y);
                skeletonAnimationHead.skeleton.flipX = false;
            }
            else
            {
                rigi.velocity = new Vector2(speedA, rigi.velocity.y);
                skeletonAnimationHead.skeleton.flipX = true;
            }
            
            SetAnim("run", true);
        }
        else if (distance > 2.5f && _target != null)
        {
            // At a distance of exactly 2.5 none of these three branches runs, and isRun keeps its
            // value.
            isRun = false;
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
            if (entry.animation.name == "attack1" || entry.animation.name == "attack2")
            {
                currentTime = 0f;
                randomAtk = Random.Range(0, 12);
            }
            else if (entry.animation.name == "heal")
            {
                SetAnim("heal2", true);
                Invoke("RevivalA", 20f);
            }
            else if (entry.animation.name == "repawn")
            {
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
                // The melee strike reaches 4.6 units and needs the same facing match as the other
                // bosses.
                AtkPlayer(4.6f);
            }
            else if (entry.animation.name == "attack2")
            {
                ShowbulletBoss();
            }
        }
    }
    private void ShowbulletBoss()
    {
        // The projectile spawns 0.3 units to the facing side and 1.5 up, spins a full turn every
        // 0.25 s without end, and arcs (height 3, one jump, 0.5 s) to the player's x as of the
        // throw at a fixed y of -2. There FirePlayer replaces it with bullet2; bl1 holds only the
        // latest throw.
        if (isRight)
        {
            bl1 = Instantiate(bullet, transform.position + new Vector3(0.3f, 1.5f, 0f), Quaternion.identity);
        }
        else
        {
            bl1 = Instantiate(bullet, transform.position + new Vector3(-0.3f, 1.5f, 0f), Quaternion.identity);
        }
        bl1.transform.DORotate(new Vector3(0f, 0f, 360f), 0.25f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart);
        bl1.transform.DOJump(new Vector3(player.transform.position.x, -2f, 0f), 3f, 1, 0.5f).SetEase(Ease.Linear).OnComplete(FirePlayer);
    }
    private void FirePlayer()
    {
        InstanceFireBurn(bl1.transform.position);
        Destroy(bl1);
    }
    private void InstanceFireBurn(Vector3 pos)
    {
        Instantiate(bullet2, pos, bullet2.transform.rotation);
    }
    private void AtkPlayer(float distanceA)
    {
        if (distance < distanceA && (player.transform.position.x < transform.position.x && !isRight || player.transform.position.x >= transform.position.x && isRight))
        {
            player.GetComponent<PlayerController>().getHit_Enemy(damageEnemy, gameObject);
        }
    }
    public override void DieSpecial()
    {
        // Mirrors Boss45.DieSpecial: a dead partner means final death for both and Win; otherwise
        // the boss goes intangible and plays heal, leading to repawn 20 s later.
        rigi.velocity = Vector2.zero;
        if (Boss45.GetComponent<EnemyController>().isdeath)
        {
            Boss45.GetComponent<Boss45>().DeathTrust();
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
    public void DeathTrust()
    {
        // Cancelling the pending RevivalA stops a repawn after the final death; changeColor is
        // invoked by name 0.8 s later.
        CancelInvoke("RevivalA");
        SetAnim("die", false);
        Invoke("changeColor", 0.8f);
    }
}
