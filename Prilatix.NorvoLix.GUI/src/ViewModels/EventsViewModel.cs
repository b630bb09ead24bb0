/*
 * Exposes the selected device's history events, a per-code summary of them and its current alarms
 * to the Events tab, together with refresh, export and alarm-reset commands. The service command,
 * the refresh command and the delayed refresh after an alarm reset all go through Refresh(int),
 * which synchronizes event data on a background thread and then raises change notifications for
 * every property of this model and of the selected device. Save writes the events to a CSV file
 * chosen by the user, can add a second data-points file, and reports the outcome through Transfer.
 * The service, refresh and save commands are enabled only with a selected device that has a device
 * object, a connection and no synchronization in progress.
 */
using Prilatix.SOLRIBEX.ContentMenuPanel;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using Prilatix.NorvoLix.Base.Diagnostics;
using Prilatix.NorvoLix.Communication;
using Prilatix.NorvoLix.GUI.Base;
using Prilatix.NorvoLix.GUI.Base.DataItems;
using Prilatix.NorvoLix.GUI.Base.Util;
using Prilatix.NorvoLix.Language;

namespace Prilatix.NorvoLix.GUI.ViewModels
{
    /// <summary>
    /// Handles the WPF binding in the MVVM pattern for the Events tab.
    /// </summary>
    public class EventsViewModel : NorvoLixViewModelBase
    {
        /// <summary>
        /// Gets the history events summary from the selected device.
        /// </summary>
        /// <value>The history events.</value>
        public IList<EventSummaryItem> HistoryEventsSummary
        {
            get
            {
                // Groups the events by EventCode, and GroupBy keeps the groups in the order in
                // which each code first appears.
                var tmp = SelectedDevice.HistoryEvents.GroupBy(he => he.EventCode).ToList();
                List<EventSummaryItem> tmplist = new List<EventSummaryItem>();
                foreach (var items in tmp)
                {
                    // Headline, service and type come from the first event in the group. For
                    // example, three events with code 7 and one with code 9 give two rows, with
                    // counts 3 and 1.
                    tmplist.Add(new EventSummaryItem {
                        Headline = items.First().Headline,
                        Occurances = items.Count(),
                        Service = items.First().Service,
                        Type = items.First().Type
                    });
                }
                // The most frequent codes come first, and because OrderByDescending is stable,
                // equal counts keep their first-appearance order.
                return tmplist.OrderByDescending(e => e.Occurances).ToList();
            }
        }
        /// <summary>
        /// Gets the history events from the selected device.
        /// </summary>
        /// <value>The history events.</value>
        public IList<EventItem> HistoryEvents
        {
            get
            {
                return SelectedDevice.HistoryEvents;
            }
        }

        /// <summary>
        /// Gets the actual alarms from the selected device.
        /// </summary>
        /// <value>The alarms.</value>
        public IList<AlarmItem> Alarms
        {
            get
            {
                return SelectedDevice.Alarms;
            }
        }

        public override List<ContentMenuItem> Actions => new List<ContentMenuItem>
        {
            new ContentMenuItem
            {
                Command = RefreshCommand,
                Content = Resources.menu_generic_refreshLabel,
                Icon = "Icon.Synchronize"
            },
            new ContentMenuItem
            {
                Command = SaveCommand,
                Content = Resources.menu_generic_exportLabel,
                Icon = "Icon.Save"
            }
        };

        /// <summary>
        /// Gets the service command.
        /// </summary>
        /// <value>The service command.</value>
        public ICommand ServiceCommand
        {
            get
            {
                // Runs the same immediate refresh as RefreshCommand, under the same enabling
                // condition.
                return new RelayCommand(o =>
                {
                    Refresh();
                }, p =>
                {
                    return SelectedDevice != null && SelectedDevice.Device != null && Connected && !IsSynchronizing;
                });
            }
        }
        
