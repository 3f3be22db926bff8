/*
 * Base behaviour that registers itself with the initializer service in Start, with no
 * dependencies, and offers empty hooks for subclasses to override.
 */
using UnityEngine;

public class InitializableBehaviour : MonoBehaviour, Initializable
{
    public virtual void Start()
	{
		RegisterForInitialization();
	}

	public virtual void PreInitialize()
	{

	}

	public virtual void Initialize()
	{

	}

	public virtual void PostInitialize()
	{

	}

	/// <summary>
	/// Subclasses can call this with the objects that must initialize before them.
	/// </summary>
	protected void RegisterForInitialization(params Initializable[] dependencies)
	{
		GlobalState.InitializerService.Register(this, dependencies);
	}

	private void Awake()
	{

	}
}
