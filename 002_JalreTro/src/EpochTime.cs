/*
 * Wall-clock time as whole seconds since 1970-01-01 UTC, used for ids, save file names, lock
 * expiry and idle times.
 */
using System;

public static class EpochTime
{
    public static int GetTime()
    {
        return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }
}
