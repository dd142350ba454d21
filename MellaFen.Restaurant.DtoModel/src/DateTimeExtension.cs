using System;

namespace MellaFen.Restaurant.DtoModel
{
    public static class DateTimeExtension
    {
        /// <summary>
        /// The given time in the named time zone; the time unchanged when the zone is not known.
        /// </summary>
        public static DateTime TryZoneTime(this DateTime time, string timeZone)
        {
            try
            {
                return TimeZoneInfo.ConvertTime(time, TimeZoneInfo.FindSystemTimeZoneById(timeZone));
            }
            catch (TimeZoneNotFoundException)
            {
                return time;
            }
            catch (InvalidTimeZoneException)
            {
                return time;
            }
        }
    }
}
