/*
 * Builds a shared list of this vendor's serial-port USB devices by running the Windows wmic tool
 * and parsing its output. Refresh empties the list, gets wmic's lines from
 * GetUsbDeviceDescriptions, and keeps each line that UsbDeviceFromWmciOutputLine turns into a
 * UsbDevice. The List property scans only on its first read.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;

namespace Prilatix.USB
{
    public static class UsbConnector
    {
        private static bool firstCall = true;

        //no lock, since firstCall should run only once at a time
        public static List<UsbDevice> List
        {
            get
            {
                if (UsbConnector.firstCall)
                    UsbConnector.Refresh();
                // Refresh changes this same instance in place, so a list already handed out shows
                // later rescans.
                return UsbConnector._list;
            }
        }

        private static readonly List<UsbDevice> _list = new List<UsbDevice>();

        public static void Refresh()
        {
            // Cleared first so a rescan keeps no stale entries; on other platforms the list stays
            // empty.
            _list.Clear();
            firstCall = false;
            Console.WriteLine("Scan devices...");
            //http://www.mono-project.com/FAQ:_How_to_determine_which_platform_your_code_is_running_on
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                Console.WriteLine("Enviroment: " + Environment.OSVersion.Platform.ToString());
                List<string> result = new List<string>(GetUsbDeviceDescriptions());
                foreach (string line in result)
                {
                    UsbDevice ud;
                    //Try convert device description to UsbDevice
                    if (UsbDeviceFromWmciOutputLine(line, out ud))
                    {
                        _list.Add(ud);
                    }
                }
            }
            else
            {
                Console.WriteLine("Plattform {0} not supported", Environment.OSVersion.Platform);
            }
        }
        /// <summary>
        /// Savely fetch usb devices
        /// "Win32_PnPEntity" List win32 devices
        /// </summary>
        /// <returns>all usb device line descriptions</returns>
        private static IEnumerable<string> GetUsbDeviceDescriptions()
        {
            //Run WMIC command
            Process proc = new Process()
            {//http://stackoverflow.com/questions/917427/getting-the-output-of-a-process-started-using-processstartinfo
                StartInfo =
                    {
                        UseShellExecute = false,
                        RedirectStandardOutput = true,
                        FileName = "wmic",
                        Arguments = "path win32_pnpentity get caption, deviceId",
                        CreateNoWindow = true
                    }
            };
            // Output is split on "\r\r\n" and empty lines are dropped; the header line stays and
            // is later rejected because it has no COM port.
            proc.Start();
            //https://msdn.microsoft.com/en-us/library/system.diagnostics.process.standardoutput%28v=vs.110%29.aspx
            IEnumerable<string> a = proc.StandardOutput.ReadToEnd()
                .Split(new[] { "\r\r\n" }, StringSplitOptions.None)
                .Where(l => !string.IsNullOrEmpty(l));
            // Waiting only after all output is read keeps wmic from blocking on a full output
            // pipe.
            proc.WaitForExit();
            proc.Dispose();
            return a;
        }

        /// <summary>
        /// Columns are separated by two or more spaces. Any parse error is swallowed, leaving false
        /// and a null device.
        /// </summary>
        public static bool UsbDeviceFromWmciOutputLine(string wmciLine, out UsbDevice usbDevice)
        {
            usbDevice = null;
            try
            {
                // https://en.wikibooks.org/wiki/C_Sharp_Programming/Regular_Expressions/Regexes_and_Regex_Classes
                string[] words = Regex.Split(wmciLine, @"\s{2,}");
                //Get Values from Description

                // COM-Port
                string[] ary = Regex.Split(words[0], @"(.*?)(\()(COM[1-9][0-9]?[0-9]?|2[0-4][0-9]|25[0-6])(\))");
                // For "USB Serial Device (COM3)" the split gives an empty prefix, "USB Serial
                // Device ", "(", "COM3", ")" and an empty suffix; no match or two matches give
                // another count.
                if (ary.Length != 6)
                    return false;
                // Drops the "COM" prefix, so "COM3" gives 3.
                int comPort = Int32.Parse(ary[3].Substring(3));
                string portName = ary[3];
                string portDescription = ary[1].Trim();
                ary = null;

                // VendorID and DeviceID
                ary = Regex.Split(words[1], @"(.*?)([_])(.*?)(&)(.*?)([_])(.*?)(\\)(.*?)");
                // For "USB\VID_AAAA&PID_BBBB\x" the nine groups plus the empty prefix and the
                // trailing text make 11 parts, with the vendor hex in ary[3] and the product hex
                // in ary[7].
                if (ary.Length != 11)
                    return false;
                //Check vendor id
                PrilatixVendorID vendorId = (PrilatixVendorID)(Convert.ToInt16(ary[3], 16));
                PrilatixDeviceID deviceId = (PrilatixDeviceID)(Convert.ToInt16(ary[7], 16));
                // Only the vendor is checked; any product id is kept.
                if (vendorId != PrilatixVendorID.ID)
                    return false;

                usbDevice = new UsbDevice(comPort, portName, portDescription, vendorId, deviceId);
                return true;
            }
            catch
            {
                //e.g. Index out of bounds
                //Ignore and try next device
                return false;
            }
        }
    }
}
