/*
 * Abstract Unity component that plays a "from" or "to" tween towards newVector, each direction
 * with its own duration and animation curve. Subclasses supply the actual tween factory through
 * GetTweenCreatorForMethod. PlayTween picks the duration and curve for the direction, builds the
 * GoTween through that factory, makes it follow the curve, and attaches the optional completion
 * handler. TweenClose plays the "to" direction. PlayTween passes newVector on exactly as it finds
 * it, and this class never assigns it.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using UnityEngine;
using UnityEngine.Serialization;

namespace GameTween
{
    public abstract class BaseTween : MonoBehaviour
    {
        /// <summary>
        /// Factory signature: receives the chosen duration, the target vector and the relative
        /// flag, and returns the tween it created.
        /// </summary>
        protected delegate GoTween TweenCreator(float duration, Vector3 newVector, bool isRelative);

        /// <summary>
        /// Both duration fields carry the same former serialized name, so a value stored under
        /// "duration" is loaded into each of them.
        /// </summary>
        [FormerlySerializedAs("duration")]
        [SerializeField]
        protected float fromDuration;

        [FormerlySerializedAs("duration")]
        [SerializeField]
        protected float toDuration;

        [SerializeField]
		protected AnimationCurve easeFrom = AnimationCurve.Linear(0,0,1,1); // Default linear

        [SerializeField]
		protected AnimationCurve easeTo = AnimationCurve.Linear(0,0,1,1); // Default linear

        [SerializeField]
        protected bool isRelative = true;

        protected Vector3 originalVector;
        protected Vector3 newVector;
        /// <summary>
        /// Subclasses map a method to a factory; the public methods here only ever pass
        /// PositionFrom or PositionTo.
        /// </summary>
        protected abstract TweenCreator GetTweenCreatorForMethod(TweenMethod method);

        public virtual void TweenFrom()
        {
            TweenFrom(null);
        }

        public virtual void TweenFrom(Action<AbstractGoTween> onComplete)
        {
            PlayTween(newVector, TweenMethod.PositionFrom, onComplete);
        }

        public virtual void TweenTo()
        {
            TweenTo(null);
        }

        public virtual void TweenTo(Action<AbstractGoTween> onComplete)
        {
            PlayTween(newVector, TweenMethod.PositionTo, onComplete);
        }

        public virtual void TweenClose(Action<AbstractGoTween> onComplete = null)
        {
            TweenTo(onComplete);
        }

        protected virtual void PlayTween(Vector3 newVec, TweenMethod type, Action<AbstractGoTween> onComplete = null)
        {
            // Any method other than PositionFrom falls back to the "to" settings, so TweenClose
            // shares toDuration and easeTo with TweenTo.
            var duration = (type == TweenMethod.PositionFrom ? fromDuration : toDuration);
            var ease = (type == TweenMethod.PositionFrom ? easeFrom : easeTo);

            var tweenCreator = GetTweenCreatorForMethod(type);

            var goTween = tweenCreator(duration, newVec, isRelative);
            goTween.easeCurve = ease;
			// Setting the ease type to AnimationCurve makes the tween follow easeCurve rather than
			// a preset ease.
			goTween.easeType = GoEaseType.AnimationCurve;

            // With a null callback no completion handler is set on the tween.
            if (onComplete != null)
            {
                goTween.setOnCompleteHandler(onComplete);
            }
        }
    }
}
