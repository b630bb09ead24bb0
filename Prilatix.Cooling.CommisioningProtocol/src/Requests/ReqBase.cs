/*
 * Base of the request classes: a subclass builds Request, Send passes it to an IConnection, and on
 * a Success return code calls the subclass's parseResult to fill its own fields. Built from an
 * existing Cop instead, it calls parseRequest to read the subclass fields back out of it. Send
 * reports failure through Success and Result, and throws only when the request or connection is
 * missing.
 */
using System;

namespace Prilatix.Cooling.CommisioningProtocol.Requests
{
    public abstract class ReqBase
    {
        public Cop Request;
        public Cop Result;
        public bool Success;
        abstract protected void parseRequest();
        abstract protected void parseResult();
        public ReqBase()
        { }
        public ReqBase(Cop protocol)
        {
            this.Request = protocol;
            // This runs before the subclass constructor body, so an override may only rely on
            // Request.
            parseRequest();
        }
        virtual public T Send<T>(IConnection connection)
        {
            return this.Send<T>(connection, true);
        }

        /// <summary>
        /// Returns this request cast to T, so T must be this type or one of its base types; a
        /// failed exchange still returns, with Success false.
        /// </summary>
        virtual public T Send<T>(IConnection connection, bool retry)
        {
            return (T)(object)this.Send(connection, retry);
        }

        virtual public ReqBase Send(IConnection connection)
        {
            return this.Send(connection, true);
        }

        virtual public ReqBase Send(IConnection connection, bool retry)
        {
            if (this.Request == null)
            {
                throw new ProtocollException(ProtocollExcetionState.specificationFailures, "No request defined");
            }
            if (connection == null)
            {
                throw new ProtocollException(ProtocollExcetionState.specificationFailures, "No connection defined");
            }
            // Cleared first so that a reply from an earlier Send does not linger into this one.
            this.Result = null;
            try
            {
                this.Result = (Cop)connection.Send(this.Request);
                // A reply with any RetState other than Success counts as failure, and parseResult
                // is then skipped.
                this.Success = ((this.Result != null) && (this.Result.RetState == CopReturnCode.Success));
                if (this.Success)
                {
                    this.parseResult();
                }
            }
            catch (Exception)
            {
                // Exceptions from the connection or from parseResult end here, such as ReqValue's
                // wrongAnswer or a read past a short DataArray; Result keeps whatever reply
                // arrived.
                this.Success = false;
            }
            finally
            {
                if (!this.Success)
                {
                    if (this.Result == null)
                    {
                        // A missing reply becomes a timeout Cop, so Result is non-null whenever
                        // Send returns.
                        this.Result = new Cop() { State = CopPState.timeout };
                    }
                    // Only a timeout state, not an error return code, raises the connection's
                    // timeout event, and only when the connection does not accept timeouts.
                    if ((this.Result.State == CopPState.timeout) && !connection.AcceptTimeout)
                    {
                        connection.OnRaiseTimeout(EventArgs.Empty);
                    }
                }
            }
            // Returns the request itself, which is the object Send<T> casts.
            return this;
        }
    }
}
