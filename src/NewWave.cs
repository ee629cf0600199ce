/*
 * Wave banner: after its first Spine animation completes, it shows the wave number and loops
 * "animation2". Half a second later it rises 3 units over 0.5 seconds and then destroys itself.
 */
using UnityEngine;
using DG.Tweening;
using Spine;
using Spine.Unity;

public class NewWave: MonoBehaviour {
    public SkeletonAnimation skeletonA;
    public int numberWave;
    public tk2dTextMesh textMeshWave;
	void Start () {
        skeletonA.state.Complete += AnimComplete;
    }

    void AnimComplete(Spine.TrackEntry entry)
    {
        // This guard stops the loop's own completions from restarting the sequence.
        if (skeletonA.AnimationName != "animation2")
        {
            textMeshWave.gameObject.SetActive(true);
            textMeshWave.text = numberWave.ToString();
            textMeshWave.Commit();
            skeletonA.state.SetAnimation(0, "animation2", true);
            Invoke("Fly",0.5f);
        }
    }

    void Fly()
    {
        this.transform.DOMoveY(this.transform.position.y+3,0.5f).SetEase(Ease.Linear).OnComplete(DestroyA);
    }

    void DestroyA()
    {
        Destroy(this.gameObject);
    }
}
