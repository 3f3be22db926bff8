/*
 * Plays the umbrella effect's Impact animation each time an UmbrellaActiveEvent is dispatched,
 * listening from Start until destruction.
 */
using UnityCore.VFX;
using UnityEngine;
using Util;
public class UmbrellaFx : MonoBehaviour
{
    private Animator animator;
    
    private GravityWellParticleMutator gravity;
    void Start()
    {
        animator = GetComponent<Animator>();
        GlobalState.EventService.AddEventHandler<UmbrellaActiveEvent>(OnUmbrellaActive);
        gravity = GetComponent<GravityWellParticleMutator>();
    }

    void OnDestroy()
    {
        GlobalState.EventService.RemoveEventHandler<UmbrellaActiveEvent>(OnUmbrellaActive);
    }

    public void OnUmbrellaActive(UmbrellaActiveEvent uae)
    {
        animator.SetTrigger("Impact");   
    }
}

/// <summary>
/// Carries no data; subscribers react only to its type.
/// </summary>
public class UmbrellaActiveEvent : GameEvent
{}
