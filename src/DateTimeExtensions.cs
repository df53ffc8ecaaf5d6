/*
 * Converts a DateTime into seconds since the Unix epoch for notification scheduling.
 */
using System;

public static class DateTimeExtensions 
{ 
    static DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    public static double ToUtcEpoch(this DateTime value) 
    { 
        return (value - epoch).TotalSeconds;
    }
}
