/*
 * Transport contract that ReqBase.Send drives: Send exchanges one IProtocol, and ReqBase calls
 * OnRaiseTimeout after a timed-out exchange unless AcceptTimeout is set.
 */
using System;
namespace Prilatix.Cooling.CommisioningProtocol
{
    public interface IConnection
    {
        event EventHandler<EventArgs> ConnectionTimeoutHandler;
        ConnectionState ConnectionState { get; }
        string Name { get; }
        bool AcceptTimeout { get; set; }
        bool DoRetry { get; set; }
        bool IsOnline { get; }
        IProtocol Send(IProtocol cprotocol);
        Boolean Open();
        void Close();
        void ForceClose();
        void OnRaiseTimeout(EventArgs e);
    }
}
