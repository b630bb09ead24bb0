/*
 * States reported by an ICopConnection through its ConnectionState property.
 */
namespace Prilatix.Cooling.CommisioningProtocol
{
    public enum CopConnectionState
    {
        Idle,
        Request,
        Receive,
        Timeout,
        Expect,
        WaitForReconnect
    }
}
