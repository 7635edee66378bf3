// Stand-in for the Crystal Reports renderer: ReportDocument takes rows and sends them as a simple PDF.
// The PDF lists the report's name, the column names and each row's values as lines of Courier text; pictures are left blank, each one given only named below the rows.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using System.Web;

namespace CrystalDecisions.Shared
{
    public enum ExportFormatType { PortableDocFormat }
}

namespace CrystalDecisions.CrystalReports.Engine
{
    public class ReportDocument : IDisposable
    {
        const int PageWidth = 842, PageHeight = 595, Margin = 36, FontSize = 8, Leading = 10;
        const int CharsPerLine = (PageWidth - 2 * Margin) * 10 / (6 * FontSize);
        string reportName = "";
        DataTable table;

        // Keeps the report file's name (the file itself is not read).
        public void Load(string filename)
        {
            string name = filename ?? "";
            int slash = Math.Max(name.LastIndexOf('/'), name.LastIndexOf('\\'));
            reportName = Path.GetFileNameWithoutExtension(name.Substring(slash + 1));
        }

        /// <summary>
        /// Only a DataTable is accepted here, whereas Crystal's SetDataSource also has overloads
        /// for a DataSet, an IDataReader and an IEnumerable.
        /// </summary>
        public void SetDataSource(DataTable dataTable) { table = dataTable; }

        // Sends the PDF (attachment or inline, named attachmentName.pdf) and ends the response.
        public void ExportToHttpResponse(CrystalDecisions.Shared.ExportFormatType formatType, HttpResponse response, bool asAttachment, string attachmentName)
        {
            // formatType is ignored, and the .rpt file's layout plays no part; Crystal Reports
            // renders the report's own design instead of a plain listing of the rows.
            byte[] pdf = Pdf(Lines());
            response.Clear();
            response.ContentType = "application/pdf";
            response.AddHeader("Content-Disposition", (asAttachment ? "attachment" : "inline") + "; filename=\"" + attachmentName + ".pdf\"");
            response.BinaryWrite(pdf);
            response.End();
        }

        /// <summary>
        /// Only the table is dropped; Crystal's Dispose also releases the loaded report and its
        /// engine resources.
        /// </summary>
        public void Dispose() { table = null; }

        List<string> Lines()
        {
            List<string> lines = new List<string> { reportName, "" };
            if (table == null) return lines;
            List<DataColumn> cols = new List<DataColumn>();
            foreach (DataColumn c in table.Columns) if (c.DataType != typeof(byte[])) cols.Add(c);
            List<string> cells = new List<string>();
            foreach (DataColumn c in cols) cells.Add(c.ColumnName);
            Wrap(lines, string.Join(" | ", cells.ToArray()));
            lines.Add(new string('-', CharsPerLine));
            foreach (DataRow r in table.Rows)
            {
                cells.Clear();
                foreach (DataColumn c in cols)
                {
                    object v = r[c];
                    // Dates are always printed as dd-MM-yyyy, not in the field formats a Crystal
                    // report would define.
                    cells.Add(v is DateTime ? ((DateTime)v).ToString("dd-MM-yyyy", CultureInfo.InvariantCulture) : Convert.ToString(v, CultureInfo.InvariantCulture).Trim());
                }
                Wrap(lines, string.Join(" | ", cells.ToArray()));
            }
            lines.Add("");
            lines.Add(table.Rows.Count + " row(s)");
            foreach (DataColumn c in table.Columns)   // a picture given in any row is named (it is drawn blank)
                if (c.DataType == typeof(byte[]) && table.Select("[" + c.ColumnName + "] IS NOT NULL").Length > 0) lines.Add("picture: " + c.ColumnName);
            return lines;
        }

        static void Wrap(List<string> lines, string text)
        {
            for (int i = 0; i < text.Length || i == 0; i += CharsPerLine)
                lines.Add((i > 0 ? "  " : "") + text.Substring(i, Math.Min(CharsPerLine, text.Length - i)));
        }

        // A PDF of landscape A4 pages, one Courier (standard Type1) font, as many pages as the lines need.
        static byte[] Pdf(List<string> lines)
        {
            int perPage = (PageHeight - 2 * Margin) / Leading;
            List<string> contents = new List<string>();
            for (int start = 0; start < lines.Count || start == 0; start += perPage)
            {
                StringBuilder s = new StringBuilder();
                s.AppendFormat("BT /F1 {0} Tf {1} TL {2} {3} Td\n", FontSize, Leading, Margin, PageHeight - Margin);
                for (int i = start; i < Math.Min(lines.Count, start + perPage); i++) s.Append('(').Append(Escape(lines[i])).Append(") Tj T*\n");
                s.Append("ET\n");
                contents.Add(s.ToString());
            }
            int pages = contents.Count;
            List<string> objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                null,
                "<< /Type /Font /Subtype /Type1 /BaseFont /Courier /Encoding /WinAnsiEncoding >>"
            };
            StringBuilder kids = new StringBuilder();
            for (int p = 0; p < pages; p++)
            {
                int pageObj = 4 + 2 * p;
                kids.Append(pageObj).Append(" 0 R ");
                objects.Add(string.Format("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 {0} {1}] /Resources << /Font << /F1 3 0 R >> >> /Contents {2} 0 R >>", PageWidth, PageHeight, pageObj + 1));
                objects.Add("<< /Length " + Latin1.GetByteCount(contents[p]) + " >>\nstream\n" + contents[p] + "endstream");
            }
            objects[1] = "<< /Type /Pages /Kids [" + kids.ToString().Trim() + "] /Count " + pages + " >>";

            MemoryStream o = new MemoryStream();
            List<long> offsets = new List<long>();
            Write(o, "%PDF-1.4\n");
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(o.Position);
                Write(o, (i + 1) + " 0 obj\n" + objects[i] + "\nendobj\n");
            }
            long xref = o.Position;
            StringBuilder x = new StringBuilder();
            x.Append("xref\n0 ").Append(objects.Count + 1).Append("\n0000000000 65535 f \n");
            foreach (long off in offsets) x.Append(off.ToString("D10")).Append(" 00000 n \n");
            x.Append("trailer\n<< /Size ").Append(objects.Count + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            Write(o, x.ToString());
            return o.ToArray();
        }

        static readonly Encoding Latin1 = Encoding.GetEncoding("ISO-8859-1");
        static void Write(Stream s, string text) { byte[] b = Latin1.GetBytes(text); s.Write(b, 0, b.Length); }

        static string Escape(string line)
        {
            StringBuilder s = new StringBuilder();
            foreach (char c in line)
            {
                if (c == '(' || c == ')' || c == '\\') s.Append('\\').Append(c);
                else if (c < ' ' || c > '\u00ff') s.Append(c == '\t' ? ' ' : '?');
                else s.Append(c);
            }
            return s.ToString();
        }
    }
}
