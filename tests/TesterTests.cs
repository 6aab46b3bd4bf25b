using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TalsaVia;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each job of the tester, through its window, against the D-PDU API stand-in of stubs/pduapi.
    /// </summary>
    public class TesterTests
    {
        [Fact]
        public void RefreshListsTheModulesAndAModuleItsResources()
        {
            using (TesterWindow window = new TesterWindow())
            {
                window.ChooseLibrary(TesterWindow.StandIn);
                ComboBox modules = window.Get<ComboBox>("ModuleNameCbx");
                Assert.Equal(new[] { "Stand-in VAS6154", "Stand-in J2534", "Stand-in Vector" }, modules.Items.Cast<string>());

                modules.SelectedIndex = 1;
                Assert.Equal(new[] { "J2534_UDS_CAN1_HS_OBD6_14", "J2534_KWP2000_CAN1_HS_OBD6_14", "J2534_RAWCAN_CAN1_HS_OBD6_14" },
                             window.Get<ComboBox>("ResourceCbx").Items.Cast<string>());
            }
        }

        [Fact]
        public void RefreshWithNoDPduApiLibraryLeavesTheModuleListEmptyAndLogsTheError()
        {
            // GetTempFileName creates an empty file, so the path exists but cannot load as a
            // library, and the logged error quotes that path.
            string notALibrary = Path.GetTempFileName();
            using (TesterWindow window = new TesterWindow())
            {
                // All four tabs exist before any library is chosen; later tests select tabs 1 and
                // 3 by index.
                Assert.Equal(4, window.Get<TabControl>("mainTabControl").TabPages.Count);

                window.ChooseLibrary(notALibrary);

                Assert.Empty(window.Get<ComboBox>("ModuleNameCbx").Items);
                Assert.Contains("LoadLibrary(" + notALibrary + ") failed", window.Get<TextBox>("LogMessagesTbx").Text);
            }
            // The temp file is deleted only after the window is disposed.
            File.Delete(notALibrary);
        }

        [Fact]
        public void ConnectionTestFailsAtTheLoadWithoutALibraryAndPassesEveryStepWithOne()
        {
            using (TesterWindow window = new TesterWindow())
            {
                ListView steps = window.Get<ListView>("ConnectionTestList");
                // Without a library the run fails at loading: no step is checked, and the first
                // step's text still carries its ":: " separator.
                window.Run("StartBtn", "Start");
                Assert.All(steps.Items.Cast<ListViewItem>(), step => Assert.False(step.Checked));
                Assert.Contains(":: ", steps.Items[0].Text);

                window.ChooseLibrary(TesterWindow.StandIn);
                window.Run("StartBtn", "Start");

                Assert.Equal(21, steps.Items.Count);
                Assert.All(steps.Items.Cast<ListViewItem>(), step =>
                {
                    Assert.True(step.Checked, step.Text);
                    // Each step reads as a name, ":: " and a time with three decimals, for example
                    // "Connect:: 12.345 ms".
                    Assert.Matches(@"^[^:]+:: \d+\.\d{3} ms$", step.Text);
                });
            }
        }

        [Theory]
        [InlineData("PerfSyncTestBtn", "Sync test")]
        [InlineData("PerfAsyncTestBtn", "Async test")]
        [InlineData("PerfCyclicTestBtn", "Cyclic test")]
        public void PerformanceTestCountsTheResponsesThatDifferFromTheExpectedOne(string button, string buttonText)
        {
            using (TesterWindow window = new TesterWindow())
            {
                ListView results = window.Get<ListView>("PerfTestList");
                TextBox expected = window.Get<TextBox>("PerfResponseMsgTbx");
                window.ChooseLibrary(TesterWindow.StandIn);
                window.Get<TabControl>("mainTabControl").SelectedIndex = 1;
                // Three cycles make the error count equal the cycle count when every response
                // differs from the expected one.
                window.Get<NumericUpDown>("PerfCyclesUpDn").Value = 3;

                window.Run(button, buttonText);
                // With the default expected response all three responses differ, so the second row
                // reports Errors: 3.
                Assert.Equal("|| Do Performance Test, Errors: 3", results.Items[1].Text);

                expected.Text = "0x5A 0x86";
                window.Run(button, buttonText);
                Assert.All(results.Items.Cast<ListViewItem>(), item => Assert.True(item.Checked, item.Text));
                Assert.Equal("|| Do Performance Test, Errors: 0", results.Items[1].Text);
                Assert.Matches(@"^\|\| Time: \d+\.\d{3} ms$", results.Items[2].Text);
                Assert.Equal("|| Deinit D-PDU API", results.Items[3].Text);
            }
        }

        [Fact]
        public void EnablingEthernetInitializesUntilTheTabIsLeft()
        {
            using (TesterWindow window = new TesterWindow())
            {
                TabControl tabs = window.Get<TabControl>("mainTabControl");
                CheckBox ethernet = window.Get<CheckBox>("enableEthernetCheckBox");
                window.ChooseLibrary(TesterWindow.StandIn);
                tabs.SelectedIndex = 3;

                // Turning the box on, off and on again checks that a second enable still leaves
                // the box checked and Module1.ethernet(1) true.
                ethernet.Checked = true;
                ethernet.Checked = false;
                ethernet.Checked = true;
                Assert.True(ethernet.Checked);
                Assert.True(Module1.ethernet(1));

                // Leaving the Ethernet tab clears the box and sets Module1.ethernet(1) back to
                // false.
                tabs.SelectedIndex = 0;
                Assert.False(ethernet.Checked);
                Assert.False(Module1.ethernet(1));
            }
        }

        [Fact]
        public void ARunSavesItsTimeStampsToTheLogFile()
        {
            string logFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TalsaVia.log");
            // Deleting the file first keeps the assertions to this run's lines; File.Delete does
            // not throw when the file is absent.
            File.Delete(logFile);
            using (TesterWindow window = new TesterWindow())
            {
                window.ChooseLibrary(TesterWindow.StandIn);
                window.Run("StartBtn", "Start");
            }
            // The log is read only after the using block has closed and disposed the form.
            string log = File.ReadAllText(logFile);
            // A matching line looks like "TimeStamp hMod=3 hCLL=1: 0.123456 s", with six decimals
            // of seconds.
            Assert.Matches(@"TimeStamp hMod=\d+ hCLL=1: \d+\.\d{6} s", log);
            Assert.Contains("PDUConnect: PDU_STATUS_NOERROR", log);
        }

        [Fact]
        public void RequestTextThatIsNoHexBytesIsAnErrorAndStartsNoTest()
        {
            using (TesterWindow window = new TesterWindow())
            {
                window.ChooseLibrary(TesterWindow.StandIn);
                window.Get<TabControl>("mainTabControl").SelectedIndex = 1;
                window.Get<TextBox>("PerfRequestMsgTbx").Text = "0x1A 0xG6";

                // The click is not pumped. The checks that the caption is still "Sync test" and
                // the async button is still enabled show that no test began.
                window.Get<Button>("PerfSyncTestBtn").PerformClick();

                Assert.Contains("Request Message '0x1A 0xG6' is no list of hex bytes", window.Get<TextBox>("LogMessagesTbx").Text);
                Assert.Equal("Sync test", window.Get<Button>("PerfSyncTestBtn").Text);
                Assert.True(window.Get<Button>("PerfAsyncTestBtn").Enabled);
            }
        }
    }
}
