// Stand-in for 2D Toolkit (tk2d): text meshes, sprites and clipped sprites keep their properties;
// tk2dUIItem sends its message by name to its target when tapped; the sprite animator reports its clip
// complete after a placeholder duration (no animation data ships).
using System;
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
    [SerializeField] string _text = "";
    public Color color = Color.white;
    public string text { get => _text; set => _text = value ?? ""; }
    public void Commit() { }
}

public class tk2dBaseSprite : MonoBehaviour
{
    public string spriteName = "";
    public Color color = Color.white;
    public void SetSprite(string name) => spriteName = name;
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dClippedSprite : tk2dBaseSprite
{
    public Rect ClipRect = new Rect(0, 0, 1, 1);
}

public class tk2dUIItem : MonoBehaviour
{
    public GameObject sendMessageTarget;
    public string SendMessageOnClickMethodName = "";

    /// <summary>A tap on the item: its message goes by name to the target's scripts, with the item as argument
    /// where the method takes one. An inactive item, or one whose collider is disabled, gets no tap.</summary>
    public void SimulateClick()
    {
        if (!isActiveAndEnabled || GetComponent<Collider>() != null && !GetComponent<Collider>().enabled) return;
        if (sendMessageTarget != null && SendMessageOnClickMethodName.Length > 0)
            sendMessageTarget.SendMessage(SendMessageOnClickMethodName, this);
    }
}

public class tk2dSpriteAnimationClip
{
    public string name = "";
    public float duration = 1;
}

public class tk2dSpriteAnimator : MonoBehaviour
{
    public tk2dSpriteAnimationClip clip = new tk2dSpriteAnimationClip();
    [NonSerialized] public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
    float playedFor;
    bool completed;

    void OnEnable() { playedFor = 0; completed = false; }

    void Update()
    {
        playedFor += Time.deltaTime;
        if (completed || playedFor < clip.duration) return;
        completed = true;
        AnimationCompleted?.Invoke(this, clip);
    }
}
