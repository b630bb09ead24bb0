/*
 * Error categories carried by ProtocollException; ReqBase throws specificationFailures and
 * ReqValue throws wrongAnswer.
 */
using System;

namespace Prilatix.Cooling.CommisioningProtocol
{
    [Serializable]
    public enum ProtocollExcetionState
    {
        ok = 0,
        specificationFailures = 1,
        noData,
        communicationTimeout,
        communicationFailures,
        wrongAnswer
    }
}
