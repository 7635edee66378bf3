// The F&O portfolio performance report, used as the F&O user fo600 of tests/data/portfolio.sql (branches 600, 601).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Xunit;

public class PortfolioPerformanceTests
{
    /// <summary>
    /// Every test works on this one report page. The print test and some others reopen it so they
    /// start again from the page's initial fields.
    /// </summary>
    const string Page = "/temp/source/reports/PortfolioPerformanceFO.aspx";

    /// <summary>
    /// Signs in as the F&amp;O user and loads the report. The returned browser keeps that session,
    /// and the callbacks and postbacks in each test rely on it.
    /// </summary>
    static Browser Opened()
    {
        Browser browser = Browser.SignedIn("fo600", "fo600");
        browser.Open(Page);
        return browser;
    }

    /// <summary>
    /// Posts the Show button together with the given fields, or with none, and returns the response
    /// as cell lines. A dictionary passed in is changed in place because btnshow is added to it.
    /// </summary>
    static string Show(Browser browser, Dictionary<string, string> fields = null)
    {
        fields = fields ?? new Dictionary<string, string>();
        fields["btnshow"] = "Show";
        return Cells(browser.PostBack("btnshow", null, fields));
    }

    // The report's rows as "|cell|cell|" lines.
    static string Cells(string html)
    {
        // Each opening tr tag becomes a newline first, then every run of adjacent tags collapses
        // into one pipe. For example, "<tr><td>a</td><td>b</td></tr>" becomes "\n|a|b|", and an
        // empty cell shows as "|&nbsp;|".
        return Regex.Replace(Regex.Replace(html, "<tr[^>]*>", "\n"), "(<[^>]+>)+", "|");
    }

    /// <summary>
    /// Uses the invariant culture so the expected field values match whatever the test machine's
    /// locale is.
    /// </summary>
    static string Day(DateTime date) { return date.ToString("dd-MM-yyyy", CultureInfo.InvariantCulture); }

    [Fact]
    public void OpensWithTheLastTwoExpiriesOfTheMonthAndToday()
    {
        Browser browser = Opened();
        // The first day of this month plus one month minus one day is the month's last day. In a
        // 30-day month that is day 30, and the from-date is expected six days earlier, on day 24.
        DateTime lastExpiry = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(1).AddDays(-1);
        Assert.Contains("name=\"dtfrom\" value=\"" + Day(lastExpiry.AddDays(-6)) + "\"", browser.Html);
        Assert.Contains("name=\"dtto\" value=\"" + Day(lastExpiry) + "\"", browser.Html);
        Assert.Contains("name=\"dtfor\" value=\"" + Day(DateTime.Today) + "\"", browser.Html);
    }

    [Fact]
    public void ChoicesComeBackFromTheCallbackAndGroupTypesAreListed()
    {
        Browser browser = Opened();
        // Posting btnhide with ddlGroup set to 1 is what fills the group-type dropdown that the
        // next assertion checks.
        browser.PostBack("btnhide", null, new Dictionary<string, string> { ["btnhide"] = "Group types", ["ddlGroup"] = "1" });
        Assert.Contains("<option value=\"FO Desk\">FO Desk</option>", browser.Html);
        // Each callback answers "0|" followed by the list it was given. Client and expiry ids come
        // back in single quotes, while group ids come back as a bare comma list without their
        // names.
        Assert.Equal("0|Clients~'CL0000601';Anil Kumar,'CL0000603';Chetan Rao", browser.Callback("Clients~CL0000601;Anil Kumar,CL0000603;Chetan Rao"));
        Assert.Equal("0|Group~600,601", browser.Callback("Group~600;North Desk,601;South Desk"));
        Assert.Equal("0|Expiry~'31 Dec 2026';31 Dec 2026", browser.Callback("Expiry~31 Dec 2026;31 Dec 2026"));
    }

