/*
 * Drives the flow chart tab with two menu actions: a refresh that synchronizes flow chart data
 * again on a background thread, and a toggle between two schema views. The toggle item is created
 * once in the Actions getter and kept in _item, so FlowChartActive can change its icon in place.
 * Actions must therefore be read before FlowChartActive is set, because until then Item is null.
 */
using Prilatix.SOLRIBEX.ContentMenuPanel;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Input;
using Prilatix.NorvoLix.Communication;
using Prilatix.NorvoLix.GUI.Base;
using Prilatix.NorvoLix.Language;

namespace Prilatix.NorvoLix.GUI.ViewModels
{
    public class FlowChartViewModel : NorvoLixViewModelBase
    {
        #region members

        private bool _flowChartActive = true;
        
        #endregion

        #region interface

        public override List<ContentMenuItem> Actions
        {
            get
            {
                // The toggle item is built only on the first read, and later reads reuse the same
                // object, so icon changes made through FlowChartActive stay visible in the menu.
                if (_item == null)
                {
                    _item = new ContentMenuItem
                    {
                        Command = new RelayCommand(o =>
                        {
                            // Each click flips the view, and the setter updates the icon and
                            // notifies the bindings.
                            FlowChartActive = !FlowChartActive;
                        }, p =>
                        {
                            return true;
                        }),

                        Icon = "Icon.ElectroSchema"
                    };
                }

                // The refresh item is created anew on every read, while the toggle item is the
                // stored one.
                return new List<ContentMenuItem>
                {
                    new ContentMenuItem
                    {
                        Command = RefreshCommand,
                        Content = Resources.menu_generic_refreshLabel,
                        Icon = "Icon.Synchronize"
                    },
                    Item
                };
            }
        }
        
        public bool FlowChartActive
        {
            get => _flowChartActive;
            set
            {
                _flowChartActive = value;
                // The icon follows the state: true shows Icon.ElectroSchema, which matches the
                // initial value of true, and false shows Icon.FluidSchema.
                Item.Icon = _flowChartActive
                    ? "Icon.ElectroSchema"
                    : "Icon.FluidSchema";
                OnPropertyChanged(nameof(FlowChartActive));
            }
        }

        #region custom menu Item

        private ContentMenuItem _item; 

        public ContentMenuItem Item
        {
            get => _item;
            set
            {
                _item = value;
                OnPropertyChanged(nameof(Item));
            }
        }

        #endregion

        #region refresh command

        public override ICommand RefreshCommand
        {
            get
            {
                return new RelayCommand(o =>
                {
                    Progress = true;
                    // Synchronization runs off the UI thread, and Progress stays true until it
                    // returns.
                    new Thread(() =>
                    {
                        NorvoLixCommunicator.Instance.Synchronize(SelectedDevice.Device, DeviceDataType.FlowChart);
                        Progress = false;
                        // A null name notifies all properties of this model and then all
                        // properties of the selected device.
                        OnPropertyChanged((string)null);
                        SelectedDevice.OnPropertyChanged((string)null);
                    }).Start();
                }, p =>
                {
                    return SelectedDevice != null && SelectedDevice.Device != null && Connected && !IsSynchronizing;
                });
            }
        }

        #endregion

        #endregion
    }
}
