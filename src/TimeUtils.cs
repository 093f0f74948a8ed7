/*
 * Narrows the 64-bit Unix seconds from DateTimeOffset to an int timestamp.
 */
using System;

public static class TimeUtils
{
    // seconds since 1970-01-01 UTC
    public static int GetTimeStamp()
    {
        return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }
}
