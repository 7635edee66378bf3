// The insurance business page (tests/data/insurance.sql: user ins300 of branches 300 and 301, policies 0926000030x).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class InsuranceTests
{
    const string Page = "/PrilevikSQL_2018_06_12/management/frm_TransInsuranceWithIframe.aspx";

    static Browser Open(string user = "ins300")
    {
        // The test users have passwords equal to their names.
        Browser browser = Browser.SignedIn(user, user);
        browser.Open(Page);
        return browser;
    }

    /// <summary>
    /// Field reads the value a browser would post. A missing field throws, which fails the test.
    /// </summary>
    static string Field(Browser b, string name) { return Browser.Fields(b.Html)[name]; }
    /// <summary>
    /// cpLast is the value the page sends back in the callback response, or empty when none is
    /// found.
    /// </summary>
    static string CpLast(Browser b) { return Regex.Match(b.Html, "\"cpLast\":\"([^\"]*)\"").Groups[1].Value; }
    // The selected option's value (else the first's), read by the select's id.
    static string Options(Browser b, string id) { return Regex.Match(b.Html, "<select[^>]*id=\"" + id + "\"[^>]*>(.*?)</select>", RegexOptions.Singleline).Groups[1].Value; }
    /// <summary>
    /// These are the eleven-digit policy numbers in the order the grid lists them.
    /// </summary>
    static List<string> PolicyNos(Browser b) { return Regex.Matches(b.Html, "<td>(\\d{11})</td>").Select(m => m.Groups[1].Value).ToList(); }

    [Fact]
    public void ListsTheCompanysPoliciesOfTheUsersBranchesWithWordedAmounts()
    {
        Browser b = Open();
        Assert.Contains("<td>09260000301</td><td>Asha  Rao</td><td>Ins Branch A</td><td>10-09-2026</td><td>1,200,000.00</td><td>5,000.00</td>", b.Html);
        // Only policies of the user's branches and company are listed.
        Assert.DoesNotContain("09260000302", b.Html);   // branch 302 is not the user's
        Assert.DoesNotContain("09260000303", b.Html);   // another company's
    }

    [Fact]
    public void AddNewClearsTheFormWithTodayOrTheFinancialYearsLastDate()
    {
        Browser b = Open();
        // A policy is loaded first, so AddNew has values to clear.
        b.PostBack("ASPxCallbackPanel1", "Edit~09260000301");
        b.PostBack("ASPxCallbackPanel1", "AddNew");
        Assert.Equal("n", CpLast(b));
        Assert.Equal(DateTime.Today.ToString("dd-MM-yyyy"), Field(b, "TranDate"));
        Assert.Equal("", Field(b, "txtPolicyNo"));
        Assert.Equal("0", Field(b, "txtTaxAmt"));
        // ins301's financial year has ended, so AddNew gives its last date, not today's.
        Browser past = Open("ins301");
        past.PostBack("ASPxCallbackPanel1", "AddNew");
        Assert.Equal("31-03-2025", Field(past, "TranDate"));
    }

    [Fact]
    public void SaveNewNumbersThePolicyByMonthAndYearAndListsIt()
    {
        Browser b = Open();
        // The new number is found as the one listed after the save but not before it.
        List<string> before = PolicyNos(b);
        b.PostBack("ASPxCallbackPanel1", "AddNew");
        b.PostBack("ASPxCallbackPanel1", "SaveNew", new Dictionary<string, string>
        {
            ["TranDate"] = "15-09-2026", ["txtApplicant_hidden"] = "CL0000301", ["drpBranch"] = "300", ["txtScheme_hidden"] = "PR0000301",
            ["txtAppNo"] = "APPN2", ["txtPremAmt"] = "1000.50", ["txtSumAssured"] = "50000", ["drpTranMode"] = "1", ["txtTerms"] = "2",
            ["txtChqAmt"] = "2000", ["drpPayMode"] = "0", ["drpAppBank"] = "BK301", ["IssueDate"] = "", ["CreditExpiry"] = "", ["DeliveryDate"] = "",
            ["LapseDate"] = "", ["drpPolicyStatus"] = "6"   // Login, with no login date yet
        });
        Assert.Equal("n", CpLast(b));
        b.PostBack("grdInsurance", "Refresh");
        // Single also fails if the save added more than one policy.
        string added = Assert.Single(PolicyNos(b).Except(before));
        // The prefix 0926 follows the saved date 15-09-2026, with the month and then the two-digit
        // year. The number must sort after 09260000305, the highest number in the data.
        Assert.StartsWith("0926", added);
        Assert.True(string.CompareOrdinal(added, "09260000305") > 0);
        // The listed sum assured and premium appear as 50,000.00 and 1,000.50.
        Assert.Contains("<td>" + added + "</td><td>Asha  Rao</td><td>Ins Branch A</td><td>15-09-2026</td><td>50,000.00</td><td>1,000.50</td><td>APPN2</td>", b.Html);
    }

    [Fact]
    public void EditLoadsThePolicyWithItsBanksBrokingCodesAndBranches()
    {
        Browser b = Open();
        b.PostBack("ASPxCallbackPanel1", "Edit~09260000301");
        // After "Edit", cpLast carries the policy's two bank ids and its broking code.
        Assert.Equal("Edit~BK301~BK302~BRK301A", CpLast(b));
        Assert.Equal("Asha  Rao [INS301]", Field(b, "txtApplicant"));
        Assert.Equal("POL301", Field(b, "txtPolicyNo"));
        Assert.Equal("Nominee Rao", Field(b, "txtNominee"));
        Assert.Equal("Ins Life Insurer 301", Field(b, "txtInsurerCompany"));
        Assert.Equal("10-09-2026", Field(b, "TranDate"));
        Assert.Equal("300", Field(b, "drpBranch"));
        Assert.Contains("Ins Bank Two ! 301-002", Options(b, "cmbSubSequentBank"));
        Assert.Contains("BRK301B", Options(b, "cmbBrokingCode"));
    }

    [Fact]
    public void SaveOldSavesTheStatusAndTheFirstIssueDate()
    {
        Browser b = Open();
        b.PostBack("ASPxCallbackPanel1", "Edit~09260000305");
        b.PostBack("ASPxCallbackPanel1", "SaveOld~09260000305", new Dictionary<string, string>
            { ["drpPolicyStatus"] = "4", ["IssueDate"] = "01-10-2026", ["txtFreeLookupPeriod"] = "15", ["txtPolicyNo"] = "POL305X" });
        // Y means the status changed from the one saved before.
        Assert.Equal("EditSave~Y", CpLast(b));
        b.PostBack("ASPxCallbackPanel1", "Edit~09260000305");
        Assert.Equal("4", Field(b, "drpPolicyStatus"));
        Assert.Equal("01-10-2026", Field(b, "IssueDate"));
        Assert.Equal("POL305X", Field(b, "txtPolicyNo"));
        // the same status again: the issue date only once, the policy number each time
        b.PostBack("ASPxCallbackPanel1", "SaveOld~09260000305", new Dictionary<string, string> { ["IssueDate"] = "05-10-2026", ["txtPolicyNo"] = "POL305Y" });
        Assert.Equal("EditSave~N", CpLast(b));
        b.PostBack("ASPxCallbackPanel1", "Edit~09260000305");
        Assert.Equal("01-10-2026", Field(b, "IssueDate"));
        Assert.Equal("POL305Y", Field(b, "txtPolicyNo"));
        // Login with a lapse date left in the form: the login date is saved
        b.PostBack("ASPxCallbackPanel1", "SaveOld~09260000305", new Dictionary<string, string>
            { ["drpPolicyStatus"] = "6", ["LoginDate"] = "03-10-2026", ["LapseDate"] = "02-10-2026" });
        // A fresh page is opened, so the Edit below reads what was saved and not what the form
        // still holds.
        b = Open();
        b.PostBack("ASPxCallbackPanel1", "Edit~09260000305");
        Assert.Equal("03-10-2026", Field(b, "LoginDate"));
    }

    [Fact]
    public void DeleteRemovesThePolicyAndTheFilterRowIsSetAndCleared()
    {
        Browser b = Open();
        b.PostBack("grdInsurance", "Delete~09260000304");
        Assert.DoesNotContain("09260000304", b.Html);
        Assert.Contains("09260000301", b.Html);
        // "Show~s" shows the grid's filter row, and "Show~All" below clears it.
        b.PostBack("grdInsurance", "Show~s");
        Assert.Contains("dxgvFilterRow", b.Html);
        // grdInsurance$F7 is the filter cell that the policy number is typed into.
        b.PostBack("grdInsurance", "DXCMD:Filter", new Dictionary<string, string> { ["grdInsurance$F7"] = "POL301" });
        Assert.DoesNotContain("09260000305", b.Html);
        b.PostBack("grdInsurance", "Show~All");
        Assert.Contains("09260000305", b.Html);
        // rights withdrawn while the page is open: a delete goes to the sign-in page and deletes nothing
        Browser.Query("DELETE FROM tbl_trans_access WHERE acc_userGroupId = 300");
        try { b.PostBack("grdInsurance", "Delete~09260000302"); }
        finally { Browser.Query("INSERT INTO tbl_trans_access VALUES (300, 3)"); }
        Assert.Equal("/Login.aspx?denied=1", b.Url);
        // The policy is still there, so the refused delete removed nothing.
        Assert.Equal("1", Browser.Query("SELECT count(*) FROM tbl_trans_InsMain WHERE trn_TransNo = '09260000302'"));
    }

    [Fact]
    public void TheApplicantsBanksAndBranchesAndTheSchemesBrokingCodesFillByCallback()
    {
        Browser b = Open();
        // Each post sends an applicant or scheme id to the list that should fill from it.
        b.PostBack("drpAppBank", "CL0000301");
        Assert.Contains("<option value=\"BK301\">Ins Bank One ! 301-001</option>", Options(b, "drpAppBank"));
        b.PostBack("cmbSubSequentBank", "CL0000301");
        Assert.Contains("<option value=\"BK302\">Ins Bank Two ! 301-002</option>", Options(b, "cmbSubSequentBank"));
        b.PostBack("cmbBrokingCode", "PR0000301");
        Assert.Contains("BRK301A", Options(b, "cmbBrokingCode"));
        b.PostBack("drpBranch", "CL0000302");
        // For applicant CL0000302 the branch list selects 301.
        Assert.Equal("301", Field(b, "drpBranch"));
        Assert.Contains("Ins Branch B", Options(b, "drpBranch"));
    }
}
