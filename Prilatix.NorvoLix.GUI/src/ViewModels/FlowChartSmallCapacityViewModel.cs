/*
 * Backs a flow-chart page whose toolbar offers a device refresh and a toggle between two chart
 * views. The toggle item is created on the first read of Actions and kept in a field, so later
 * reads reuse it, while the refresh item is rebuilt each time. Flipping FlowChartActive swaps the
 * toggle's icon, which needs that item to exist. The refresh command synchronizes the device on a
 * background thread and then notifies bindings.
 */
using Prilatix.NorvoLix.Communication;
using Prilatix.NorvoLix.GUI.Base;
using Prilatix.SOLRIBEX.ContentMenuPanel;
using System.Collections.Generic;
using System.Windows.Input;

namespace Prilatix.NorvoLix.GUI.ViewModels
{
    public class FlowChartSmallCapacityViewModel : NorvoLixViewModelBase
    {
        /// <summary>
        /// Starts true, which matches the ElectroSchema icon the toggle item gets when it is first
        /// created.
        /// </summary>
        private bool _flowChartActive = true;
        private ContentMenuItem _item;

        #region Constructor

        public FlowChartSmallCapacityViewModel()
        {
        }

        #endregion Constructor

        #region Overrides

        public override List<ContentMenuItem> Actions
        {
            get
            {
                // Only the first read creates the toggle. Its command inverts FlowChartActive and
                // can always execute.
                if (_item is null)
                {
                    _item = new ContentMenuItem
                    {
                        Command = new RelayCommand(o => { FlowChartActive = !FlowChartActive; }, p => true),
                        Icon = "Icon.ElectroSchema"
                    };
                }
                return new List<ContentMenuItem>
                {
                    new ContentMenuItem
                    {
                        Command = RefreshCommand,
                        Content = string.Empty,
                        Icon = "Icon.Synchronize"
                    },
                    Item
                };
            }
        }
        public bool FlowChartActive
        {
            get { return _flowChartActive; }
            set
            {
                _flowChartActive = value;
                // Item must be non-null here, so Actions must have been read or Item assigned
                // first. True shows ElectroSchema and false shows FluidSchema.
                Item.Icon = _flowChartActive ? "Icon.ElectroSchema" : "Icon.FluidSchema";
                OnPropertyChanged("FlowChartActive");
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

        public override ICommand RefreshCommand
        {
            get
            {
                return new RelayCommand(o =>
                {
                    Progress = true;
                    // Requests both data kinds in one call. Afterwards, a null property name
                    // refreshes every binding on this view model and on the selected device.
                    System.Threading.Thread t = new System.Threading.Thread(() =>
                    {
                        NorvoLixCommunicator.Instance.Synchronize(SelectedDevice.Device, DeviceDataType.RealTime | DeviceDataType.Records);
                        Progress = false;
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
