// Stand-in for the Spine Unity components (SkeletonAnimation, SkeletonGraphic, SkeletonAnimator): they hold a skeleton and animation state that advance with the frame.
using UnityEngine;

namespace Spine.Unity
{
    public abstract class SkeletonComponent : MonoBehaviour
    {
        private Skeleton skel;
        private AnimationState state;

        public bool freeze;

        public Skeleton Skeleton
        {
            get
            {
                if (this.skel == null)
                {
                    this.Initialize(false);
                }
                return this.skel;
            }
        }

        public Skeleton skeleton
        {
            get { return this.Skeleton; }
        }

        public AnimationState AnimationState
        {
            get { return this.state; }
        }

        public virtual void Initialize(bool overwrite)
        {
            if (overwrite || this.skel == null)
            {
                this.skel = new Skeleton();
                this.state = new AnimationState();
            }
        }

        protected virtual void Awake()
        {
            this.Initialize(false);
        }

        protected virtual void Update()
        {
            if (!this.freeze && this.state != null)
            {
                this.state.Update(Time.deltaTime);
            }
        }
    }

    public class SkeletonAnimation : SkeletonComponent
    {
    }

    public class SkeletonGraphic : SkeletonComponent
    {
    }

    public class SkeletonAnimator : SkeletonComponent
    {
    }

    /// <summary>Marks a string field as the name of an animation of a skeleton (an editor picker in the real runtime).</summary>
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class SpineAnimationAttribute : System.Attribute
    {
        public SpineAnimationAttribute(string startsWith = "", string dataField = "")
        {
        }
    }
}
