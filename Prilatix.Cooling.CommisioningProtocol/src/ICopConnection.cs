/*
 * Connection contract shaped like IConnection but typed to Cop messages and CopConnectionState;
 * ReqBase sends through IConnection instead.
 */
using System;

namespace Prilatix.Cooling.CommisioningProtocol
{
    public interface ICopConnection
    {
        event EventHandler<EventArgs> ConnectionTimeoutHandler;
        CopConnectionState ConnectionState { get; }
        string Name { get; }
        Boolean AcceptTimeout { get; set; }
        Boolean DoRetry { get; set; }
        Boolean IsOnline { get; }
        Cop Send(Cop cprotocol);
        Boolean Open();
        void Close();
        void ForceClose();
        void OnRaiseTimeout(EventArgs e);
    }
}
