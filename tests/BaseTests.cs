/*
 * Exercises the base library's logging, update reports, firmware and software archives, firmware
 * persistence, compatibility checks and the serializable dictionary, each test against files under
 * a temporary folder of its own. xUnit builds a new instance for every test, so the constructor
 * points the static RdSpecialFolder log, firmware and software paths into that test's folder, and
 * Dispose deletes the folder with everything in it. Since those paths are static, classes that
 * also set them share one collection and so run one after another rather than redirecting each
 * other. Tar packages made by WriteTar feed the firmware archive tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Xml.Serialization;
using ICSharpCode.SharpZipLib.Tar;
using Prilatix.Base.ExtendedContainer;
using Prilatix.NorvoLix.Base;
using Prilatix.NorvoLix.Base.Diagnostics;
using Prilatix.NorvoLix.Base.Firmware;
using Prilatix.NorvoLix.Base.Software;
using Xunit;

namespace Prilatix.Tests
{
    /// <summary>Tests that point RdSpecialFolder at their own folders share this collection.</summary>
    [Collection("RdSpecialFolder")]
    public class BaseTests : IDisposable
    {
        /// <summary>
        /// A GUID in "N" format (32 hex digits, no dashes) makes the folder name unique per
        /// instance, so one test never sees another's files.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "base-" + Guid.NewGuid().ToString("N"));

        public BaseTests()
        {
            Directory.CreateDirectory(_dir);
            // Only the paths are set here; the Log, Firmware and Software subfolders are not
            // created, so each test either creates the one it needs or writes there only after
            // constructing the archive over it.
            RdSpecialFolder.LogPath = Path.Combine(_dir, "Log");
            RdSpecialFolder.FirmwareArchivePath = Path.Combine(_dir, "Firmware");
            RdSpecialFolder.SoftwareArchivePath = Path.Combine(_dir, "Software");
        }

        public void Dispose()
        {
            // The recursive delete also removes whatever the archives and the report manager wrote
            // below the folder.
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// Opens with FileShare.ReadWrite so the file can be read while a logger still holds it
        /// open for writing; File.ReadAllText shares only reading and would fail then.
        /// </summary>
        private static string ReadShared(string path)
        {
            using (var reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                return reader.ReadToEnd();
        }

        [Fact]
        public void LoggerWritesTheRollingFileThatLog4netXmlNames()
        {
            // A fresh GUID as the message keeps the check independent of earlier runs, since this
            // log lies in the application's base folder and not under _dir.
            string marker = Guid.NewGuid().ToString();
            this.GetLogger("Test").Info(marker);

            Assert.Contains(marker, ReadShared(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "NorvoLix.log")));
        }

        [Theory]
        [InlineData(LogFileMode.On)]
        [InlineData(LogFileMode.Off)]
        [InlineData(LogFileMode.Encryted)]
        public void LogFileWritesLinesInItsMode(LogFileMode mode)
        {
            string path = Path.Combine(_dir, "log.txt");
            // The format arguments are applied, so "value {0}" with 42 is expected to appear as
            // "value 42".
            new LogFile(path) { Mode = mode }.WriteLine("value {0}", 42);

            // Splitting on both CR and LF with empty entries removed gives one element per line
            // whatever newline is written; an empty file gives an empty array.
            string[] lines = ReadShared(path).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            // Off writes nothing, On writes the plain line, and the third mode writes one line
            // starting with "::=" that LogFile.Decrypt turns back into the plain text.
            if (mode == LogFileMode.Off)
                Assert.Empty(lines);
            else if (mode == LogFileMode.On)
                Assert.Equal("value 42", Assert.Single(lines));
            else
            {
                Assert.StartsWith("::=", Assert.Single(lines));
                Assert.Equal("value 42", LogFile.Decrypt(lines[0]));
            }
        }

        [Fact]
        public void UpdateReportIsAppendedThenListedAndReadBack()
        {
            var report = new RdUpdateReport();
            // These values reappear in the report header: the check below expects the two Version
            // objects as 1.2 and 3.4, and the last three strings as Family, Variant and Revision.
            report.SetDeviceInfo("Blue e+", "4711", "3311500", new Version(1, 2), new Version(3, 4), "1", "2", "3");
            Assert.True(report.AppendLogEntry("step {0} done", 5));

            // The log folder starts empty, so exactly one file must be listed, under the name the
            // report gives as FirmwareFileName.
            string file = Assert.Single(RdUpdateReportManager.AvailableLogfiles);
            Assert.Equal(report.FirmwareFileName, file);
            string log = RdUpdateReportManager.GetLogFile(file);
            Assert.Contains("Sollelin Name=Blue e+ Ident=4711 Article=3311500 OS=1.2 APP=3.4 Family=1 Variant=2 Revision=3", log);
            // The leading space belongs to the expectation: the entry text follows other text on
            // its line, with the argument 5 formatted in.
            Assert.Contains(" step 5 done", log);
        }

        /// <summary>
        /// Writes a tar archive holding the given names and bytes in the given order. Each header's
        /// Size must equal the number of bytes written before CloseEntry, because the entry is
        /// padded to whole blocks from that size; disposing the stream finishes the archive and
        /// closes the file.
        /// </summary>
        internal static void WriteTar(string path, params KeyValuePair<string, byte[]>[] entries)
        {
            using (var tar = new TarOutputStream(File.Create(path), Encoding.ASCII))
            {
                foreach (var entry in entries)
                {
                    TarEntry header = TarEntry.CreateTarEntry(entry.Key);
                    header.Size = entry.Value.Length;
                    tar.PutNextEntry(header);
                    tar.Write(entry.Value, 0, entry.Value.Length);
                    tar.CloseEntry();
                }
            }
        }

        [Fact]
        public void FirmwareArchiveRefusesAndRemovesAPackageWhoseSignatureDoesNotVerify()
        {
            string archivePath = RdSpecialFolder.FirmwareArchivePath;
            var archive = new RdFirmwareArchiv(archivePath);
            const string name = "unit_sollelin_upg_1.0.tar";
            var info = new KeyValuePair<string, byte[]>("info.txt", Encoding.ASCII.GetBytes("FILENAME=" + name + "\nFILE_PARSER_VERSION=1\n"));
            // The package holds info.txt and info.sig, and the test expects its signature check to
            // fail.
            var signature = new KeyValuePair<string, byte[]>("info.sig", new byte[256]);

            // The package is built outside the archive folder so that AddFirmware has to bring it
            // in; a null result means it was refused, and no copy may be left behind.
            string outside = Path.Combine(_dir, name);
            WriteTar(outside, info, signature);
            Assert.Null(archive.AddFirmware(outside));
            Assert.False(File.Exists(Path.Combine(archivePath, name)));

            // A package put straight into the folder bypasses AddFirmware, so Refresh must check
            // it too: it is neither listed nor kept, while the release notes file beside it stays,
            // as the final folder listing shows.
            File.Copy(outside, Path.Combine(archivePath, name));
            File.WriteAllText(Path.Combine(archivePath, "unit_sollelin_upg_1.0_Release_Notes.txt"), "notes");
            archive.Refresh();
            Assert.Empty(archive.AvailableFirmwares);
            Assert.Equal(new[] { "unit_sollelin_upg_1.0_Release_Notes.txt" }, Directory.GetFiles(archivePath).Select(Path.GetFileName));
        }

        [Fact]
        public void FirmwareCacheFilesThatFailToLoadAreWrittenAgain()
        {
            // The folder is created here because this test builds no archive object that would
            // create it.
            Directory.CreateDirectory(RdSpecialFolder.FirmwareArchivePath);
            // Both the cache file and the per-package file hold text that is not XML, so the first
            // Load reports failure.
            File.WriteAllText(Path.Combine(RdSpecialFolder.FirmwareArchivePath, "FirmwareCache.xml"), "not xml");
            File.WriteAllText(Path.Combine(RdSpecialFolder.FirmwareArchivePath, "unit_upg_1.0.xml"), "not xml");

            Assert.False(new RdFirmwarePersistence().Load());
            // Save replaces the broken cache with one that a new instance loads.
            new RdFirmwarePersistence().Save();
            Assert.True(new RdFirmwarePersistence().Load());
            // The entry's constructor saves itself over a file that does not load.
            new RdFirmwarePersistenceEnrty("unit_upg_1.0.tar");
            // The second entry then loads from the file the first one wrote.
            new RdFirmwarePersistenceEnrty("unit_upg_1.0.tar").Load();
        }

        [Fact]
        public void AnUpdateIsNecessaryOnlyWhereItIsNewerThanTheUnit()
        {
            var compatibility = new RdFirmwareCompatibility { SoftwareVersion = new Version(2, 0, 0), FirmwareVersion = new Version(1, 0, 0) };

            // With 2.0.0 and 1.0.0 as the last two arguments, equal to the object's own versions,
            // the result is compatible but not necessary; with 1.9.0 instead, older than the
            // object's 2.0.0, it becomes necessary.
            compatibility.CheckCompatibility(false, 1, 1, 1, 0, new Version(1, 0, 0), "id", new Version(2, 0, 0), new Version(1, 0, 0));
            Assert.True(compatibility.IsCompatible);
            Assert.False(compatibility.IsNecessary);
            compatibility.CheckCompatibility(false, 1, 1, 1, 0, new Version(1, 0, 0), "id", new Version(1, 9, 0), new Version(1, 0, 0));
            Assert.True(compatibility.IsNecessary);
        }

        [Fact]
        public void SoftwareArchiveListsNorvoLixUpdatesWithTheirReleaseNotes()
        {
            string path = RdSpecialFolder.SoftwareArchivePath;
            var archive = new RdSoftwareArchive(path);
            // Other_V9.0.zip does not match the NorvoLix pattern and is left out; the folder named
            // like the zip without its extension holds that update's release notes.
            File.WriteAllText(Path.Combine(path, "NorvoLix_V2.1.0.zip"), "setup");
            File.WriteAllText(Path.Combine(path, "Other_V9.0.zip"), "other");
            Directory.CreateDirectory(Path.Combine(path, "NorvoLix_V2.1.0"));
            File.WriteAllText(Path.Combine(path, "NorvoLix_V2.1.0", "ReleaseNotes_de.txt"), "Hinweise");
            File.WriteAllText(Path.Combine(path, "NorvoLix_V2.1.0", "ReleaseNotes.txt"), "notes");

            archive.RefreshAvailableUpdates(UpdateFileNamePattern.NorvoLix);

            // The key is the version text taken from the file name and the value points at the zip
            // file.
            var update = Assert.Single(archive.AvailableUpdates);
            Assert.Equal("2.1.0", update.Key);
            Assert.Equal(Path.Combine(path, "NorvoLix_V2.1.0.zip"), update.Value.InfoDataSoftwareFile);
            // The language file ReleaseNotes_de.txt is returned for "de"; "fr" has no file of its
            // own, so the plain ReleaseNotes.txt is returned.
            Assert.Equal("Hinweise", update.Value.GetReleaseNotes(new Version(2, 1, 0), "de"));
            Assert.Equal("notes", update.Value.GetReleaseNotes(new Version(2, 1, 0), "fr"));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void SoftwareDownloadFetchesTheFilesTheListsName(bool onlyReleaseNotes)
        {
            // The portal is a local folder reached through file URIs, so the download code runs
            // without any network.
            string source = Path.Combine(_dir, "portal");
            Directory.CreateDirectory(source);
            File.WriteAllText(Path.Combine(source, "setup.zip"), "setup");
            File.WriteAllText(Path.Combine(source, "notes.txt"), "notes");
            string uri(string file) => new Uri(Path.Combine(source, file)).AbsoluteUri;
            // The software list names the setup NorvoLix_V3.0.zip; the release notes list names a
            // path with a subfolder, which the download has to create.
            File.WriteAllText(Path.Combine(source, "sw.json"), "{ \"Items\": [ { \"LocalFileName\": \"NorvoLix_V3.0.zip\", \"Download\": \"" + uri("setup.zip") + "\" } ] }");
            File.WriteAllText(Path.Combine(source, "rl.json"), "{ \"Items\": [ { \"LocalFileName\": \"NorvoLix_V3.0/ReleaseNotes.txt\", \"Download\": \"" + uri("notes.txt") + "\" } ] }");
            string path = RdSpecialFolder.SoftwareArchivePath;
            var archive = new RdSoftwareArchive(path);

            // Before downloading, the one listed setup is missing from the archive, so one update
            // is counted.
            Assert.Equal(1, archive.CheckUpdates(true, uri("sw.json")));
            Assert.True(archive.Download(uri("sw.json"), uri("rl.json"), onlyReleaseNotes));

            Assert.Equal("notes", File.ReadAllText(Path.Combine(path, "NorvoLix_V3.0", "ReleaseNotes.txt")));
            // When only release notes are fetched the zip is not written, so it still counts as a
            // download and the archive lists no update; otherwise the zip is present, counts zero
            // and is listed as an available update.
            Assert.Equal(!onlyReleaseNotes, File.Exists(Path.Combine(path, "NorvoLix_V3.0.zip")));
            Assert.Equal(onlyReleaseNotes ? 1 : 0, archive.CheckUpdates(true, uri("sw.json")));
            Assert.Equal(onlyReleaseNotes ? 0 : 1, archive.AvailableUpdates.Count);
        }

        /// <summary>
        /// XmlSerializer needs a public root type with a public settable property, so the nested
        /// dictionary is wrapped here.
        /// </summary>
        public class Holder
        {
            public SerializableDictionary<DateTime, SerializableDictionary<string, double>> Values { get; set; }
        }

        [Fact]
        public void SerializableDictionaryRoundTripsThroughXmlAndBinary()
        {
            var inner = new SerializableDictionary<string, double> { { "T1", 21.5 }, { "T2", -3 } };
            // Non-string outer keys holding further dictionaries check that both the XML form and
            // the binary form carry keys and values of other types.
            var values = new SerializableDictionary<DateTime, SerializableDictionary<string, double>> { { new DateTime(2024, 5, 1, 12, 0, 0), inner } };

            var xml = new XmlSerializer(typeof(Holder));
            var text = new StringWriter();
            xml.Serialize(text, new Holder { Values = values });
            var fromXml = ((Holder)xml.Deserialize(new StringReader(text.ToString()))).Values;

            var binary = new BinaryFormatter();
            var stream = new MemoryStream();
            binary.Serialize(stream, values);
            stream.Position = 0;
            var fromBinary = (SerializableDictionary<DateTime, SerializableDictionary<string, double>>)binary.Deserialize(stream);

            // Each copy must hold exactly one entry at the original time, whose inner dictionary
            // equals the original entry by entry.
            foreach (var copy in new[] { fromXml, fromBinary })
                Assert.Equal(inner, Assert.Single(copy, p => p.Key == new DateTime(2024, 5, 1, 12, 0, 0)).Value);
        }
    }
}
