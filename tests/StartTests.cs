// Signing in at /Login.aspx.
using System.Collections.Generic;
using Xunit;

public class StartTests
{
    [Fact]
    public void SignInSetsTheSessionAndLinksToThePages()
    {
        // With no arguments, SignedIn gives the session whose greeting names the administrator.
        Browser browser = Browser.SignedIn();
        Assert.Contains("Signed in as Administrator", browser.Html);
        Assert.Contains("management_IFS_TradingEntities.aspx", browser.Html);
        Assert.Contains("frm_sttregister_iframe.aspx", browser.Html);
        // the password is kept only as a salted hash
        Assert.DoesNotContain("admin", Browser.Query("SELECT user_password FROM tbl_master_user WHERE user_loginId = 'admin'"));
    }

    [Fact]
    public void AWrongPasswordIsRefused()
    {
        Browser browser = new Browser();
        browser.Open("/Login.aspx");
        // A refused sign-in stays on the login page with an error and shows none of the page
        // links.
        browser.PostBack("btnLogin", null, new Dictionary<string, string> { ["txtUser"] = "admin", ["txtPassword"] = "wrong", ["btnLogin"] = "Sign in" });
        Assert.Contains("Wrong user or password.", browser.Html);
        Assert.DoesNotContain("management_IFS_TradingEntities.aspx", browser.Html);
    }
}
