// The exchange fee page (/Reports/Management/ExchangeTax.aspx), with tests/data/exchangetax.sql.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

public class ExchangeTaxTests
{
    const string Page = "/Reports/Management/ExchangeTax.aspx";

    // A new fee on exchange 401 from a date no other run uses, so that it is not refused as one saved before.
    static Browser NewFee(out Dictionary<string, string> fields)
    {
        Browser browser = Browser.SignedIn();
        browser.Open(Page + "?id=ADD");
        // A date from 01-01-2001 to 0..8999 days later. For example, Next returning 365 gives
        // "01-01-2002".
        string from = new DateTime(2001, 1, 1).AddDays(new Random().Next(9000)).ToString("dd-MM-yyyy");
        fields = new Dictionary<string, string>
        {
            ["Button1"] = "Save", ["TxtExchange"] = "Second Test Exchange[STX]", ["TxtExchange_hidden"] = "401",
            ["TxtCurrency"] = "Indian Rupee[INR]", ["TxtCurrency_hidden"] = "400", ["TxtFeeRate"] = "0.5", ["dtFrom"] = from,
        };
        return browser;
    }

    [Fact]
    public void NewFeeIsSavedForTheSessionsCompanyAndSegmentAndTheSameFeeFromTheSameDateIsRefused()
    {
        Browser browser = NewFee(out Dictionary<string, string> fields);
        // Company and segment come from the session, not the form, and both lists are drawn
        // disabled.
        Assert.Equal("COR0000001 1", Browser.Fields(browser.Html)["ddlcmpname"] + " " + Browser.Fields(browser.Html)["ddlsegment"]);
        Assert.Equal(2, Regex.Matches(browser.Html, "<select id=\"(ddlcmpname|ddlsegment)\" disabled=\"disabled\"").Count);
        fields["ddlRateType"] = "2";
        // Calculated-on 3 is Market-Value, one of the two choices that rate type 2 offers.
        fields["ddlcalculatedOn1"] = "3";
        // A rate with '%' is not a number: the save is refused with the reason, and the window
        // stays open.
        browser.PostBack("Button1", null, new Dictionary<string, string>(fields) { ["TxtFeeRate"] = "0.5%" });
        Assert.Contains("alert('Not Saved: ", browser.Html);
        Assert.DoesNotContain("winclose();", browser.Html);
        // The same fields with a numeric rate save, and the page closes its window.
        browser.PostBack("Button1", null, fields);
        Assert.Contains("winclose();", browser.Html);
        // Posts back the form as the save redrew it, which is the same fee from the same date. It
        // is refused, and the window stays open.
        browser.PostBack("Button1", null, new Dictionary<string, string> { ["Button1"] = "Save" });
        Assert.Contains("ALERT('');", browser.Html);
        Assert.Contains("OnTaxChangedFromPage('2');", browser.Html);
        Assert.DoesNotContain("winclose();", browser.Html);
    }

    [Fact]
    public void SessionOfSegment3HasNoGroupToChoose()
    {
        Browser browser = Browser.SignedIn("fees3", "fees3");
        browser.Open(Page + "?id=ADD");
        // On segment 3, both the group box and its label are drawn disabled.
        Assert.Matches("<input[^>]*name=\"txtGroup\"[^>]*disabled", browser.Html);
        Assert.Contains("<span id=\"lbl6\" class=\"aspNetDisabled\">", browser.Html);
        Assert.Equal("3", Browser.Fields(browser.Html)["ddlsegment"]);
    }

