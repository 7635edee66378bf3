// The brokerage detail (tests/data/brokerage.sql): the form by segment, Save of a new detail, edit of a saved one,
// and the product list's filter from the callbacks.
using System;
using System.Collections.Generic;
using Xunit;

public class BrokerageDetailTests
{
    /// <summary>
    /// The query id is either "ADD/&lt;number&gt;/&lt;segment&gt;" for a new detail or the number
    /// of a saved detail, such as 510.
    /// </summary>
    const string Page = "/braraLia/Management/BrokerageDetail.aspx";

    // admin is on segment 1 (CM), brkfo on 2 (F&O), brkcom on 18 (a commodity segment with a choice of exchange).
    static Browser Open(string id, string user = "admin")
    {
        // The test users have passwords equal to their names.
        Browser browser = Browser.SignedIn(user, user);
        browser.Open(Page + "?id=" + id);
        // A page that failed or redirected has no save button, so the test stops here and not at a
        // later assertion.
        Assert.Contains("id=\"btnSave\"", browser.Html);
        return browser;
    }

    static string Save(Browser browser, Dictionary<string, string> fields, bool validated = true)
    {
        // Without "Successful" in this hidden field the detail is not saved, as the first save in
        // SavesANewDetailOnceAndRefusesTheSameCombination shows.
        if (validated) fields["hdn_ValidateIndicator"] = "Successful";
        // btnSave is both a posted field and the event target, so Browser.PostBack leaves
        // __EVENTTARGET empty and the page sees the button by its posted name, as it would after a
        // real click.
        fields["btnSave"] = "Save";
        return browser.PostBack("btnSave", null, fields);
    }

    /// <summary>
    /// This gives a product id unlikely to be used already, so saves from earlier runs do not
    /// collide. If Ticks ends in 12345678 the id is "912345678"; a remainder of 42 gives "942".
    /// </summary>
    static string NewInstrument() { return "9" + DateTime.Now.Ticks % 100000000; }

    /// <summary>
    /// Each row holds an id, a user, the texts that must appear and the texts that must not, with
    /// each group joined by '|'. The texts are matched against the raw HTML, so &lt; appears as
    /// &amp;lt;.
    /// </summary>
    [Theory]
    [InlineData("ADD/500/NSE-CM", "admin", "Demo  Client[UCC500]|.&lt;00..99>\"|>Equity<|>Delivery<|>SLB501<", "Exercise|txtFinMinPerLott")]
    [InlineData("ADD/500/NSE-SPOT", "admin", "Demo  Client[UCC500]|>Delivery CloseValue<", ">Purchase<|>Equity<")]
    [InlineData("ADD/501/NSE-FO", "brkfo", "Retail Group[CG501]|.&lt;00..9999>\"|>Index Futures<|>Exercise<|txtFinMinPerLott|id=\"tdm\" style=\"display:none;\"", ">Delivery<")]
    [InlineData("ADD/502/INMX-COMM", "brkcom", "Metal  Trader[UCC502]|.&lt;00..>\"|>All Futures<|value=\"0\" selected=\"selected\">ALL<|>MX501<|>AX502<", ">SX503<|>Equity Futures<")]
    public void OpensTheFormOfTheBrokerageForItsSegment(string id, string user, string shown, string notShown)
    {
        string html = Open(id, user).Html;
        foreach (string text in shown.Split('|')) Assert.Contains(text, html);
        foreach (string text in notShown.Split('|')) Assert.DoesNotContain(text, html);
    }

    [Fact]
    public void SavesANewDetailOnceAndRefusesTheSameCombination()
    {
        Browser browser = Open("ADD/500/NSE-CM");
        var fields = new Dictionary<string, string> { ["ddlbrokeragefor"] = "2", ["txtproductid"] = "INFY EQ", ["txtproductid_hidden"] = NewInstrument(), ["txtrate"] = "0.25" };
        // Each call gets a copy because Save writes hdn_ValidateIndicator and btnSave into the
        // dictionary it is given.
        Assert.DoesNotContain("Successfully Saved", Save(browser, new Dictionary<string, string>(fields), validated: false));
        Assert.Contains("alert('Successfully Saved');", Save(browser, new Dictionary<string, string>(fields)));
        // The same fields a second time match the detail just saved, so the page refuses them.
        Assert.Contains("alert('Same Combination Alredy Exists');", Save(browser, new Dictionary<string, string>(fields)));
        // A fresh instrument avoids the duplicate check. The rate "0.25%" is not a number, so the
        // page reports why it did not save.
        string html = Save(browser, new Dictionary<string, string>(fields) { ["txtproductid_hidden"] = NewInstrument(), ["txtrate"] = "0.25%" });
        Assert.Contains("alert('Not Saved: ", html);
        Assert.DoesNotContain("Successfully Saved", html);
    }

