using Prilatix.Base.ExtendedContainer;
using Prilatix.NorvoLix.Base;
using Prilatix.NorvoLix.Base.Diagnostics;
using Prilatix.NorvoLix.Model.Devices;
using System;
using System.Collections.Generic;
using System.Threading;
using Prilatix.SOLLELIN.SC.Properties;

using CommisioningProtocol.SC;
using CPConnectionModel = Prilatix.NorvoLix.Model.Devices.Connection;
using SC_Vars = Prilatix.NorvoLix.Model.Devices.PrilatixLogs.SC_Vars;

using Prilatix.SOLLELIN;

namespace Prilatix.SOLLELIN.SC
{
    public partial class SollelinDeviceSC : AbstractSOLLELINCoolingDevice
    {
        // ********************************************
        public override SerializableDictionary<string, SerializableDictionary<DateTime, HistoryPoint>> LoadHistory(ProgressStatus progress)
        {
            // Returns the daily history with hourly points merged in. Any exception is logged and
            // turns into a null result, not a partial one.
            Logger.GetLogger(this, "LoadHistory").Debug("Loading history...");
            this.SetThreadCulture();
            try
            {
                DateTime lastScanTime = DateTime.Now.Subtract(new TimeSpan(0, 0, 1));
                double Now = TimeSpan.FromTicks(lastScanTime.Ticks).TotalMinutes;
                double Last = TimeSpan.FromTicks(DateTime.Now.Ticks).TotalMinutes;

                // read history data
                Thread.Sleep(2000);
                progress.Msg = Resources.ConnectReadingHistoryData;

                // Both logs are read before anything is decoded, so a failed read aborts before
                // any history is built.
                List<UInt16[]> rcvdHourlyValues  = this.ReadHistoryFromDevice(SC_LogTypeCMD.Hourly,  progress);
                List<UInt16[]> rcvdDailyValues   = this.ReadHistoryFromDevice(SC_LogTypeCMD.Daily,   progress);

                // The raw word lists are saved before decoding, so the dumps exist even when
                // decoding later drops records.
                SerializeObject<List<UInt16[]>>(rcvdHourlyValues,   "hourlyRaw.xml");
                SerializeObject<List<UInt16[]>>(rcvdDailyValues,    "dailyRaw.xml");

                // Daily is decoded first and is the base. For a timestamp present in both logs,
                // the daily value is kept and the hourly one is discarded.
                SerializableDictionary<string, SerializableDictionary<DateTime, HistoryPoint>> history = this.ReadLog(rcvdDailyValues, SC_LogType.Daily);
                SerializableDictionary<string, SerializableDictionary<DateTime, HistoryPoint>> rcvHourlyHistory = this.ReadLog(rcvdHourlyValues, SC_LogType.Hourly);

                // Erst alle Daily Logs, dann HourlyLogs anhängen

                if (history != null && rcvHourlyHistory != null)
                {
                    // Hourly Werte anhängen

                    foreach (var variable in rcvHourlyHistory)
                    {
                        // Datenvariablen stimmen überein
                        if (history.ContainsKey(variable.Key))
                        {
                            // An hourly point is added only where the daily series has no entry at
                            // that exact timestamp. Duplicates are skipped rather than
                            // overwritten.
                            foreach (var entry in rcvHourlyHistory[variable.Key])
                            {
                                // noch kein Datumseintrag für Variable vorhanden
                                if (!history[variable.Key].ContainsKey(entry.Key))
                                {
                                    // Indexer assignment is used, though Add would also work here
                                    // because the key was just checked as absent.
                                    history[variable.Key][entry.Key] = entry.Value;
                                }
                            }
                        }
                        else
                        {
                            // Variable noch nicht vorhanden
                            history[variable.Key] = variable.Value;
                        }
                    }
                }

                Logger.GetLogger(this, "LoadHistory").Debug("...finished");
                // The progress counter only advances when the merge succeeds. The failure path
                // leaves it unchanged.
                progress.Value += 10;
                progress.Msg = progress.Msg = Resources.ConnectReadingHistoryDataComplete;

                return history;
            }
            catch(Exception ex)
            {
                Logger.GetLogger(this, "LoadHistory").Error("Loading history failed",ex);
            }
            return null;
        }

