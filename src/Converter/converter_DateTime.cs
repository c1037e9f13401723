using System;

namespace Hangover.Converter
{
    /// <summary>
    /// Timestamps are milliseconds since 1970-01-01 UTC; dates are local time.
    /// </summary>
    public static class converter_DateTime
    {
        private static readonly DateTime EPOCA = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static long DataTimeToUnixTimeStamp(DateTime data)
        {
            return (long)(data.ToUniversalTime() - EPOCA).TotalMilliseconds;
        }

        public static DateTime UnixTimeStampToDateTime(long timestamp)
        {
            return EPOCA.AddMilliseconds(timestamp).ToLocalTime();
        }

        /// <summary>
        /// Time left from adesso to fine.
        /// </summary>
        public static TimeSpan DeterminePreciseHours(DateTime adesso, DateTime fine)
        {
            return fine - adesso;
        }
    }
}
