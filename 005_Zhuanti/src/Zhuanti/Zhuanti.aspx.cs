/*
 * Shows one topic, identified by the integer ztid query value: header labels from
 * view_zhuantiinfo, then paged lists of its files (two repeaters over the same query, each with
 * its own pager), its tags, related topics and comments. Each list binder builds SQL from ztid and
 * calls GetPage, which fetches the requested slice plus a separate total count. Page_Load binds
 * everything on every request, postbacks included. Each PageChanged handler, which runs after
 * Page_Load, then binds its own list again using the pager's new index. addPL is exposed to client
 * script through AjaxPro to store a new comment.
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
using System.Text.RegularExpressions;
using QUATENEX.Model;
using QUATENEX.BLL;
public partial class Zhuanti : System.Web.UI.Page
{
    #region 声明

    #endregion
    #region 初始变量
    #endregion 
    protected void Page_Load(object sender, EventArgs e)
    {
        AjaxPro.Utility.RegisterTypeForAjax(typeof(Zhuanti));//注册  此方法必须在注册方法前执行
        // Parsing and printing the value again leaves only integer text to be put into the SQL
        // below. A missing ztid throws NullReferenceException and a non-numeric one throws
        // FormatException.
        String ztid = Int32.Parse(Request.QueryString["ztid"].ToString()).ToString();
        //基本信息
        DataSet ds = DbHelperSQL.Query("select * from view_zhuantiinfo where id=" + ztid);
        // When no topic row exists the labels keep their markup values, but the lists below are
        // still bound.
        if (ds.Tables[0].Rows.Count > 0)
        {
            lblztTitle.Text = ds.Tables[0].Rows[0]["title"].ToString();
            // An empty addmanname falls back to a fixed placeholder text.
            lblAddManName.Text = ds.Tables[0].Rows[0]["addmanname"].ToString() == "" ? "佚名" : ds.Tables[0].Rows[0]["addmanname"].ToString();
            lblAddtime.Text = ds.Tables[0].Rows[0]["addtime"].ToString();
            lblPingLunNum.Text = ds.Tables[0].Rows[0]["pinglunnum"].ToString();
            lblHitNum.Text = ds.Tables[0].Rows[0]["hitnum"].ToString();
            lblcontent.Text = ds.Tables[0].Rows[0]["content"].ToString();
            lblFileNum.Text = ds.Tables[0].Rows[0]["filenum"].ToString();
            // The same pinglunnum value fills a second label.
            lblPingLunNum1.Text = ds.Tables[0].Rows[0]["pinglunnum"].ToString();

            
        }
        rpList_liebiao_Bind(ztid);
        rpList_suolue_Bind(ztid);
        rpTagsBind(ztid);
        rpXiangGuanZTBind(ztid);
        pinglun_Bind(ztid);
       
    }

    private void rpList_suolue_Bind(string ztid)
    {
        string sql = "select * from zhuanti_file where zhuanti_id=" + ztid;
        // Set before GetPage reads PageSize, so each request uses 10 whatever the markup says.
        anp_rpList_suolue.PageSize = 10;
        int recordcount;
        DataSet ds = GetPage(sql, anp_rpList_suolue.CurrentPageIndex, anp_rpList_suolue.PageSize, out recordcount);
        anp_rpList_suolue.RecordCount = recordcount;
        rpList_suolue.DataSource = ds;
        rpList_suolue.DataBind();
    }
    protected void anp_rpList_suolue_PageChanged(object sender, EventArgs e)
    {
        // ztid is read again from the query string because the binders take it only as an
        // argument.
        rpList_suolue_Bind(Int32.Parse(Request.QueryString["ztid"].ToString()).ToString());
    }
    private void rpList_liebiao_Bind(string ztid)
    {
        string sql = "select * from zhuanti_file where zhuanti_id=" + ztid;
        anp_rpList_liebiao.PageSize = 10;
        int recordcount;
        DataSet ds = GetPage(sql, anp_rpList_liebiao.CurrentPageIndex, anp_rpList_liebiao.PageSize, out recordcount);
        anp_rpList_liebiao.RecordCount = recordcount;
        rpList_liebiao.DataSource = ds;
        rpList_liebiao.DataBind();
    }
    protected void anp_rpList_liebiao_PageChanged(object sender, EventArgs e)
    {
        rpList_liebiao_Bind(Int32.Parse(Request.QueryString["ztid"].ToString()).ToString());
    }
    /// <summary>
    /// currentPage is 1-based: page 3 with pagesize 10 gives pagefirst 20, so Fill skips 20 rows
    /// and keeps up to 10 in a table named "table".
    /// </summary>
    public DataSet GetPage(string sql, int currentPage, int pagesize, out int recordcount)
    {
        SqlDataAdapter adapter = new SqlDataAdapter(sql, DbHelperSQL.connectionString);
        DataSet ds = new DataSet();
        int pagefirst = (currentPage - 1) * pagesize;
        adapter.Fill(ds, pagefirst, pagesize, "table");
        // The total comes from a second query so the pager can show every page, not only the slice
        // fetched above.
        recordcount = GetPageRecord(sql);
        return ds;
    }

    public int GetPageRecord(string sql)
    {
        // SQL Server rejects ORDER BY inside a derived table without TOP, so everything from ORDER
        // BY on is cut. The match is case-sensitive and stops at a line break.
        sql = System.Text.RegularExpressions.Regex.Replace(sql, "ORDER BY.*", "");
        sql = "select count(*) from (" + sql + ") as temp";
        object obj = DbHelperSQL.GetSingle(sql);
        // count(*) always returns one value, which is parsed back into an int.
        return Int32.Parse(obj.ToString());

    }

    protected void rpTagsBind(string ztid)
    {
        // Tags are reached through the biaoqian_to_zhuanti link table.
        String sql = "select * from biaoqian where id in (select biaoqianid from biaoqian_to_zhuanti where zhuantiid=" + ztid + ")";
        DataSet ds = DbHelperSQL.Query(sql);
        rpTags.DataSource = ds;
        rpTags.DataBind();
    }

    protected void rpXiangGuanZTBind(string ztid)
    {
        // Picks every topic that shares at least one tag with this one. The current topic matches
        // itself whenever it has any tag.
        string sql = "select * from view_zhuantiinfo where id in( select zhuantiid from biaoqian_to_zhuanti where biaoqianid in( select biaoqianid from biaoqian_to_zhuanti where zhuantiid=" + ztid + "))";
        AspNetPager1.PageSize = 10;
        int recordcount;
        DataSet ds = GetPage(sql, AspNetPager1.CurrentPageIndex, AspNetPager1.PageSize, out recordcount);
        AspNetPager1.RecordCount = recordcount;
        rpXiangGuanZT.DataSource = ds;
        rpXiangGuanZT.DataBind();
        
    }

   

    protected void AspNetPager1_PageChanged(object sender, EventArgs e)
    {
        // Rebinds only the related-topics list, which uses AspNetPager1.
        rpXiangGuanZTBind(Int32.Parse(Request.QueryString["ztid"].ToString()).ToString());
    }

    #region 评论
    private void pinglun_Bind(string ztid)
    {
        string sql = "select * from view_pinglun where zhuantiid=" + ztid;
        anp_pinglun.PageSize = 10;
        int recordcount;
        DataSet ds = GetPage(sql, anp_pinglun.CurrentPageIndex, anp_pinglun.PageSize, out recordcount);
        anp_pinglun.RecordCount = recordcount;
        rpPingLun.DataSource = ds;
        rpPingLun.DataBind();
    }
    protected void anp_pinglun_PageChanged(object sender, EventArgs e)
    {
        pinglun_Bind(Int32.Parse(Request.QueryString["ztid"].ToString()).ToString());
    }


    [AjaxPro.AjaxMethodAttribute]
    public int addPL(string ztid, string str)
    {
        QUATENEX.Model.User_PingLun plmodel = new QUATENEX.Model.User_PingLun();
        plmodel.ZhuanTiID = Int32.Parse(ztid);
        plmodel.Content = str;
        plmodel.addManId = 0;
        plmodel.addTime = DateTime.Now;
        QUATENEX.BLL.User_PingLun bll = new QUATENEX.BLL.User_PingLun();
        return bll.Add(plmodel);
    }

    #endregion 
}
