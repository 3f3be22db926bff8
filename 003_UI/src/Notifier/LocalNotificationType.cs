/*
 * Kinds of scheduled local notifications, including timed, refill and piggy bank ones.
 */
namespace Notifier
{
    public enum LocalNotificationType { 
        LocalTime, 
        Refill, 
        Delay,
        FutureLocalTime,
        PiggyBankStart,
        PiggyBankTimeLeft,
        PiggyBankFull,
    }
}