    [Fact]
    public void RefusesAnInstrumentTypeThatAllInstrumentTypesCover()
    {
        // 511 is the square-off of all instrument types of all instruments.
        Browser browser = Open("ADD/500/NSE-CM");
        string html = Save(browser, new Dictionary<string, string> { ["ddlbrokeragetype"] = "2", ["ddlinstrumenttype"] = "2" });
        // The page refuses the instrument type and saves nothing.
        Assert.Contains("alert('Same Inst Type');", html);
        Assert.DoesNotContain("Successfully Saved", html);
    }

    [Fact]
    public void LoadsASavedDetailAndSavesItsChanges()
    {
        Browser browser = Open("510");
        // The product name ends with a space in the drawn value.
        Assert.Contains("value=\"INFY EQ \"", browser.Html);
        Assert.Contains("value=\"501\"", browser.Html);
        Assert.Contains("<option selected=\"selected\" value=\"SLB502\">", browser.Html);
        Assert.Contains("<option value=\"2\" selected=\"selected\">Equity</option>", browser.Html);
        // The new rate runs from 0.1000 to 0.9999 and almost surely differs from the stored one,
        // so the reload below shows the saved change and not the old value.
        string rate = "0." + (1000 + DateTime.Now.Ticks % 9000);
        Assert.Contains("alert('Successfully Saved');", Save(browser, new Dictionary<string, string> { ["txtrate"] = rate }));
        // Open reloads the page from scratch, and the next assertion reads the Html that this call
        // set.
        Assert.Contains("name=\"txtrate\" id=\"txtrate\"", browser.Open(Page + "?id=510"));
        Assert.Contains("value=\"" + rate + "\"", browser.Html);
    }

    // A saved F&O detail opens with what it was saved with, and a change of the rate alone keeps the rest; its max-per is
    // in the premium list on Market+Strike, else in the max-per list.
    [Theory]
    [InlineData("ddltransttype=6|ddlcalculateon=2|ddlpremium=3", "<option value=\"6\" selected=\"selected\">HigherLeg</option>|"
        + "<option value=\"2\" selected=\"selected\">Market+Strike</option>|<option selected=\"selected\" value=\"3\">Premium</option>", "6|2|3")]
    [InlineData("ddlcalculateon=1|txtmaxamt=50|ddlmaxper=2", "<option value=\"2\" selected=\"selected\">Lot</option>", "3|1|2")]
    public void KeepsWhatAnFAndODetailWasSavedWithWhenItsRateAloneIsChanged(string saved, string shown, string kept)
    {
        Browser browser = Open("ADD/501/NSE-FO", "brkfo");
        string instrument = NewInstrument();
        var fields = new Dictionary<string, string> { ["txtproductid"] = "NIFTY", ["txtproductid_hidden"] = instrument, ["txtrate"] = "0.5" };
        // Each "name=value" pair overrides one posted field. Fields that are not given keep the
        // value the form drew; in the second row this is the tran type, which is then kept as 3.
        foreach (string field in saved.Split('|')) fields[field.Split('=')[0]] = field.Split('=')[1];
        Assert.Contains("alert('Successfully Saved');", Save(browser, fields));
        // The unique instrument finds the row that was just saved.
        string id = Browser.Query("SELECT BrokerageDetail_ID FROM Config_BrokerageDetail WHERE BrokerageDetail_ProductID = '" + instrument + "'");
        browser = Open(id, "brkfo");
        foreach (string text in shown.Split('|')) Assert.Contains(text, browser.Html);
        Assert.Contains("alert('Successfully Saved');", Save(browser, new Dictionary<string, string> { ["txtrate"] = "0.75" }));
        string where = " WHERE BrokerageDetail_ID = " + id;
        // psql prints the row's columns joined by '|', so the expected text is "tran
        // type|calculate on|max per|rate", with the rate to four decimals.
        Assert.Equal(kept + "|0.7500", Browser.Query("SELECT BrokerageDetail_TranType, BrokerageDetail_CalculateOn, BrokerageDetail_MaxPer, BrokerageDetail_Rate FROM Config_BrokerageDetail" + where));
        // The log keeps the row as it was before the edit: the old rate 0.5 with status U.
        Assert.Equal(kept + "|0.5000|U", Browser.Query("SELECT BrokerageDetail_TranType, BrokerageDetail_CalculateOn, BrokerageDetail_MaxPer, BrokerageDetail_Rate, BrokerageDetail_status FROM Config_BrokerageDetail_Log" + where));
    }

