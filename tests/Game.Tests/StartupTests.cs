using UnityEngine;
using Xunit;

public class StartupTests : TestWorld
{
    [Fact]
    public void TimerFiresOnceAfterItsTimeAndWaitsWhilePaused()
    {
        TimerController timers = null;
        EngineLoop.Build(() => timers = new GameObject("Timers").AddComponent<TimerController>());
        int fired = 0;
        TimerController.SetTimer(0.5f, () => fired++);

        timers.Pause(true);
        Frames(30);
        Assert.Equal(0, fired);

        timers.Pause(false);
        Frames(10);
        Assert.Equal(0, fired);
        Frames(10);
        Assert.Equal(1, fired);
        Frames(30);
        Assert.Equal(1, fired);
    }
}
