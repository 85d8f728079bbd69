/*
 * Lists topics linked to the tag named by the "tagname" query value, twenty per page. rpBind
 * builds the lookup SQL and calls GetPage, which fills only the requested slice and runs a
 * separate count for the pager. Page_Load binds on every request, and the pager handler, which
 * runs after it, binds again.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using QUATENEX.DBUtility;
using Wuqi.Webdiyer;

public partial class Tag : System.Web.UI.Page
{
    #region 声明

    #endregion
    #region 初始变量
    #endregion 
    protected void Page_Load(object sender, EventArgs e)
    {
        // A missing tagname becomes an empty string, which matches no tag, so the list comes back
        // empty.
        String tagname = Request.QueryString["tagname"] ?? "";
        // The label gets the HTML-encoded name; the raw name is kept for the query below.
        lblTagName.Text = HttpUtility.HtmlEncode(tagname);
        rpBind(tagname);
    }

    protected void rpBind(string tagname)
    {
        // Doubled single quotes keep the tag name inside the SQL string literal. A name with no
        // matching tag gives zero rows.
        string sql = "select * from view_zhuantiinfo where id in(select  zhuantiid from biaoqian_to_zhuanti where biaoqianid =(select id from biaoqian where name='" + tagname.Replace("'", "''") + "'))";
        AspNetPager1.PageSize = 20;
        int recordcount;
        DataSet ds = GetPage(sql, AspNetPager1.CurrentPageIndex, AspNetPager1.PageSize, out recordcount);
        AspNetPager1.RecordCount = recordcount;
        rpList.DataSource = ds;
        rpList.DataBind();

    }
    public DataSet GetPage(string sql, int currentPage, int pagesize, out int recordcount)
    {
        SqlDataAdapter adapter = new SqlDataAdapter(sql, DbHelperSQL.connectionString);
        DataSet ds = new DataSet();
        // currentPage is 1-based: page 2 with pagesize 20 gives pagefirst 20, so rows 21 to 40 are
        // kept.
        int pagefirst = (currentPage - 1) * pagesize;
        adapter.Fill(ds, pagefirst, pagesize, "table");
        recordcount = GetPageRecord(sql);
        return ds;
    }

    public int GetPageRecord(string sql)
    {
        // Cuts a case-sensitive "ORDER BY" tail, because SQL Server rejects ORDER BY in a derived
        // table without TOP.
        sql = System.Text.RegularExpressions.Regex.Replace(sql, "ORDER BY.*", "");
        sql = "select count(*) from (" + sql + ") as temp";
        object obj = DbHelperSQL.GetSingle(sql);
        return Int32.Parse(obj.ToString());

    }

    protected void AspNetPager1_PageChanging(object sender, EventArgs e)
    {
        // Here the query value is read without the null fallback, so a missing tagname throws on
        // postback.
        rpBind(Request.QueryString["tagname"].ToString());
    }
}
