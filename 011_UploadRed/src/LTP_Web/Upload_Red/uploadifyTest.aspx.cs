/*
 * Lists the files of one topic, given by the zt query value, in a paged DataList and lets the user
 * rename or delete them. The first load needs both zt and tt; it shows tt HTML-encoded and binds
 * the list, and otherwise it redirects. Every pager or edit command ends by calling dlBind. dlBind
 * runs a parameterized query through GetPage, where the adapter keeps only the current page's rows
 * and a count(*) query over the same SQL gives the total for AspNetPager1.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlTypes;
using QUATENEX.BLL;
using QUATENEX.DBUtility;
using QUATENEX.Model;
using AjaxPro;

[AjaxNamespace("QUATENEX")]
public partial class uploadifyTest : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // This runs on every request, postbacks included, so AjaxPro can expose the AjaxMethod
        // members under the QUATENEX namespace.
        Utility.RegisterTypeForAjax(typeof(uploadifyTest));
        if (!IsPostBack)
        {
            if (Request.QueryString["zt"] != null && Request.QueryString["tt"] != null)
            {
                string id = Request.Params["zt"].ToString();
                string tt = Request.Params["tt"].ToString();
                lblZTname.Text = HttpUtility.HtmlEncode(tt);
                hdid.Value = id;
                dlBind();
            }
            else
            {
                Response.Redirect("upload_first.aspx");
            }

        }
    }
    [AjaxMethod]
    public void dlBind()
    {
        string id = Request.QueryString["zt"].ToString();
        // top 1000 caps both the rows the pager can reach and the total it reports.
        string strSql = "select top 1000 * from zhuanti_file where zhuanti_id=@zhuanti_id order by addtime desc ";
        SqlParameter[] parameters = { new SqlParameter("@zhuanti_id", id) };
        AspNetPager1.PageSize = 20;
        int recordCount;
        DataSet ds = GetPage(strSql, AspNetPager1.CurrentPageIndex, AspNetPager1.PageSize, out recordCount, parameters);
        AspNetPager1.RecordCount = recordCount;
        dlFiles.DataSource = ds;        
        dlFiles.DataBind();
    }
    public DataSet GetPage(string sql, int currentPage, int pagesize, out int recordcount)
    {
        SqlDataAdapter adapter = new SqlDataAdapter(sql, DbHelperSQL.connectionString);
        DataSet ds = new DataSet();
        int beginRecord = (currentPage - 1) * pagesize;
        adapter.Fill(ds, beginRecord, pagesize, "table");
        recordcount = GetPageRecord(sql);
        return ds;
    }
    public int GetPageRecord(string sql)
    {
        // Counts the same way as the parameterized overload, but runs through
        // DbHelperSQL.GetSingle with no parameters.
        sql = Regex.Replace(sql, @"ORDER BY.*", "");
        sql = "select count(*) from (" + sql + ") as temp";
        return int.Parse(DbHelperSQL.GetSingle(sql).ToString());
    }
    private DataSet GetPage(string sql, int currentPage, int pagesize, out int recordcount, SqlParameter[] parameters)
    {
        SqlDataAdapter adapter = new SqlDataAdapter(sql, DbHelperSQL.connectionString);
        adapter.SelectCommand.Parameters.AddRange(parameters);
        DataSet ds = new DataSet();
        // For page 3 with size 20, beginRecord is 40, so Fill skips 40 rows and keeps the next 20
        // in "table".
        int beginRecord = (currentPage - 1) * pagesize;
        adapter.Fill(ds, beginRecord, pagesize, "table");
        // Clearing lets the same SqlParameter objects be added to the count command, because a
        // parameter that already belongs to one collection cannot be added to another.
        adapter.SelectCommand.Parameters.Clear();
        recordcount = GetPageRecord(sql, parameters);
        return ds;
    }
    private int GetPageRecord(string sql, SqlParameter[] parameters)
    {
        // Text from an uppercase "ORDER BY" to the end is cut off, and the rest is wrapped as a
        // derived table and counted.
        sql = Regex.Replace(sql, @"ORDER BY.*", "");
        sql = "select count(*) from (" + sql + ") as temp";
        using (SqlConnection connection = new SqlConnection(DbHelperSQL.connectionString))
        using (SqlCommand cmd = new SqlCommand(sql, connection))
        {
            cmd.Parameters.AddRange(parameters);
            connection.Open();
            object result = cmd.ExecuteScalar();
            // Clearing releases the parameters so a later call can attach them to a new command.
            cmd.Parameters.Clear();
            return int.Parse(result.ToString());
        }
    }

    protected void AspNetPager1_PageChanged(object sender, EventArgs e)
    {
        dlBind();
    }

    protected void dlFiles_CancelCommand(object source, DataListCommandEventArgs e)
    {
        // -1 leaves edit mode, and rebinding is needed for the list to show that.
        dlFiles.EditItemIndex = -1;
        dlBind();
    }

    protected void dlFiles_DeleteCommand(object source, DataListCommandEventArgs e)
    {
        string id = dlFiles.DataKeys[e.Item.ItemIndex].ToString();
        // PBClass.DelFiles runs with the id while the record still exists, and only then is the
        // row deleted.
        PBClass.DelFiles(id);
        QUATENEX.BLL.ZhuanTi_File bll = new QUATENEX.BLL.ZhuanTi_File();
        bll.Delete(int.Parse(id));
        
        dlFiles.EditItemIndex = -1;
        dlBind();
    }

    protected void dlFiles_EditCommand(object source, DataListCommandEventArgs e)
    {
        dlFiles.EditItemIndex = e.Item.ItemIndex;
        dlBind();
    }

    protected void dlFiles_UpdateCommand(object source, DataListCommandEventArgs e)
    {
        string id = dlFiles.DataKeys[e.Item.ItemIndex].ToString();
        // The new name is the trimmed text of txtNewName in the edited item; the record is
        // reloaded so that only FileName changes before Update.
        string newName = ((TextBox)e.Item.FindControl("txtNewName")).Text.Trim();
        QUATENEX.BLL.ZhuanTi_File bll = new QUATENEX.BLL.ZhuanTi_File();
        QUATENEX.Model.ZhuanTi_File model = bll.GetModel(int.Parse(id));
        model.FileName = newName;
        bll.Update(model);
        dlFiles.EditItemIndex = -1;
        dlBind();
    }
}
