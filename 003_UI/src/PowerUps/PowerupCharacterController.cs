// Powerup Character Controller
using UnityEngine;
using System.Collections.Generic;
using Spine;

namespace PowerUps {
  public class PowerUpCharacterController : MonoBehaviour 
  {
    [SerializeField]
    private BubbleColor powerUpColor;

    [SerializeField]
    private float zTranslation;
    
    [SerializeField]
    private List<GameObject> flippableAssets;

    /// <summary>
    /// Null until Start, which is why FlipAllAssets checks it when FlipX is set earlier.
    /// </summary>
    private Spine.Skeleton skeleton;
    private Animator animator;

    private Vector3 origin;
    private bool flipX;

    public bool FlipX 
    { 
      get 
      { 
        return flipX;
      }
      set
      {
        flipX = value;
        FlipAllAssets();
      }
    }

    public virtual void Start()
    {
      animator = GetComponent <Animator>();
      skeleton = GetComponent<Spine.Unity.SkeletonAnimator>().Skeleton;

      FlipAllAssets();

      GlobalState.EventService.AddEventHandler<ActivatePowerUpEvent>(OnActivatePowerUp);
    }

    private void FlipAllAssets()
    {
      if (skeleton != null)
      {
        skeleton.FlipX = flipX;
      }
      
      foreach (GameObject go in flippableAssets)
      {
        Vector3 localScale = go.transform.localScale;

        // Only the sign of the x scale changes and its size is kept, so repeated flips give the
        // same result.
        localScale.x = (flipX ? -1 : 1) * Mathf.Abs(localScale.x);
        
        go.transform.localScale = localScale;


        // When flipped, x is set to a fixed local offset.
        if (flipX)
        {
          Vector3 localPosition = go.transform.localPosition;

          localPosition.x = -.058f;
          
          go.transform.localPosition = localPosition;
        }
      }
    }

    private void OnActivatePowerUp(ActivatePowerUpEvent gameEvent)
    {
      // Only the character whose colour matches the activated power reacts.
      if (gameEvent.color == powerUpColor)
      {
        //She doesnt jump back until a bubble is fired
        GlobalState.EventService.AddEventHandler<BubbleFiredEvent>(OnBubbleFired);

        // Registered on every activation; the handler removes itself on the first event.
        GlobalState.EventService.AddEventHandler<PowerUpPrepareForReturnEvent>(OnPowerUpPrepareForReturn);

        animator.SetTrigger("AddPowerUp");
      }
    }

    private void OnBubbleFired()
    {
      //See: OnActivatePowerUp
      GlobalState.EventService.RemoveEventHandler<BubbleFiredEvent>(OnBubbleFired);

      animator.SetTrigger("BubbleFired");
    }

    private void OnPowerUpPrepareForReturn()
    {
      GlobalState.EventService.RemoveEventHandler<PowerUpPrepareForReturnEvent>(OnPowerUpPrepareForReturn);

      animator.SetTrigger("Finish");
      // Clears a pending AddPowerUp trigger so it does not replay after Finish.
      animator.ResetTrigger("AddPowerUp");
    }

    public virtual void MoveToFront()
    {
      // Saved so ReturnToBack can restore it; before any MoveToFront call, origin is the zero
      // vector.
      origin = gameObject.transform.localPosition;
      
      gameObject.transform.localPosition = new Vector3(origin.x, origin.y, origin.z + zTranslation);

      GlobalState.EventService.Dispatch(new PowerUpChargeEvent());
    }

    public virtual void ReturnToBack()
    {
      gameObject.transform.localPosition = origin;
      GlobalState.EventService.Dispatch(new FTUE.PowerUpCharacterReturnToBack());
    }

    public virtual void ReturnToKid()
    {
      GlobalState.EventService.Dispatch(new PowerUpReturningEvent());
    }

    public virtual void CatchItem()
    {
      // Appearances waiting after SetActivated handle this event and show their button again.
      GlobalState.EventService.Dispatch(new PowerUpReturnedEvent(powerUpColor));
    }
  }
}
