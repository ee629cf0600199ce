/*
 * A whip that slides 6 units right or left over 0.6 s at constant speed and destroys itself when
 * the tween completes. On the way it hits each Enemy or EnemyShield collider it touches, with dmg.
 */
using UnityEngine;
using DG.Tweening;

public class Skill3WhipSword : MonoBehaviour
{
    public int dmg;
    public bool isRight;

    void Start()
    {
        if (isRight)
        {
            transform.DOMoveX(transform.position.x + 6f, 0.6f).SetEase(Ease.Linear).OnComplete(DestroyWhip);
        }
        else
        {
            // Flips the sprite horizontally so a left-moving whip faces its direction of travel.
            transform.localScale = new Vector3(-1f, 1f, 1f);
            transform.DOMoveX(transform.position.x - 6f, 0.6f).SetEase(Ease.Linear).OnComplete(DestroyWhip);
        }
    }

    void DestroyWhip()
    {
        Destroy(gameObject);
    }

    void OnTriggerEnter2D(Collider2D target)
    {
        if (target.gameObject.CompareTag("Enemy") || target.gameObject.CompareTag("EnemyShield"))
        {
            target.gameObject.GetComponentInParent<EnemyPUN>().Hit_Player(dmg, 2, false, true);
        }
    }
}