        /// <summary>
        /// Gets the refresh command.
        /// </summary>
        /// <value>The refresh command.</value>
        public override ICommand RefreshCommand
        {
            get
            {
                return new RelayCommand(o =>
                {
                    Refresh();
                }, p =>
                {
                    return SelectedDevice != null && SelectedDevice.Device != null && Connected && !IsSynchronizing;
                });
            }
        }

        
        private void Refresh()
        {
            Refresh(0);
        }

        private void Refresh(int wait)
        {
            // Progress is set on the calling thread before the worker starts, so the busy state
            // shows at once, and it is cleared only after synchronization returns.
            Progress = true;
            new Thread(() =>
            {
                // The wait is in milliseconds: 0 means no delay, and ResetEventCommand passes
                // 5000.
                System.Threading.Thread.Sleep(wait);
                NorvoLixCommunicator.Instance.Synchronize(SelectedDevice.Device, DeviceDataType.Events);
                Progress = false;
                // A null property name tells WPF bindings that every property changed, so
                // HistoryEvents, HistoryEventsSummary and Alarms are read again, and these
                // notifications are raised from the worker thread.
                OnPropertyChanged((string)null);
                // The device object is notified as well, for bindings that point at it directly.
                SelectedDevice.OnPropertyChanged((string)null);
            }).Start();
        }

        /// <summary>
        /// Gets the save command.
        /// </summary>
        /// <value>The save command.</value>
        public ICommand SaveCommand
        {
            get
            {
                return new RelayCommand(o =>
                {
                    Save();
                },p=>SelectedDevice != null && SelectedDevice.Device != null && Connected && !IsSynchronizing);
            }
        }

        private void Save()
        {
            Transfer = TransferState.Running;
            IDialogService ds = new DialogService();
            // The suggested file name is the device name followed by _events.
            string saveFileName = ds.GetSaveFileDialog(
                Resources.efficiencyPage_saveFileDialogTitle,
                Resources.saveFileDialog_saveCsvFilterText,
                _selectedDevice.Name+"_events");
            // A cancelled dialog returns a null or empty name, so Transfer goes back to None and
            // nothing is written.
            if (string.IsNullOrEmpty(saveFileName))
            {
                Transfer = TransferState.None;
                return;
            }

            try
            {
                SaveEventsToCsvFile(saveFileName);
                // The data-points prompt is shown only after the events file has been written
                // without an exception.
                if(ds.GetYesNoDialog(Resources.confirm_dataPointsExportTitle, Resources.confirm_dataPointsExportMessage))
                {
                    // The suffix goes in front of the last four characters, so dev_events.csv
                    // becomes dev_events_efficiency.csv. A name shorter than four characters makes
                    // Insert throw, and the catch below turns that into the Error state.
                    SaveAllDataPointsToCsvFile(saveFileName.Insert(saveFileName.Length - 4, "_efficiency"));
                }
                Transfer = TransferState.Success;
            }
            catch (System.Exception e)
            {
                // Any exception from either export or from the prompt is logged with the target
                // file name and ends in TransferState.Error instead of being passed on.
                Logger.GetLogger(this, "SaveFile").ErrorFormat("Failed to export to {0}.\n{1}", saveFileName, e);
                Transfer = TransferState.Error;
            }
        }

        /// <summary>
        /// Gets the reset event command.
        /// </summary>
        /// <value>The reset event command.</value>
        public ICommand ResetEventCommand
        {
            get
            {
                return new RelayCommand(e =>
                {
                    // The command parameter must be an AlarmItem, and its index and alarm code
                    // identify the alarm to reset.
                    AlarmItem a = (AlarmItem)e;
                    NorvoLixCommunicator.Instance.ResetAlarm(a.Index, a.AlarmCode);
                    // Events are synchronized again 5000 ms after the reset request, on the
                    // background thread of Refresh(int), and this command is always enabled.
                    Refresh(5000);
                }, p =>
                {
                    return true;
                });
            }
        }
    }
}
