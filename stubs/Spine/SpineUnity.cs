// Stand-in for spine-unity (Spine.Unity, its Modules and AttachmentTools): SkeletonRenderer/SkeletonAnimation
// owning a Skeleton and an AnimationState advanced each frame, the data assets, ragdoll and ghost holders.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName;
        [NonSerialized] public bool valid;
        /// <summary>
        /// The Skeleton is built empty and never from skeletonDataAsset, unlike spine-unity, which
        /// builds the skeleton from the asset's data when it initializes.
        /// </summary>
        [NonSerialized] public Skeleton skeleton = new Skeleton();
        public Skeleton Skeleton => skeleton;

        void Awake() => Initialize(false);

        public virtual void Initialize(bool overwrite)
        {
            if (valid && !overwrite) return;
            if (valid) skeleton = new Skeleton();
            if (!string.IsNullOrEmpty(initialSkinName)) skeleton.SetSkin(initialSkinName);
            valid = true;
        }
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        [NonSerialized] public AnimationState state = new AnimationState();
        public float timeScale = 1;
        public bool loop;
        [SerializeField] protected string _animationName;

        public string AnimationName
        {
            get => valid ? state.GetCurrent(0)?.animation.name : _animationName;
            set
            {
                _animationName = value;
                if (!valid || state.GetCurrent(0)?.animation.name == value) return;
                if (string.IsNullOrEmpty(value)) state.ClearTrack(0);
                else state.SetAnimation(0, value, loop);
            }
        }

        public override void Initialize(bool overwrite)
        {
            if (valid && !overwrite) return;
            if (valid) state = new AnimationState();
            state.Data = skeletonDataAsset?.GetSkeletonData(true);
            base.Initialize(overwrite);
            if (!string.IsNullOrEmpty(_animationName)) state.SetAnimation(0, _animationName, loop);
        }

        /// <summary>
        /// This only advances the animation state; unlike spine-unity, the state is never applied
        /// to the skeleton, and world transforms are never updated.
        /// </summary>
        void Update() => state.Update(Time.deltaTime * timeScale);
    }

    public class SkeletonDataAsset : ScriptableObject
    {
        static Dictionary<string, SkeletonData> skeletons;
        public float scale = 0.01f;

        /// <summary>The skeleton of this asset's name in src/Resources/SkeletonData.txt (a prefab or scene names it
        /// with `skeletonDataAsset = @Skeleton/name`); a skeleton without events for any other.</summary>
        public SkeletonData GetSkeletonData(bool quiet)
        {
            skeletons ??= Read(Path.Combine(UnityEngine.Resources.Folder, "SkeletonData.txt"));
            // An asset name missing from the file gets an empty SkeletonData and the quiet
            // argument is ignored, while spine-unity reads the asset's own JSON or binary export.
            return skeletons.TryGetValue(name, out var data) ? data : new SkeletonData();
        }

        // A line at the left names a skeleton ("Name: Base" starts from Base's animations); each line under it is an
        // animation and its events, "event@part", part being where in the animation's length the event falls.
        static Dictionary<string, SkeletonData> Read(string file)
        {
            var all = new Dictionary<string, SkeletonData>();
            SkeletonData current = null;
            foreach (string line in File.ReadAllLines(file).Where(l => l.Trim().Length > 0 && !l.StartsWith("#")))
            {
                string[] words = line.Trim().Split(new[] { ' ', ':' }, StringSplitOptions.RemoveEmptyEntries);
                if (!char.IsWhiteSpace(line[0]))
                {
                    all[words[0]] = current = new SkeletonData();
                    if (words.Length > 1)
                        foreach (var row in all[words[1]].events) current.events[row.Key] = row.Value;
                    continue;
                }
                current.events[words[0]] = words.Skip(1).Select(w => w.Split('@'))
                    .Select(p => (p[0], float.Parse(p[1], CultureInfo.InvariantCulture))).ToList();
            }
            return all;
        }
    }

    public class AtlasAsset : ScriptableObject
    {
        Atlas atlas;
        /// <summary>
        /// This gives an empty Atlas instead of one read from an atlas file as spine-unity does.
        /// </summary>
        public Atlas GetAtlas() => atlas ??= new Atlas();
    }

    public static class SkeletonExtensions
    {
        public static void SetColor(this Slot slot, Color color)
        {
            slot.r = color.r;
            slot.g = color.g;
            slot.b = color.b;
            slot.a = color.a;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SpineSlot : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SpineAtlasRegion : Attribute { }
}

namespace Spine.Unity.Modules
{
    public class SkeletonRagdoll2D : MonoBehaviour
    {
        public float gravityScale = 1;
        public int colliderLayer;
        Rigidbody2D root;

        public Rigidbody2D RootRigidbody
        {
            get
            {
                Apply();
                return root;
            }
        }

        /// <summary>Turns the skeleton into a ragdoll: here a child object with the root Rigidbody2D.</summary>
        public void Apply()
        {
            if (root != null) return;
            var g = new GameObject(name + " Ragdoll") { layer = colliderLayer };
            g.transform.SetParent(transform, false);
            root = g.AddComponent<Rigidbody2D>();
            root.gravityScale = gravityScale;
        }
    }

    public class SkeletonGhost : MonoBehaviour
    {
        public bool ghostingEnabled = true;
    }
}

namespace Spine.Unity.Modules.AttachmentTools
{
    public static class AttachmentRegionExtensions
    {
        public static RegionAttachment ToRegionAttachment(this AtlasRegion region, string attachmentName, float scale = 0.01f)
        {
            return new RegionAttachment(attachmentName)
            {
                Width = region.width * scale,
                Height = region.height * scale,
                RegionOriginalWidth = region.originalWidth,
                RegionOriginalHeight = region.originalHeight,
            };
        }
    }
}
