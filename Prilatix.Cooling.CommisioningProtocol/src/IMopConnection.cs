/*
 * Connection contract parallel to ICopConnection, whose Send takes and returns a Mop and whose
 * state is reported as a MopConnectionState.
 */
using System;

namespace Prilatix.Cooling.CommisioningProtocol
{
    public interface IMopConnection
    {
        event EventHandler<EventArgs> ConnectionTimeoutHandler;
        MopConnectionState ConnectionState { get; }
        string Name { get; }
        Boolean AcceptTimeout { get; set; }
        Boolean DoRetry { get; set; }
        Boolean IsOnline { get; }
        Mop Send(Mop cprotocol);
        Boolean Open();
        void Close();
        void ForceClose();
        void OnRaiseTimeout(EventArgs e);
    }
}
