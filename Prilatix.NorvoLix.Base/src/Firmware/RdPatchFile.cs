namespace Prilatix.NorvoLix.Base.Firmware
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;

    /// <summary>Class represents a rdFirmwarUpdate file (*.tar)</summary>
    public class RdPatchFile : RdFileBase
    {
        #region properties

        public RdPatchFile(String filepath)
            :  base(filepath)
        {
        }

        /// <summary>
        /// Patch files are always visible
        /// </summary>
        public override bool IsVisible
        {
            get { return true; }
            set { }
        }
        #endregion

        #region members

        /// <summary>
        /// Get update commands form srcypt
        /// </summary>
        public List<String> GetCommands()
        {
            // get info file (ftw)
            MemoryStream tarStream = this.GetTarFile(RdPatchFile.patchFile, false);
            List<String> commands = new List<string>();

            // Read lines from file
            using (StreamReader reader = new StreamReader(tarStream, Encoding.ASCII))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    commands.Add(line);
                }
            }
            tarStream.Close();
            return commands;
        }

        public override String ToString()
        {
            return this.InfoDataFileName;
        }
        #endregion
    }
}
