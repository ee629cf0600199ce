/*
 * Destroys its GameObject as soon as the assigned tk2d sprite animator reports that a clip
 * finished.
 */
using UnityEngine;

public class Completetk2dAnim : MonoBehaviour
{
    public tk2dSpriteAnimator anim;

    // Use this for initialization
    void Start()
    {
        anim.AnimationCompleted += CompleteAnim;
    }

    void CompleteAnim(tk2dSpriteAnimator a, tk2dSpriteAnimationClip clip)
    {
        Destroy(gameObject);
    }
}
