/*
 * A skill button that, once used, turns off its collider and runs a linear tween from the cooldown
 * down to zero. The tween shows the whole seconds left and shrinks a clip over the icon, and its
 * end makes the button usable again.
 */
using UnityEngine;
using DG.Tweening;

public class IconSkillController : MonoBehaviour
{
    public int idSkill;
    public float timeCoolDown;
    public tk2dSprite sprSkill;
    public tk2dClippedSprite clipCoolDown;
    public tk2dTextMesh txtCoolDown;
    public BoxCollider boxCollider;

    Tween coolDownTween;
    float crrTimeCoolDown;
    int timeCount;

    void Awake()
    {
        crrTimeCoolDown = timeCoolDown;
    }

    public void UseSkill()
    {
        // Killing the running tween makes a new use restart the count rather than run two counts
        // at once.
        if (coolDownTween != null)
        {
            coolDownTween.Kill();
        }
        boxCollider.enabled = false;
        txtCoolDown.gameObject.SetActive(true);
        // With a 10 second cooldown, TimeClip starts at 10 and the clip height at 10 / 10 = 1,
        // both falling to 0 over 10 seconds.
        TimeClip = (int)crrTimeCoolDown;
        coolDownTween = DOTween.To(() => TimeClip, x => TimeClip = x, 0, crrTimeCoolDown).SetEase(Ease.Linear).OnComplete(CompleteCoolDown);
    }

    void CompleteCoolDown()
    {
        boxCollider.enabled = true;
        txtCoolDown.gameObject.SetActive(false);
    }

    int TimeClip
    {
        get
        {
            return timeCount;
        }
        set
        {
            timeCount = value;
            txtCoolDown.text = timeCount.ToString();
            txtCoolDown.Commit();
            clipCoolDown.ClipRect = new Rect(0, 0, 1f, timeCount / crrTimeCoolDown);
        }
    }

    public void SetTimeCoolDown()
    {
        // Halves the cooldown for uses that start after this call; a count already running keeps
        // its length.
        crrTimeCoolDown = timeCoolDown / 2;
    }

    public void SetTimeCoolDownNormal()
    {
        crrTimeCoolDown = timeCoolDown;
    }

    public void ChangeButtonSkill(int idWp)
    {
        sprSkill.SetSprite("skill" + idWp + "_" + (idSkill + 1));
    }
}
