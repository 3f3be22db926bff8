/// <summary>
/// Interface for the event routing and checkers.
/// </summary>
public interface UpdateReceiverList<in T>
{
    /// <summary>
    /// Contravariant, so a list of a base type can stand in for a list of a derived type.
    /// </summary>
    void Add(T target);
    void Remove(T target);
}

/// <summary>
/// All updateReceivers should reside in fixedUpdate.
/// </summary>
public interface FixedUpdateReceiver
{
    void OnFixedUpdate();
}

/// <summary>
/// Standard update node for updateables to join the main event queue.
/// </summary>
public interface UpdateReceiver
{
    void OnUpdate();
}

/// <summary>
/// Late Update Receiver
/// </summary>
public interface LateUpdateReceiver
{
    void OnLateUpdate();
}
