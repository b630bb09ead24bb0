using Prilatix.Cooling.CommisioningProtocol;
using Prilatix.Cooling.CommisioningProtocol.Requests;

namespace Prilatix.SOLLELIN {
    /// <summary>
    /// One named variable of a COP device (Blue e+, Minichiller). The device addresses it by an
    /// index that ReqVarIndex looks up by name on first use; the index is kept until Clear.
    /// </summary>
    public class RdCommunicationData : AbstractCommunicationData {
        public CopDataType ControllerDataType;

        public RdCommunicationData(string name, CopDataType dataType) : this(name, dataType, 0) {
        }

        public RdCommunicationData(string name, CopDataType dataType, int maxLen) {
            this.Name = name;
            this.ControllerDataType = dataType;
            this.MaxDataLength = maxLen;
        }

        /// <summary>
        /// Looks the variable up on the device by name and takes its data type from the value the
        /// device reports. Throws when the device does not know the name or gives no value.
        /// </summary>
        public static RdCommunicationData CreateByName(string name, IConnection connection) {
            var data = new RdCommunicationData(name, CopDataType.NONE);
            if (!data.FindIndex(connection)) {
                throw new ProtocollException(ProtocollExcetionState.wrongAnswer, "Unknown variable " + name);
            }
            var value = new ReqValue(data.variableIndex).Send<ReqValue>(connection);
            if (!value.Success) {
                throw new ProtocollException(ProtocollExcetionState.noData, "No value for variable " + name);
            }
            data.ControllerDataType = value.ValueType;
            return data;
        }

        /// <summary>
        /// False when the index is not known and the device gives none for the name.
        /// </summary>
        private bool FindIndex(IConnection connection) {
            if (this.variableIndex == 0) {
                var varIndex = new ReqVarIndex(this.Name).Send<ReqVarIndex>(connection);
                if (varIndex.Success) {
                    this.variableIndex = varIndex.Index;
                }
            }
            return this.variableIndex != 0;
        }

        /// <summary>
        /// The value the device holds, or null when it does not know the variable or gives no
        /// answer.
        /// </summary>
        public override object Refresh(IConnection connection) {
            if (!this.FindIndex(connection)) return null;
            if (this.ControllerDataType == CopDataType.V_CHARARRAY) return this.RefreshText(connection);
            var value = new ReqValue(this.variableIndex).Send<ReqValue>(connection);
            return value.Success ? value.Value : null;
        }

        /// <summary>
        /// A char array holds one character at each index from its own on, as ReqValue reads a
        /// single character; the text ends at a 0 or after MaxDataLength characters.
        /// </summary>
        private string RefreshText(IConnection connection) {
            var text = new System.Text.StringBuilder();
            for (uint i = 0; i < this.MaxDataLength; i++) {
                var value = new ReqValue(this.variableIndex + i).Send<ReqValue>(connection);
                if (!value.Success) return i == 0 ? null : text.ToString();
                if ((char)value.Value == 0) break;
                text.Append((char)value.Value);
            }
            return text.ToString();
        }

        public override void Commit(IConnection connection, object value) {
            this.Commit(connection, value, true);
        }

        /// <summary>
        /// Nothing is sent for a variable the device does not know; callers read the value back
        /// to see whether it took.
        /// </summary>
        public override void Commit(IConnection connection, object value, bool retry) {
            if (!this.FindIndex(connection)) return;
            new ReqSetValue(this.variableIndex, value, this.ControllerDataType).Send<ReqSetValue>(connection, retry);
        }
    }
}
