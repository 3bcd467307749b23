// Stand-in for the Spine runtime (spine-csharp): a skeleton read from a subset of Spine's JSON export
// (bones with setup positions, skin names, animation names and durations) and an AnimationState
// that runs track time and fires Start and Complete. Nothing is posed or drawn.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace Spine
{
    public class Animation
    {
        internal Animation(string name, float duration)
        {
            this.name = name;
            Duration = duration;
        }

        public string name { get; private set; }

        // Seconds: the latest key time found in the animation.
        public float Duration { get; private set; }
    }

    public class Bone
    {
        readonly string m_name;

        internal Bone(string name, float worldX, float worldY)
        {
            m_name = name;
            WorldX = worldX;
            WorldY = worldY;
        }

        // The setup-pose position in skeleton space (the parents' x, y added; no rotation or scale).
        public float WorldX { get; private set; }

        public float WorldY { get; private set; }

        public override string ToString()
        {
            return m_name;
        }
    }

    // The parts of a skeleton JSON the stand-in reads; parsed once per text asset.
    internal sealed class SkeletonData
    {
        static readonly ConditionalWeakTable<UnityEngine.TextAsset, SkeletonData> s_cache = new ConditionalWeakTable<UnityEngine.TextAsset, SkeletonData>();

        internal readonly List<Bone> bones = new List<Bone>();
        internal readonly HashSet<string> skins = new HashSet<string>();
        internal readonly Dictionary<string, Animation> animations = new Dictionary<string, Animation>();

        internal static SkeletonData Get(UnityEngine.TextAsset asset)
        {
            return s_cache.GetValue(asset, a => new SkeletonData(a.text));
        }

        SkeletonData(string json)
        {
            var options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
            using (JsonDocument doc = JsonDocument.Parse(json, options))
            {
                JsonElement root = doc.RootElement, v;
                var world = new Dictionary<string, float[]>();
                if (root.TryGetProperty("bones", out v) && v.ValueKind == JsonValueKind.Array)
                {
                    foreach (JsonElement b in v.EnumerateArray())
                    {
                        string name = b.GetProperty("name").GetString();
                        float x = Number(b, "x"), y = Number(b, "y");
                        if (b.TryGetProperty("parent", out JsonElement p) && world.TryGetValue(p.GetString(), out float[] pw))
                        {
                            x += pw[0];
                            y += pw[1];
                        }
                        world[name] = new[] { x, y };
                        bones.Add(new Bone(name, x, y));
                    }
                }
                // Skins come as an array of {"name": ...} (Spine 3.8+).
                if (root.TryGetProperty("skins", out v) && v.ValueKind == JsonValueKind.Array)
                {
                    foreach (JsonElement s in v.EnumerateArray())
                    {
                        skins.Add(s.GetProperty("name").GetString());
                    }
                }
                if (root.TryGetProperty("animations", out v) && v.ValueKind == JsonValueKind.Object)
                {
                    foreach (JsonProperty a in v.EnumerateObject())
                    {
                        animations[a.Name] = new Animation(a.Name, LatestTime(a.Value));
                    }
                }
            }
        }

        static float Number(JsonElement e, string key)
        {
            return e.TryGetProperty(key, out JsonElement n) && n.ValueKind == JsonValueKind.Number ? n.GetSingle() : 0f;
        }

        static float LatestTime(JsonElement e)
        {
            float latest = 0f;
            if (e.ValueKind == JsonValueKind.Object)
            {
                foreach (JsonProperty p in e.EnumerateObject())
                {
                    latest = Math.Max(latest, p.Name == "time" && p.Value.ValueKind == JsonValueKind.Number
                        ? p.Value.GetSingle() : LatestTime(p.Value));
                }
            }
            else if (e.ValueKind == JsonValueKind.Array)
            {
                foreach (JsonElement i in e.EnumerateArray())
                {
                    latest = Math.Max(latest, LatestTime(i));
                }
            }
            return latest;
        }
    }

    public class Skeleton
    {
        readonly SkeletonData m_data;

        internal Skeleton(SkeletonData data)
        {
            m_data = data;
        }

        // Nothing is posed, so this only checks the name: an unknown skin throws.
        public void SetSkin(string skinName)
        {
            if (!m_data.skins.Contains(skinName))
            {
                throw new ArgumentException("Skin not found: " + skinName, "skinName");
            }
        }

        // Null when the skeleton has no such bone.
        public Bone FindBone(string boneName)
        {
            return m_data.bones.Find(b => b.ToString() == boneName);
        }

        // Bones never leave the setup pose here, so these change nothing.
        public void SetToSetupPose()
        {
        }

        public void SetSlotsToSetupPose()
        {
        }
    }

    public delegate void TrackEntryDelegate(TrackEntry trackEntry);

    public class TrackEntry
    {
        internal float m_trackLast = -1f;
        internal float m_animationLast = -1f;

        internal TrackEntry(int trackIndex, Animation animation, bool loop)
        {
            TrackIndex = trackIndex;
            this.animation = animation;
            Loop = loop;
            AnimationEnd = animation.Duration;
        }

        public Animation Animation
        {
            get { return animation; }
        }

        public Animation animation { get; private set; }

        public int TrackIndex { get; private set; }

        public bool Loop { get; private set; }

        // Seconds since the entry started, scaled by TimeScale.
        public float TrackTime { get; set; }

        public float TimeScale { get; set; } = 1f;

        public float AnimationStart { get; set; }

        public float AnimationEnd { get; set; }

        // Where in the animation the track time falls (wrapped when looping, held at the end otherwise).
        public float AnimationTime
        {
            get
            {
                if (Loop)
                {
                    float duration = AnimationEnd - AnimationStart;
                    return duration == 0f ? AnimationStart : TrackTime % duration + AnimationStart;
                }
                return Math.Min(TrackTime + AnimationStart, AnimationEnd);
            }
        }
    }

    public class AnimationState
    {
        readonly SkeletonData m_data;
        readonly List<TrackEntry> m_tracks = new List<TrackEntry>();

        internal AnimationState(SkeletonData data)
        {
            m_data = data;
        }

        // Fired when an entry is set.
        public event TrackEntryDelegate Start;

        // Fired when a non-looping entry reaches its end, and at the end of each loop.
        public event TrackEntryDelegate Complete;

        // Replaces the track's entry; an unknown animation throws.
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            Animation animation;
            if (!m_data.animations.TryGetValue(animationName, out animation))
            {
                throw new ArgumentException("Animation not found: " + animationName, "animationName");
            }
            while (m_tracks.Count <= trackIndex)
            {
                m_tracks.Add(null);
            }
            var entry = new TrackEntry(trackIndex, animation, loop);
            m_tracks[trackIndex] = entry;
            Start?.Invoke(entry);
            return entry;
        }

        // Null when the track is empty.
        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < m_tracks.Count ? m_tracks[trackIndex] : null;
        }

        public void ClearTracks()
        {
            m_tracks.Clear();
        }

        // Advances every track (the stand-in fires Complete here, where Spine does it in Apply).
        public void Update(float delta)
        {
            foreach (TrackEntry e in m_tracks.ToArray())
            {
                if (e == null || GetCurrent(e.TrackIndex) != e)
                {
                    continue;
                }
                e.TrackTime += delta * e.TimeScale;
                float animationTime = e.AnimationTime, duration = e.AnimationEnd - e.AnimationStart;
                bool complete = e.Loop
                    ? duration == 0f || e.m_trackLast % duration > e.TrackTime % duration
                    : animationTime >= e.AnimationEnd && e.m_animationLast < e.AnimationEnd;
                e.m_trackLast = e.TrackTime;
                e.m_animationLast = animationTime;
                if (complete)
                {
                    Complete?.Invoke(e);
                }
            }
        }
    }
}
