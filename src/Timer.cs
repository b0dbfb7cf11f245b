using System;
using System.Diagnostics;

/// <summary>
/// Measures how long a block of code takes, for profiling: `using (new Timer("label")) { ... }`.
/// </summary>
public class Timer : IDisposable
{
    public string label { get; private set; }
    public double milliseconds { get; private set; }

    private readonly Stopwatch watch = Stopwatch.StartNew();

    public Timer(string label)
    {
        this.label = label;
    }

    public void Dispose()
    {
        milliseconds = watch.Elapsed.TotalMilliseconds;
    }
}
