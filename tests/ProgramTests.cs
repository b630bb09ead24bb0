using System.Linq;
using Prilatix.NorvoLix.Base.Firmware;
using Prilatix.NorvoLix.GUI.ViewModels.SubViewModels;
using Xunit;

namespace Prilatix.Tests
{
    // The program's view models need WPF (NorvoLixViewModelBase.Background), which Mono lacks; only its
    // plain types are tested here.
    public class ProgramTests
    {
        private static FileListViewEntry Entry(string name) => new FileListViewEntry(new RdFileBase { InfoDataFileName = name });

        [Fact]
        public void FirmwareListRefreshKeepsTheRowsOfFilesStillThereAndOrdersByName()
        {
            // UpdaterViewModel.Refresh: rows leave by Except against fresh entries of the archive, and
            // a new row goes before the first row it is not less than.
            var shown = new[] { Entry("fw_2.tar"), Entry("fw_1.tar") };
            var fresh = new[] { Entry("fw_2.tar"), Entry("fw_3.tar") };

            Assert.Equal(new[] { "fw_1.tar" }, shown.Except(fresh).Select(e => e.File.InfoDataFileName));
            Assert.Equal(new[] { "fw_3.tar" }, fresh.Except(shown).Select(e => e.File.InfoDataFileName));
            Assert.True(Entry("fw_1.tar") < Entry("fw_2.tar"));
            Assert.False(Entry("fw_3.tar") < Entry("fw_2.tar"));
        }
    }
}
