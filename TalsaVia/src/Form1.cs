using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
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
        private long m_lastStepTimestamp;   /** Stopwatch time of the previous step */
        private byte[] m_request;
        private byte[] m_expectedResponse;
        private int m_cycles;
        private const int ResponseTimeoutMs = 2000;

        /// <summary>
        /// Contructor of the main GUI windows of the application.
        /// </summary>
        public Form1()
        {
            InitializeComponent();
            // The resource list is empty until moduleNameChanged fills it.
            m_Protocol = (ResourceCbx.SelectedItem ?? "").ToString();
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

        private void ConnectionTestList_SelectedIndexChanged(object sender, EventArgs e)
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

        private void Form1_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Releases the designer's components and a D-PDU API library still loaded.
        /// </summary>
        private void disposeComponents()
        {
            if (components != null)
            {
                components.Dispose();
            }
            Module1.deinitPduApi();
        }

        /// <summary>
        /// Returns the time since the previous step as text such as "0.153 ms".
        /// p_newRun marks the start of a run instead and returns "".
        /// </summary>
        private string GetLastTimeSpan(bool p_newRun)
        {
            long now = Stopwatch.GetTimestamp();
            double milliseconds = (now - m_lastStepTimestamp) * 1000.0 / Stopwatch.Frequency;
            m_lastStepTimestamp = now;
            return p_newRun ? "" : milliseconds.ToString("0.000", CultureInfo.InvariantCulture) + " ms";
        }

        /// <summary>
        /// Fills the module list with the modules of the D-PDU API library in DllPathTbx.
        /// The library is loaded only for that.
        /// </summary>
        private void refreshAvailableModules()
        {
            string[] names = new string[0];
            uint[] handles;

            ModuleNameCbx.Items.Clear();
            if (Module1.loadLibrary(DllPathTbx.Text) == E_PDU_ERROR.PDU_STATUS_NOERROR &&
                Module1.construct() == E_PDU_ERROR.PDU_STATUS_NOERROR)
            {
                Module1.getModuleIds(out names, out handles);
            }
            Module1.deinitPduApi();
            ModuleNameCbx.Items.AddRange(names);
            if (names.Length > 0)
            {
                ModuleNameCbx.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Steps 0 to 3: loads the library, constructs the API and connects the chosen module.
        /// A failed step leaves nothing loaded, so the next run starts clean.
        /// </summary>
        private unsafe bool InitPduApi(BackgroundWorker worker, DoWorkEventArgs e, uint p_channel)
        {
            string[] names;
            uint[] handles;

            GetLastTimeSpan(true);
            // A session that enableEthernetChanged left open would make PDUConstruct fail.
            Module1.deinitPduApi();
            Module1.writeLogStamp(Module1.g_hMod, p_channel, 0L);
            bool ok = ReportProgress(worker, Module1.loadLibrary(DllPathTbx.Text), 0, e)
                   && ReportProgress(worker, Module1.construct(), 1, e);
            if (ok)
            {
                E_PDU_ERROR result = Module1.getModuleIds(out names, out handles);
                int module = Array.IndexOf(names, m_moduleName);
                if (result == E_PDU_ERROR.PDU_STATUS_NOERROR && module < 0)
                {
                    Module1.error("Module '" + m_moduleName + "' not found");
                    result = E_PDU_ERROR.PDU_ERR_INVALID_PARAMETERS;
                }
                Module1.g_hMod = module < 0 ? Module1.PDU_HANDLE_UNDEF : handles[module];
                ok = ReportProgress(worker, result, 2, e)
                  && ReportProgress(worker, Module1.check("PDUModuleConnect", Module1.PDUModuleConnect(Module1.g_hMod)), 3, e);
            }

            if (!ok)
            {
                Module1.deinitPduApi();
            }
            else if (e != null)
            {
                e.Result = 0;
            }
            m_initialized = ok;
            return ok;
        }

        /// <summary>
        /// Steps 4 to 15: opens a link on p_protocol's resource, sets its unique response id table to
        /// the Performance tab's request and response IDs and connects it.
        /// </summary>
        private unsafe bool InitProtocol(BackgroundWorker worker, DoWorkEventArgs e, uint p_channel, string p_protocol)
        {
            uint resourceId, baudrateId, hCLL = Module1.PDU_HANDLE_UNDEF;
            uint[] uniqueIds = new uint[3];
            PDU_UNIQUE_RESP_ID_TABLE_ITEM* pTable = null;
            PDU_PARAM_ITEM* pBaudrate = null;

            bool ok = ReportProgress(worker, Module1.getObjectId(Module1.PDU_OBJT_RESOURCE, p_protocol, &resourceId), 4, e)
                   && ReportProgress(worker, Module1.check("PDUCreateComLogicalLink", Module1.PDUCreateComLogicalLink(Module1.g_hMod, null, resourceId, null, &hCLL, null)), 5, e);
            Module1.g_hCLL = hCLL;
            fixed (uint* pIds = uniqueIds)
            {
                ok = ok && ReportProgress(worker, Module1.getObjectId(Module1.PDU_OBJT_COMPARAM, "CP_CanPhysReqId", &pIds[0]), 6, e)
                        && ReportProgress(worker, Module1.getObjectId(Module1.PDU_OBJT_COMPARAM, "CP_CanRespUUDTId", &pIds[1]), 7, e)
                        && ReportProgress(worker, Module1.getObjectId(Module1.PDU_OBJT_COMPARAM, "CP_CanRespUSDTId", &pIds[2]), 8, e);
            }
            uint[] canIds = { (uint)PerfRequestIdUpDn.Value, (uint)PerfResponseIdUpDn.Value, (uint)PerfResponseIdUpDn.Value };
            ok = ok && ReportProgress(worker, Module1.check("PDUGetUniqueRespIdTable", Module1.PDUGetUniqueRespIdTable(Module1.g_hMod, hCLL, &pTable)), 9, e)
                    && ReportProgress(worker, Module1.setUniqueRespIdTable(hCLL, uniqueIds, canIds), 10, e)
                    && ReportProgress(worker, Module1.check("PDURegisterEventCallback", Module1.PDURegisterEventCallback(Module1.g_hMod, hCLL, Module1.m_eventCallback)), 11, e)
                    && ReportProgress(worker, Module1.getObjectId(Module1.PDU_OBJT_COMPARAM, "CP_Baudrate", &baudrateId), 12, e)
                    && ReportProgress(worker, Module1.check("PDUGetComParam(CP_Baudrate)", Module1.PDUGetComParam(Module1.g_hMod, hCLL, baudrateId, &pBaudrate)), 13, e)
                    && ReportProgress(worker, Module1.check("PDUSetComParam(CP_Baudrate)", Module1.PDUSetComParam(Module1.g_hMod, hCLL, pBaudrate)), 14, e)
                    && ReportProgress(worker, Module1.check("PDUConnect", Module1.PDUConnect(Module1.g_hMod, hCLL)), 15, e);
            if (pTable != null)
            {
                Module1.PDUDestroyItem(pTable);
            }
            if (pBaudrate != null)
            {
                Module1.PDUDestroyItem(pBaudrate);
            }
            return ok;
        }

        /// <summary>
        /// Steps 16 to 20: takes down whatever InitPduApi and InitProtocol set up, even after a failed
        /// or cancelled step.
        /// </summary>
        private void DeinitPduApi(BackgroundWorker worker, DoWorkEventArgs e, uint p_channel)
        {
            Module1.deinitPduApi((error, step) => ReportProgress(worker, error, step, e));
            Module1.writeLogStamp(Module1.g_hMod, p_channel, 0L);
            m_initialized = false;
        }

        /// <summary>
        /// Reads hex bytes such as "0x1A 0x86"; anything else is an error on the Log tab and gives null.
        /// </summary>
        private static byte[] parseHexBytes(string p_name, string p_text)
        {
            try
            {
                byte[] bytes = p_text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Select(b => Convert.ToByte(b, 16)).ToArray();
                if (bytes.Length > 0)
                {
                    return bytes;
                }
            }
            catch (Exception)
            {
            }
            Module1.error(p_name + " '" + p_text + "' is no list of hex bytes");
            return null;
        }

        /// <summary>
        /// Takes the Performance tab's settings and starts the test that Module1.m_performanceTestType names.
        /// </summary>
        private void startPerformanceTest()
        {
            l_PerformanceRunning = true;
            foreach (ListViewItem item in PerfTestList.Items)
            {
                item.Checked = false;
                item.Text = item.Text.Replace("|| ", "");
            }
            m_request = parseHexBytes("Request Message", PerfRequestMsgTbx.Text);
            m_expectedResponse = parseHexBytes("Expected Response", PerfResponseMsgTbx.Text);
            m_cycles = (int)PerfCyclesUpDn.Value;
            if (m_request == null || m_expectedResponse == null)
            {
                PerformanceTestWorkerCompleted(this, null);
                return;
            }
            doPerformanceTestThread.RunWorkerAsync();
        }

        /// <summary>
        /// The thread of the Performance test: initializes (codes 0 to 15), runs the test, reports its
        /// error count (code 90) and duration (code 91), then deinitializes (codes 16 to 20).
        /// </summary>
        private void DoPerformanceTest(object sender, DoWorkEventArgs e)
        {
            if (InitPduApi(doPerformanceTestThread, e, 1))
            {
                if (InitProtocol(doPerformanceTestThread, e, 1, m_Protocol))
                {
                    int errors = runPerformanceTest();
                    doPerformanceTestThread.ReportProgress(errors == 0 ? 90 : 190, errors.ToString());
                    ReportProgress(doPerformanceTestThread, E_PDU_ERROR.PDU_STATUS_NOERROR, 91, e);
                }
                DeinitPduApi(doPerformanceTestThread, e, 1);
            }
        }

        /// <summary>
        /// Sync: one ComPrimitive a cycle, each awaited before the next. Async: all cycles started, then
        /// all responses collected. Cyclic: one ComPrimitive of m_cycles cycles. Returns the count of
        /// cycles whose response differed from the expected one or didn't come in time.
        /// </summary>
        private int runPerformanceTest()
        {
            bool cyclic = Module1.m_performanceTestType == T_PerformanceTestType.testType_CyclicTest;
            bool sync = Module1.m_performanceTestType == T_PerformanceTestType.testType_SyncTest;
            int cyclesPerStart = cyclic ? m_cycles : 1, pending = 0, errors = 0;
            byte[] stale;

            while (Module1.m_responses.TryTake(out stale))
            {
            }
            for (int i = 0; i < (cyclic ? 1 : m_cycles) && !doPerformanceTestThread.CancellationPending; i++)
            {
                if (Module1.startComPrimitive(m_request, cyclesPerStart) == E_PDU_ERROR.PDU_STATUS_NOERROR)
                {
                    pending += cyclesPerStart;
                }
                else
                {
                    errors += cyclesPerStart;
                }
                if (sync)
                {
                    errors += collectResponses(ref pending);
                }
            }
            return errors + collectResponses(ref pending);
        }

        /// <summary>
        /// Takes p_pending responses and counts those that differ from the expected one. After one
        /// timeout the rest are not waited for.
        /// </summary>
        private int collectResponses(ref int p_pending)
        {
            int errors = 0;
            bool timedOut = false;
            byte[] response;

            for (; p_pending > 0; p_pending--)
            {
                if (!Module1.m_responses.TryTake(out response, timedOut ? 0 : ResponseTimeoutMs))
                {
                    timedOut = true;
                    errors++;
                    Module1.log("No response in time");
                }
                else if (!response.SequenceEqual(m_expectedResponse))
                {
                    errors++;
                    Module1.log("Unexpected response " + BitConverter.ToString(response));
                }
            }
            return errors;
        }
    }
}
