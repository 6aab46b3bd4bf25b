using System.IO;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
    public class TesterTests
    {
        [Fact]
        public void RefreshWithNoDPduApiLibraryLeavesTheModuleListEmptyAndLogsTheError()
        {
            string notALibrary = Path.GetTempFileName();
            using (TesterWindow window = new TesterWindow())
            {
                Assert.Equal(4, window.Get<TabControl>("mainTabControl").TabPages.Count);

                window.Get<TextBox>("DllPathTbx").Text = notALibrary;
                window.Get<Button>("RefreshBtn").PerformClick();

                Assert.Empty(window.Get<ComboBox>("ModuleNameCbx").Items);
                Assert.Contains("LoadLibrary(" + notALibrary + ") failed", window.Get<TextBox>("LogMessagesTbx").Text);
            }
            File.Delete(notALibrary);
        }
    }
}
