// The IFS trading entities page, with the sign-off without a session and the page access on it. Data: tests/data/ifs.sql.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

public class IfsTradingEntitiesTests
{
    const string Page = "/Areas/IncomeTax/Admin/views/management_IFS_TradingEntities.aspx";
    /// <summary>
    /// This is the prefix of the names of the grid's edit-form fields, for example
    /// IFSTEDetailsGrid$ef$txtID.
    /// </summary>
    const string Grid = "IFSTEDetailsGrid", Form = "IFSTEDetailsGrid$ef$";

    static Browser Opened()
    {
        Browser browser = Browser.SignedIn();
        browser.Open(Page);
        return browser;
    }

    /// <summary>
    /// The id and name cells are matched adjacent to each other, so one assertion checks that they
    /// belong to the same row.
    /// </summary>
    static string Row(string id, string name) { return "<td>" + id + "</td><td>" + name + "</td>"; }

    static void Save(Browser browser, string id, string name)
    {
        // UpdateEdit submits the open edit form with the given id and name.
        browser.PostBack(Grid, "DXCMD:UpdateEdit", new Dictionary<string, string> { [Form + "txtID"] = id, [Form + "txtName"] = name });
    }

    [Fact]
    public void OpensWithTheUsersNameRightsAndEntities()
    {
        Browser browser = Opened();
        Assert.Contains("<span id=\"lblName\">Administrator</span>", browser.Html);
        // The rights field drawn for the administrator holds "F".
        Assert.Matches("id=\"hdnRights\"[^>]*value=\"F\"", browser.Html);
        Assert.Contains(Row("101", "IFS Listed Entity"), browser.Html);
        // opened as a form before any IFS code is chosen
        Assert.Contains(Row("101", "IFS Listed Entity"), browser.Open(Page + "?formtype=edit"));
    }

    [Fact]
    public void AddsAndEditsAnEntityInTheEditForm()
    {
        Browser browser = Opened();
        browser.PostBack(Grid, "DXCMD:AddNewRow");
        Save(browser, "150", "IFS Added Entity");
        Assert.Contains(Row("150", "IFS Added Entity"), browser.Html);

        // The grid's row index of entity 102 is taken from the Edit link that comes just before
        // its OnDelete('102') link. StartEditRow needs this index, not the id.
        string index = Regex.Match(browser.Html, @"OnEdit\((\d+)\);"">Edit</a>\s*<a href=""javascript:OnDelete\('102'\)").Groups[1].Value;
        browser.PostBack(Grid, "DXCMD:StartEditRow:" + index);
        Assert.Matches("value=\"IFS Entity To Edit\"[^>]*txtName", browser.Html);
        Save(browser, "102", "IFS Entity Edited");
        Assert.Contains(Row("102", "IFS Entity Edited"), browser.Html);
        // No edit-form row is left, so the form closed after the save.
        Assert.DoesNotContain("dxgvEditFormRow", browser.Html);
    }

    [Fact]
    public void AnExistingIdIsRefusedAndTheFormStaysOpen()
    {
        Browser browser = Opened();
        browser.PostBack(Grid, "DXCMD:AddNewRow");
        Save(browser, "101", "IFS Duplicate");
        // The form is still open and shows the database's duplicate key error.
        Assert.Contains("dxgvEditFormRow", browser.Html);
        Assert.Contains("duplicate key", browser.Html);
        Assert.DoesNotContain(Row("101", "IFS Duplicate"), browser.Html);
    }

    [Fact]
    public void CancelHidesTheErrorLabelAndRestoresTheOldState()
    {
        Browser browser = Opened();
        browser.PostBack(Grid, "DXCMD:AddNewRow");
        Assert.Contains("lblCompanyErrorMsg", browser.Html);
        // Cancel is posted as a button click: the button's own field is sent and the event target
        // stays empty.
        browser.PostBack(Form + "btnCancel", null, new Dictionary<string, string> { [Form + "btnCancel"] = "Cancel" });
        Assert.DoesNotContain("lblCompanyErrorMsg", browser.Html);
        // The cancel response calls OldState.
        Assert.Contains("OldState();Sys", browser.Html);
    }

    [Fact]
    public void DeleteRemovesTheEntityAndGridBindRefreshes()
    {
        Browser browser = Opened();
        Assert.Contains(Row("103", "IFS Entity To Delete"), browser.Html);
        // This custom argument deletes by id, not by row index.
        browser.PostBack(Grid, "Delete~103");
        Assert.DoesNotContain("<td>103</td>", browser.Html);

        // A second session adds a row. GridBind on the first page must read it from the database,
        // not from that page's earlier state.
        Browser other = Opened();
        other.PostBack(Grid, "DXCMD:AddNewRow");
        Save(other, "151", "IFS Added Elsewhere");
        browser.PostBack(Grid, "GridBind");
        Assert.Contains(Row("151", "IFS Added Elsewhere"), browser.Html);
        Assert.Contains(Row("101", "IFS Listed Entity"), browser.Html);
    }

    [Fact]
    public void WithoutASessionThePageSignsOffToTheSignInPage()
    {
        // A new Browser has no session cookie.
        Browser browser = new Browser();
        browser.Open(Page);
        Assert.Contains("<script>SignOff();</script>", browser.Html);
        Assert.Contains("src=\"/Scripts/common.js\"", browser.Html);
        // The sign-off goes to the sign-in page through common.js.
        Assert.Contains("window.location.href = '/Login.aspx'", browser.Open("/Scripts/common.js"));
    }

    [Fact]
    public void PageAccessLetsTheAdminInAndSendsAUserWithoutAccessAway()
    {
        // The administrator is not redirected, so the final Url is the page itself.
        Assert.Equal(Page, Opened().Url);
        Browser denied = Browser.SignedIn("ifsnoaccess", "ifsnoaccess");
        denied.Open(Page);
        // A user without access ends on the sign-in page with denied=1, which Login's Page_Load
        // turns into its message.
        Assert.Equal("/Login.aspx?denied=1", denied.Url);
        Assert.Contains("You have no access to that page.", denied.Html);
    }
}
