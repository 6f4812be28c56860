// Stand-in for the phone: starts the app's launcher activity (found by its MainLauncher attribute)
// and performs the actions a person takes, one a line: open URL, back, refresh, tap TEXT, sleep,
// resume, offline, online, quit.
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Net;
using Xamarin.Forms.Platform.Android;

namespace Stubs
{
    public class Phone
    {
        readonly Type launcher;
        readonly MainThread mainThread = new MainThread();
        FormsAppCompatActivity activity;
        bool asleep;

        public Phone(Assembly app)
        {
            launcher = app.GetTypes().Single(type => type.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
        }

        public bool Running => activity != null;

        public void Start()
        {
            activity = (FormsAppCompatActivity)Activator.CreateInstance(launcher);
            Run(activity.PerformCreate);
            Run(activity.PerformStart);
        }

        public void Do(string line)
        {
            var words = line.Trim().Split(' ', 2);
            var argument = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "open": Run(() => activity.OpenLink(argument)); break;
                case "back": Run(activity.OnBackPressed); break;
                case "refresh": Run(activity.PullToRefresh); break;
                case "tap": Run(() => activity.Tap(argument)); break;
                case "sleep": Sleep(); break;
                case "resume":
                    asleep = false;
                    Run(activity.PerformStart);
                    break;
                case "offline": NetworkSwitch.Online = false; break;
                case "online": NetworkSwitch.Online = true; break;
                case "quit":
                    Sleep();
                    Run(activity.PerformDestroy);
                    activity = null;
                    break;
                case "": break;
                default: Console.WriteLine("Phone: no such action: " + line); break;
            }
        }

        void Sleep()
        {
            if (!asleep)
                Run(activity.PerformStop);
            asleep = true;
        }

        // Runs the action on the main thread, then waits for the async void work that it started.
        void Run(Action action)
        {
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(mainThread);
            try
            {
                action();
                mainThread.WaitIdle();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        // Runs posted work later on the thread pool, as a looper would, and counts it with the
        // async void methods started on the main thread.
        sealed class MainThread : SynchronizationContext
        {
            int running;

            public override void Post(SendOrPostCallback d, object state)
            {
                OperationStarted();
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    try
                    {
                        d(state);
                    }
                    finally
                    {
                        OperationCompleted();
                    }
                });
            }

            public override void OperationStarted() => Interlocked.Increment(ref running);
            public override void OperationCompleted() => Interlocked.Decrement(ref running);

            public void WaitIdle() => SpinWait.SpinUntil(() => Volatile.Read(ref running) == 0, TimeSpan.FromSeconds(30));
        }
    }
}
