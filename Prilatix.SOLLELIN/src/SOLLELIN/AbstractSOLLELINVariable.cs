/*
 * Holds one variable's last read value and the value to write, and passes reads, writes and resets
 * to the protected ComData, which derived classes can assign. Refresh stores what ComData reads,
 * and each Commit overload puts the value in SetValue, whose storage derived classes provide,
 * before handing it to ComData. Assigning ActualValue also seeds SetValue while it is still null,
 * but Refresh writes the backing field directly and skips that step.
 */
using Prilatix.Cooling.CommisioningProtocol;
using Prilatix.NorvoLix.Model.Devices;

namespace Prilatix.SOLLELIN
{
    public abstract class AbstractSOLLELINVariable
    {
        public abstract object SetValue { get; set; }

        private object _actualValue;
        protected AbstractCommunicationData ComData;

        public ValueDefinition ValDef { get; set; }

        public object ActualValue
        {
            get => _actualValue;
            set
            {
                _actualValue = value;
                // SetValue is filled only while it is empty, so a value already given to SetValue
                // is not replaced by later assignments to ActualValue.
                if (SetValue == null)
                    SetValue = value;
            }
        }
        public string ActualValueAsString { get => ActualValue == null ? "" : ActualValue.ToString(); }
        public int ActualValueAsInt
        {
            get
            {
                try
                {
                    return System.Convert.ToInt32(ActualValue);
                }
                catch (System.OverflowException)
                {
                    // Only overflow maps to 0; a null value also gives 0 through Convert, while
                    // format or cast errors still throw.
                    return 0;
                }
            }
        }
        public long ActualValueAsLong => System.Convert.ToInt64(ActualValue);
        public bool ActualValueAsBool => System.Convert.ToBoolean(ActualValue);
        public uint ActualValueAsUnsignedInt => System.Convert.ToUInt32(ActualValue);
        public object _setValue;

        public void Clear()
        {
            ComData.Clear();
            _actualValue = null;
            _setValue = null;
        }

        /// <summary>
        /// This is used to set the value and make it "active" in the controller
        /// </summary>
        /// <param name="setValue">The new value</param>
        public void Commit(IConnection con, object setValue)
        {
            SetValue = setValue;
            ComData.Commit(con, SetValue);
        }
        public void Commit(IConnection con)
        {
            ComData.Commit(con, SetValue);
        }

        /// <summary>
        /// A call with two arguments binds to the two-parameter overload, so this overload runs
        /// only when retry is passed explicitly.
        /// </summary>
        public void Commit(IConnection con, object setValue, bool retry = true)
        {
                SetValue = setValue;
                ComData.Commit(con, SetValue, retry);
        }

        public override string ToString()
        {
            if (ActualValue == null)
                return ComData.Name + ": " + "--";
            return ComData.Name + ": " + ActualValue?.ToString();
        }

        /// <summary>
        /// Refresh the actualValue of the variable.
        /// </summary>
        public object Refresh(IConnection con)
        {
            _actualValue = ComData.Refresh(con);
            return ActualValue;
        }

        /// <summary>
        /// False when ComData is unset or its variableIndex is 0.
        /// </summary>
        public bool IsAvail { get => ComData != null && ComData.variableIndex != 0; }
    }
}
