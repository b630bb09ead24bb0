namespace Prilatix.NorvoLix.Base.Firmware
{
    using System;
    using System.IO;
    using System.Security.AccessControl;
    using System.Security.Principal;
    using System.Collections.Generic;

    public class RdUpdateReportManager
    {
        public static IEnumerable<String> AvailableLogfiles
        {           
            get
            {
                // create folder if not exists
                if (!Directory.Exists(RdSpecialFolder.LogPath))
                {
                    Directory.CreateDirectory(RdSpecialFolder.LogPath);
                }

                return Directory.GetFiles(RdSpecialFolder.LogPath);
            }
        }

        /// <summary>
        /// Load currently read file
        /// </summary>
        public static String GetLogFile(String fileName)
        {
            // read log
            FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            using (StreamReader reader = new StreamReader(stream))
            {
                var result = reader.ReadToEnd();
                reader.Close();
                stream.Close();
                return result;
            }
        }
    }

    public class RdUpdateReport
    {       
        #region construction 

        /// <summary>
        /// construktor create new log file
        /// </summary>
        public RdUpdateReport()
        {
            this.Enable = true; 

            // create folder if not exists
            if (!Directory.Exists(RdSpecialFolder.LogPath))
            {
                Directory.CreateDirectory(RdSpecialFolder.LogPath);
            }
        }
        #endregion

        /// <summary>
        /// Update Sucess or not
        /// </summary>
        public bool Success { get; set; }

        private String _identNumber = null;

        /// <summary>
        /// Log file name 
        /// </summary>
        public String FirmwareFileName { get; private set; }


        /// <summary>
        /// select the ident
        /// </summary>
        public string IdentNumber
        {
            get { return this._identNumber; }
            set
            {
                this._identNumber = value;
                this.FirmwareFileName =
                    Path.Combine(RdSpecialFolder.LogPath, "update" + this.IdentNumber + ".txt");
            }
        }

        public void SetDeviceInfo(string deviceName, string identCode, string orderNo, Version fwVersion, Version swVersion,
            string family, string variant, string revision)
        {
            this.DeviceName = deviceName;
            this.IdentNumber = identCode;
            this.ArticelNumber = orderNo;
            this.BeforFirmwareVersion = fwVersion;
            this.BeforSoftwareVersion = swVersion;
            this.AppendSeparator();
            this.AppendLogEntry("Sollelin Name={0} Ident={1} Article={2} OS={3} APP={4} Family={5} Variant={6} Revision={7}", new object[] { DeviceName, this.IdentNumber, ArticelNumber, BeforFirmwareVersion, BeforSoftwareVersion, family, variant, revision });
       }


        public String ArticelNumber { get; set; }
        

        /// <summary>
        /// Update object name / sollelin+Ident 
        /// </summary>
        public String DeviceName { get; set; }


        /// <summary>
        /// the time of update
        /// </summary>
        public DateTime BeginUpdateTime { get; set; }

        /// <summary>
        /// the needed time while update
        /// </summary>
        public TimeSpan UpdateDuration { get; set; }


        /// <summary>
        /// software update performed is done
        /// </summary>
        public bool IsSoftwareUpdateDone { get; set; }


        /// <summary>
        /// software version before update
        /// </summary>
        public System.Version BeforSoftwareVersion { get; set; }


        /// <summary>
        /// software version after update
        /// </summary>
        public System.Version AfterSoftwareVersion { get; set; }


        /// <summary>
        /// firmware update performed
        /// </summary>
        public bool IsFirmwareUpdateDone { get; set; }


        /// <summary>
        /// firmware versio before update
        /// </summary>
        public System.Version BeforFirmwareVersion { get; set; }


        /// <summary>
        /// firmware version after update
        /// </summary>
        public System.Version AfterFirmwareVersion { get; set; }
    
        /// <summary>
        /// Write log file 
        /// </summary>
        public bool AppendLogEntry(String message, params object[] args)
        {
            // cancel if no file names
            if (this.IdentNumber == null || !this.Enable)
            {
                return false;
            }

            // write log
            FileStream stream = new FileStream(this.FirmwareFileName, FileMode.Append, FileAccess.Write, FileShare.Read);
            using (StreamWriter writer = new StreamWriter(stream))
            {
                writer.WriteLine(DateTime.Now.ToLongTimeString() + " " + string.Format(message, args));
            }

            stream.Close();

            // Add security rule to file 
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                var fs = File.GetAccessControl(FirmwareFileName);
                fs.AddAccessRule(new FileSystemAccessRule(
                   new SecurityIdentifier(WellKnownSidType.WorldSid, null),
                   FileSystemRights.Write,
                   AccessControlType.Allow));
                File.SetAccessControl(FirmwareFileName, fs);
            }

            return true;
        }


        /// <summary>
        /// Load currently read file
        /// </summary>
        public string GetLog()
        {
            return File.ReadAllText(this.FirmwareFileName);
        }

        /// <summary>
        /// Write separator to file
        /// </summary>
        public bool AppendSeparator()
        {
            // cancel if no file names
            if (this.IdentNumber == null || !this.Enable)
            {
                return false;
            }

            // write log
            using (StreamWriter sw = File.AppendText(this.FirmwareFileName))
            {
                sw.WriteLine("\n___________________________{0}____________________________", DateTime.Now.ToShortDateString());
               
            }
            // Add security rule to file
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                FileSecurity fs = File.GetAccessControl(FirmwareFileName);
                fs.AddAccessRule(new FileSystemAccessRule(
                    new SecurityIdentifier(WellKnownSidType.WorldSid, null),
                    FileSystemRights.Write,
                    AccessControlType.Allow));
                File.SetAccessControl(FirmwareFileName, fs);
            }

            return true;
        }

        /// <summary>
        /// Gets or set the independent state when log is enable or not 
        /// </summary>
        public bool Enable { get; set; }
    }
}
