/*
 * Lists the states an IConnection reports through its ConnectionState property.
 */
namespace Prilatix.Cooling.CommisioningProtocol
{
    public enum ConnectionState
    {
        Idle,
        Request,
        Receive,
        Timeout,
        Expect,
        WaitForReconnect,
        Closed
    }
}
