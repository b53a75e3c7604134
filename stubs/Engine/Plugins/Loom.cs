// Stand-in for the community Loom helper (threading): runs work off the main thread.
using System;
using System.Threading;

public class Loom
{
    // Starts the action on a background thread.
    public static Thread RunAsync(Action a)
    {
        Thread thread = new Thread(() => a()) { IsBackground = true };
        thread.Start();
        return thread;
    }
}