    [Fact]
    public void LoadsAnFAndOAssetDetailOfAGroupAndSavesItWithoutAMarketSegment()
    {
        Browser browser = Open("512", "brkfo");
        string html = browser.Html;
        Assert.Contains("Retail Group[CG501]", html);
        Assert.Contains("value=\"Gold[Bullion]\"", html);
        Assert.Contains("<option value=\"3\" selected=\"selected\">Specific Asset</option>", html);
        Assert.Contains("<option value=\"4\" selected=\"selected\">Assignment</option>", html);
        Assert.Contains("name=\"txtFinMinPerLott\" value=\"2.5000\"", html);
        Assert.Contains("<option value=\"0\" selected=\"selected\">0</option>", html);
        // An empty dictionary posts the detail exactly as the form drew it.
        Assert.Contains("alert('Successfully Saved');", Save(browser, new Dictionary<string, string>()));
    }

    [Fact]
    public void CallbacksReturnTheProductFilterOfTheSegment()
    {
        Browser browser = Open("ADD/501/NSE-FO", "brkfo");
        // This is the assets filter that GenericMethod.GetAssetsOrDerivative returns for "A",
        // given after the number 3 and a '|' separator.
        Assert.Contains("\"cpBrokerageFor\":\"3|Products_ID in (select Products_ID from Master_Products)\"", browser.PostBack("ddlbrokeragefor", "Index Futures~0~3"));
        // Segment 2 is not among CommoditySegments, and FUTIDX is not EQ, so the filter uses
        // Master_Equity and Equity_FOIdentifier like 'FUTIDX%'.
        Assert.Contains("\"cpInstrumentType\":\"8~Equity_SeriesID in (select Equity_SeriesID from Master_Equity where Equity_ExchSegmentID=2 and Equity_FOIdentifier like 'FUTIDX%')\"",
            browser.PostBack("ddlinstrumenttype", "Index Futures~8~0~2"));
        // CM has no assets: its brokerage is for the segment's series.
        browser = Open("ADD/500/NSE-CM");
        // Segment 1 is not a commodity segment, so the filter is the segment's equity series with
        // no instrument-type clause.
        Assert.Contains("\"cpBrokerageFor\":\"3|Equity_SeriesID in (select Equity_SeriesID from Master_Equity where Equity_ExchSegmentID=1)\"", browser.PostBack("ddlbrokeragefor", "All~0~3"));
    }

    [Fact]
    public void TheExchangeCallbackNarrowsCommoditySeriesToThatExchange()
    {
        Browser browser = Open("ADD/502/INMX-COMM", "brkcom");
        // Segment 18 is in CommoditySegments. The exchange 501 is not 0, so Commodity_ExchangeID
        // is added, and the type FUT adds Commodity_Identifier like 'FUT%'.
        Assert.Contains("\"cpSpecificExchange\":\"501~Commodity_ProductSeriesID in (select Commodity_ProductSeriesID from master_commodity"
            + " where Commodity_ExchangeSegmentID=18 and Commodity_ExchangeID=501 and Commodity_Identifier like 'FUT%')\"", browser.PostBack("cmbExchange", "All Futures~501~2"));
    }
}
