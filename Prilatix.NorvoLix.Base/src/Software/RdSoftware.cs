using Prilatix.NorvoLix.Base.Firmware;
using System.Linq;
using System.IO;

namespace Prilatix.NorvoLix.Base.Software
{
    public class RdSoftware : RdFileBase
    {
        #region Variables

        private RdFirmwarePersistenceEnrty softwarePerEntry;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor generates a Firmware from a given tar file.
        /// </summary>
        /// <param name="filepath"></param>
        public RdSoftware(string filepath) : base(filepath)
        {
            FileFullPath = filepath;
            softwarePerEntry = new RdFirmwarePersistenceEnrty(InfoDataFileName);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Copies the actual file to the given destination. After copy the FileFullPath will be set to the new destination.
        /// </summary>
        /// <param name="destinationDir"></param>
        public void CopyTo(string destinationDir)
        {
            // This method hides the base one, so a call through an RdFileBase reference does not
            // set IsLocalFile.
            base.CopyTo(destinationDir);
            // Set only after base.CopyTo returns, so a failed copy leaves the flag unchanged.
            IsLocalFile = true;
        }

        /// <summary>
        /// look for release notes file in software archive folder. the last match for the given language will be used. returns Text of release notes.
        /// </summary>
        /// <param name="language"></param>
        /// <returns></returns>
        public override string GetReleaseNotes(string language)
        {
            if (InfoDataFileName == null || InfoDataFileName.Length == 0) return null;

            string[] fileList;

            // The language-specific file is tried first, then ReleaseNotes.txt in the same folder.
            fileList = Directory.GetFiles(RdSpecialFolder.SoftwareArchivePath, "ReleaseNotes_" + language + ".txt");
            if (fileList.Length > 0 && File.Exists(fileList.Last()))
                return File.ReadAllText(fileList.Last());

            //look for default
            fileList = Directory.GetFiles(RdSpecialFolder.SoftwareArchivePath, "ReleaseNotes.txt");
            if (fileList.Length > 0 && File.Exists(fileList.Last()))
                return File.ReadAllText(fileList.Last());

            // When neither file is found, this fixed text is returned instead of null, so null
            // only ever means InfoDataFileName is null or empty.
            return "ReleaseNotesContent";
        }

        /// <summary>
        /// Returns the Release notes from the path by a given version. Is a vital method because Release Notes are stored in their corresponding folder 
        /// not inside the the *.tar.
        /// </summary>
        /// <param name="latestVersion"></param>
        /// <param name="language"></param>
        /// <returns></returns>
        public string GetReleaseNotes(System.Version latestVersion, string language)
        {
            // For example, version 2.1.0 gives "NorvoLix_V2.1.0", a subfolder of the software
            // archive path.
            string versionString = string.Format("NorvoLix_V{0}", latestVersion);
            string[] fileList;
            string pathToLatestVersionFolder = Path.Combine(RdSpecialFolder.SoftwareArchivePath, versionString);
            // Returns null before any directory is read when InfoDataFileName is null or empty.
            if (InfoDataFileName == null || InfoDataFileName.Length == 0) return null;

            // Directory.GetFiles throws DirectoryNotFoundException if no folder exists for this
            // version.
            fileList = Directory.GetFiles(pathToLatestVersionFolder, "ReleaseNotes_" + language + ".txt");
            if (fileList.Length > 0 && File.Exists(fileList.Last()))
                return File.ReadAllText(fileList.Last());

            //look for default
            fileList = Directory.GetFiles(pathToLatestVersionFolder, "ReleaseNotes.txt");
            if (fileList.Length > 0 && File.Exists(fileList.Last()))
                return File.ReadAllText(fileList.Last());

            return "ReleaseNotesContent";
        }

        #endregion
    }
}
