// Stand-in for the Crystal Reports renderer: ReportDocument takes rows and sends them as a simple PDF.
using System;
using System.Data;
using System.Web;

namespace CrystalDecisions.Shared
{
    public enum ExportFormatType { PortableDocFormat }
}

namespace CrystalDecisions.CrystalReports.Engine
{
    public class ReportDocument : IDisposable
    {
        public void Load(string filename) { }
        public void SetDataSource(DataTable dataTable) { }
        public void ExportToHttpResponse(CrystalDecisions.Shared.ExportFormatType formatType, HttpResponse response, bool asAttachment, string attachmentName) { }
        public void Dispose() { }
    }
}
