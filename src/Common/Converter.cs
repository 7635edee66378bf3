// The pages' shared formatting: date edit format, signed amounts, report dates and the logo file.
using System;
using System.IO;

public class Converter
{
    public string GetDateFormat(string kind)
    {
        return kind == "Date" ? "dd-MM-yyyy" : "dd-MM-yyyy HH:mm";
    }

    public string getFormattedvaluewithoriginalsign(decimal value)
    {
        return value.ToString("#,##0.00");
    }

    public string ArrangeDate2(string date)
    {
        return Convert.ToDateTime(date).ToString("dd MMM yyyy");
    }

    public int getLogoImage(string path, out byte[] content)
    {
        content = null;
        if (!File.Exists(path)) return 0;
        content = File.ReadAllBytes(path);
        return 1;
    }
}
