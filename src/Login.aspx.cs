// The sign-in page: checks a user of tbl_master_user, sets the session keys that the pages read and links to the pages.
using System;
using System.Security.Cryptography;
using System.Web.UI;
using System.Web.UI.WebControls;

public class Login : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected TextBox txtUser;
    protected TextBox txtPassword;
    protected Button btnLogin;
    protected Label lblMessage;
    protected Panel pnlPages;

    /// <summary>
    /// One engine per page instance; btnLogin_Click reads tbl_master_user through it.
    /// </summary>
    DBEngine oDBEngine = new DBEngine(string.Empty);

    /// <summary>
    /// ASP.NET runs Page_Load before the button's click handler, so on a sign-in post this first
    /// sets the panel from the old session, and btnLogin_Click then sets it again from the new
    /// result.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack && Request.QueryString["denied"] != null)
        {
            lblMessage.Text = "You have no access to that page.";
        }
        pnlPages.Visible = Session["userid"] != null;
    }

    protected void btnLogin_Click(object sender, EventArgs e)
    {
        // The login id is put inside a quoted SQL literal with each ' doubled, so O'Neil is sent
        // as 'O''Neil'. The ten columns are read in this order, and the session keys below take
        // their values by that position; column 9 is the stored salt and hash.
        string[,] user = oDBEngine.GetFieldValue("tbl_master_user", "user_id,user_name,user_lastCompany,user_lastFinYear,user_segId,user_lastSegment,user_exchangeSegmentId,user_lastSettNo,user_branchHierarchy,user_password",
            "user_loginId='" + txtUser.Text.Replace("'", "''") + "'", 10);
        // The code treats a first cell of "n" as no matching user. An unknown user and a wrong
        // password get the same message.
        if (user[0, 0] == "n" || !PasswordMatches(txtPassword.Text, user[0, 9]))
        {
            // Clearing the session drops the keys of any earlier sign-in, so a failed attempt does
            // not leave the previous user signed in.
            Session.Clear();
            lblMessage.Text = "Wrong user or password.";
            pnlPages.Visible = false;
            return;
        }
        Session["userid"] = user[0, 0];
        Session["Name"] = user[0, 1];
        Session["LastCompany"] = user[0, 2];
        Session["LastFinYear"] = user[0, 3];
        Session["usersegid"] = user[0, 4];
        Session["userlastsegment"] = user[0, 5];
        Session["ExchangeSegmentID"] = user[0, 6];
        Session["LastSettNo"] = user[0, 7];
        Session["userbranchHierarchy"] = user[0, 8];
        lblMessage.Text = "Signed in as " + user[0, 1] + ".";
        pnlPages.Visible = true;
    }

    // user_password keeps no password, only "salt:hash" in base64: PBKDF2-HMAC-SHA256 of the password, 100000 rounds.
    static bool PasswordMatches(string password, string stored)
    {
        // The stored value is split on ':', giving index 0 as the salt and index 1 as the hash,
        // each decoded from base64.
        string[] saltAndHash = stored.Split(':');
        byte[] salt = Convert.FromBase64String(saltAndHash[0]), hash = Convert.FromBase64String(saltAndHash[1]), typed;
        // Exactly as many bytes are derived as the stored hash has: a 32-byte stored hash gives 32
        // typed bytes, so the loop below compares arrays of equal length.
        using (Rfc2898DeriveBytes pbkdf2 = new Rfc2898DeriveBytes(password, salt, 100000, HashAlgorithmName.SHA256))
            typed = pbkdf2.GetBytes(hash.Length);
        // Every byte pair is XORed into differ, so the loop always runs to the end. The result is
        // 0 only if all pairs are equal.
        int differ = 0;
        for (int i = 0; i < hash.Length; i++)
            differ |= typed[i] ^ hash[i];
        return differ == 0;
    }
}
