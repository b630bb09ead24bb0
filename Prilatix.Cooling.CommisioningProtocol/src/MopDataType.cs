/*
 * Type codes for values in Mop messages, from NONE at 0x00 through mac48 at 0x10.
 */
namespace Prilatix.Cooling.CommisioningProtocol
{
    public enum MopDataType
    {
        NONE = 0x00,
        uint8_bool = 0x01,
        uint8 = 0x02,
        uint16 = 0x03,
        uint32 = 0x04,
        int8 = 0x05,
        int16 = 0x06,
        int32 = 0x07,
        /// <summary>
        /// The names ending in _t carry their own codes and are distinct from the plain uint8 to
        /// int32 entries above.
        /// </summary>
        uint8_t = 0x08,
        uint16_t = 0x09,
        uint32_t = 0x0a,
        int8_t = 0x0b,
        int16_t = 0x0c,
        int32_t = 0x0d,
        chararray = 0x0e,
        float32 = 0x0f,
        mac48 = 0x10,
    }
}
