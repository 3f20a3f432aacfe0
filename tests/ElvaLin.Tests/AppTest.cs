using System;
using System.IO;
using ElvaLin.Host;
using Xunit;

// The database lives in the Personal folder under HOME, which each case sets for itself.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ElvaLin.Tests
{
    /// <summary>
    /// Starts the app as stubs/Host does, on an empty HOME of its own, and drives the page on top
    /// through the numbers that the host's screen gives.
    /// </summary>
    public abstract class AppTest : IDisposable
    {
        protected readonly string Home = Directory.CreateTempSubdirectory("elvalin-").FullName;
        protected readonly StringWriter Output = new StringWriter();
        protected Phone Phone;

        protected AppTest()
        {
            Environment.SetEnvironmentVariable("HOME", Home);
            App.domain = null;
            App.catalogue = null;
            App.firstPedaleoAdmob = true;
            Start();
        }

        protected string Personal => Path.Combine(Home, "Documents");
        protected string Screen => Phone.Screen();

        protected void Start()
        {
            Phone = Phone.Start(Output);
        }

        /// <summary>
        /// Uses the thing of that name on the screen, with text for an input; "back" and alert
        /// answers go to Answer.
        /// </summary>
        protected void Use(string name, string text = null, int nth = 1)
        {
            Phone.Execute(Phone.Number(name, nth) + (text == null ? "" : " " + text));
        }

        protected void Answer(string line)
        {
            Phone.Execute(line);
        }

        public void Dispose()
        {
            Directory.Delete(Home, true);
        }
    }
}
