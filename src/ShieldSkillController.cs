/*
 * Sets the shield's skin from the weapon level, returns it to looping idle whenever a non-idle
 * animation completes, and destroys it after 15 seconds.
 */
using Spine;
using Spine.Unity;
using UnityEngine;
public class ShieldSkillController : MonoBehaviour
{
    public SkeletonAnimation skeletonShield;
    public int team;
    public string[] nameSkin = new string[] { "k1", "k2", "k3", "k4", "k5", "k6" };

    void Start()
    {
        // Integer division: a level value of 12 gives 12 / 5 = 2, which selects "k3".
        int level = GameManager.levelWeapon[6] / 5;
        skeletonShield.initialSkinName = nameSkin[level];
        skeletonShield.Initialize(true);
        skeletonShield.state.Complete += AnimComplete;
        Destroy(gameObject, 15);
    }
    void AnimComplete(Spine.TrackEntry entry)
    {
        if (skeletonShield.AnimationName != "idle")
        {
            skeletonShield.state.SetAnimation(0, "idle", true);
        }
    }
}