    [Fact]
    public void ALaterShowOfOneBranchListsOnlyThatBranchsClients()
    {
        Browser browser = Opened();
        // With no filter the report covers both branches' clients and shows one client at a time,
        // starting at "1 of 2".
        Assert.Contains("1 of 2 Record.", Show(browser));
        // The fields are captured before the callback, so the later postback carries the page as
        // the browser would post it after a client-side branch choice.
        Dictionary<string, string> page = Browser.Fields(browser.Html);
        // The branch chosen by this callback only takes effect because the posted branch radio is
        // then set to rdbranchSelected.
        browser.Callback("Branch~601;FO Branch B");
        page["branch"] = "rdbranchSelected";
        string report = Show(browser, page);
        Assert.Contains("Chetan Rao", report);
        Assert.DoesNotContain("Anil Kumar", report);
    }

    [Fact]
    public void ShowDrawsEachSeriesWithAssetClientAndBranchTotals()
    {
        string report = Show(Opened());
        Assert.Contains("Branch Wise Report For " + DateTime.Today.ToString("dd MMM yyyy", CultureInfo.InvariantCulture), report);
        // The client's code is shown in brackets after the name.
        Assert.Contains("Anil Kumar|[ |FO601 | ]", report);
        // NIFTY future: 150 bought at 210 average, 120 sold at 250: 4800 booked; 30 left, MTM (240 - 210) x 30
        Assert.Contains("|NIFTY|FUTIDX|", report);
        // Columns: bought 150, sold 120, booked 4800 = 120 x (250 - 210), open 30, average 210,
        // closing 240, MTM 900 = 30 x 30, total 5700 = 4800 + 900, value 7200 = 30 x 240.
        Assert.Contains("|&nbsp;|150|120|4800.00|30|210.00|240.00|900.00|5700.00|7200.00|", report);
        // In the asset total, MTM 940 and value 7440 exceed the single future's 900 and 7200, so
        // another NIFTY series adds 40 MTM and 240 of value.
        Assert.Contains("|&nbsp;|4800.00|&nbsp;|&nbsp;|940.00|5740.00|7440.00|", report);
        // RELIANCE: 10 sold short at 1500, closing at 1490
        Assert.Contains("|RELIANCE|FUTSTK|", report);
        // For the short position of 10, MTM is (1500 - 1490) x 10 = 100 and the value is -10 x
        // 1490 = -14900.
        Assert.Contains("|0|10|0.00|-10|1500.00|1490.00|100.00|100.00|-14900.00|", report);
        // NIFTY plus RELIANCE: MTM 940 + 100 = 1040, total 5740 + 100 = 5840, value 7440 - 14900 =
        // -7460.
        Assert.Contains("|Client Total :|4800.00|&nbsp;|&nbsp;|1040.00|5840.00|-7460.00|", report);
        // The branch adds the other client's 250 booked on a closed position, giving 5050 and
        // 6090. MTM and value stay the same because that position is flat.
        Assert.Contains("|Branch/Group Total :|5050.00|&nbsp;|&nbsp;|1040.00|6090.00|-7460.00|", report);
    }

    [Fact]
    public void ClientButtonsAndGroupLinksMoveThroughTheReport()
    {
        Browser browser = Opened();
        Show(browser);
        // First returns to record 1, Last jumps to branch 600's second client, and Previous and
        // Next step between the two.
        Assert.Contains("1 of 2 Record.", browser.PostBack("ASPxFirst", null, new Dictionary<string, string> { ["ASPxFirst"] = "First" }));
        Assert.Contains("Client Name :&nbsp;<b>Bina Shah", browser.PostBack("ASPxLast", null, new Dictionary<string, string> { ["ASPxLast"] = "Last" }));
        Assert.Contains("Client Name :&nbsp;<b>Anil Kumar", browser.PostBack("ASPxPrevious", null, new Dictionary<string, string> { ["ASPxPrevious"] = "Previous" }));
        Assert.Contains("Client Name :&nbsp;<b>Bina Shah", browser.PostBack("ASPxNext", null, new Dictionary<string, string> { ["ASPxNext"] = "Next" }));
        // lnkNextGroup moves on to branch 601 and shows its first client.
        browser.PostBack("lnkNextGroup", null);
        Assert.Contains("<option selected=\"selected\" value=\"601\">FO Branch B</option>", browser.Html);
        Assert.Contains("Client Name :&nbsp;<b>Chetan Rao", browser.Html);
        // On the last group, another lnkNextGroup returns DisableC('N') in the page.
        Assert.Contains("DisableC('N');", browser.PostBack("lnkNextGroup", null));
    }

