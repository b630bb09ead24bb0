using Prilatix.Cooling.CommisioningProtocol;

namespace Prilatix.SOLLELIN {
    /// <summary>
    /// A SOLLELIN variable whose values move through an RdCommunicationData.
    /// </summary>
    public class RdVariableNG : AbstractSOLLELINVariable {
        public RdVariableNG(AbstractCommunicationData comData) {
            this.ComData = comData;
        }

        public override object SetValue {
            get {
                return this._setValue;
            }
            set {
                // String input, such as a patch line's value, is parsed for the variable's data
                // type before it is stored; any other value is stored unchanged.
                if (value is string) {
                    this._setValue = Cop.Parse((string)value, ((RdCommunicationData)this.ComData).ControllerDataType);
                    return;
                }
                this._setValue = value;
            }
        }
    }
}
