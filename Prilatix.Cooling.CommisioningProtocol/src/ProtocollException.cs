/*
 * Exception thrown for protocol problems that carries a ProtocollExcetionState naming the kind of
 * problem. Every constructor stores that state, and the other arguments go to the matching
 * Exception constructor.
 */
using System;
using System.Runtime.Serialization;

namespace Prilatix.Cooling.CommisioningProtocol
{
    [Serializable]
    public class ProtocollException : Exception
    {
        public ProtocollExcetionState State;
        public ProtocollException(ProtocollExcetionState state)
        {
            State = state;
        }

        public ProtocollException(ProtocollExcetionState state, string message)
            : base(message)
        {
            State = state;
        }

        public ProtocollException(ProtocollExcetionState state, string message, Exception inner)
            : base(message, inner)
        {
            State = state;
        }

        protected ProtocollException(ProtocollExcetionState state, SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            State = state;
        }
    }
}
