using System;

/// <summary>
/// All information related to PerformanceCategory.
/// </summary>
[Flags]
public enum PerformanceCategory
{
    /// <summary>
    /// All is int.MaxValue, which sets every bit, so it contains any category including ones added
    /// later.
    /// </summary>
    None = 0, 
    All = int.MaxValue,
    LowFPS = 1 << 0,
    UnsafeMemory = 1 << 1,
    CriticalMemory = 1 << 2       
}
