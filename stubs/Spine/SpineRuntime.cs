// Stand-in for the Spine runtime (spine-csharp): skeleton, slots, skins, attachments and atlases as plain data,
// and an AnimationState that plays placeholder-length animations, raises their events as the track passes them
// (the events are the only skeleton data that ships, see SkeletonData) and raises Complete.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Spine
{
    public class Skeleton
    {
        readonly Dictionary<string, Slot> slots = new Dictionary<string, Slot>();
        public float r = 1, g = 1, b = 1, a = 1;
        public bool flipX;
        public Skin Skin { get; set; }

        /// <summary>The slot of that name, made on first request since no skeleton data lists the slots.</summary>
        public Slot FindSlot(string slotName)
        {
            if (!slots.TryGetValue(slotName, out var slot)) slots[slotName] = slot = new Slot(slotName);
            return slot;
        }

        public void SetSkin(string skinName) => Skin = new Skin(skinName);
    }

    public class Skin
    {
        public string Name { get; }
        public Skin(string name) { Name = name; }
    }

    public class Slot
    {
        public float r = 1, g = 1, b = 1, a = 1;
        public string Name { get; }
        public Attachment Attachment { get; set; }
        public Slot(string name) { Name = name; }
        public override string ToString() => Name;
    }

    public abstract class Attachment
    {
        public string Name { get; }
        protected Attachment(string name) { Name = name; }
        public override string ToString() => Name;
    }

    public class RegionAttachment : Attachment
    {
        public float Width { get; set; }
        public float Height { get; set; }
        public float RegionOriginalWidth { get; set; }
        public float RegionOriginalHeight { get; set; }
        public RegionAttachment(string name) : base(name) { }
        public void UpdateOffset() { }
    }

    public class Atlas
    {
        readonly Dictionary<string, AtlasRegion> regions = new Dictionary<string, AtlasRegion>();

        /// <summary>The region of that name, made on first request since no atlas data ships.</summary>
        public AtlasRegion FindRegion(string name)
        {
            if (!regions.TryGetValue(name, out var region)) regions[name] = region = new AtlasRegion { name = name };
            return region;
        }
    }

    public class AtlasRegion
    {
        public string name;
        public int width, height, originalWidth, originalHeight;
    }

    public class AtlasAttachmentLoader
    {
        readonly Atlas[] atlases;
        public AtlasAttachmentLoader(params Atlas[] atlasArray) { atlases = atlasArray; }

        public RegionAttachment NewRegionAttachment(Skin skin, string name, string path)
        {
            AtlasRegion region = atlases[0].FindRegion(path);
            return new RegionAttachment(name)
            {
                Width = region.width,
                Height = region.height,
                RegionOriginalWidth = region.originalWidth,
                RegionOriginalHeight = region.originalHeight,
            };
        }
    }

    public class Animation
    {
        /// <summary>The length of every animation: no skeleton data ships, so all share this placeholder.</summary>
        public static float PlaceholderDuration = 1f;

        static Animation() { EngineLoop.Resetting += () => PlaceholderDuration = 1f; }

        public string name;
        public float duration;
        /// <summary>The animation's events, each at its time from the animation's start.</summary>
        internal readonly List<Event> events = new List<Event>();
        public Animation(string name) { this.name = name; duration = PlaceholderDuration; }
        public string Name => name;
    }

    /// <summary>A skeleton's data: of it, only the events of its animations ship (src/Resources/SkeletonData.txt).</summary>
    public class SkeletonData
    {
        /// <summary>Per animation: each event's name and where it falls, as a part of the animation's length.</summary>
        internal readonly Dictionary<string, List<(string name, float part)>> events = new Dictionary<string, List<(string, float)>>();

        public Animation FindAnimation(string animationName)
        {
            var animation = new Animation(animationName);
            if (events.TryGetValue(animationName, out var list))
                foreach (var (name, part) in list) animation.events.Add(new Event(part * animation.duration, new EventData(name)));
            return animation;
        }
    }

    public class TrackEntry
    {
        public Animation animation;
        internal float trackTime, delay;
        internal int completed;
        public Animation Animation => animation;
        public int TrackIndex { get; internal set; }
        public bool Loop { get; internal set; }
        public override string ToString() => animation.name;
    }

    public class EventData
    {
        public string name;
        public EventData(string name) { this.name = name; }
        public string Name => name;
        public override string ToString() => name;
    }

    public class Event
    {
        public EventData Data { get; }
        public float Time { get; }
        public Event(float time, EventData data) { Time = time; Data = data; }
        public override string ToString() => Data.Name;
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Spine.Event e);

        public event TrackEntryDelegate Complete;
        public event TrackEntryEventDelegate Event;

        readonly SortedDictionary<int, TrackEntry> tracks = new SortedDictionary<int, TrackEntry>();
        readonly List<TrackEntry> queue = new List<TrackEntry>();
        /// <summary>The skeleton's data that the animations are found in; set by SkeletonAnimation.</summary>
        internal SkeletonData Data;

        Animation Find(string animationName) => Data?.FindAnimation(animationName) ?? new Animation(animationName);

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            queue.RemoveAll(e => e.TrackIndex == trackIndex);
            var entry = new TrackEntry { animation = Find(animationName), TrackIndex = trackIndex, Loop = loop };
            tracks[trackIndex] = entry;
            return entry;
        }

        /// <summary>Queues an animation after the track's last one: it starts delay seconds after that one
        /// starts, or, for delay &lt;= 0, at that one's end plus delay. On an empty track it starts at once.</summary>
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            TrackEntry last = queue.LastOrDefault(e => e.TrackIndex == trackIndex) ?? GetCurrent(trackIndex);
            if (last == null) return SetAnimation(trackIndex, animationName, loop);
            var entry = new TrackEntry { animation = Find(animationName), TrackIndex = trackIndex, Loop = loop };
            entry.delay = delay <= 0 ? Math.Max(0, last.animation.duration + delay) : delay;
            queue.Add(entry);
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex) => tracks.TryGetValue(trackIndex, out var e) ? e : null;

        public void ClearTrack(int trackIndex)
        {
            tracks.Remove(trackIndex);
            queue.RemoveAll(e => e.TrackIndex == trackIndex);
        }

        /// <summary>Advances every track by delta seconds: raises the events that the track passes and Complete
        /// when an animation's duration has passed (each loop for a looping one), then starts the track's queued
        /// animation when due.</summary>
        public void Update(float delta)
        {
            foreach (int track in tracks.Keys.ToArray())
            {
                TrackEntry entry = tracks[track];
                float before = entry.trackTime;
                entry.trackTime += delta;
                float d = entry.animation.duration;
                for (int loop = 0; d > 0 && loop * d <= entry.trackTime && (loop == 0 || entry.Loop); loop++)
                    foreach (Spine.Event e in entry.animation.events)
                        if (loop * d + e.Time > before && loop * d + e.Time <= entry.trackTime && GetCurrent(track) == entry)
                            RaiseEvent(entry, e);
                while (GetCurrent(track) == entry && entry.trackTime >= d * (entry.completed + 1)
                    && (entry.completed == 0 || entry.Loop && d > 0))
                {
                    entry.completed++;
                    if (Complete != null)
                        foreach (TrackEntryDelegate h in Complete.GetInvocationList())
                            Call(() => h(entry));
                }
                TrackEntry next = queue.FirstOrDefault(e => e.TrackIndex == track);
                if (GetCurrent(track) == entry && next != null && entry.trackTime >= next.delay)
                {
                    queue.Remove(next);
                    next.trackTime = entry.trackTime - next.delay;
                    tracks[track] = next;
                }
            }
        }

        /// <summary>A test's part: raises the named event now, with the current entry of the lowest playing track.</summary>
        public void RaiseEvent(string eventName)
        {
            TrackEntry entry = tracks.Values.FirstOrDefault();
            RaiseEvent(entry, new Spine.Event(entry?.trackTime ?? 0, new EventData(eventName)));
        }

        void RaiseEvent(TrackEntry entry, Spine.Event e)
        {
            if (Event != null)
                foreach (TrackEntryEventDelegate h in Event.GetInvocationList())
                    Call(() => h(entry, e));
        }

        static void Call(Action handler)
        {
            try { handler(); }
            catch (Exception ex) { EngineLoop.Report(ex); }
        }
    }
}
