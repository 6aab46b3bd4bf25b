using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;


namespace TalsaVia
{
    /// <summary>
    /// Main window and GUI interface class of the D-PDU API tester
    /// </summary>
    public partial class Form1 : Form
    {
        private uint m_channels;        /** How many PDU Channels this module can hold */
        private string m_Protocol;
        private string m_moduleName;
        private bool l_Iam_Start;
        private bool l_PerformanceRunning;
        private uint m_CP_DataPacketSize;
        private uint m_CP_CollectTimeout;
        private uint m_CP_MonitoredChannels;
        private bool m_initialized;
        private static TextBox errorTextBox;

        /// <summary>
        /// Contructor of the main GUI windows of the application.
        /// </summary>
        public Form1()
        {
            InitializeComponent();
            m_Protocol = ResourceCbx.SelectedItem.ToString();
            l_Iam_Start = true;
            l_PerformanceRunning = false;

            /* Default parameter for CP_CANDataPacketSize */
            m_CP_DataPacketSize = 10000;
            /* Default parameter for CP_CANCollectTimeout */
            m_CP_CollectTimeout = 10;
            /* Default parameter for CP_MonitoredChannels */
            m_CP_MonitoredChannels = 0xFF;

            Module1.TimeStampScale = 1000000;    // default time stamps are per microsecondsecond
            Module1.Client_ID = 0x1200; //* 0x12xx shall be reported by Remote Server during DoIP Routine Activation procedure..
            m_initialized = false;

            // The text box is kept in a static field so the static AddErrorText can reach it. The
            // last Form1 constructed is the one that receives messages.
            errorTextBox = LogMessagesTbx;
        }


        private void listBox1_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// This function is called if user start the connection test.
        /// </summary>
        private void ConnectionTestStartButtonPressed(object sender, EventArgs e)
        {
            // l_Iam_Start is set back to true only in ConnectionTestRunWorkerCompleted. While the
            // worker is busy this button can therefore only request cancellation, never call
            // RunWorkerAsync a second time.
            if (l_Iam_Start == true)
            {
                StartBtn.Text = "Stop";
                l_Iam_Start = false;


                // some resets
                for (int i = 0; i < ConnectionTestList.Items.Count; i++)
                {
                    ConnectionTestList.Items[i].Checked = false;
                    // ConnectionTestProgressChanged appends ":: " plus the time to each finished
                    // item. Cutting at "::" turns "PDUConnect:: <time>" back into "PDUConnect", so
                    // repeated runs don't stack times.
                    int start_endtime_delimiter = ConnectionTestList.Items[i].Text.IndexOf("::");
                    if (start_endtime_delimiter >= 0)
                    {
                        ConnectionTestList.Items[i].Text = ConnectionTestList.Items[i].Text.Substring(0, start_endtime_delimiter);  // cut output string if it is part of test description
                    }
                }


                doConnectionTestThread.RunWorkerAsync();
            }
            else
            {
                // CancelAsync only sets CancellationPending. The worker stops at its next
                // ReportProgress call, and the button keeps reading "Stop" until the completed
                // handler runs.
                doConnectionTestThread.CancelAsync();
            }
        }

