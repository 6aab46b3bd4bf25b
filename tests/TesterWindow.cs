using System;
using System.Diagnostics;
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
        public readonly Form1 Form;

        public TesterWindow()
        {
            Form = new Form1();
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            Form.Show();
            Pump(() => false, 300);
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
