using System;
using System.IO;
using System.Linq;
using System.Threading;
using Stubs;
using Xunit;

// The app keeps its state in statics: tests that start it run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Obvevik.Tests
{
    // Starts the app on the stand-in phone as the phone starts it, and reads what the phone shows.
    public abstract class OnThePhone
    {
        protected const string Site = "http://tutorials.mirror.example";
        // Each test keeps the app's properties file in a folder of its own.
        readonly string folder = Directory.CreateTempSubdirectory("obvevik").FullName;
        StringWriter screen;
        TextWriter output;
        Phone phone;

        protected void Start()
        {
            Directory.SetCurrentDirectory(folder);
            ClearScreen();
            phone = new Phone(typeof(Obvevik.Droid.MainActivity).Assembly);
            phone.Start();
        }

        protected void Do(params string[] actions)
        {
            ClearScreen();
            foreach (var action in actions)
                phone.Do(action);
        }

        void ClearScreen()
        {
            screen = new StringWriter();
            output = TextWriter.Synchronized(screen);
            Console.SetOut(output);
        }

        protected string[] Lines()
        {
            lock (output)
                return screen.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
        }

        // Waits until lines that start with these texts have been shown, in this order.
        protected void Shows(params string[] texts)
        {
            SpinWait.SpinUntil(() => InOrder(texts), TimeSpan.FromSeconds(10));
            Assert.True(InOrder(texts), "Expected, in order:\n" + string.Join("\n", texts) + "\nShown:\n" + string.Join("\n", Lines()));
        }

        bool InOrder(string[] texts)
        {
            int next = 0;
            foreach (var line in Lines())
                if (next < texts.Length && line.StartsWith(texts[next]))
                    next++;
            return next == texts.Length;
        }

        protected void DoesNotShow(string text) => Assert.DoesNotContain(Lines(), line => line.StartsWith(text));

        protected static string Served(string file) =>
            File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "../../../../../stubs/server/www/apis.sample-host.example/json", file));
    }
}
