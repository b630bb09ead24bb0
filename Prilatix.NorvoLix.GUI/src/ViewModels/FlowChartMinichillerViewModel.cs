/*
 * Backs a flow-chart page whose toolbar has one action, which resynchronizes the selected device.
 * The action starts a background thread that pulls real-time and record data through the shared
 * communicator. It then clears the progress flag and raises change notifications so the bound view
 * rereads its values.
 */
using Prilatix.NorvoLix.Communication;
using Prilatix.NorvoLix.GUI.Base;
using Prilatix.SOLRIBEX.ContentMenuPanel;
using System.Collections.Generic;
using System.Windows.Input;

namespace Prilatix.NorvoLix.GUI.ViewModels
{
    public class FlowChartMinichillerViewModel : NorvoLixViewModelBase
    {
        private ContentMenuItem _item;

        #region Constructor

        public FlowChartMinichillerViewModel()
        {
        }

        #endregion Constructor

        #region Overrides

        /// <summary>
        /// Builds a new list on each read, holding only the refresh action, shown with an icon and
        /// no text.
        /// </summary>
        public override List<ContentMenuItem> Actions
        {
            get
            {
                return new List<ContentMenuItem>
                {
                    new ContentMenuItem
                    {
                        Command = RefreshCommand,
                        Content = string.Empty,
                        Icon = "Icon.Synchronize"
                    }
                };
            }
        }
        public ContentMenuItem Item
        {
            get { return _item; }
            set
            {
                _item = value;
                OnPropertyChanged("Item");
            }
        }

        /// <summary>
        /// Each read returns a new command. It can execute only when a device is selected, that
        /// selection holds a device object, the connection is open and no synchronization is
        /// running.
        /// </summary>
        public override ICommand RefreshCommand
        {
            get
            {
                return new RelayCommand(o =>
                {
                    Progress = true;
                    // Synchronize runs off the UI thread, so Execute returns as soon as the thread
                    // starts.
                    System.Threading.Thread t = new System.Threading.Thread(() =>
                    {
                        NorvoLixCommunicator.Instance.Synchronize(SelectedDevice.Device, DeviceDataType.RealTime | DeviceDataType.Records);
                        Progress = false;
                        // A null property name tells bindings that every property of this view
                        // model, and below of the selected device, may have changed.
                        OnPropertyChanged(null);
                        SelectedDevice.OnPropertyChanged(null);
                    });

                    t.Start();
                }, p => SelectedDevice != null && SelectedDevice.Device != null && Connected && !IsSynchronizing);
            }
        }

        #endregion Overrides
    }
}
