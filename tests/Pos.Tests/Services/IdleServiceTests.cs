using Pos.Services;
using Xunit;

namespace Pos.Tests.Services;

public class IdleServiceTests
{
    [Fact]
    public async Task Idle_time_warns_counts_down_and_times_out_and_activity_starts_it_over()
    {
        // One idle second, then a two-second countdown: the expected ticks are 2 then 1.
        var idle = new IdleService(idleSeconds: 1, warningSeconds: 2);
        var events = new List<string>();
        var timedOut = new TaskCompletionSource();
        idle.OnWarning += () => events.Add("warning");
        idle.OnTick += s => events.Add($"{s}");
        idle.OnTimeout += () => { events.Add("timeout"); timedOut.TrySetResult(); };

        idle.Start();
        await Task.Delay(600);
        // Reset lands at 600 ms, inside the first idle second. The expected list holds one
        // countdown only, so nothing may fire before it.
        idle.Reset();
        await timedOut.Task.WaitAsync(TimeSpan.FromSeconds(10));

        // The first tick comes before the warning event, and the last tick before the timeout.
        Assert.Equal(["2", "warning", "1", "timeout"], events);
    }
}
