/*
 * Outcome states of a Mop, with the same names and values as CopPState.
 */
namespace Prilatix.Cooling.CommisioningProtocol
{
    public enum MopPState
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
