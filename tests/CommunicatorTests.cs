/*
 * Tests NorvoLixCommunicator's device and licence storage, its firmware archive and its use of the
 * download portal, all in folders under one temporary directory for the whole run. Every test's
 * constructor points FilesAndFolders and RdSpecialFolder at the same paths before touching the
 * singleton Instance. The portal test runs the communicator in a second application domain with
 * its own configuration file and reads its results back through the domain's named data slots.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Xml.Serialization;
using Prilatix.NorvoLix.Base;
using Prilatix.NorvoLix.Communication;
using Prilatix.NorvoLix.Model.Devices;
using Stubs.DownloadPortal;
using Xunit;

namespace Prilatix.Tests
{
    /// <summary>NorvoLixCommunicator.Instance keeps the folders it was made with, so one folder serves the whole run.</summary>
    [Collection("RdSpecialFolder")]
    public class CommunicatorTests
    {
        /// <summary>
        /// Static, so each instance (one per test) uses the folder the singleton was first created
        /// with.
        /// </summary>
        private static readonly string Dir = Path.Combine(Path.GetTempPath(), "comm-" + Guid.NewGuid().ToString("N"));

        public CommunicatorTests()
        {
            UseFolders(Dir);
        }

        /// <summary>
        /// Only the offline devices folder is created here; the archive folders are left to the
        /// code that uses them.
        /// </summary>
        private static void UseFolders(string dir)
        {
            FilesAndFolders.OFFLINE_DEVICES_DIRECTORY = Path.Combine(dir, "OfflineDevices");
            FilesAndFolders.LICENSE_FILE = Path.Combine(dir, "License.lic");
            RdSpecialFolder.FirmwareArchivePath = Path.Combine(dir, "Firmware");
            RdSpecialFolder.SoftwareArchivePath = Path.Combine(dir, "Software");
            Directory.CreateDirectory(FilesAndFolders.OFFLINE_DEVICES_DIRECTORY);
        }

        [Fact]
        public void SavedDeviceLoadsBackFromBothFilesAndIsDiscoveredOffline()
        {
            var communicator = NorvoLixCommunicator.Instance;
            var device = new Minichiller { SerialNumber = "3312345678", Name = "Lab" };
            Assert.True(communicator.SaveDevice(device));
            // The XML bytes are copied into a new MemoryStream positioned at its start, ready for
            // the serializer below.
            var xml = new MemoryStream(communicator.GetDeviceAsXmlString(device).ToArray());

            // The device comes back three ways: from the saved file, from the saved XML, and by
            // deserializing the XML as the base CoolingDevice; each must still be a Minichiller
            // with the saved name.
            foreach (var copy in new[] { communicator.LoadDevice("3312345678"), communicator.LoadDeviceFromXml("3312345678"), new XmlSerializer(typeof(CoolingDevice)).Deserialize(xml) })
                Assert.Equal("Lab", Assert.IsType<Minichiller>(copy).Name);
            Assert.Equal("Lab", Assert.Single(communicator.Discover(CommunicationMode.Offline, false), d => d.SerialNumber == "3312345678").Name);
        }

        [Fact]
        public void StoredLicenceLoadsBackAndAMissingFileGivesAnEmptyOne()
        {
            var communicator = NorvoLixCommunicator.Instance;
            // Deleting first keeps the test independent of a licence stored by an earlier test;
            // File.Delete does nothing when the file is absent.
            File.Delete(FilesAndFolders.LICENSE_FILE);
            Assert.Null(communicator.LoadLicense().Key);

            Assert.True(communicator.StoreLicense(new License { UserName = "service", Key = "A1B2" }));
            Assert.Equal("A1B2", communicator.LoadLicense().Key);
        }

        [Fact]
        public void FirmwareThatDoesNotVerifyIsRefusedAndNotListed()
        {
            var communicator = NorvoLixCommunicator.Instance;
            const string name = "unit_sollelin_upg_9.9.tar";
            string package = Path.Combine(Dir, name);
            // Plain text under a .tar name is not a valid package.
            File.WriteAllText(package, "no firmware package");

            communicator.AddFirmwareToArchive(package);
            Assert.False(File.Exists(Path.Combine(RdSpecialFolder.FirmwareArchivePath, name)));

            // Copying the file in directly checks that a refresh also refuses it and removes it
            // from the folder.
            File.Copy(package, Path.Combine(RdSpecialFolder.FirmwareArchivePath, name));
            communicator.RefreshFirmwareArchive();
            Assert.Empty(communicator.AvailableFirmwares);
            Assert.False(File.Exists(Path.Combine(RdSpecialFolder.FirmwareArchivePath, name)));
        }

        /// <summary>
        /// The portal address is read from the configuration file, so the communicator runs in an
        /// application domain of its own whose configuration points at the stand-in.
        /// </summary>
        [Fact]
        public void SoftwareUpdatesAndReleaseNotesComeFromTheDownloadPortalWhichCountsFirmwareUpdates()
        {
            string portal = Path.Combine(Dir, "portal");
            Directory.CreateDirectory(Path.Combine(portal, "norvolix_update"));
            Directory.CreateDirectory(Path.Combine(portal, "norvolix_releasenotes", "NorvoLix_V2.0.0"));
            File.WriteAllText(Path.Combine(portal, "norvolix_update", "NorvoLix_V2.0.0.zip"), "setup");
            File.WriteAllText(Path.Combine(portal, "norvolix_releasenotes", "NorvoLix_V2.0.0", "ReleaseNotes.txt"), "notes");
            Directory.CreateDirectory(Path.Combine(portal, "blueeplus_firmware"));
            File.WriteAllText(Path.Combine(portal, "blueeplus_firmware", "unit_sollelin_upg_3.0.tar"), "package");
            // Binding to port 0 lets the system choose a free port, which is released again so the
            // DownloadPortal can listen on it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string config = Path.Combine(Dir, "portal.config");
            // The configuration sets the DownloadPortalAddress app setting to the loopback address
            // and that port.
            File.WriteAllText(config, "<configuration><appSettings><add key=\"DownloadPortalAddress\" value=\"http://127.0.0.1:" + port + "\" /></appSettings></configuration>");

            using (new DownloadPortal(portal, port))
            {
                // The new domain loads the test assembly from the same folder but reads the
                // configuration file written above instead of the test runner's.
                var domain = AppDomain.CreateDomain("portal", null, new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(typeof(CommunicatorTests).Assembly.Location), ConfigurationFile = config });
                try
                {
                    // An app subfolder of its own gives the singleton created in the new domain
                    // separate archive folders.
                    domain.SetData("dir", Path.Combine(Dir, "app"));
                    // DoCallBack runs the static method inside the new domain, which leaves its
                    // results as named data slots.
                    domain.DoCallBack(DownloadSoftware);
                    // The three unit types share one firmware list, so its one package counts three times.
                    Assert.Equal(new object[] { 1, true, 0, new[] { "2.0.0" }, 3 }, new[] { "before", "downloaded", "after", "updates", "firmware" }.Select(domain.GetData));
                }
                finally
                {
                    // Unloading in finally releases the domain even when the assertion fails.
                    AppDomain.Unload(domain);
                }
            }
            // The release notes downloaded inside the unloaded domain stay on disk.
            Assert.Equal("notes", File.ReadAllText(Path.Combine(Dir, "app", "Software", "NorvoLix_V2.0.0", "ReleaseNotes.txt")));
        }

        /// <summary>
        /// Runs inside the second domain: the folders are set before Instance is first used there,
        /// and every result is stored under a name so that only plain values cross back, namely
        /// counts, a flag and a string array.
        /// </summary>
        private static void DownloadSoftware()
        {
            var domain = AppDomain.CurrentDomain;
            UseFolders((string)domain.GetData("dir"));
            var communicator = NorvoLixCommunicator.Instance;
            domain.SetData("before", communicator.AvailableSoftwareDownloads());
            domain.SetData("downloaded", communicator.DownloadSoftwareFiles(false));
            domain.SetData("after", communicator.AvailableSoftwareDownloads());
            domain.SetData("updates", communicator.AvailableSoftwareUpdates.Keys.ToArray());
            domain.SetData("firmware", communicator.FirmwareUpdateCountWithoutDevice());
        }
    }
}
