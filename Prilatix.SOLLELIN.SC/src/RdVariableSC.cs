/*
 * Builds variables over an RdCommunicationDataSC from address, data type, register type and
 * optional length. A string given to SetValue is converted to the controller's data type with
 * Mop.Parse, while any other value is stored unchanged.
 */
using Prilatix.Cooling.CommisioningProtocol;

namespace Prilatix.SOLLELIN.SC
{
    /// <summary>
    /// A SOLLELIN variable whose values move through an RdCommunicationDataSC.
    /// </summary>
    public class RdVariableSC : AbstractSOLLELINVariable
    {
        public RdVariableSC()
        {
            // Leaves ComData unset; an RdCommunicationDataSC must be assigned before a string is
            // given to SetValue.
            this.ComData = null;
        }

        public RdVariableSC(AbstractCommunicationData comData)
        {
            this.ComData = comData;
        }

        /// <summary>
        /// The data object's constructor checks apply here, so a chararray created without
        /// maxLength throws.
        /// </summary>
        public RdVariableSC(ushort varAddress, MopDataType type, MopRegisterType registerType) : this(new RdCommunicationDataSC(varAddress, type, registerType))
        {
        }

        public RdVariableSC(ushort varAddress, MopDataType type, MopRegisterType registerType, int maxLength) : this(new RdCommunicationDataSC(varAddress, type, registerType, maxLength))
        {
        }

        public override object SetValue
        {
            get
            {
                return this._setValue;
            }
            set
            {
                if (value is string)
                {
                    // The as-cast yields null when ComData is not an RdCommunicationDataSC, and
                    // reading ControllerDataType then throws.
                    this._setValue = Mop.Parse((string)value, (this.ComData as RdCommunicationDataSC).ControllerDataType);
                    return;
                }
                this._setValue = value;
            }
        }
    }
}
