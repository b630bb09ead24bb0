/*
 * Message contract passed through IConnection.Send; the Req classes read and write payloads
 * through DataArray.
 */
using System;

namespace Prilatix.Cooling.CommisioningProtocol
{
    public interface IProtocol
    {
        Byte[] DataArray { get; }
        Byte[] ByteArray { get; }
        bool Equals(Object obj);
        int GetHashCode();
        String ToString();
    }
}
