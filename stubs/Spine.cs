// Stand-in for the Spine runtime (Spine, Spine.Unity): a SkeletonGraphic whose skeleton records
// the skin it shows. No animation and no rendering.
namespace Spine
{
    public class Skeleton
    {
        public string SkinName { get; private set; }

        public void SetSkin(string skinName) { SkinName = skinName; }

        // Without rendering there are no slot attachments to put back.
        public void SetSlotsToSetupPose() { }
    }
}

namespace Spine.Unity
{
    public class SkeletonGraphic : UnityEngine.MonoBehaviour
    {
        private Skeleton skeleton;
        public Skeleton Skeleton => skeleton ?? (skeleton = new Skeleton());
    }
}
