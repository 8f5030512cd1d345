// Does Android's part for MainActivity and no more: creates it, resumes it, pumps the UI loop in real time,
// and on Enter or end of input pauses, stops and destroys it, as Android does.
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Talvavik;
using Zero.Games.Engine;

var activity = new MainActivity();
activity.PerformCreate(null);
activity.PerformResume();

var input = Task.Run(Console.ReadLine);
var clock = Stopwatch.StartNew();
long pumped = 0;
// The first half second is always pumped, so the splash's 100 ms delay runs even when there is no input.
while (!input.IsCompleted || clock.ElapsedMilliseconds < 500)
{
    Thread.Sleep(10);
    var now = clock.ElapsedMilliseconds;
    UiLoop.Advance(now - pumped);
    pumped = now;
}

activity.PerformPause();
activity.PerformStop();
activity.PerformDestroy();
