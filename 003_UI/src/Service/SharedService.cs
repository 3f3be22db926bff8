namespace Service
{
    /// <summary>
    /// Marker for services kept in the GlobalState registry (ServiceRegistry).
    /// </summary>
    public interface SharedService
    {
    }
}
