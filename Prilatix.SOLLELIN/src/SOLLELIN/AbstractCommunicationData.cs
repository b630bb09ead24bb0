/*
 * Base for a named value that is written to and read back from a device over an IConnection. Clear
 * only resets variableIndex to zero.
 */
using Prilatix.Cooling.CommisioningProtocol;

namespace Prilatix.SOLLELIN {
    public abstract class AbstractCommunicationData {
        public string Name;
        public int MaxDataLength;
        public uint variableIndex;

        public abstract void Commit(IConnection connection, object value);
        public abstract void Commit(IConnection connection, object value, bool retry);
        public abstract object Refresh(IConnection connection);

        public void Clear() {
            variableIndex = 0;
        }
    }
}
