/*
 * Handles the login form. The trimmed name and password are matched against user_info through
 * parameters, and the first matching row's id and power are stored in session before the browser
 * is redirected to myfile.aspx. When no row matches, the error text is passed to MessageBox.Show.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using QUATENEX.DBUtility;
using LTP.Common;

public partial class login : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
    }

    //登录：用户名、密码与 user_info 对上后记下用户ID和权限，转到我的专题
    protected void btnLogin_Click(object sender, EventArgs e)
    {
        SqlParameter[] parameters = {
            new SqlParameter("@name", txtName.Text.Trim()),
            new SqlParameter("@password", txtPass.Text.Trim()) };
        DataSet ds = DbHelperSQL.Query("select id,power from user_info where name=@name and password=@password", parameters);
        // Only row 0 is used, even when several rows share the same name and password.
        if (ds.Tables[0].Rows.Count > 0)
        {
            Session["FileShare_Uid"] = ds.Tables[0].Rows[0]["id"].ToString();
            Session["FileShare_IsSuper"] = ds.Tables[0].Rows[0]["power"].ToString();
            Response.Redirect("myfile.aspx");
        }
        else
        {
            MessageBox.Show(this.Page, "用户名或密码错误");
        }
    }
}