        /// <summary>
        /// Report Ticket status to the main winodows.
        /// Indicate the test process is finished or error happens.
        /// </summary>
        /// <param name="runningWorker">The background worker running the test.</param>
        /// <param name="p_error">The error type.</param>
        /// <param name="p_Progress">The user data shows at the ticket.</param>
        /// <param name="e">Receives the test result.</param>
        /// <returns></returns>
        private bool ReportProgress(BackgroundWorker runningWorker, E_PDU_ERROR p_error, int p_Progress, DoWorkEventArgs e)
        {
            // The time span is read on every call, so each step's duration goes to the list
            // whether it passed or failed.
            string lastTimeSpan = GetLastTimeSpan(false);
            if (p_error == E_PDU_ERROR.PDU_STATUS_NOERROR)
            {
                /* Test process is still convergently,continue */
                if (runningWorker != null)
                {
                    // Progress is reported before the cancel check, so the step just finished is
                    // still shown before the stop is honoured.
                    runningWorker.ReportProgress(p_Progress, lastTimeSpan);
                    if (runningWorker.CancellationPending)
                    {
                        if (e != null)
                        {
                            /* Test program cancelled by users. */
                            e.Result = -2;
                        }
                        // False tells the caller to stop. -2 marks a user cancel, while -1 below
                        // marks a failed step.
                        return false;
                    }
                }

                return true;
            }
            else
            {
                /* Test process is terminated because of an error */
                if (runningWorker != null)
                {
                    // Adding 100 marks a failure; the ProgressChanged handlers subtract it again.
                    // Step 5 failing sends 105, which leaves item 5 unchecked but still appends
                    // its time. Step numbers must therefore stay below 100.
                    runningWorker.ReportProgress((p_Progress + 100), lastTimeSpan);
                }
                if (e != null)
                {
                    /* show test result as test fail */
                    e.Result = -1;
                }

                return false;
            }
        }

        /// <summary>
        /// This function is the thread of Connection test.
        /// The basic control mechanism of Executing the test and update the GUI (progress bar)
        /// are the same.
        /// Argument 'DoWorkEventArgs e' is used to save the normal exit test result or 
        /// exception occur during the test.
        /// </summary>
        /// <param name="sender">An object of test main window</param>
        /// <param name="e">test result</param>
        private void DoConnectionTest(object sender, DoWorkEventArgs e)
        {
            InitPduApi(doConnectionTestThread, e, 1);

            /* Connection test only execute if the previous initial successfully. */
            if (!e.Result.Equals(-1) && !e.Result.Equals(-2))
            {
                InitProtocol(doConnectionTestThread, e, 1, m_Protocol);

                DeinitPduApi(doConnectionTestThread, e, 1);
            }
        }

        private void ConnectionTestProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            int progressBarIndex;
            bool successfull;

            /* test result check during the test, progress percentage plus 100
             * represent an occured error during the test  **/
            if (e.ProgressPercentage >= 100)
            {
                successfull = false;
                progressBarIndex = e.ProgressPercentage - 100;
            }
            else
            {
                successfull = true;
                progressBarIndex = e.ProgressPercentage;
            }

