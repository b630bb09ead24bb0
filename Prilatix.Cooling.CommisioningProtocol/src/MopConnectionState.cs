/*
 * States reported by an IMopConnection through its ConnectionState property.
 */
namespace Prilatix.Cooling.CommisioningProtocol
{
    public enum MopConnectionState
    {
        Idle,
        Request,
        Receive,
        Timeout,
        Expect,
        WaitForReconnect
    }
}
