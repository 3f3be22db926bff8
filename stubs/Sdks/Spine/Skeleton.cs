// Stand-in for the Spine runtime's Skeleton: pose flags and the current skin, no drawing.
namespace Spine
{
    public class Skeleton
    {
        public bool FlipX { get; set; }

        public bool FlipY { get; set; }

        public string SkinName { get; private set; }

        public void SetSkin(string skinName)
        {
            this.SkinName = skinName;
        }

        public void SetToSetupPose()
        {
        }
    }
}
