// The STT register (tests/data/stt.sql): exchange and provisional STT per client, the two compared, filter row.
using System.Collections.Generic;
using Xunit;

public class SttRegisterTests
{
    const string Page = "/ERP.OMS.Management.Activities/management/frm_sttregister_iframe.aspx";

    /// <summary>
    /// Each call signs in afresh, opens the page, sets cmbtype to the register type and sends the
    /// grid's Show callback. A dictionary passed in gets cmbtype added to it.
    /// </summary>
    static Browser Show(string type, string grid, Dictionary<string, string> fields = null)
    {
        Browser browser = Browser.SignedIn();
        browser.Open(Page);
        fields = fields ?? new Dictionary<string, string>();
        fields["cmbtype"] = type;
        browser.PostBack(grid, "Show", fields);
        return browser;
    }

    /// <summary>
    /// Each search starts one past the previous match, so a text found only earlier yields -1 and
    /// fails. For example, in "BA" the order "A","B" finds A at 1, then searches from 2 and fails.
    /// A text listed twice needs two occurrences.
    /// </summary>
    static void InOrder(string html, params string[] texts)
    {
        int at = -1;
        foreach (string text in texts)
        {
            int next = html.IndexOf(text, at + 1);
            Assert.True(next > at, text + " not found in order");
            at = next;
        }
    }

    [Fact]
    public void OpensOnTheLastSettlementsStartDateWithNothingShown()
    {
        Browser browser = Browser.SignedIn();
        browser.Open(Page);
        // The date field defaults from the test data, and nodisplay() keeps the grids hidden until
        // Show is used.
        Assert.Contains("value=\"09-12-2026\"", browser.Html);
        Assert.Contains("nodisplay();", browser.Html);
    }

    [Fact]
    public void WithoutASessionItSignsOff()
    {
        Browser browser = new Browser();
        browser.Open(Page);
        // Without a session the page still answers 200 and signs off through a script rather than
        // by status.
        Assert.Equal(System.Net.HttpStatusCode.OK, browser.Status);
        Assert.Contains("<script>SignOff();</script>", browser.Html);
    }

    [Fact]
    public void ExchangeListsClientsWithTotalsAndTheirSecurityRows()
    {
        string html = Show("Exchange", "SttRegisterGrid").Html;
        // Each client row is code, STT, rounding and rounded STT, e.g. 80.25 - 0.25 = 80.00 and
        // 125.50 + 0.50 = 126.00. The totals are 205.75 + 0.25 = 206.00, and names keep their
        // double spaces as rendered.
        InOrder(html, "Meena  Iyer", "MI202", "80.25", "-0.25", "80.00", "RELIANCE", "80,250.00",
            "Ravi Kumar Shah", "RKS201", "125.50", "0.50", "126.00", "Total   205.75", "Total   0.25", "Total   206.00");
        // Security rows show amounts with thousands separators.
        foreach (string cell in new[] { ">INFY<", ">100.00<", ">100,050.00<", ">1,000.50<", ">TCS<", ">25,450.00<", ">25.45<" })
            Assert.Contains(cell, html);
        Assert.DoesNotContain("Zero Tax", html);   // no STT
        Assert.DoesNotContain("999.00", html);     // another day
        Assert.DoesNotContain(">WIPRO<", html);    // a security row without STT
        Assert.DoesNotContain("78,000.00", html); // provisional
    }

    [Fact]
    public void ProvisionalListsClientsWithTotalsAndTheirSecurityRows()
    {
        string html = Show("Provisional", "SttRegisterGrid").Html;
        // Provisional lists a third client, and its totals are 213.50 + 0.50 = 214.00.
        InOrder(html, "Arjun  Mehta", "SBIN", "10,000.00", "Meena  Iyer", "RELIANCE", "78,000.00", "Ravi Kumar Shah", "INFY",
            "Total   213.50", "Total   0.50", "Total   214.00");
        Assert.DoesNotContain("80,250.00", html);
    }

    [Fact]
    public void AnotherDateShowsThatDaysStt()
    {
        // cmbDate overrides the default date, so only that day's STT is listed.
        string html = Show("Exchange", "SttRegisterGrid", new Dictionary<string, string> { ["cmbDate"] = "08-12-2026" }).Html;
        Assert.Contains("Total   999.00", html);
        Assert.DoesNotContain("Meena  Iyer", html);
    }

    [Fact]
    public void ExchangeVsProvisionalComparesEveryClientOrOnlyTheDifferences()
    {
        // The comparison grid shows exchange 206.00 against provisional 214.00, with their
        // difference -8.00.
        string html = Show("Exchange Vs Provisional", "SttRegister").Html;
        Assert.Contains("Ravi Kumar Shah", html);
        Assert.Contains("  206.00", html);
        Assert.Contains("  214.00", html);
        Assert.Contains("  -8.00", html);

        // With Chkdiff on, only clients whose two amounts differ remain, while the difference
        // shown stays -8.00.
        html = Show("Exchange Vs Provisional", "SttRegister", new Dictionary<string, string> { ["Chkdiff"] = "on" }).Html;
        Assert.DoesNotContain("Ravi Kumar Shah", html);
        Assert.Contains("Meena  Iyer", html);
        Assert.Contains("Arjun  Mehta", html);
        Assert.Contains("  -8.00", html);
    }

    [Fact]
    public void FilterRowFiltersTheClientsAndAllClearsIt()
    {
        Browser browser = Show("Exchange", "SttRegisterGrid");
        Assert.DoesNotContain("dxgvFilterRow", browser.Html);
        // Posting "s" to the grid turns its filter row on.
        browser.PostBack("SttRegisterGrid", "s");
        Assert.Contains("dxgvFilterRow", browser.Html);
        // DXCMD:Filter with F0 filters the first column by part of a name in lower case, and the
        // total is recomputed to 80.00.
        browser.PostBack("SttRegisterGrid", "DXCMD:Filter", new Dictionary<string, string> { ["SttRegisterGrid$F0"] = "meena" });
        Assert.DoesNotContain("Ravi Kumar Shah", browser.Html);
        Assert.Contains("Total   80.00", browser.Html);
        // "All" clears the filter and brings back every client.
        browser.PostBack("SttRegisterGrid", "All");
        Assert.Contains("Ravi Kumar Shah", browser.Html);
    }

    [Fact]
    public void ComparisonFilterRowFiltersTheClientsAndAllClearsIt()
    {
        Browser browser = Show("Exchange Vs Provisional", "SttRegister");
        browser.PostBack("SttRegister", "s");
        browser.PostBack("SttRegister", "DXCMD:Filter", new Dictionary<string, string> { ["SttRegister$F0"] = "arjun" });
        Assert.DoesNotContain("Meena  Iyer", browser.Html);
        // The filtered client's difference is -10.00, so the other differences making up -8.00 sum
        // to 2.00.
        Assert.Contains("  -10.00", browser.Html);
        browser.PostBack("SttRegister", "All");
        Assert.Contains("Meena  Iyer", browser.Html);
    }
}
