using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using TalsaVia;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The tester's main window, shown under Xvfb and driven through its controls as a user would.
    /// </summary>
    public class TesterWindow : IDisposable
    {
        public static readonly string StandIn = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PDUAPI_STANDIN.dll");
        public readonly Form1 Form;

        public TesterWindow()
        {
            Form = new Form1();
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            Form.Show();
            Pump(() => false, 300);
        }

        /// <summary>
        /// Chooses the library as Browse does: its path into DllPathTbx, then the module list refreshed.
        /// </summary>
        public void ChooseLibrary(string path)
        {
            Get<TextBox>("DllPathTbx").Text = path;
            Get<Button>("RefreshBtn").PerformClick();
        }

        /// <summary>
        /// Presses button, then runs the message loop until its text reads done again.
        /// </summary>
        public void Run(string button, string done)
        {
            Get<Button>(button).PerformClick();
            Pump(() => Get<Button>(button).Text == done);
        }

        public T Get<T>(string name) where T : Control
        {
            return (T)Form.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// Runs the message loop until done is true; fails after timeoutMs unless done is never meant to be true.
        /// </summary>
        public void Pump(Func<bool> done, int timeoutMs = 20000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done())
            {
                Application.DoEvents();
                Thread.Sleep(10);
                if (watch.ElapsedMilliseconds > timeoutMs)
                {
                    Assert.False(timeoutMs > 1000, "timed out");
                    return;
                }
            }
        }

        public void Dispose()
        {
            Form.Close();
            Form.Dispose();
        }
    }
}