    // The logo is the blank placeholder at ../images/logo.bmp; "Without logo" leaves it out.
    [Fact]
    public void PrintSendsTheReportAsPdfWithTheLogoUnlessLeftOut()
    {
        Browser browser = Opened();
        // The print postback returns the PDF body itself, with each row's fields joined by " | ".
        string pdf = browser.PostBack("btnprint", null, new Dictionary<string, string> { ["btnprint"] = "Print" });
        Assert.StartsWith("%PDF", pdf);
        Assert.Contains("Anil Kumar | FO601 | 600 | NIFTY | FUTIDX", pdf);
        Assert.Contains("picture: Image", pdf);
        // Reopening resets the page before printing again with CHKLOGOPRINT ticked.
        browser.Open(Page);
        pdf = browser.PostBack("btnprint", null, new Dictionary<string, string> { ["btnprint"] = "Print", ["CHKLOGOPRINT"] = "on" });
        Assert.Contains("Anil Kumar | FO601 | 600 | NIFTY | FUTIDX", pdf);
        Assert.DoesNotContain("picture: Image", pdf);
    }

    [Fact]
    public void PrintWithNoInstrumentTypeSaysSoInsteadOfAnErrorPage()
    {
        Browser browser = Opened();
        Dictionary<string, string> page = Browser.Fields(browser.Html);
        // Removing all four instrument-type boxes posts the page as if every type were unticked.
        foreach (string box in new[] { "chkinstrutype$0", "chkinstrutype$1", "chkinstrutype$2", "chkinstrutype$3" }) page.Remove(box);
        browser.Callback("Branch~600;FO Branch A");
        // The print answers NORECORD(2) in place of a PDF.
        Assert.Contains("NORECORD(2);", browser.PostBack("btnprint", null, new Dictionary<string, string>(page) { ["btnprint"] = "Print" }));
    }

    [Fact]
    public void PeriodReportBringsForwardThePositionBeforeTheStart()
    {
        Browser browser = Opened();
        // ddldate 1 switches to a period report, here from seven days ago to today.
        string report = Show(browser, new Dictionary<string, string>
        {
            ["ddldate"] = "1", ["dtfrom"] = Day(DateTime.Today.AddDays(-7)), ["dtto"] = Day(DateTime.Today)
        });
        Assert.Contains("|NIFTY|FUTIDX|", report);
        // Period mode adds a brought-forward column: 100 carried from before the start, then 50
        // bought and 120 sold in the period. That leaves the same 30 open and 4800 booked.
        Assert.Contains("|&nbsp;|100|50|120|4800.00|30|210.00|", report);
    }

    [Fact]
    public void GroupTypeGroupsTheClientsByTheirGroups()
    {
        Browser browser = Opened();
        browser.PostBack("btnhide", null, new Dictionary<string, string> { ["btnhide"] = "Group types", ["ddlGroup"] = "1" });
        // FO Desk is only available as a group type after the btnhide postback above has listed
        // the group types.
        string report = Show(browser, new Dictionary<string, string> { ["ddlgrouptype"] = "FO Desk" });
        Assert.Contains("Group Wise [FO Desk]Report For", report);
        Assert.Contains("|North Desk|", report);
        // Under the group type, lnkNextGroup moves to the next group of that type, where value 601
        // is labelled South Desk.
        browser.PostBack("lnkNextGroup", null);
        Assert.Contains("<option selected=\"selected\" value=\"601\">South Desk</option>", browser.Html);
        Assert.Contains("1 of 2 Record.", browser.Html);
    }

