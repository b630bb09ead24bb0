/*
 * Polls the log export: the reply's first payload byte becomes Status and its second becomes
 * Progress.
 */
using System;

namespace Prilatix.Cooling.CommisioningProtocol.Requests
{
    public enum ExportStatus
    {
        Idle = 0, 
        Error = 1, 
        Running = 2, 
        Done = 4
    }
    public class ReqExportStatus : ReqBase
    {
        public ExportStatus Status { get; set; }
        public Int32 Progress { get; set; }
        public ReqExportStatus()
        {
            Request = new Cop(CopCommand.LogExportStatus);
        }

        override protected void parseRequest()
        {

        }
        override protected void parseResult()
        {
            // A byte with no ExportStatus member, such as 3, keeps its number because enum casts
            // do not check. A payload shorter than two bytes throws, and Send turns that into
            // Success false.
            Status = (ExportStatus)Result.DataArray[0];
            Progress = Result.DataArray[1];
        }
    }
}
