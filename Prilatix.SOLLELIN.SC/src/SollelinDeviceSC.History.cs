/*
 * Reads the device's hourly and daily history logs as lists of raw 16-bit word records and decodes
 * them into per-variable time series keyed by timestamp. LoadHistory drives the flow: it fetches
 * both logs through ReadHistoryFromDevice, passes the raw lists to SerializeObject, decodes each
 * list with ReadLog, then folds the hourly series into the daily ones. ReadLog unpacks each
 * record's packed fields (a minute count for the time, base-1624 digit triples, 10-bit fields and
 * bytes) into HistoryPoint entries. Every point also carries the device's UpTimeStamp offset and
 * LastRebootTimeStamp. LoadHistory itself advances the shared progress object only after both logs
 * are read and merged.
 */
using Prilatix.Base.ExtendedContainer;
using Prilatix.NorvoLix.Base;
using Prilatix.NorvoLix.Base.Diagnostics;
using Prilatix.NorvoLix.Model.Devices;
using System;
using System.Collections.Generic;
using System.Threading;
using Prilatix.SOLLELIN.Properties;

using SC_Vars = Prilatix.NorvoLix.Model.Devices.PrilatixLogs.SC_Vars;


namespace Prilatix.SOLLELIN.SC
{
    public partial class SollelinDeviceSC : AbstractSOLLELINCoolingDevice
    {
        // ********************************************
        public override SerializableDictionary<string, SerializableDictionary<DateTime, HistoryPoint>> LoadHistory(ProgressStatus progress)
        {
            Logger.GetLogger(this, "LoadHistory").Debug("Loading history...");
            this.SetThreadCulture();
            try
            {
                // read history data
                Thread.Sleep(2000);
                // progress.Msg is set before the reads, and the completion message replaces it
                // only when no exception occurs.
                progress.Msg = Resources.ConnectReadingHistoryData;

                // Hourly records are fetched before daily ones, and both calls share the progress
                // object. Any exception from them falls to the catch below, which makes the method
                // return null.
                List<UInt16[]> rcvdHourlyValues  = this.ReadHistoryFromDevice(SC_LogTypeCMD.HourlyHistory,  progress);
                List<UInt16[]> rcvdDailyValues   = this.ReadHistoryFromDevice(SC_LogTypeCMD.DailyHistory,   progress);

                // The undecoded word lists are passed to SerializeObject under fixed names before
                // decoding, whether or not ReadLog later accepts any of their records.
                SerializeObject<List<UInt16[]>>(rcvdHourlyValues,   "hourlyRaw.xml");
                SerializeObject<List<UInt16[]>>(rcvdDailyValues,    "dailyRaw.xml");

                // Daily series form the base of the result, and the hourly series are decoded
                // separately and merged into them below. An empty or null raw list decodes to an
                // empty dictionary, not null.
                SerializableDictionary<string, SerializableDictionary<DateTime, HistoryPoint>> history = this.ReadLog(rcvdDailyValues, SC_LogType.dailyHistory);
                SerializableDictionary<string, SerializableDictionary<DateTime, HistoryPoint>> rcvHourlyHistory = this.ReadLog(rcvdHourlyValues, SC_LogType.hourlyHistory);

                // Erst alle Daily Logs, dann HourlyLogs anhängen

                if (history != null && rcvHourlyHistory != null)
                {
                    // Hourly Werte anhängen

                    foreach (var variable in rcvHourlyHistory)
                    {
                        // Datenvariablen stimmen überein
                        if (history.ContainsKey(variable.Key))
                        {
                            // Only timestamps the daily series lacks are copied. Where both logs
                            // have a point at the same minute for a variable, the daily value is
                            // kept and the hourly one is dropped.
                            foreach (var entry in rcvHourlyHistory[variable.Key])
                            {
                                // noch kein Datumseintrag für Variable vorhanden
                                if (!history[variable.Key].ContainsKey(entry.Key))
                                {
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
                // Adds a fixed 10 to progress.Value after the merge. This step is skipped when an
                // exception sends control to the catch.
                progress.Value += 10;
                progress.Msg = progress.Msg = Resources.ConnectReadingHistoryDataComplete;

                // When the daily raw list was non-empty, every daily variable key is present, even
                // with no points, because ReadLog pre-creates them. Keys found only in the hourly
                // data come in whole from the merge.
                return history;
            }
            catch(Exception ex)
            {
                // Any failure in reading, serializing, decoding or merging is logged and turned
                // into a null return. Callers therefore get null rather than an exception.
                Logger.GetLogger(this, "LoadHistory").Error("Loading history failed",ex);
            }
            return null;
        }

        #region Read Logs
        /// <summary>
        /// Decodes raw records of one log kind into a dictionary from variable name to
        /// timestamp-keyed points. Each record is read up to index 23: words 0-1 give the time and
        /// words 2-23 hold packed min/max/avg fields. Each 32-bit field takes the odd-indexed word
        /// as its high half.
        /// </summary>
        public SerializableDictionary<string, SerializableDictionary<DateTime, HistoryPoint>> ReadLog(List<UInt16[]> ListOfLogBytes, SC_LogType historyKind)
        {
            // Null and empty input both return an empty dictionary, without creating the variable
            // keys.
            if (ListOfLogBytes == null || ListOfLogBytes.Count == 0)
            {
                return new SerializableDictionary<string, SerializableDictionary<DateTime, HistoryPoint>>();
            }

            string[] variablesList = null;

            // Only dailyHistory and hourlyHistory select a name list. Any other kind leaves
            // variablesList null, so the Length access below throws outside the per-record try;
            // callers must pass one of these two kinds.
            switch (historyKind)
            {
                case SC_LogType.dailyHistory: variablesList = varsDailyHistorySorted;
                    break;
                case SC_LogType.hourlyHistory: variablesList = varsHourlyHistorySorted;
                    break;
                default:
                    break;
            }

            int l = variablesList.Length;

            // Every name in the chosen list gets an empty series up front so the Add calls below
            // find their key. A translated name absent from this list makes the indexer throw
            // inside the per-record try, which drops the rest of that record.
            SerializableDictionary<string, SerializableDictionary<DateTime, HistoryPoint>> logsDevice = new SerializableDictionary<string, SerializableDictionary<DateTime, HistoryPoint>>();
            for (int i = 0; i < l; i++)
            {
                logsDevice.Add(variablesList[i], new SerializableDictionary<DateTime, HistoryPoint>());
            }

            // Both device timestamps are read once, before the loop. Every point of this call gets
            // its offset from UpTimeStamp and the same LastRebootTimeStamp.
            DateTime currentUpdateFromDevice = this.UpTimeStamp;
            
            DateTime defaultStartDateForLog = this.LastRebootTimeStamp;

            // speichere schon gefundene Zeitpunkte in history, da sonst mehrere Datenpunkte für den gleichen ZP eingetragen werden
            // bei den Smarty-Cool- Loghists wird der aktuelle Zeitraum mehrmals mit leicht unterschiedlichen Werten ausgegeben
            List<DateTime> foundTimeStamps = new List<DateTime>();

            foreach (var singleLog in ListOfLogBytes)
            {
                // A record made only of 0xFFFF words counts as empty and is ignored.
                bool empty = true;
                foreach (var item in singleLog)
                {
                    if (item != 0xffff)
                    {
                        empty = false;
                        break;
                    }
                }

                // Besides being non-empty, a record needs a nonzero top nibble in word 1, which is
                // bits 28-31 of logTime. For example, word 1 = 0x0FFF shifts to 0 and is skipped,
                // while 0x1000 shifts to 1 and passes.
                if (((singleLog[1] >> 12) >= 1) && (!empty))
                {
                    // Every exception inside this try is caught and ignored, including the
                    // deliberate one for future timestamps. A bad record only loses its remaining
                    // fields: points already added for it stay and the loop goes on.
                    try
                    {
                        string variableName;
                        double value;
                        DateTime timeStamp = new DateTime();
                        TimeSpan dateDifference = new TimeSpan();
                        // Word 1 forms the high half and word 0 the low half. When bit 31 is set
                        // the int is negative, but the 27-bit mask below discards the top bits.
                        int logTime = ((singleLog[1] << 16) + (singleLog[0]));

                        bool archiveFlag = ((logTime & 0x8000000) > 0);

                        DateTime baseDate = new System.DateTime(1970, 1, 1);
                        DateTime baseDate2 = new System.DateTime(2000, 1, 1);
                        DateTime now = DateTime.Now;

                        // The low 27 bits count minutes from baseDate. Example: word 1 = 0x1000
                        // and word 0 = 0x05A0 give logTime 0x100005A0, which passes the nibble
                        // check. Masking leaves 0x5A0 = 1440 minutes, so timeStamp is exactly one
                        // day after baseDate.
                        var timestampMin = (uint)(logTime & 0x7ffffff);

                        timeStamp = baseDate.AddMinutes(timestampMin);

                        // Timestamps later than the local clock are rejected by throwing into the
                        // catch. This happens before they enter foundTimeStamps, so they do not
                        // block a later record with the same minute.
                        if (timeStamp > now)
                        {
                            throw new Exception();
                        }

                        // Negative when the log entry predates UpTimeStamp.
                        dateDifference = timeStamp.Subtract(currentUpdateFromDevice);

                        
                        if(!foundTimeStamps.Contains(timeStamp))
                        {
                            foundTimeStamps.Add(timeStamp);

                            // Words 3 and 2 are joined with | here and with + elsewhere. The low
                            // word never exceeds 16 bits, so both give the same value.
                            int iTmp = singleLog[3] << 16 | singleLog[2];

                            // Temperatur T2
                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.EfficiencyMin][(int)historyKind];
                            // Byte 2 is scaled by 0.1. For example, 0x64 = 100 gives 10.0.
                            value = (UInt16)((iTmp & 0x00FF0000) >> 0x10) * 0.1;
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.EfficiencyMax][(int)historyKind];
                            // Max comes from the high byte of word 2 and avg, next, from its low
                            // byte. Both are scaled by 0.1 like min, which is the low byte of word
                            // 3.
                            value = (short)((iTmp & 0x0000FF00) >> 0x08) * 0.1;
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.EfficiencyAvg][(int)historyKind];
                            value = (short)(iTmp & 0x000000FF) * 0.1;
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            iTmp = (singleLog[5] << 16) + singleLog[4];

                            // Status W2
                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.TempInsideMin][(int)historyKind];
                            // These words pack min, max and avg as base-1624 digits: min = iTmp /
                            // 1624², max is the middle digit, avg = iTmp % 1624. Each digit is
                            // shifted by -360 and scaled by 0.1, so max and avg span -36.0 to
                            // 126.3. Example: digits 560, 600 and 580 give iTmp = 560*2637376 +
                            // 600*1624 + 580 = 1477905540, which decodes to 20.0, 24.0 and 22.0.
                            // The uint cast reads a negative int as its unsigned bits.
                            value = ((short)((uint)iTmp / (1624u * 1624u)) - 360) * 0.1;
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.TempInsideMax][(int)historyKind];
                            value = ((short)((uint)iTmp % (1624u * 1624u) / 1624u) - 360) * 0.1;
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.TempInsideAvg][(int)historyKind];
                            value = ((short)((uint)iTmp % 1624u) - 360) * 0.1;
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            //****************

                            iTmp = (singleLog[7] << 16) + singleLog[6];

                            // Status V2
                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.TempAmbientMin][(int)historyKind];
                            // Words 6-7 use the same base-1624 unpacking with the -360 offset and
                            // 0.1 scale.
                            value = ((short)((uint)iTmp / (1624u * 1624u)) - 360) * 0.1;
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.TempAmbientMax][(int)historyKind];
                            value = ((short)((uint)iTmp % (1624u * 1624u) / 1624u) - 360) * 0.1;
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.TempAmbientAvg][(int)historyKind];
                            value = ((short)((uint)iTmp % 1624u) - 360) * 0.1;
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            //****************

                            iTmp = (singleLog[9] << 16) + singleLog[8];

                            // Status D2
                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.TempEvaporationMin][(int)historyKind];
                            // Words 8-9 are decoded as the same base-1624 triple.
                            value = ((short)((uint)iTmp / (1624u * 1624u)) - 360) * 0.1;
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.TempEvaporationMax][(int)historyKind];
                            value = ((short)((uint)iTmp % (1624u * 1624u) / 1624u) - 360) * 0.1;
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.TempEvaporationAvg][(int)historyKind];
                            value = ((short)((uint)iTmp % 1624u) - 360) * 0.1;
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            //****************

                            iTmp = (singleLog[0xB] << 16) + singleLog[10];

                            // Status D4
                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.TempCondensationMin][(int)historyKind];
                            // Words 10-11 are decoded as the same base-1624 triple.
                            value = ((short)((uint)iTmp / (1624u * 1624u)) - 360) * 0.1;
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.TempCondensationMax][(int)historyKind];
                            value = ((short)((uint)iTmp % (1624u * 1624u) / 1624u) - 360) * 0.1;
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.TempCondensationAvg][(int)historyKind];
                            value = ((short)((uint)iTmp % 1624u) - 360) * 0.1;
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            //****************

                            iTmp = (singleLog[0xD] << 16) + singleLog[12];

                            // Status W4
                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.TemperatureExternalMin][(int)historyKind];
                            // Words 12-13 are decoded as the same base-1624 triple.
                            value = ((short)((uint)iTmp / (1624u * 1624u)) - 360) * 0.1;
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.TemperatureExternalMax][(int)historyKind];
                            value = ((short)((uint)iTmp % (1624u * 1624u) / 1624u) - 360) * 0.1;
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.TemperatureExternalAvg][(int)historyKind];
                            value = ((short)((uint)iTmp % 1624u) - 360) * 0.1;
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            //****************

                            iTmp = (singleLog[0xF] << 16) + singleLog[14];

                            // Status V4
                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.SuperHeatMin][(int)historyKind];
                            // Words 14-15 are decoded as the same base-1624 triple.
                            value = ((short)((uint)iTmp / (1624u * 1624u)) - 360) * 0.1;
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.SuperHeatMax][(int)historyKind];
                            value = ((short)((uint)iTmp % (1624u * 1624u) / 1624u) - 360) * 0.1;
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.SuperHeatAvg][(int)historyKind];
                            value = ((short)((uint)iTmp % 1624u) - 360) * 0.1;
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            //****************

                            iTmp = (singleLog[0x11] << 16) + singleLog[16];

                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.MotorCurrentMin][(int)historyKind];
                            // Words 16-17 use the same base-1624 digits but without the -360
                            // offset or the 0.1 scale, so each value is the raw digit; max and avg
                            // range from 0 to 1623.
                            value = (short)((uint)iTmp / (1624u * 1624u));
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.MotorCurrentMax][(int)historyKind];
                            value = (short)((uint)iTmp % (1624u * 1624u) / 1624u);
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.MotorCurrentAvg][(int)historyKind];
                            value = (short)((uint)iTmp % 1624u);
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            //****************

                            iTmp = (singleLog[0x13] << 16) + singleLog[18];

                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.InputVoltageMin][(int)historyKind];
                            // Words 18-19 hold three unscaled 10-bit fields: min in bits 20-29,
                            // max in bits 10-19 and avg in bits 0-9, each 0 to 1023. Bits 30-31
                            // are not read. Example: iTmp = (230 << 20) | (240 << 10) | 235
                            // decodes to 230, 240 and 235.
                            value = (UInt32)((iTmp & 0x3FF00000) >> 0x14);
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.InputVoltageMax][(int)historyKind];
                            value = (UInt32)((iTmp & 0x000FFC00) >> 0x0a);
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.InputVoltageAvg][(int)historyKind];
                            value = (UInt32)(iTmp & 0x000003FF);
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            iTmp = (singleLog[0x15] << 16) + singleLog[20];

                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.UtilizationMin][(int)historyKind];
                            // Words 20-21 split into four bytes, top byte first: utilization min,
                            // max and avg, then the compressor RPM minimum in the low byte. The
                            // int & uint masks are evaluated as long, so a negative iTmp still
                            // yields 0 to 255.
                            value = (UInt32)((iTmp & 0xFF000000) >> 0x18);
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.UtilizationMax][(int)historyKind];
                            value = (UInt32)((iTmp & 0x00FF0000) >> 0x10);
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.UtilizationAvg][(int)historyKind];
                            value = (UInt32)((iTmp & 0x0000FF00) >> 0x08);
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.RPMCompressorMin][(int)historyKind];
                            value = (UInt32)(iTmp & 0x000000FF);
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            iTmp = (singleLog[0x17] << 16) + singleLog[22];

                            // Words 22-23 give the RPM maximum in the top byte and the average in
                            // bits 16-23. The low 16 bits, word 22, are not decoded.
                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.RPMCompressorMax][(int)historyKind];
                            value = (UInt32)((iTmp & 0xFF000000) >> 0x18);
                            logsDevice[variableName].Add(timeStamp, new HistoryPoint(value, timeStamp, dateDifference, defaultStartDateForLog));

                            variableName = PrilatixLogs.SC_VarTranslation[SC_Vars.RPMCompressorAvg][(int)historyKind];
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

            // Returns every pre-created series, including those left empty because no record
            // passed the checks.
            return logsDevice;
        }

        #endregion Read Logs


    }
}