    [Fact]
    public void SelectedClientsAndUnderlyingsNarrowTheReport()
    {
        Browser browser = Opened();
        Dictionary<string, string> page = Browser.Fields(browser.Html);
        // Callback choices are held per session, so the second signed-in browser's pick does not
        // reach this report.
        browser.Callback("Clients~CL0000603;Chetan Rao");
        Opened().Callback("Clients~CL0000601;Anil Kumar");   // another user's choice is not this one's
        page["client"] = "rdbClientSelected";
        string report = Show(browser, page);
        Assert.Contains("1 of 1 Record.", report);
        Assert.Contains("Chetan Rao", report);

        browser.Open(Page);
        page = Browser.Fields(browser.Html);
        // The Product callback chooses the underlying by id, and it applies only with
        // rdbunderlyingSelected posted.
        browser.Callback("Product~601;RELIANCE");
        page["product"] = "rdbunderlyingSelected";
        report = Show(browser, page);
        Assert.Contains("|RELIANCE|", report);
        Assert.DoesNotContain("|NIFTY|", report);
    }

    [Fact]
    public void PoaClientsAndOpenPositionsOnly()
    {
        Browser browser = Opened();
        // radPOAClient limits the report to POA clients, and only one client of this branch
        // qualifies.
        string report = Show(browser, new Dictionary<string, string> { ["client"] = "radPOAClient" });
        Assert.Contains("1 of 1 Record.", report);
        Assert.Contains("Anil Kumar", report);

        // Bina Shah closed her only position (5 bought at 1400, sold at 1450): booked 250, and left out of open positions
        browser.Open(Page);
        Show(browser);
        // Next moves to branch 600's second client, and that report is read straight from the
        // postback.
        report = Cells(browser.PostBack("ASPxNext", null, new Dictionary<string, string> { ["ASPxNext"] = "Next" }));
        Assert.Contains("|RELIANCE|FUTSTK|", report);
        // This client's only position is closed: 5 bought and 5 sold, booked 5 x (1450 - 1400) =
        // 250, nothing open, no average, and 0 MTM and value.
        Assert.Contains("|5|5|250.00|0|&nbsp;|1490.00|0.00|250.00|0.00|", report);
        browser.Open(Page);
        // ddlrpttype 1 keeps only open positions, which drops the client whose only position is
        // closed.
        Assert.DoesNotContain("Bina Shah", Show(browser, new Dictionary<string, string> { ["ddlrpttype"] = "1" }));
    }

    // The instrument types are check boxes: after a callback the browser posts the page's fields as given, without the unticked ones.
    [Fact]
    public void NoInstrumentTypeOrNoRowsIsSaid()
    {
        Browser browser = Opened();
        Dictionary<string, string> page = Browser.Fields(browser.Html);
        // With only the fourth type left ticked there are no rows, so the page says NORECORD(1).
        foreach (string box in new[] { "chkinstrutype$0", "chkinstrutype$1", "chkinstrutype$2" }) page.Remove(box);
        browser.Callback("Branch~600;FO Branch A");
        Assert.Contains("NORECORD(1);", browser.PostBack("btnshow", null, new Dictionary<string, string>(page) { ["btnshow"] = "Show" }));
        // With no type ticked at all, the page says NORECORD(2).
        page.Remove("chkinstrutype$3");
        // The branch callback is repeated before each postback, as the browser would do.
        browser.Callback("Branch~600;FO Branch A");
        Assert.Contains("NORECORD(2);", browser.PostBack("btnshow", null, new Dictionary<string, string>(page) { ["btnshow"] = "Show" }));
    }
}
