/*
 * Relay contact logic: normally open is 0, normally closed is 1.
 */
using System;

namespace Prilatix.NorvoLix.Model.Devices
{
    [Serializable]
    public enum RelayLogic
    {
        NormallyOpen = 0,
        NormallyClosed = 1
    }
}
