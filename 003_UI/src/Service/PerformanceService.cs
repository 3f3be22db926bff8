namespace Service
{
    /// <summary>
    /// Service marker of the performance helper (PerformanceUtil).
    /// </summary>
    public interface PerformanceService : SharedService
    {
    }
}