            /* Represent one progress bar is succecced. report the change to main window */
            if (progressBarIndex < ConnectionTestList.Items.Count)
            {
                /* if test is succecced, Show the test ticket as finished. */
                if (successfull == true)
                {
                    ConnectionTestList.Items[progressBarIndex].Checked = true;
                }

                /* Show consumed time at the main window ticket. */
                if (e.UserState != null)
                {
                    ConnectionTestList.Items[progressBarIndex].Text += ":: " + (string)e.UserState;
                }
            }
        }
        /// <summary>
        /// This function is the last call of Connection test,
        /// saves the log and resets the GUI.
        /// </summary>
        unsafe private void ConnectionTestRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            /* last time stamp and save to log file*/
            Module1.writeLogStamp(Module1.g_hMod, 1, 0L);
            Module1.saveLogFile();
            /* Reset to default GUI, allow user stop the button anytime. */
            StartBtn.Text = "Start";
            // This runs on the UI thread after the worker ends, whether it finished, failed or was
            // cancelled. It re-arms the Start button.
            l_Iam_Start = true;
        }

        private void listView1_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void MonitoringHeaderTbx_TextChanged(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Performance test GUI feedback function,
        /// for each step, it will show the consumed time as a GUI feedback.
        /// </summary>
        private void PerformanceTestProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            int progressBarIndex;
            bool successfull;

            /* test result check during the test, progress percentage plus 100
             * represent an occured error during the test  **/
            if (e.ProgressPercentage >= 100)
            {
                successfull = false;
                progressBarIndex = e.ProgressPercentage - 100;
            }
            else
            {
                successfull = true;
                progressBarIndex = e.ProgressPercentage;
            }

            // PerfTestList order is 0 "Initialize D-PDU API", 1 "Do Performance Test", 2 "Time:",
            // 3 "Deinit D-PDU API". Code 15 marks item 0, 20 marks item 3, 90 marks item 1 and 91
            // marks item 2. Codes of 100 or more are the same steps failed.
            if (progressBarIndex == 15 /* Do Request */)
            {
                if (successfull == true)
                {
                    PerfTestList.Items[0].Checked = true;
                }
                PerfTestList.Items[0].Text = "|| " + PerfTestList.Items[0].Text;
            }

            /* DO response */
            if (progressBarIndex == 20)
            {
                if (successfull == true)
                {
                    PerfTestList.Items[3].Checked = true;
                }
                PerfTestList.Items[3].Text = "|| " + PerfTestList.Items[3].Text;
            }
            /* Performance test */
            if (progressBarIndex == 90)
            {
                if (successfull == true)
                {
                    PerfTestList.Items[1].Checked = true;
                }
                // For codes 90 and 91 the UserState string is shown as the error count or time.
                // Any other text on the item is replaced.
                PerfTestList.Items[1].Text = "|| " + "Do Performance Test, Errors: " + (string)e.UserState;
            }
            /* PerfResult */
            if (progressBarIndex == 91)
            {
                if (successfull == true)
                {
                    PerfTestList.Items[2].Checked = true;
                }
                PerfTestList.Items[2].Text = "|| " + "Time: " + (string)e.UserState;
            }
        }


        /// <summary>
        /// This function is the last call of Performance test,
        /// saves the log and resets the GUI.
        /// </summary>
        unsafe private void PerformanceTestWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            /* last time stamp and save to log file */
            Module1.writeLogStamp(Module1.g_hMod, 1, 0L);
            Module1.saveLogFile();

            PerfSyncTestBtn.Text = "Sync test";
            PerfAsyncTestBtn.Text = "Async test";
            PerfCyclicTestBtn.Text = "Cyclic test";
            PerfCyclicTestBtn.Enabled = true;
            PerfAsyncTestBtn.Enabled = true;
            PerfSyncTestBtn.Enabled = true;
            // All three buttons are re-enabled here because the click handler disabled the two
            // that were not chosen.
            l_PerformanceRunning = false;
        }

        /// <summary>
        ///  CallBack function on the main windows
        ///  Get the new protocol name from the bus protocol sturcture.
        /// </summary>
        private void protocolChanged(object sender, EventArgs e)
        {
            // This also fires when moduleNameChanged selects the first entry of a new list, so
            // m_Protocol follows that entry.
            m_Protocol = ResourceCbx.SelectedItem.ToString();
        }

        private void dPduApiNameChanges(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// If the witch pin module are chose, Update the all D-PDU API pin module name automatically.
        /// </summary>
        private void moduleNameChanged(object sender, EventArgs e)
        {

            string modulename = ModuleNameCbx.SelectedItem.ToString();
            m_moduleName = modulename;
            /* update all pin type */
            if (modulename.Contains("VAS6154"))
            {
                ResourceCbx.Items.Clear();
                ResourceCbx.Items.AddRange(new object[] {
                    "VAS6154_UDS_CAN1_HS_OBD6_14",
                    "VAS6154_KWP2000_CAN1_HS_OBD6_14",
                    "VAS6154_RAWCAN_CAN1_HS_OBD6_14",
                    "VAS6154_UDS_CAN2_LS_OBD8_9",
                    "VAS6154_KWP2000_CAN2_LS_OBD8_9",
                    "VAS6154_RAWCAN_CAN2_LS_OBD8_9"});

                ResourceCbx.SelectedItem = ResourceCbx.Items[0];
            }
            else if (m_moduleName.Contains("J2534"))
            {
                ResourceCbx.Items.Clear();
                ResourceCbx.Items.AddRange(new object[] {
                    "J2534_UDS_CAN1_HS_OBD6_14",
                    "J2534_KWP2000_CAN1_HS_OBD6_14",
                    "J2534_RAWCAN_CAN1_HS_OBD6_14"});

                ResourceCbx.SelectedItem = ResourceCbx.Items[0];
            }
            else if (m_moduleName.Contains("Vector"))
            {
                ResourceCbx.Items.Clear();
                ResourceCbx.Items.AddRange(new object[] {
                    "VECTOR_UDS_CAN1_HS_OBD6_14",
                    "VECTOR_KWP2000_CAN1_HS_OBD6_14",
                    "VECTOR_RAWCAN_CAN1_HS_OBD6_14"});

                ResourceCbx.SelectedItem = ResourceCbx.Items[0];
            }


            // A session opened for the Ethernet switch belongs to the old module. It is closed so
            // that the next check initializes again with the new selection.
            if (m_initialized)
            {
                /* Reset the module and uncheck the close checkbox. */
                Module1.deinitPduApi();
                Module1.saveLogFile();
                // Unchecking raises enableEthernetChanged, which calls Module1.ethernet(0) after
                // deinitPduApi has already run. No event is raised if the box was already
                // unchecked.
                enableEthernetCheckBox.Checked = false;
                m_initialized = false;
            }
        }

        /// <summary>
        /// Called when the window is shown first time
        /// </summary>
        private void formFirstShown(object sender, EventArgs e)
        {
            refreshAvailableModules();
        }

        /// <summary>
        /// 'buttonClickSerialTest' is button event function for synchoronus test.
        /// If performance test doesn't running, start synchoronus performance test.
        /// </summary>
        private void buttonClickSerialTest(object sender, EventArgs e)
        {
            if (l_PerformanceRunning == false)
            {
                // The test type is stored in Module1 before the worker starts. The other two
                // buttons are disabled so the type cannot change during a run.
                Module1.m_performanceTestType = T_PerformanceTestType.testType_SyncTest;
                PerfSyncTestBtn.Text = "Stop sync test";
                PerfAsyncTestBtn.Enabled = false;
                PerfCyclicTestBtn.Enabled = false;
                startPerformanceTest();
            }
            else
            {
                doPerformanceTestThread.CancelAsync();
            }
        }

        /// <summary>
        /// 'buttonClickBufferedTest' is button event function for ASynchoronus test.
        /// If performance test doesn't running, start asynchoronus performance test.
        /// </summary>
        private void buttonClickBufferedTest(object sender, EventArgs e)
        {
            if (l_PerformanceRunning == false)
            {
               Module1.m_performanceTestType = T_PerformanceTestType.testType_ASyncTest;
                PerfAsyncTestBtn.Text = "Stop async test";
                PerfSyncTestBtn.Enabled = false;
                PerfCyclicTestBtn.Enabled = false;
                startPerformanceTest();
            }
            else
            {
                doPerformanceTestThread.CancelAsync();
            }
        }

        /// <summary>
        /// 'buttonClickCyclicTest' is button event function for Cyclic test.
        /// if performance test doesn't running, start cyclic performance test.
        /// </summary>
        private void buttonClickCyclicTest(object sender, EventArgs e)
        {
            if (l_PerformanceRunning == false)
            {
                Module1.m_performanceTestType = T_PerformanceTestType.testType_CyclicTest;
                PerfCyclicTestBtn.Text = "Stop cyclic test";
                PerfSyncTestBtn.Enabled = false;
                PerfAsyncTestBtn.Enabled = false;
                startPerformanceTest();
            }
            else
            {
                doPerformanceTestThread.CancelAsync();
            }
        }

        /// <summary>
        /// Exit the application
        /// and save the log.
        /// </summary>
        unsafe private void CloseMainFrame(object sender, FormClosedEventArgs e)
        {
            /* Save log stamp to log file */
            Module1.writeLogStamp(Module1.g_hMod, 1, 0L);
            // A final stamp is written before saving, so the log ends with the close time.
            Module1.saveLogFile();
        }

        /// <summary>
        /// This function is button call back function for 'Browse' button
        /// Called when the user selected another D-PDU API DLL
        /// The new DLL contains the modules which shall be shown in the drop
        /// down list.
        /// </summary>
        private void callOpenDllFilename(object sender, EventArgs e)
        {
            /* Show File open filename dialog for open D-PDU API file */
            OpenDllFilename.ShowDialog();
            /* Update new selected filename to the '*.dll' file box. */
            DllPathTbx.Text = OpenDllFilename.FileName;
            // OpenFileDialog leaves FileName unchanged on cancel, so the previous path, or the
            // "PDUAPI_VW.dll" default, is shown and refreshed again.
            refreshAvailableModules();
        }

        /// <summary>
        /// 'AddErrorText' is a tool functoin used for update the error logging.
        /// </summary>
        public static unsafe void AddErrorText(sbyte* l_message)
        {
            // new string(sbyte*) reads up to the first zero byte using the system ANSI code page.
            // The pointer must therefore be zero-terminated.
            string mess = new string(l_message);
            // The whole log text is rebuilt on every append, so each call costs time that grows
            // with the log length.
            errorTextBox.Text += mess + Environment.NewLine;
        }

        private void label7_Click(object sender, EventArgs e)
        {

        }

        private void textBox5_TextChanged(object sender, EventArgs e)
        {

        }

        private void label7_Click_1(object sender, EventArgs e)
        {

        }

        private void textBox7_TextChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// This function is a CallBack function for checking witch ethernet is enabled.
        /// If user select the 'Enable Ethernet' check box, it will call the certain PIN module pins.
        /// </summary>
        private void enableEthernetChanged(object sender, EventArgs e)
        {
            if (enableEthernetCheckBox.Checked == true)
            {
                // A null worker and null args mean ReportProgress neither reports nor writes a
                // result. Success is read from m_initialized instead.
                InitPduApi(null, null, 1);
                if (!m_initialized || !Module1.ethernet(1))
                {
                    // Unchecking here raises this handler again with Checked false, so
                    // Module1.ethernet(0) is also sent after a failed attempt.
                    enableEthernetCheckBox.Checked = false;
                }
            }
            else
            {
                Module1.ethernet(0);
            }
        }

        /// <summary>
        /// 'selectedTabIndexChanged' is an event call back function to catch user witch event.
        /// If user switch the tab page from Enable Ethernet tab page, it will
        /// reset this mode according the current selected protocol.
        /// </summary>
        private void selectedTabIndexChanged(object sender, EventArgs e)
        {
            if (mainTabControl.SelectedIndex != 4)
            {
                // The API is torn down only if the Ethernet switch was on. Otherwise just the box
                // is cleared.
                if (enableEthernetCheckBox.Checked == true)
                {
                    Module1.ethernet(0);
                    Module1.deinitPduApi();
                    Module1.saveLogFile();
                    m_initialized = false;
                }
                enableEthernetCheckBox.Checked = false;
            }
        }

        private void tableLayoutPanel3_Paint(object sender, PaintEventArgs e)
        {

        }

        private void btnRefreshModule_Click(object sender, EventArgs e)
        {
            refreshAvailableModules();
        }

        /// <summary>
        /// Called when the main window is disposed.
        /// This function used to release all allocated resource.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]         // allows exception handling for runtime exceptions
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    // The finally block makes sure base.Dispose runs even if disposeComponents
                    // throws.
                    disposeComponents();
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
            else
            {
                // When called from the finalizer, managed components are not touched, and only the
                // base class cleans up.
                base.Dispose(false);
            }
        }
    }
}
