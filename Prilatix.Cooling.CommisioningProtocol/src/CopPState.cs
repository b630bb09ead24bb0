/*
 * Outcome states of a Cop; ReqBase uses timeout when no reply arrived.
 */
namespace Prilatix.Cooling.CommisioningProtocol
{
    public enum CopPState
    {
        ok = 0,
        protocolError = 1,
        returnError = 2,
        timeout = 3,
        SupressLocal = 4,
        undefined = 254,
        noData = 255,
    }
}