    [Fact]
    public void SavedFeeLoadsIntoTheFormAndSaveUpdatesIt()
    {
        Browser browser = Browser.SignedIn();
        browser.Open(Page + "?id=400");
        foreach (string shown in new[] { "Fee Group[G400]", "Exchange Fees Payable[A400]", "Fee Test Exchange Fees[S400]", "Fee Test Scrip[FTS]",
                                         "Fee Test Exchange[FTX]", "Indian Rupee[INR]", "Scrip('b');", "OnTaxChangedFromPage('2');", "value=\"01-04-2026\"" })
            Assert.Contains(shown, browser.Html);
        // Fee 400 is of rate type 2, and its calculated-on is read from ddlcalculatedOn1. Fee 401
        // of type 1 uses ddlcalculatedOn.
        Assert.Equal("2", Browser.Fields(browser.Html)["ddlRateType"]);
        Assert.Equal("4", Browser.Fields(browser.Html)["ddlcalculatedOn1"]);
        // A new narration on each run, so reading it back proves that this run's save reached the
        // database.
        string narration = "Fee " + Guid.NewGuid().ToString("N").Substring(0, 8);
        browser.PostBack("Button1", null, new Dictionary<string, string> { ["Button1"] = "Save", ["TxtNarration"] = narration });
        Assert.Contains("winclose();", browser.Html);
        browser.Open(Page + "?id=400");
        Assert.Equal(narration, Browser.Fields(browser.Html)["TxtNarration"]);
        Assert.Contains("Fee Test Scrip[FTS]", browser.Html);
        // Posted against the reloaded page: a bad rate is still refused on an existing fee.
        browser.PostBack("Button1", null, new Dictionary<string, string> { ["Button1"] = "Save", ["TxtFeeRate"] = "0.5%" });
        Assert.Contains("alert('Not Saved: ", browser.Html);
        Assert.DoesNotContain("winclose();", browser.Html);
    }

    [Fact]
    public void FeeWithRateType1AndAllScripsLoadsItsOwnFields()
    {
        Browser browser = Browser.SignedIn();
        browser.Open(Page + "?id=401");
        Assert.Contains("OnTaxChangedFromPage('1');", browser.Html);
        Assert.Contains("Scrip('a');", browser.Html);
        Assert.Equal("2", Browser.Fields(browser.Html)["ddlcalculatedOn"]);
        Dictionary<string, string> form = Browser.Fields(browser.Html);
        Assert.Equal("250.0000", form["TxtMaxTradeAmount"]);
        // The three fields joined must be empty, so each of them is empty.
        Assert.Equal("", form["txtGroup"] + form["TxtMainAccount"] + form["TxtProduct_hidden"]);
    }

    [Fact]
    public void SaveWithoutAnExchangeOrACurrencyIsRefusedAndSavesNothing()
    {
        Browser browser = NewFee(out Dictionary<string, string> fields);
        browser.PostBack("Button1", null, new Dictionary<string, string>(fields) { ["TxtExchange"] = "" });
        Assert.Contains("alert('Please Select Exchange.');", browser.Html);
        Assert.DoesNotContain("winclose();", browser.Html);
        browser.PostBack("Button1", null, new Dictionary<string, string>(fields) { ["TxtCurrency"] = "" });
        Assert.Contains("alert('Please Select Currency.');", browser.Html);
        Assert.DoesNotContain("winclose();", browser.Html);
        browser.PostBack("Button1", null, fields);
        Assert.Contains("winclose();", browser.Html);
    }

    [Fact]
    public void ChangingTheRateTypeRefillsCalculatedOn()
    {
        Browser browser = Browser.SignedIn();
        browser.Open(Page + "?id=ADD");
        // An empty target with no matching field sends an empty __EVENTTARGET. The refill follows
        // from the changed ddlRateType value alone.
        browser.PostBack("", null, new Dictionary<string, string> { ["ddlRateType"] = "2" });
        Assert.Matches("id=\"ddlcalculatedOn\">\\s*<option value=\"3\">Market-Value</option>\\s*<option value=\"4\">Unit-Price</option>\\s*</select>", browser.Html);
        Assert.Contains("HideAfterReload();", browser.Html);
        browser.PostBack("", null, new Dictionary<string, string> { ["ddlRateType"] = "1" });
        Assert.Matches("id=\"ddlcalculatedOn\">\\s*<option value=\"1\">Lots</option>\\s*<option value=\"2\">Price Units</option>\\s*</select>", browser.Html);
    }

    [Fact]
    public void TheClientCallbackAnswersWithTheChosenClientsOrScrips()
    {
        Browser browser = Browser.SignedIn();
        browser.Open(Page + "?id=ADD");
        // The callback answers with its argument, so the response ends with it.
        browser.Callback("Clients~C401;Alpha,C402;Beta");
        Assert.EndsWith("Clients~C401;Alpha,C402;Beta", browser.Html);
        // Callback replaced Html with the callback's answer, which has no form, so the page is
        // opened again before the next callback.
        browser.Open(Page + "?id=ADD");
        browser.Callback("Scrips~400;FTS");
        Assert.EndsWith("Scrips~400;FTS", browser.Html);
    }
}
