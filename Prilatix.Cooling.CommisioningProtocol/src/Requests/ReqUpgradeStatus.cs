/*
 * Polls upgrade state: the reply's first payload byte becomes UpgradeState and its second becomes
 * UpgradeProgress, and ToString formats both.
 */
namespace Prilatix.Cooling.CommisioningProtocol.Requests
{
    public class ReqUpgradeStatus : ReqBase
    {
        public enum ReqUpgradeStatusEnum : int
        {
            idle = 0,
            error = 1,
            complet = 2,
            confirmToReboot = 3,
            confirnToRestartApp = 4,
            confirmToExecute = 5,
            inProgress = 6,
            FailedWithModulSettingsRestored = 7,
            undefine = 255,
        }
        public ReqUpgradeStatusEnum UpgradeState;
        /// <summary>
        /// -1 marks that no successful reply has been parsed yet.
        /// </summary>
        public int UpgradeProgress = -1;

        public ReqUpgradeStatus()
        {
            Request = new Cop(CopCommand.UpgradeRetrieve, new byte[0]);
        }

        override protected void parseRequest()
        {
        }
        override protected void parseResult()
        {
            // An unlisted byte keeps its number, so ToString prints, for example, 9 instead of a
            // name.
            UpgradeState = (ReqUpgradeStatusEnum)Result.DataArray[0];
            UpgradeProgress = Result.DataArray[1];
        }

        public override string ToString()
        {
            return string.Format("Upgrade State ({0}) Progress ({1})", UpgradeState, UpgradeProgress);
        }
    }
}
