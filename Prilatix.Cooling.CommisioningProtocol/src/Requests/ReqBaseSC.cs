/*
 * Base for one request-response exchange over an IConnection: a subclass puts a Mop into Request,
 * Send transmits it with retries, and the subclass's parseResult decodes the reply. Success
 * records whether the reply frame was ok and ParseResultSuccess whether it was decoded, and Send
 * returns the request object itself.
 */
using System;

namespace Prilatix.Cooling.CommisioningProtocol.Requests
{
    public abstract class ReqBaseSC
    {
        public Mop Request;
        public Mop Result;

        public bool Success = false;
        public bool ParseResultSuccess = false;

        protected abstract void parseRequest();

        protected abstract bool parseResult();

        public ReqBaseSC()
        {
        }

        public ReqBaseSC(Mop protocol)
        {
            Request = protocol;
            // This virtual call runs before the derived constructor body, so parseRequest sees
            // only fields set by initializers.
            parseRequest();
        }

        public virtual T Send<T>(IConnection connection)
        {
            return Send<T>(connection, true);
        }

        public virtual T Send<T>(IConnection connection, bool retry)
        {
            if (Request == null)
            {
                throw new ProtocollException(ProtocollExcetionState.specificationFailures, "No request defined");
            }
            if (connection == null)
            {
                throw new ProtocollException(ProtocollExcetionState.specificationFailures, "No connection defined");
            }

            Result = null;

            try
            {
                // With retry there are up to four attempts, 100 ms apart, and the loop stops once
                // the reply is ok and parseResult has accepted it.
                int Amount = retry ? 4 : 1;
                for (int i = 0; i < Amount && (!Success && !ParseResultSuccess); i++)
                {
                    if (i > 0)
                    {
                        System.Threading.Thread.Sleep(100);
                    }
                    Result = (Mop) connection.Send(Request);

                    //Verify any Protocoll errors.
                    Success = Result != null && Result.State == MopPState.ok;
                    // parseResult runs only for an ok reply, so it can rely on Result and a
                    // non-null DataArray.
                    if (Success) { ParseResultSuccess = Result != null && parseResult(); }
                    if (Success && ParseResultSuccess)
                    {
                        break;
                    }
                    else if (!retry)
                    {
                        // Without retry, a failed attempt leaves an empty Mop with undefined State
                        // in place of the reply.
                        Result = new Mop();
                    }
                }
            }
            catch (Exception)
            {
                // Any exception, whether from the connection or from parseResult, becomes a Mop
                // with timeout State.
                Result = new Mop() { State = MopPState.timeout };
            }

            // Connection Error?
            if (Result == null || Result.State == MopPState.timeout)
            {
                // A missing or timed-out reply raises the connection's timeout event unless the
                // connection accepts timeouts.
                if (!connection.AcceptTimeout)
                {
                    connection.OnRaiseTimeout(EventArgs.Empty);
                }
            }

            return (T)Convert.ChangeType(this, typeof(T));
        }
    }
}
