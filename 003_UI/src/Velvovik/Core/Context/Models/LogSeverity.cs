/*
 * Log levels numbered 2 through 7, VERBOSE lowest and ASSERT highest.
 */
namespace Velvovik.Core.Context.Models
{
    public enum LogSeverity
    {
        VERBOSE = 2,
        DEBUG = 3,
        INFO = 4,
        WARNING = 5,
        ERROR = 6,
        ASSERT = 7
    }
}
