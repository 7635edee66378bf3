// The pages' shared data access: plain SQL over System.Data.SqlClient against DBConnectionDefault.
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using DevExpress.Web.ASPxEditors;

/// <summary>
/// Every method opens its own connection or adapter from connectionString for one statement and
/// disposes it before returning, so no connection is held between calls.
/// </summary>
public class DBEngine
{
    string connectionString;

    public DBEngine(string connectionString)
    {
        // A null or empty argument falls back to the DBConnectionDefault app setting, so new
        // DBEngine("") uses the configured default database.
        this.connectionString = string.IsNullOrEmpty(connectionString) ? ConfigurationManager.AppSettings["DBConnectionDefault"] : connectionString;
    }

    public DataTable GetDataTable(string table, string fields, string where)
    {
        return GetDataTable(table, fields, where, null);
    }

    public DataTable GetDataTable(string table, string fields, string where, string orderBy)
    {
        // The statement is built by plain concatenation of the given fragments, and where and
        // orderBy are appended only when non-empty: ("t", "a,b", null, "a") gives "select a,b from
        // t order by a".
        string sql = "select " + fields + " from " + table;
        if (!string.IsNullOrEmpty(where)) sql += " where " + where;
        if (!string.IsNullOrEmpty(orderBy)) sql += " order by " + orderBy;
        DataTable dt = new DataTable();
        using (SqlDataAdapter da = new SqlDataAdapter(sql, connectionString))
        {
            // Fill opens and closes the adapter's own connection itself.
            da.Fill(dt);
        }
        return dt;
    }

    // Rows of the first count fields as text; [0, 0] is "n" when no row matched.
    public string[,] GetFieldValue(string table, string fields, string where, int count)
    {
        DataTable dt = GetDataTable(table, fields, where);
        if (dt.Rows.Count == 0)
        {
            string[,] none = new string[1, count];
            none[0, 0] = "n";
            return none;
        }
        // count must not exceed the number of selected columns, or dt.Rows[i][j] throws; a
        // database NULL comes back as "" through Convert.ToString.
        string[,] values = new string[dt.Rows.Count, count];
        for (int i = 0; i < dt.Rows.Count; i++)
            for (int j = 0; j < count; j++)
                values[i, j] = Convert.ToString(dt.Rows[i][j]);
        return values;
    }

    public int InsurtFieldValue(string table, string fields, string values)
    {
        // Returns the number of rows the statement affected, as do SetFieldValue, DeleteValue and
        // InsertDataFromAnotherTable.
        return Execute("insert into " + table + " (" + fields + ") values (" + values + ")");
    }

    public int SetFieldValue(string table, string assignments, string where)
    {
        // where is always appended, so it must be non-empty; an empty one leaves a bare "where"
        // that SQL Server rejects.
        return Execute("update " + table + " set " + assignments + " where " + where);
    }

    public int DeleteValue(string table, string where)
    {
        return Execute("delete from " + table + " where " + where);
    }

    public int InsertDataFromAnotherTable(string target, string source, string fields, string where)
    {
        // No target column list is given, so the selected fields must match the target table's
        // columns in order.
        return Execute("insert into " + target + " select " + fields + " from " + source + " where " + where);
    }

    public DateTime GetDate()
    {
        using (SqlConnection con = new SqlConnection(connectionString))
        using (SqlCommand cmd = new SqlCommand("select getdate()", con))
        {
            con.Open();
            // The time comes from the database server's clock, not the web server's.
            return Convert.ToDateTime(cmd.ExecuteScalar());
        }
    }

    // Fills the combo box with value/text pairs: data[i, 0] is the value, data[i, 1] the text.
    public void AddDataToDropDownListToAspx(string[,] data, ASPxComboBox comboBox, bool blankFirst)
    {
        comboBox.Items.Clear();
        if (blankFirst) comboBox.Items.Add("", "");
        // data needs at least two columns: column 1 becomes each item's text and column 0 its
        // value.
        for (int i = 0; i < data.GetLength(0); i++)
            comboBox.Items.Add(data[i, 1], data[i, 0]);
    }

    // Sends a signed-in user whose rights do not include the page back to the sign-in page.
    public void Call_CheckPageaccessebility(string pageUrl)
    {
        HttpContext context = HttpContext.Current;
        // Without a signed-in user the check is skipped and nothing is redirected here.
        if (context.Session["userid"] == null) return;
        string path = new Uri(pageUrl).AbsolutePath.Replace("'", "''");
        string[,] access = GetFieldValue("tbl_trans_access a inner join tbl_master_menu m on m.mnu_id = a.acc_menuId inner join tbl_master_user u on u.user_group = a.acc_userGroupId",
            "m.mnu_id", "u.user_id = " + Convert.ToInt32(context.Session["userid"]) + " and lower(m.mnu_menuLink) = lower('" + path + "')", 1);
        // Access holds if any menu entry of the user's group carries that link.
        if (access[0, 0] == "n")
            context.Response.Redirect("~/Login.aspx?denied=1", true);
    }

    int Execute(string sql)
    {
        using (SqlConnection con = new SqlConnection(connectionString))
        using (SqlCommand cmd = new SqlCommand(sql, con))
        {
            con.Open();
            return cmd.ExecuteNonQuery();
        }
    }
}