        #region Read Logs
        /// <summary>
        /// Decodes one log into a map from variable name to time-ordered points. Null or empty
        /// input gives an empty map, never null. Records that fail to decode are dropped silently.
        /// </summary>
        public SerializableDictionary<string, SerializableDictionary<DateTime, HistoryPoint>> ReadLog(List<UInt16[]> ListOfLogBytes, SC_LogType historyKind)
        {
            if (ListOfLogBytes == null || ListOfLogBytes.Count == 0)
            {
                return new SerializableDictionary<string, SerializableDictionary<DateTime, HistoryPoint>>();
            }

            string[] variablesList = null;

            switch (historyKind)
            {
                case SC_LogType.Daily: variablesList = varsDailyHistorySorted;
                    break;
                case SC_LogType.Hourly: variablesList = varsHourlyHistorySorted;
                    break;
                default:
                    break;
            }

            // Every variable of the chosen log gets an empty series up front. Each series must
            // contain every name the translation table yields for this log kind, or the indexed
            // Add calls below throw and the record is dropped.
            int l = variablesList.Length;

            SerializableDictionary<string, SerializableDictionary<DateTime, HistoryPoint>> logsDevice = new SerializableDictionary<string, SerializableDictionary<DateTime, HistoryPoint>>();
            for (int i = 0; i < l; i++)
            {
                logsDevice.Add(variablesList[i], new SerializableDictionary<DateTime, HistoryPoint>());
            }

            // Each point's offset is measured from this time stamp. Points logged before it get a
            // negative difference.
            DateTime currentUpdateFromDevice = this.UpTimeStamp;
            
            DateTime defaultStartDateForLog = this.LastRebootTimeStamp;

            // speichere schon gefundene Zeitpunkte in history, da sonst mehrere Datenpunkte für den gleichen ZP eingetragen werden
            // bei den Smarty-Cool- Loghists wird der aktuelle Zeitraum mehrmals mit leicht unterschiedlichen Werten ausgegeben
            List<DateTime> foundTimeStamps = new List<DateTime>();

            // Every record must have at least 24 words. A shorter record throws inside the try and
            // is dropped. A record with fewer than 2 words throws at the check below, outside the
            // try, which aborts the whole load.
            foreach (var singleLog in ListOfLogBytes)
            {
                bool empty = true;
                // Erased storage reads as 0xFFFF in every word. Such a record would pass the
                // nibble test below, because 0xFFFF >> 12 is 15, so it has to be rejected here.
                foreach (var item in singleLog)
                {
                    if (item != 0xffff)
                    {
                        empty = false;
                        break;
                    }
                }

                // Records whose word 1 has a zero top nibble (bits 28 to 31 of the combined time
                // word) are skipped as unused.
                if (((singleLog[1] >> 12) >= 1) && (!empty))
                {
                    try
                    {
                        string variableName;
                        double value;
                        DateTime timeStamp = new DateTime();
                        TimeSpan dateDifference = new TimeSpan();
                        // Word 1 forms the high half and word 0 the low half. The top bit can make
                        // the int negative, but the masks below only look at the low 28 bits, so
                        // the sign does not matter.
                        int logTime = ((singleLog[1] << 16) + (singleLog[0]));

                        bool archiveFlag = ((logTime & 0x8000000) > 0);

                        DateTime baseDate = new System.DateTime(1970, 1, 1);
                        DateTime baseDate2 = new System.DateTime(2000, 1, 1);
                        DateTime now = DateTime.Now;

                        // The low 27 bits count minutes since 1970-01-01. For example, 1440 gives
                        // 1970-01-02 00:00. The maximum of 134,217,727 minutes is about 255 years.
                        var timestampMin = (uint)(logTime & 0x7ffffff);

                        timeStamp = baseDate.AddMinutes(timestampMin);

                        // A timestamp in the future lands in the empty catch, so the record is
                        // dropped without a message.
                        if (timeStamp > now)
                        {
                            throw new Exception();
                        }

                        dateDifference = timeStamp.Subtract(currentUpdateFromDevice);

                        
                        // The first record for a timestamp wins. Later repeats of the same period
                        // are ignored, even if they carry different values. The timestamp is
                        // recorded before decoding, so a record that fails midway still blocks
                        // later repeats, and the variables it already added keep their points.
                        if(!foundTimeStamps.Contains(timeStamp))
                        {
                            foundTimeStamps.Add(timeStamp);

                            int iTmp = singleLog[3] << 16 | singleLog[2];

                            // Temperatur T2
                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.T2][(int)historyKind];
                            // Byte 2 is scaled by 0.01. For example, 0x64 = 100 gives 1.00.
                            value = (UInt16)((iTmp & 0x00FF0000) >> 0x10) * 0.01;
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.T3][(int)historyKind];
                            // Byte 1 is masked before the cast to short, so the result is always 0
                            // to 25.5. For example, 0xFA = 250 gives 25.0.
                            value = (short)((iTmp & 0x0000FF00) >> 0x08) * 0.1;
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.T1][(int)historyKind];
                            value = (short)(iTmp & 0x000000FF) * 0.1;
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            iTmp = (singleLog[5] << 16) + singleLog[4];

                            // Status W2
                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.State_W2][(int)historyKind];
                            // Three values are packed as base-1624 digits: first*1624² +
                            // second*1624 + third. The largest packed value, 1624³ − 1 =
                            // 4,283,098,623, fits in uint but not int. That is why the division
                            // and modulo run on the uint cast. Each digit is then offset by 360
                            // and scaled by 0.1. For example, digit 400 gives 4.0, digit 0 gives
                            // −36.0, and digit 1623 gives 126.3.
                            value = ((short)((uint)iTmp / (1624u * 1624u)) - 360) * 0.1;
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.State_W3][(int)historyKind];
                            // Modulo 1624² strips the top digit, and dividing by 1624 isolates the
                            // middle digit.
                            value = ((short)((uint)iTmp % (1624u * 1624u) / 1624u) - 360) * 0.1;
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.State_W1][(int)historyKind];
                            value = ((short)((uint)iTmp % 1624u) - 360) * 0.1;
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            //****************

