/*
 * Reads the current time from the UnbiasedTime singleton and answers whether a number of seconds
 * has passed since a stored tick count. Since wraps the ticks so that a check reads as
 * Since(t).IsPassedMoreThan(s).
 */
using System;

public static class TimeService
{
    private static UnbiasedTime module;

    public static DateTime Now
    {
        get { return module.Now(); }
    }

    public static DateTime Today { get { return Now.Date; } }

    static TimeService()
    {
        module = UnbiasedTime.Instance;
    }

    public static bool IsTimeUp(long dateTicks, long seconds)
    {
        // The comparison is strict: with seconds 10, exactly 10 s elapsed (100,000,000 ticks) is
        // not yet up.
        return Now.Ticks - dateTicks > TimeSpan.TicksPerSecond * seconds;
    }

    public static TimeOperand Since(long dateTicks)
    {
        return new TimeOperand(dateTicks);
    }

    public class TimeOperand
    {
        private DateTime date;

        public TimeOperand(long ticks)
        {
            this.date = new DateTime(ticks);
        }

        public TimeOperand(DateTime date)
        {
            this.date = date;
        }

        public bool IsPassedMoreThan(long seconds)
        {
            return TimeService.IsTimeUp(date.Ticks, seconds);
        }
    }
}
