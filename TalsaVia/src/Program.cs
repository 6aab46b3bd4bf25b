using System;
using System.Windows.Forms;

namespace TalsaVia
{
    static class Program
    {
        /// <summary>
        /// Starts the D-PDU API tester's main window.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }
    }
}
