// Stand-in for spine-unity's SkeletonAnimation (world) and SkeletonGraphic (UI): they load the
// skeleton JSON named by skeletonDataAsset from Resources, apply initialSkinName in Awake, and
// advance their AnimationState every frame.
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    // The skeleton and state of one component, made on first use.
    internal sealed class SkeletonRig
    {
        internal readonly Skeleton skeleton;
        internal readonly AnimationState state;

        // Loads the skeleton and applies the initial skin (an unknown one throws, as in Spine).
        internal SkeletonRig(string dataPath, string skinName, string owner)
        {
            TextAsset json = string.IsNullOrEmpty(dataPath) ? null : Resources.Load<TextAsset>(dataPath);
            if (json == null)
            {
                Debug.LogError("Missing SkeletonData asset '" + dataPath + "' on " + owner);
                return;
            }
            SkeletonData data = SkeletonData.Get(json);
            skeleton = new Skeleton(data);
            state = new AnimationState(data);
            skeleton.SetSkin(skinName);
        }
    }

    public class SkeletonAnimation : MonoBehaviour, IEngineTick
    {
        // Resources path of the skeleton JSON without its extension, e.g. "Spine/role".
        public string skeletonDataAsset;
        public string initialSkinName;

        SkeletonRig m_rig;

        // Loaded once, with initialSkinName applied.
        SkeletonRig Rig
        {
            get { return m_rig ?? (m_rig = new SkeletonRig(skeletonDataAsset, initialSkinName, name)); }
        }

        public Skeleton skeleton
        {
            get { return Rig.skeleton; }
        }

        public Skeleton Skeleton
        {
            get { return Rig.skeleton; }
        }

        public AnimationState state
        {
            get { return Rig.state; }
        }

        public AnimationState AnimationState
        {
            get { return Rig.state; }
        }

        void Awake()
        {
            _ = Rig;
        }

        public void EngineTick(float deltaTime)
        {
            Rig.state?.Update(deltaTime);
        }
    }

    public class SkeletonGraphic : Graphic, IEngineTick
    {
        // Resources path of the skeleton JSON without its extension, e.g. "Spine/role".
        public string skeletonDataAsset;
        public string initialSkinName;

        SkeletonRig m_rig;

        // Loaded once, with initialSkinName applied.
        SkeletonRig Rig
        {
            get { return m_rig ?? (m_rig = new SkeletonRig(skeletonDataAsset, initialSkinName, name)); }
        }

        public Skeleton Skeleton
        {
            get { return Rig.skeleton; }
        }

        public AnimationState AnimationState
        {
            get { return Rig.state; }
        }

        void Awake()
        {
            _ = Rig;
        }

        public void EngineTick(float deltaTime)
        {
            Rig.state?.Update(deltaTime);
        }
    }
}
