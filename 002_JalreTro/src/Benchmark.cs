/*
 * Named stopwatches for timing loads: Start restarts the watch of that name from zero, Stop halts
 * it, and Get gives its elapsed milliseconds (0 for a name never started).
 */
using System.Collections.Generic;
using System.Diagnostics;

public static class Benchmark
{
    static readonly Dictionary<string, Stopwatch> m_Watches = new Dictionary<string, Stopwatch>();

    public static void Start(string name)
    {
        Stopwatch w;
        if (!m_Watches.TryGetValue(name, out w))
        {
            w = new Stopwatch();
            m_Watches[name] = w;
        }
        w.Restart();
    }

    public static void Stop(string name)
    {
        Stopwatch w;
        if (m_Watches.TryGetValue(name, out w))
        {
            w.Stop();
        }
    }

    public static long Get(string name)
    {
        Stopwatch w;
        return m_Watches.TryGetValue(name, out w) ? w.ElapsedMilliseconds : 0;
    }
}
