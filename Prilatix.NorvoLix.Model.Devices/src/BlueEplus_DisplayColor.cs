/*
 * Display colours, numbered in two runs that start at 0 and 10.
 */
namespace Prilatix.NorvoLix.Model.Devices
{
    public enum BlueEplus_DisplayColor
    {
        Magenta=0,
        Gray,
        SC_White=10,
        SC_Pink,
        SC_Blue,
        SC_Green,
        SC_Off
    }
}
