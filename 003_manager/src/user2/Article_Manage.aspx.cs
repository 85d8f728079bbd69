/*
 * Lists, in a paged grid, the topics of one directory given by the muluid and mlname query-string
 * values. gvListBind rebuilds the query from the query string on each call, fetches one page with
 * GetPage and counts all matches with GetPageRecord. A topic can be deleted singly or as one of
 * the checked rows. Either way its record goes first, then its attached files, file rows and
 * comments.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using QUATENEX.BLL;
using QUATENEX.Model;
using QUATENEX.DBUtility;
using LTP.Common;
using System.Data.SqlClient;

public partial class Manage_user2_Article_Manage : System.Web.UI.Page
{
    #region Load
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            this.gvListBind();
            // Throws NullReferenceException when mlname is missing from the URL. The name is
            // HTML-encoded before it goes into the label.
            string mlname = Request.QueryString["mlname"].ToString();
            this.lblMuLu.Text = HttpUtility.HtmlEncode(mlname);
        }
    }


    #region 
    private void gvListBind()
    {
        // Read again on every bind, so paging and deletions stay on the same directory; a missing
        // muluid throws here. Quotes are doubled so the value stays inside its string literal.
        string muluid = Request.QueryString["muluid"].ToString();
        string sql = "select top 100000 * from View_ZhuanTiInfo   where muluid='" + muluid.Replace("'", "''") + "'";
        int returnItems;
        DataSet ds = GetPage(sql, AspNetPager1.CurrentPageIndex, AspNetPager1.PageSize, out returnItems);
        this.AspNetPager1.RecordCount = returnItems;
        gvList.DataSource = ds;
        gvList.DataBind();
    }

    public DataSet GetPage(string sql, int currentPage, int pagesize, out int recordcount)
    {

        
        SqlDataAdapter data = new SqlDataAdapter(sql, DbHelperSQL.connectionString);
        DataSet objDataSet = new DataSet();
        // Uses the same 1-based paging as the search page: page 2 with 15 rows per page starts at
        // row 15.
        int MaxRecords = (currentPage - 1) * pagesize;
        data.Fill(objDataSet, MaxRecords, pagesize, "table");
        recordcount = GetPageRecord(sql);
        return objDataSet;
    }

    public int GetPageRecord(string sql)
    {

        // Only an uppercase ORDER BY is removed before counting; the query built above has none.
        sql = System.Text.RegularExpressions.Regex.Replace(sql, "ORDER BY.*", "");
        sql = "select count(*) from (" + sql + ") as temp";
        return int.Parse(QUATENEX.DBUtility.DbHelperSQL.GetSingle(sql).ToString());
    }
    #endregion
    #endregion

    #region
    protected void AspNetPager1_PageChanged(object sender, EventArgs e)
    {
        gvListBind();
    }

    protected void gvList_RowDeleting(object sender, GridViewDeleteEventArgs e)
    {
        int id = int.Parse(gvList.DataKeys[e.RowIndex].Values[0].ToString());
        QUATENEX.BLL.ZhuanTi_Intro bll = new QUATENEX.BLL.ZhuanTi_Intro();
        int t = bll.Delete(id);
        // Files, file rows and comments are removed only when the topic delete returns a positive
        // value.
        if (t > 0)
        {
            PBClass.DelZhuanTiFiles(id.ToString());

            string sql1 = "delete from zhuanti_file where zhuanti_id='" + id + "'";
            DbHelperSQL.ExecuteSql(sql1);
            string sql2 = "delete from user_pinglun where zhuantiid='" + id + "'";
            DbHelperSQL.ExecuteSql(sql2);
            gvListBind();
        }
        else
        {
            MessageBox.Show(this.Page, "删除失败");
        }
    }

    #region 选择删除按钮事件


    /// <summary>
    /// Every checked row on the current page is deleted the same way. Failures are skipped without
    /// a message.
    /// </summary>
    protected void selectDel_Click(object sender, EventArgs e)
    {
        for (int i = 0; i < this.gvList.Rows.Count; i++)
        {
            CheckBox cb = (CheckBox)gvList.Rows[i].Cells[0].FindControl("CheckBox1");
            if (cb.Checked)
            {
                string id = gvList.DataKeys[gvList.Rows[i].RowIndex].Value.ToString();
                int id1 = int.Parse(id);
                QUATENEX.BLL.ZhuanTi_Intro bll = new QUATENEX.BLL.ZhuanTi_Intro();
                bll.GetModel(id1);
                int t = bll.Delete(id1);
                if (t > 0)
                {
                    //删除专题的附件文件
                    PBClass.DelZhuanTiFiles(id1.ToString());
                    DbHelperSQL.ExecuteSql("delete from zhuanti_file where zhuanti_id='" + id1 + "'");
                    DbHelperSQL.ExecuteSql("delete from user_pinglun where zhuantiid='" + id1 + "'");
                }

            }

        }
        gvListBind();
    }
    #endregion
    #endregion
    protected void Button1_Click(object sender, EventArgs e)
    {
        // The redirect target is resolved against this page's folder.
        Response.Redirect("File_Search.aspx");
    }
}