                            iTmp = (singleLog[7] << 16) + singleLog[6];

                            // Status V2
                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.State_V2][(int)historyKind];
                            // Same base-1624 packing and offset as words 4 and 5. The same layout
                            // repeats for words 8 to 15.
                            value = ((short)((uint)iTmp / (1624u * 1624u)) - 360) * 0.1;
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.State_V3][(int)historyKind];
                            value = ((short)((uint)iTmp % (1624u * 1624u) / 1624u) - 360) * 0.1;
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.State_V1][(int)historyKind];
                            value = ((short)((uint)iTmp % 1624u) - 360) * 0.1;
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            //****************

                            iTmp = (singleLog[9] << 16) + singleLog[8];

                            // Status D2
                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.State_D2][(int)historyKind];
                            value = ((short)((uint)iTmp / (1624u * 1624u)) - 360) * 0.1;
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.State_D3][(int)historyKind];
                            value = ((short)((uint)iTmp % (1624u * 1624u) / 1624u) - 360) * 0.1;
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.State_D1][(int)historyKind];
                            value = ((short)((uint)iTmp % 1624u) - 360) * 0.1;
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            //****************

                            iTmp = (singleLog[0xB] << 16) + singleLog[10];

                            // Status D4
                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.State_D4][(int)historyKind];
                            value = ((short)((uint)iTmp / (1624u * 1624u)) - 360) * 0.1;
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.State_D5][(int)historyKind];
                            value = ((short)((uint)iTmp % (1624u * 1624u) / 1624u) - 360) * 0.1;
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.State_D6][(int)historyKind];
                            value = ((short)((uint)iTmp % 1624u) - 360) * 0.1;
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            //****************

                            iTmp = (singleLog[0xD] << 16) + singleLog[12];

                            // Status W4
                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.State_W4][(int)historyKind];
                            value = ((short)((uint)iTmp / (1624u * 1624u)) - 360) * 0.1;
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.State_W5][(int)historyKind];
                            value = ((short)((uint)iTmp % (1624u * 1624u) / 1624u) - 360) * 0.1;
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.State_W6][(int)historyKind];
                            value = ((short)((uint)iTmp % 1624u) - 360) * 0.1;
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            //****************

                            iTmp = (singleLog[0xF] << 16) + singleLog[14];

                            // Status V4
                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.State_V4][(int)historyKind];
                            value = ((short)((uint)iTmp / (1624u * 1624u)) - 360) * 0.1;
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.State_V5][(int)historyKind];
                            value = ((short)((uint)iTmp % (1624u * 1624u) / 1624u) - 360) * 0.1;
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.State_V6][(int)historyKind];
                            value = ((short)((uint)iTmp % 1624u) - 360) * 0.1;
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            //****************

                            iTmp = (singleLog[0x11] << 16) + singleLog[16];

                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.State_D7][(int)historyKind];
                            // Same base-1624 split, but these three values are stored raw, without
                            // the −360 offset or the 0.1 scale.
                            value = (short)((uint)iTmp / (1624u * 1624u));
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.State_D8][(int)historyKind];
                            value = (short)((uint)iTmp % (1624u * 1624u) / 1624u);
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.TParam][(int)historyKind];
                            value = (short)((uint)iTmp % 1624u);
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            //****************

                            iTmp = (singleLog[0x13] << 16) + singleLog[18];

                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.PW1][(int)historyKind];
                            // Three 10-bit fields sit in bits 20 to 29, 10 to 19 and 0 to 9, so
                            // each value lies in 0 to 1023. Bits 30 and 31 are ignored.
                            value = (UInt32)((iTmp & 0x3FF00000) >> 0x14);
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.PW2][(int)historyKind];
                            value = (UInt32)((iTmp & 0x000FFC00) >> 0x0a);
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.PW3][(int)historyKind];
                            value = (UInt32)(iTmp & 0x000003FF);
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            iTmp = (singleLog[0x15] << 16) + singleLog[20];

                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.E2][(int)historyKind];
                            // Four 8-bit values, highest byte first. Combining the int with the
                            // uint mask widens both to long, so a negative iTmp still yields 0 to
                            // 255 after the shift.
                            value = (UInt32)((iTmp & 0xFF000000) >> 0x18);
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.E3][(int)historyKind];
                            value = (UInt32)((iTmp & 0x00FF0000) >> 0x10);
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.E1][(int)historyKind];
                            value = (UInt32)((iTmp & 0x0000FF00) >> 0x08);
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.setE][(int)historyKind];
                            value = (UInt32)(iTmp & 0x000000FF);
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            iTmp = (singleLog[0x17] << 16) + singleLog[22];

                            // Only the upper two bytes of words 22 and 23 are decoded.
                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.E4][(int)historyKind];
                            value = (UInt32)((iTmp & 0xFF000000) >> 0x18);
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.E5][(int)historyKind];
                            value = (UInt32)((iTmp & 0x00FF0000) >> 0x10);
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));
                        }
                    }
                    catch
                    {
                    }
                }
            }

            var result = new SerializableDictionary<string, SerializableDictionary<DateTime, HistoryPoint>>();

            // Series for variables with no valid records stay present but empty.
            return logsDevice;
        }

        #endregion Read Logs


    }
}
