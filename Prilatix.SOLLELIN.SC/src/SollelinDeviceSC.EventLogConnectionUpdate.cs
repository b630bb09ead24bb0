/*
 * Reads a cooling unit's event log over the connection Con, opens the connection and waits until
 * the unit reports valid data, and uploads controller or display software in 256-byte chunks.
 * LoadEventLog reads 32 sections of eight slots through ReadEntireEventlogSection, which reports
 * each read's outcome in the shared field SC_ReadEventlogSectionState. It then rotates the slots
 * into ring order and dates them around the last reboot. RunUpdate calls uploadUpdateFile, which
 * picks a partition image and passes it to uploadFile; uploadFile then runs a command and state
 * handshake through the per-device helpers, followed by a restart and WaitForReboot. All progress
 * goes through RefreshSollelinUpdateState into the _update fields, ReportUpdate and
 * WriteUpdateLog, which fills Report.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Collections.Generic;


using Prilatix.NorvoLix.Base;
using Prilatix.NorvoLix.Base.Firmware;
using Prilatix.NorvoLix.Base.Diagnostics;
using Prilatix.NorvoLix.Model.Devices;


namespace Prilatix.SOLLELIN.SC
{
	public partial class SollelinDeviceSC : AbstractSOLLELINCoolingDevice
	{
        #region EventLog
        /// <summary>
        /// Reads one eight-entry section into timestamps and codes, and leaves the outcome in
        /// SC_ReadEventlogSectionState for the caller. With retry false it first selects section i
        /// and sends cmd. With retry true it only reads the page again, which gives the device more
        /// time to fill it without repeating the request. The arrays are returned whatever the
        /// outcome.
        /// </summary>
        private Tuple<uint[], ushort[]> ReadEntireEventlogSection(int i, SC_LogTypeCMD cmd, bool retry = false)
        {
            if (!retry)
            {
                SelectEnventlogSection.Commit(Con, i);
                EventlogCMD.Commit(Con, cmd, true);
            }

            uint[] timestamps = new uint[8];
            ushort[] codes = new ushort[8];

            // A single Refresh fetches the whole page. The header, the entries and the counter
            // below all come from this one read.
            Eventlog_IR_Page.Refresh(Con);
         
            ushort[] tmp = (ushort[])Eventlog_IR_Page.ActualValue;

            try
            {

                // BlockCopy offsets and counts are in bytes. Byte 6 is tmp[3], so the eight 32-bit
                // timestamps come from tmp[3..18]. Byte 38 is tmp[19], so the eight codes come
                // from tmp[19..26]. A page shorter than 27 words makes the copy throw.
                Buffer.BlockCopy(tmp, 6, timestamps, 0, 8 * 4);
                Buffer.BlockCopy(tmp, 38, codes, 0, 8 * 2);
            }
            catch
            {
                throw new Exception("what?");
            }

            int j = 0;
            foreach (uint time in timestamps)
            {
                // Swaps the two 16-bit halves, because BlockCopy joins two registers in host byte
                // order. On a little-endian host, registers 0x1234 and 0x5678 arrive as 0x56781234
                // and become 0x12345678, so the first register ends up as the high word.
                uint t1 = (time & 0xFFFF0000) >> 16;
                uint t2 = (time & 0x0000FFFF) << 16;
                timestamps[j++] = t2 | t1;

            }


            // Header words: tmp[0] is the list size, tmp[1] echoes the command the device
            // processed, and tmp[2] echoes the section it returned. tmp[27] is compared with
            // ExpectedEventlogUpdateCounter.
            ushort readListSize = tmp[0];
            SC_LogTypeCMD cmdprocessed = (SC_LogTypeCMD)tmp[1];
            ushort retSectionPos = tmp[2];
            ushort eventlogUpdatecounter = tmp[27];


            // The checks run in order, and the first that fails sets the state. A list size of 0
            // counts as busy. Any state other than success makes LoadEventLog read again, up to
            // three reads per section.
            if (readListSize == 0)
            {
                SC_ReadEventlogSectionState = SC_ReadSectionState.busy;
            }
            else if (retSectionPos != i)
            {
                SC_ReadEventlogSectionState = SC_ReadSectionState.wrongSection;
            }
            else if (cmdprocessed != cmd)
            {
                SC_ReadEventlogSectionState = SC_ReadSectionState.wrongCMD;
            }
            else if (eventlogUpdatecounter != ExpectedEventlogUpdateCounter)
            {
                SC_ReadEventlogSectionState = SC_ReadSectionState.wrongCnt;
                SC_ReadEventlogSectionState = SC_ReadSectionState.success;
            }
            else
            {
                SC_ReadEventlogSectionState = SC_ReadSectionState.success;
            }

            return new Tuple<uint[], ushort[]>(timestamps, codes);
        }

        /// <summary>
        /// Reads events (blockweise of size 8) until invalid data figures.
        /// </summary>
        /// <returns>Liste von Events</returns>
        public override List<Event> LoadEventLog()
        {
            Logger.GetLogger(this, "LoadEventLog").Debug("Loading events...");
            SC_LogTypeCMD readCmd = SC_LogTypeCMD.Log1;
            List<Event> Events = new List<Event>();
            // Captured once, before any section is read. LastRebootTimeStamp is the absolute
            // anchor for entries that are not real-time and lie after the most recent reboot
            // event.
            DateTime rebootTimestamp = LastRebootTimeStamp;
            uint size;
            uint lastIndex = 0;
            uint firstIndex = 0;
            DateTime baseTimestamp = new DateTime(1970, 1, 1);

            try
            {
                // Resets the device's section read counter once before section 0. After that, each
                // section is addressed explicitly by index.
                ResetReadEventlogSectionCounter.Commit(Con, 1, true);
                // 32 sections of 8 slots give 256 slots. Slot 0 of section 0 carries the ring
                // position and is not an event.
                for (int i = 0; i < 32; i++)
                {
                    Tuple<uint[], ushort[]> ret = null;
                    SC_ReadEventlogSectionState = SC_ReadSectionState.notYetValidated;
                    // j counts down 3, 2, 1. Only the first try (j == 3) sends the select and the
                    // command. The loop ends early on success. After three failed reads, ret still
                    // holds the last read's data, and that data is used.
                    for (int j = 3; j > 0 && SC_ReadEventlogSectionState != SC_ReadSectionState.success; j--)
                    {
                        ret = ReadEntireEventlogSection(i, readCmd, j == 3 ? false : true);

                        if (SC_ReadEventlogSectionState == SC_ReadSectionState.success)
                        {
                            break;
                        }
                    }


                    for (int j = 0; j < 8; j++)
                    {
                        // The first slot gives the ring position: size is its code minus one, and
                        // both firstIndex and lastIndex derive from it. For example, code 10 gives
                        // size 9, lastIndex 8 and firstIndex 9. Code 1 gives size 0 and lastIndex
                        // 255, the highest slot.
                        if (j == 0 && i == 0)
                        {
                            uint firsttime = ret.Item1[j];
                            uint firstcode = ret.Item2[j];
                            size = firstcode - 1;
                            lastIndex = size == 0 ? (255) : size - 1;
                            firstIndex = size;
                        }
                        else if (ret.Item1[j] != uint.MaxValue && ret.Item2[j] != 255)
                        {
                            // Time word: bit 27 marks a real-time value counted in minutes from
                            // 1970-01-01, and bits 0..26 hold minutes. Code word: bits 0..7 hold
                            // the event code, bits 8..9 the severity, bit 10 service needed and
                            // bit 11 the list ID. For example, 0x0D05 gives code 5, severity 1,
                            // service needed true and listID 1.
                            bool isRealtime = (ret.Item1[j] & 0x08000000) != 0;
                            uint timeinmin = ret.Item1[j] & 0x07FFFFFF;

                            // The two branches build the same event and differ only in RealTime.
                            if (isRealtime)
                            {
                                Events.Add(new Event()
                                {
                                    Code = (EventCode)(ret.Item2[j] & 0xFF),
                                    severity = (ret.Item2[j] & 0x300) >> 8,
                                    serviceNeeded = Convert.ToBoolean((ret.Item2[j] & 0x400) >> 10),
                                    listID = ((ret.Item2[j] & 0x800) >> 11),
                                    RealTime = true,
                                    TimeInMin = (int)timeinmin
                                });
                            }
                            else
                            {
                                Events.Add(new Event()
                                {
                                    Code = (EventCode)(ret.Item2[j] & 0xFF),
                                    severity = (ret.Item2[j] & 0x300) >> 8,
                                    serviceNeeded = Convert.ToBoolean((ret.Item2[j] & 0x400) >> 10),
                                    listID = ((ret.Item2[j] & 0x800) >> 11),
                                    RealTime = false,
                                    TimeInMin = (int)timeinmin
                                });

                            }
                        }
                    }
                }
                // If the count equals lastIndex + 1, the ring is read from slot 0. Otherwise
                // reading starts at firstIndex and wraps to 0.
                if (Events.Count() == lastIndex + 1)
                    firstIndex = 0;

                List<Event> tempReversedEvents = new List<Event>();
                uint currentindex = firstIndex;
                // Rotates the list to start at currentindex. With 20 events and firstIndex 5, the
                // order is 5..19 then 0..4. Reversing it gives 4..0 then 19..5, so the entry just
                // before firstIndex comes first.
                for (int i = 0; i != Events.Count(); ++i)
                {
                    tempReversedEvents.Add(Events[(int)currentindex]);
                    ++currentindex;
                    if (currentindex >= Events.Count())
                    {
                        currentindex = 0;
                    }
                }
                tempReversedEvents.Reverse();

                bool beforeReboot = false;
                int rebootEventTimeStamp = 0;

                // Takes the minutes of the first system_reboot event in reversed order. If there
                // is no such event, the value stays 0 and later events are offset by nothing.
                foreach (var e in tempReversedEvents)
                {
                    if (e.Code == EventCode.system_reboot)
                    {
                        rebootEventTimeStamp = e.TimeInMin;
                        break;
                    }
                }

                // Entries up to and including the first reboot event are dated as current.
                // Real-time ones get epoch plus minutes, and the others get LastRebootTimeStamp
                // plus (TimeInMin − reboot minutes). For example, reboot minutes 100 and TimeInMin
                // 130 give rebootTimestamp + 30 min. After that point, only real-time entries get
                // a Timestamp. The others keep just a relative TimeSpan and are marked
                // BeforeReboot.
                foreach (Event e in tempReversedEvents)
                {

                    if (beforeReboot == false)
                    {
                        //ab jetzt Neustart... also ist RealTime bereits verfügbar!
                        if (e.RealTime)
                        {
                            e.Timestamp = baseTimestamp.AddMinutes(e.TimeInMin);
                        }
                        else
                        {
                            int adjustedTimeInMinByRebootTimestamp = e.TimeInMin - rebootEventTimeStamp;
                            e.Timestamp = rebootTimestamp.AddMinutes(adjustedTimeInMinByRebootTimestamp);
                        }
                        e.BeforeReboot = false;
                    }
                    else if (e.RealTime)//second Area, in reboot_it's not realtime
                    {
                        e.Timestamp = baseTimestamp.AddMinutes(e.TimeInMin);
                        e.BeforeReboot = false;
                    }
                    else
                    {
                        e.TimeSpan = new TimeSpan(0, e.TimeInMin, 0);
                        e.BeforeReboot = true;
                    }
                    // The flag is set after the entry has been handled, so the reboot event itself
                    // is still dated as after the reboot.
                    if (e.Code == EventCode.system_reboot)
                    {
                        beforeReboot = true;
                    }

                }
                Logger.GetLogger(this, "LoadEventLog").Debug("...finished");

                return tempReversedEvents;
            }
            catch (Exception e)
            {
                Logger.GetLogger(this, "LoadEventLog").Error("Loading events failed!", e);
                // Any exception, including one from a device read, is logged and gives an empty
                // list rather than a partial one.
                return new List<Event>();
            }
        }

        #endregion

        /// <summary>
        /// The handler runs only on a real change and before the field is written, so a handler
        /// that reads DeviceState still sees the old value.
        /// </summary>
        public override SollelinDeviceStateEnum DeviceState
        {
            get { return _deviceState; }
            set
            {
                if (DeviceStateHandler != null && value != _deviceState)
                {
                    DeviceStateHandler(this, new SollelinDeviceStateEventArgs(value));
                }
                _deviceState = value;
            }
        }
        public override event EventHandler<SollelinDeviceStateEventArgs> DeviceStateHandler;

        #region Connection

        /// <summary>
        /// When the connection is already online, it is reused without waiting for the device. A
        /// fresh open waits up to 30 s for valid data and returns whether it came. An exception
        /// gives false.
        /// </summary>
        public override bool OpenConnection()
        {
            try
            {
                if (Con.IsOnline)
                {
                    return true;
                }
                Con.Open();
                // WaitForReboot opens Con again in each polling round. If the device never answers
                // in time, it closes Con.
                return WaitForReboot(30);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public override void CloseConnection()
        {
            Con.Close();
        }

        public override void ForceCloseConnection()
        {
            Con.ForceClose();
        }

        /// <summary>
        /// Waits a fixed 2 s, then polls until the deadline, about once a second plus read time.
        /// Each round reopens Con and reads DataValid and DataInitialized. Either flag being true
        /// counts as the device being up. Because of the initial pause, the total wait can exceed
        /// timeoutInSeconds by more than 2 s.
        /// </summary>
        public override bool WaitForReboot(int timeoutInSeconds)
        {
            Thread.Sleep(2000);
            DateTime dateTimeout = DateTime.Now.AddSeconds(timeoutInSeconds);

            while (DateTime.Now < dateTimeout)
            {
                Con.Open();
                // The two flag reads run with AcceptTimeout set and DoRetry cleared. Both settings
                // are restored before the result is checked, so later reads use retries again.
                Con.AcceptTimeout = true;
                Con.DoRetry = false;
                DataValid.Clear();
                DataInitialized.Clear();
                DataValid.Refresh(Con);
                DataInitialized.Refresh(Con);
                Con.AcceptTimeout = false;
                Con.DoRetry = true;

                if (DataInitialized.ActualValueAsBool || DataValid.ActualValueAsBool)
                {
                    // Coming from Offline, the state passes through Initilaze to Online, so
                    // DeviceStateHandler fires twice. DeviceInfo is reloaded in between.
                    DeviceState = SollelinDeviceStateEnum.Initilaze;
                    DeviceInfo.Reload();

                    // The serial number is read from the device only while it is still −1, so a
                    // value that is already known is kept.
                    if (SerialNumber == -1)
                        SerialNumber = DeviceInfo.SerialNumber.ActualValueAsInt;

                    DeviceState = SollelinDeviceStateEnum.Online;

                    return true;
                }

                // Each unanswered round sets Offline. After a timeout, the state is therefore left
                // at Offline.
                DeviceState = SollelinDeviceStateEnum.Offline;

                Thread.Sleep(1000);
            }

            Con.Close();

            return false;
        }
        #endregion

        private void ClearCommunicationIds()
        {
            foreach (RdCommunicationDataSC data in SmallCapacityVarSpec.SmallCapacityData.Values)
            {
            }

        }

        #region Updater

        /// <summary>
        /// Turns the stream into 64-word chunks and writes the key, size and time header. It then
        /// sends prepare and waits for ready. Each chunk is written with its index as offset,
        /// followed by DataChunkToFlash and a wait for the device's acknowledgement. Finally it
        /// sends checkUpdateData and waits for finished. Any failed state returns aborted. Success
        /// closes ms and returns idle.
        /// </summary>
        public SollelinUpdateState uploadFile(MemoryStream ms, SC_FileToUpdate device, bool reportToUI, string packagename, SollelinUpdateState uploadState, SollelinUpdateState flashState, int progressOffset, int progressScale, string filename)
        {

            BinaryReader br = new BinaryReader(ms);
            long updateSizeInBytes = br.BaseStream.Length;
            // Example: 1000 bytes gives 4 chunks, and the last one holds 1000 - 3 * 256 = 232 bytes.
            // An exact multiple of 256 ends with a full chunk.
            int chunks = (int)Math.Ceiling(updateSizeInBytes / 256.0f);
            // An empty stream gives 0 chunks. lastChunkSizeInBytes then becomes 256, and no chunk
            // is sent.
            ushort lastChunkSizeInBytes = (ushort)(updateSizeInBytes - (chunks - 1) * 256);
            List<uint[]> chunklist = new List<uint[]>();
            int j = 0;

            for (int i = 0; i < chunks; i++)
            {
                // The last read may return fewer than 256 bytes. Only those bytes are copied, and
                // the unused words stay 0 until FillChunkUp pads them.
                byte[] chunk = br.ReadBytes(256);
                uint[] unsinged = new uint[64];
                try
                {
                    Buffer.BlockCopy(chunk, 0, unsinged, 0, chunk.Length);

                    j = 0;
                    for (; j < unsinged.Length; j++)
                    {
                        // Reverses each word's bytes, so each word holds its four file bytes in
                        // big-endian order. On a little-endian host, the bytes 01 02 03 04 first
                        // become 0x04030201 and then 0x01020304.
                        byte[] tmp = BitConverter.GetBytes(unsinged[j]);
                        Array.Reverse(tmp);
                        unsinged[j] = BitConverter.ToUInt32(tmp, 0);
                    }

                    chunklist.Add(unsinged);
                }
                catch
                {
                    Console.WriteLine("test");
                }
            }

            // The Unix seconds value is computed from DateTime.Now, which is the local clock.
            WriteUpdateKeySizeAndTime(device, updateSizeInBytes, (long)(DateTime.Now.Subtract(new DateTime(1970, 1, 1)).TotalSeconds));

            // Polls every 100 ms until the device reports ready. failed ends the upload as aborted
            // before any chunk is sent.
            SetUpdateCMD(device, SC_UpdateCMD.prepareUpdateProcedure);
            Thread.Sleep(100);

            while (GetUpdateState(device) != SC_UpdateState.ready)
            {
                Thread.Sleep(100);

                if (GetUpdateState(device) == SC_UpdateState.failed)
                {
                    return SollelinUpdateState.aborted;
                }
            }

            // next is both the chunk index and the offset written to the device. The offset
            // therefore counts chunks, not bytes: the third chunk has offset 2.
            ushort next = 0;
            foreach (uint[] tmp in chunklist)
            {
                uint[] ctmp = tmp;
                SetUpdateDataOffset(device, next);

                // Every chunk except the last declares 256 bytes. The last declares its real
                // length, and the words after ceil(length / 4) are set to 0xFFFFFFFF. For example,
                // 232 bytes keep 58 words and pad 6.
                if (next + 1 < chunks)
                {
                    SetUpdateDataLength(device, 256);
                }
                else
                {
                    SetUpdateDataLength(device, lastChunkSizeInBytes);
                    ctmp = FillChunkUp(tmp, (int)Math.Ceiling((double)lastChunkSizeInBytes / 4.0), 64);
                }

                WriteChunk(device, ctmp);
                // The counter is sampled before the chunk command. The wait below ends only after
                // the counter moves, the state reads Success_chunk, and the processed command is
                // the chunk command. This keeps a stale success from the previous chunk from being
                // taken as an ack. A chunk that is not acked within 30 s aborts the upload.
                j = GetUpdateCounter(device);
                SetUpdateCMD(device, SC_UpdateCMD.DataChunkToFlash);

                int i = GetUpdateCounter(device);
                var s = GetUpdateState(device);
                DateTime chunkTimeout = DateTime.Now.AddSeconds(30);
                // The loop polls without sleeping. Because || short-circuits, the processed
                // command is read only once the state is ready and the counter has moved.
                while (s != SC_UpdateState.ready || (j==i) || GetUpdateProcessedCMD(device) != SC_UpdateCMD.DataChunkToFlash)
                {
                    s = GetUpdateState(device); 
                    i = GetUpdateCounter(device);
                    if (s ==SC_UpdateState.failed ||
                        s == SC_UpdateState.timeout || DateTime.Now > chunkTimeout)
                    {
                        return SollelinUpdateState.aborted;
                    }
                }
                // Uses next before it is incremented, so with 4 chunks the sub-progress values are
                // 0, 25, 50 and 75. Overall progress is offset + progress × 0.4 × scale; with
                // offset 50 and scale 1, 75 % gives 80.
                float progress = ((float)next / (float)chunks) * 100; // SubProgress
                RefreshSollelinUpdateState(uploadState, progressOffset + (int)(progress * 0.4 * progressScale), (int)progress, "reboot");
                next += 1;
            }

            // Progress −1 never exceeds the stored value, so the overall bar stays where it is
            // while sub-progress becomes 100.
            RefreshSollelinUpdateState(uploadState, -1, 100, "File upload ok");

            SetUpdateCMD(device, SC_UpdateCMD.checkUpdateData);
            // Scale 1 reports 42 and scale 2 reports 84, which puts the check step just after the
            // upload's share of 40 × scale.
            if (reportToUI)
                RefreshSollelinUpdateState(flashState, (progressScale == 1 ? 40 : 80) + (2 * progressScale), 50, "check update data");
            Thread.Sleep(100);

            var cache = GetUpdateState(device);

            // Busy-polls until finished. failed returns aborted.
            while (cache != SC_UpdateState.finished)
            {
                cache = GetUpdateState(device);
                if (cache == SC_UpdateState.failed)
                {
                    return SollelinUpdateState.aborted;
                }
            }

            if (reportToUI)
                RefreshSollelinUpdateState(flashState, (progressScale == 1 ? 40 : 80) + (5 * progressScale), 100, "check update data");
            if (reportToUI)
                RefreshSollelinUpdateState(flashState, -1, 100, string.Format("flash {0}", packagename)); // flash %Name

            ms.Close();
            return SollelinUpdateState.idle;
        }

        /// <summary>
        /// Compares all four values before changing anything, to decide whether to report. A new
        /// state resets sub-progress. Overall progress only rises, so a call with a lower value or
        /// −1 keeps the old one; from 80, a call with 42 stays at 80. Sub-progress ends equal to
        /// the value passed in. The event carries the stored values and the new message.
        /// </summary>
        private void RefreshSollelinUpdateState(SollelinUpdateState state, int progress, int subprogress, string message)
        {
            bool progressChanged =
                _updateState != state ||
                _updateProgress != progress ||
                _updateSubProgress != subprogress ||
                !_updateMessage.Equals(message);

            if (_updateState != state)
            {
                _updateSubProgress = 0;
            }
            _updateState = state;
            if (progress > _updateProgress)
                _updateProgress = progress;
            _updateMessage = message;
            if (subprogress > _updateSubProgress)
                _updateSubProgress = subprogress;

            _updateSubProgress = subprogress;

            // Only idle, finished and ok count as not running.
            if (state == SollelinUpdateState.idle || state == SollelinUpdateState.finished || state == SollelinUpdateState.ok)
            {
                IsUpdateRunning = false;
            }
            else
            {
                IsUpdateRunning = true;
            }

            // Nothing is reported or logged when state, progress, sub-progress and message are all
            // unchanged.
            if (progressChanged)
            {
                UpdateProgressEventArgs eArgs = new UpdateProgressEventArgs()
                {
                    State = _updateState,
                    Progress = _updateProgress,
                    SubProgress = _updateSubProgress,
                    Message = message
                };
                ReportUpdate(eArgs);
                WriteUpdateLog(eArgs);
            }
        }

        /// <summary>
        /// Appends the message only when the state differs from _lastState. Many calls in one
        /// state, such as chunk progress, therefore log a single line. aborted and finished set
        /// Report.Success, and date records the versions now reported by DeviceInfo.
        /// </summary>
        private void WriteUpdateLog(UpdateProgressEventArgs e)
        {
            if (e.State != _lastState)
            {
                Report.AppendLogEntry(e.Message);
                _lastState = e.State;
            }

            if (e.State == SollelinUpdateState.aborted)
            {
                IsUpdateRunning = false;
                Report.Success = false;
            }

            if (e.State == SollelinUpdateState.finished)
            {
                IsUpdateRunning = false;
                Report.Success = true;
            }

            if (e.State == SollelinUpdateState.date)
            {
                Report.AfterFirmwareVersion = DeviceInfo.FirmwareVersion;
                Report.AfterSoftwareVersion = DeviceInfo.ApplicationVersion;

                Report.AppendLogEntry("new software version {0}/{1}", Report.AfterFirmwareVersion, Report.AfterSoftwareVersion);
            }
        }

        /// <summary>
        /// Only sw_display counts as the display. Any other device value, certificate included,
        /// gets the controller's package name and states. The image file is chosen by the partition
        /// the device asks for, and only 0 or 1 is accepted.
        /// </summary>
        private SollelinUpdateState uploadUpdateFile(RdFirmware upgradeFile, SC_FileToUpdate device, int progressOffset, int progressScale, bool ignoreDeviceStates = false)
        {
            bool isUI = device == SC_FileToUpdate.sw_display;
            string packageName = isUI ? "software display" : "software controller";
            SollelinUpdateState uploading = isUI ? SollelinUpdateState.upload_sw_display : SollelinUpdateState.upload_sw_controller;
            SollelinUpdateState flashing = isUI ? SollelinUpdateState.flash_sw_display : SollelinUpdateState.flash_sw_controller;
            int requiredPartition = GetRequiredPartition(device);

            if (!(requiredPartition == 0 || requiredPartition == 1))
            {
                RefreshSollelinUpdateState(SollelinUpdateState.aborted, 100, 0, "can't write to the required partition");
                return SollelinUpdateState.aborted;
            }

            string inFile = "";
            if (isUI)
            {
                if (requiredPartition == 0)
                    inFile = "sollelin-ui_p0.bin";
                else if (requiredPartition == 1)
                    inFile = "sollelin-ui_p1.bin";
            }
            else
            {
                if (requiredPartition == 0)
                    inFile = "sollelin_v0.bin";
                else if (requiredPartition == 1)
                    inFile = "sollelin_v1.bin";
            }

            MemoryStream ms = null;
            // A firmware package supplies the image from its tar archive. Otherwise a local file
            // with that name is read into memory if it exists. If neither applies, ms stays null
            // and is passed on as is.
            if (upgradeFile != null)  // Updating sollelin can be done on ANY node. So no FW file required.
            {
                ms = upgradeFile.GetTarFile(inFile, true);
            }
            else if (File.Exists(inFile))   // In this case only to update the software. Take the input file.
            {
                ms = new MemoryStream();
                FileStream fs = new FileStream(inFile, FileMode.Open, FileAccess.Read);
                fs.CopyTo(ms);
                // Rewinds the stream so that uploadFile's BinaryReader starts at byte 0.
                ms.Seek(0, SeekOrigin.Begin);
            }

            return uploadFile(ms, device, true, packageName, uploading, flashing, progressOffset, progressScale, inFile);
        }

        /// <summary>
        /// Runs the full update with the device checks turned on.
        /// </summary>
        public override SollelinUpdateState RunUpdate(RdFileBase upgradeFile, bool flashFirmware, bool flashSoftware, bool flashSoftwareDisplay)
        {
            return RunUpdate(upgradeFile, flashFirmware, flashSoftware, flashSoftwareDisplay, false);
        }

        /// <summary>
        /// Flashes the controller and then the display. After each upload the unit is reset and the
        /// method waits up to 60 s for it to come back, else it returns aborted. Finally it sets the
        /// date, passes through finished and reports idle. A failed upload returns aborted with the
        /// device online again.
        /// </summary>
        public override SollelinUpdateState RunUpdate(RdFileBase upgradeFile, bool flashFirmware, bool flashSoftwareController, bool flashSoftwareDisplay, bool ignoreDeviceStates)
        {
            // No file? no update?!
            if (!(upgradeFile is RdFirmware) || upgradeFile == null)
            {
                RefreshSollelinUpdateState(SollelinUpdateState.aborted, 100, 0, "input file failed");
                return SollelinUpdateState.aborted;
            }

            // the devicechecker don't allow an update while the door is open or fan is on.
            if (!ignoreDeviceStates && !DeviceCheck())
            {
                RefreshSollelinUpdateState(SollelinUpdateState.aborted, 100, 0, "deviceCheck failed");
                return SollelinUpdateState.aborted;
            }

            DeviceState = SollelinDeviceStateEnum.Update;

            // Scale 1 applies when both parts are flashed, and each part takes half the bar:
            // controller 0–50 and display 50–100. With a single part, scale 2 stretches that part
            // over the whole bar.
            int scale = 1;
            if (flashSoftwareDisplay & flashSoftwareController)
            {
                scale = 1;
            }
            else
            {
                scale = 2;
            }

            // Always succeeds here, because the type was checked above.
            RdFirmware fileCast = upgradeFile as RdFirmware;
            if (fileCast == null)
                return SollelinUpdateState.aborted;

            ///////////////
            /// Start Update

            RefreshSollelinUpdateState(SollelinUpdateState.check_device, 1, 0, "check device");

            // The result is ignored. This only refreshes the connection state before uploading.
            if (!ignoreDeviceStates)
            {
                WaitForReboot(30);
            }

            // Set directly, so no event is raised. The next report's progress can only rise from
            // 1.
            _updateProgress = 1;

            // uploadUpdateFile enter firmware file from upgradeFile
            if (flashSoftwareController)
            {
                // On upload failure the device is set back to Online before returning aborted.
                if (uploadUpdateFile(fileCast, SC_FileToUpdate.sw_controller, 0, scale, ignoreDeviceStates) == SollelinUpdateState.aborted)
                {
                    IsUpdateRunning = false;
                    RefreshSollelinUpdateState(SollelinUpdateState.aborted, 100, 0, "update failed");
                    DeviceState = SollelinDeviceStateEnum.Online;
                    return SollelinUpdateState.aborted;
                }

                try
                {
                    // Simulate Countdown in SubProgress while Device is rebooting
                    Thread thread = new Thread(() =>
                    {
                        for (int i = 0; i <= 5; i++)
                        {
                            RefreshSollelinUpdateState(SollelinUpdateState.reboot_sw_controller, (scale == 1 ? 45 : 90) + i * (1 * scale), i * 20, "reboot");
                            Thread.Sleep(1000);
                        }
                    });
                    thread.Start();

                    SetUpdateCMD(SC_FileToUpdate.sw_controller, SC_UpdateCMD.initiateRestart);
                    // On timeout DeviceState is not reset, so it keeps the Offline value that
                    // WaitForReboot set.
                    if (!WaitForReboot(60))
                    {
                        IsUpdateRunning = false;
                        RefreshSollelinUpdateState(SollelinUpdateState.aborted, 100, 0, "update failed");
                        return SollelinUpdateState.aborted;
                    }

                    // Called after the wait ends, so the reported progress reaches the full reboot
                    // value even if the countdown is still running.
                    RefreshSollelinUpdateState(SollelinUpdateState.reboot_sw_controller, scale == 1 ? 50 : 100, 100, "reboot");

                    thread.Abort();

                    // Adds a fixed 5 s pause after the controller is back, before the display step
                    // or the date step.
                    Thread.Sleep(5000);
                }
                catch
                {
                    IsUpdateRunning = false;
                    RefreshSollelinUpdateState(SollelinUpdateState.aborted, 100, 0, "update failed");
                    return SollelinUpdateState.aborted;
                }
            }

            if (flashSoftwareDisplay)
            {
                // uploadUpdateFile enter firmware file from upgradeFile
                if (uploadUpdateFile(fileCast, SC_FileToUpdate.sw_display, scale == 1 ? 50 : 0, scale, ignoreDeviceStates) == SollelinUpdateState.aborted)
                {
                    IsUpdateRunning = false;
                    RefreshSollelinUpdateState(SollelinUpdateState.aborted, 100, 0, "update failed");
                    DeviceState = SollelinDeviceStateEnum.Online;
                    return SollelinUpdateState.aborted;
                }

                try
                {
                    Thread thread = new Thread(() =>
                    {
                        for (int i = 0; i <= 5; i++)
                        {
                            RefreshSollelinUpdateState(SollelinUpdateState.reboot_sw_display, (scale == 1 ? 45 : 90) + i * (1 * scale), i * 20, "reboot");
                            Thread.Sleep(1000);
                        }
                    });
                    thread.Start();

                    SetUpdateCMD(SC_FileToUpdate.sw_display, SC_UpdateCMD.initiateRestart);
                    if (!WaitForReboot(60))
                    {
                        IsUpdateRunning = false;
                        RefreshSollelinUpdateState(SollelinUpdateState.aborted, 100, 0, "update failed");
                        return SollelinUpdateState.aborted;
                    }

                    RefreshSollelinUpdateState(SollelinUpdateState.reboot_sw_display, scale == 1 ? 50 : 100, 100, "reboot");

                    thread.Abort();
                }
                catch
                {
                    IsUpdateRunning = false;
                    RefreshSollelinUpdateState(SollelinUpdateState.aborted, 100, 0, "update failed");
                    return SollelinUpdateState.aborted;
                }
            }

            // Now set current system date after a successfull sollelin update
            RefreshSollelinUpdateState(SollelinUpdateState.date, 100, 0, "set date");
            // Uses the local calendar date.
            SetUpdateDate(DateTime.Today.Day, DateTime.Today.Month, DateTime.Today.Year);

            IsUpdateRunning = false;
            // finished sets Report.Success to true. idle then leaves IsUpdateRunning false, and
            // the method returns idle.
            RefreshSollelinUpdateState(SollelinUpdateState.finished, 100, 0, "update successful");
            RefreshSollelinUpdateState(SollelinUpdateState.idle, 100, 0, "update finished");
            DeviceState = SollelinDeviceStateEnum.Online;
            return _updateState;
        }

        /// <summary>
        /// Patches are COP commands; a Small Capacity unit takes none, so a patch always fails.
        /// </summary>
        public override SollelinUpdateState RunPatch(List<string> lines)
        {
            return SollelinUpdateState.aborted;
        }

        /// <summary>
        /// Patch files are refused the same way as patch lines.
        /// </summary>
        public override SollelinUpdateState RunPatch(RdPatchFile file)
        {
            return SollelinUpdateState.aborted;
        }

        /// <summary>
        /// Returns a new buffer of newsize words set to all ones, with the first len words of
        /// _chunk copied in. uploadFile passes len no greater than 64, so the copy stays within the
        /// 64-word chunk.
        /// </summary>
        private uint[] FillChunkUp(uint[] _chunk, int len, int newsize)
        {
            uint[] fillBuffer = new uint[newsize];
            for(int n = 0; n < fillBuffer.Length; n++)
                fillBuffer[n] = 0xFFFFFFFF;
            Array.Copy(_chunk, fillBuffer, len);
            return fillBuffer;
        }

        /// <summary>
        /// Writes the same four values to indices 0..3 of the chosen device's update-data variable:
        /// two fixed words, the size in bytes, and the Unix time. Any device other than the
        /// controller or the certificate gets the display's variable.
        /// </summary>
        private void WriteUpdateKeySizeAndTime(SC_FileToUpdate device, long updateSizeInBytes, long currentTimeUNIX)
        {
            if (device == SC_FileToUpdate.sw_controller)
            {

                RdVariableSC keyByte00 = SmallCapacityVarSpec.CreateIndexVariable(SmallCapacityVariablesAll.Controller_update_data0, 0);
                RdVariableSC keyByte01 = SmallCapacityVarSpec.CreateIndexVariable(SmallCapacityVariablesAll.Controller_update_data0, 1);
                RdVariableSC keyByte10 = SmallCapacityVarSpec.CreateIndexVariable(SmallCapacityVariablesAll.Controller_update_data0, 2);
                RdVariableSC keyByte11 = SmallCapacityVarSpec.CreateIndexVariable(SmallCapacityVariablesAll.Controller_update_data0, 3);;
                keyByte00.Commit(Con, 0x3A32F23A);
                keyByte01.Commit(Con, 0x1FE20470);
                keyByte10.Commit(Con, updateSizeInBytes);
                keyByte11.Commit(Con, currentTimeUNIX);

            }
            else if (device == SC_FileToUpdate.certificate)
            {
                RdVariableSC keyByte00 = SmallCapacityVarSpec.CreateIndexVariable(SmallCapacityVariablesAll.Certificate_update_data0, 0);
                RdVariableSC keyByte01 = SmallCapacityVarSpec.CreateIndexVariable(SmallCapacityVariablesAll.Certificate_update_data0, 1);
                RdVariableSC keyByte10 = SmallCapacityVarSpec.CreateIndexVariable(SmallCapacityVariablesAll.Certificate_update_data0, 2);
                RdVariableSC keyByte11 = SmallCapacityVarSpec.CreateIndexVariable(SmallCapacityVariablesAll.Certificate_update_data0, 3);
                keyByte00.Commit(Con, 0x3A32F23A);
                keyByte01.Commit(Con, 0x1FE20470);
                keyByte10.Commit(Con, updateSizeInBytes);
                keyByte11.Commit(Con, currentTimeUNIX);
            }
            else
            {
                RdVariableSC keyByte00 = SmallCapacityVarSpec.CreateIndexVariable(SmallCapacityVariablesAll.Display_update_data0, 0);
                RdVariableSC keyByte01 = SmallCapacityVarSpec.CreateIndexVariable(SmallCapacityVariablesAll.Display_update_data0, 1);
                RdVariableSC keyByte10 = SmallCapacityVarSpec.CreateIndexVariable(SmallCapacityVariablesAll.Display_update_data0, 2);
                RdVariableSC keyByte11 = SmallCapacityVarSpec.CreateIndexVariable(SmallCapacityVariablesAll.Display_update_data0, 3);
                keyByte00.Commit(Con, 0x3A32F23A);
                keyByte01.Commit(Con, 0x1FE20470);
                keyByte10.Commit(Con, updateSizeInBytes);
                keyByte11.Commit(Con, currentTimeUNIX);
            }
        }
        /// <summary>
        /// Reads the partition the device wants the next image written to. uploadUpdateFile accepts
        /// only 0 or 1.
        /// </summary>
        private int GetRequiredPartition(SC_FileToUpdate device)
        {
            int requiredPartition;

            if (device == SC_FileToUpdate.sw_controller)
            {
                ControllerUpdateRequiredPartition.Refresh(Con);
                requiredPartition = ControllerUpdateRequiredPartition.ActualValueAsInt;
            }
            else if (device == SC_FileToUpdate.certificate)
            {
                CertificateUpdateRequiredPartition.Refresh(Con);
                requiredPartition = CertificateUpdateRequiredPartition.ActualValueAsInt;
            }
            else
            {
                DisplayUpdateRequiredPartition.Refresh(Con);
                requiredPartition = DisplayUpdateRequiredPartition.ActualValueAsInt;
            }
            return requiredPartition;
        }
        /// <summary>
        /// Like the other helpers below, this one routes the controller and the certificate to
        /// their own variables and sends every other device value to the display's.
        /// </summary>
        private void SetUpdateCMD(SC_FileToUpdate device, SC_UpdateCMD cmd)
        {

            if (device == SC_FileToUpdate.sw_controller)
            {
                ControllerUpdateCommand.Commit(Con, cmd, false);
            }
            else if (device == SC_FileToUpdate.certificate)
            {
                CertificateUpdateCommand.Commit(Con, cmd, false);
            }
            else
            {
                DisplayUpdateCommand.Commit(Con, cmd, false);
            }
        }

        /// <summary>
        /// The raw integer is cast to SC_UpdateCMD, so a value outside the enum passes through
        /// unchanged and simply fails the comparison in uploadFile.
        /// </summary>
        private SC_UpdateCMD GetUpdateProcessedCMD(SC_FileToUpdate device)
        {
            SC_UpdateCMD processedCMD;
            if (device == SC_FileToUpdate.sw_controller)
            {
                ControllerUpdateProcessedCMD.Refresh(Con);
                processedCMD = (SC_UpdateCMD)ControllerUpdateProcessedCMD.ActualValueAsInt;
            }
            else if (device == SC_FileToUpdate.certificate)
            {
                CertificateUpdateProcessedCMD.Refresh(Con);
                processedCMD = (SC_UpdateCMD)CertificateUpdateProcessedCMD.ActualValueAsInt;
            }
            else
            {
                DisplayUpdateProcessedCMD.Refresh(Con);
                processedCMD = (SC_UpdateCMD)DisplayUpdateProcessedCMD.ActualValueAsInt;
            }
            return processedCMD;
        }

        /// <summary>
        /// Refreshes before reading, so every call makes a new device read. uploadFile's polling
        /// loops depend on this.
        /// </summary>
        private SC_UpdateState GetUpdateState(SC_FileToUpdate device)
        {
            SC_UpdateState state;
            if (device == SC_FileToUpdate.sw_controller)
            {
                ControllerUpdateState.Refresh(Con);
                state = (SC_UpdateState)ControllerUpdateState.ActualValueAsInt;
            }
            else if (device == SC_FileToUpdate.certificate)
            {
                CertificateUpdateState.Refresh(Con);
                state = (SC_UpdateState)CertificateUpdateState.ActualValueAsInt;
            }
            else
            {
                DisplayUpdateState.Refresh(Con);
                state = (SC_UpdateState)DisplayUpdateState.ActualValueAsInt;
            }
            return state;
        }

        /// <summary>
        /// Written before each chunk: 256 for every chunk except the last, and its real byte length
        /// for the last.
        /// </summary>
        private void SetUpdateDataLength(SC_FileToUpdate device, ushort length)
        {
            if (device == SC_FileToUpdate.sw_controller)
            {
                ControllerUpdateDataLength.Commit(Con, length);
            }
            else if (device == SC_FileToUpdate.certificate)
            {
                CertificateUpdateDataLength.Commit(Con, length);
            }
            else
            {
                DisplayUpdateDataLength.Commit(Con, length);
            }
        }
        /// <summary>
        /// The offset is a chunk index, not a byte position.
        /// </summary>
        private void SetUpdateDataOffset(SC_FileToUpdate device, ushort offset)
        {

            if (device == SC_FileToUpdate.sw_controller)
            {
                ControllerUpdateDataChunkOffset.Commit(Con, offset);

            }
            else if (device == SC_FileToUpdate.certificate)
            {
                CertificateUpdateDataChunkOffset.Commit(Con, offset);

            }
            else
            {
                DisplayUpdateDataChunkOffset.Commit(Con, offset);
            }
        }



        #endregion
    }
}
