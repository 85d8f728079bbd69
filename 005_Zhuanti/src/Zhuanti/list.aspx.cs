/*
 * Lists topics from view_zhuantiinfo whose muluid is in the id list built from the "id" query
 * value, ten per page, sorted on addtime with Order true. Page_Load runs on every request: it
 * builds fieldWhere, binds the Repeater, and sets the back link and a total-count label. When the
 * page changes, PageChanging binds again with the new index, reusing the fieldWhere that Page_Load
 * set earlier in the same request.
 */
using System;
using System.Data;
using QUATENEX.DBUtility;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Wuqi.Webdiyer;

public partial class List : System.Web.UI.Page
{
    #region 声明

    string fieldNameShow = null;
    bool fieldDistinct = false;
    //以下为返回变量
    public int PageCount;
    public int Counts;
    string OutSelectSql;
    #endregion
    #region 初始变量
    string procName = "ProcDataPaging";//分页存储过程名称
    string tblName = "view_zhuantiinfo";//表名称
    string fieldKey = "ID";//主键
    public int PageSize = 10;//每页记录数
    int pageIndex = 1;//当前页码
    string fieldOrder = "addtime";//排序字段列表
    bool Order = true;//是否倒序
    string fieldWhere = "";//查询条件.不含'where'.空串表示没有.
    public string ids;
    #endregion 
    protected void Page_Load(object sender, EventArgs e)
    {
        // The id query value is required; without it ToString throws, and a non-numeric value
        // makes Int32.Parse throw.
        string muluid=Request.QueryString["id"].ToString();
        ids = PBClass.returnSonMuluID_Str(Int32.Parse(muluid));
        // The string from returnSonMuluID_Str is put straight into an IN list, so it must be
        // comma-separated ids; an empty string makes the SQL invalid.
        fieldWhere = " and muluid in (" + ids + ")";
        BindDataForControl(rpList, AspNetPager1);
        hlink.NavigateUrl = "list.aspx?id=" + Request.QueryString["id"].ToString();
        String sql1 = "select name from file_mulu where id=" + muluid;
        object obj = DbHelperSQL.GetSingle(sql1);
        if (obj != null)
        {
            // The link text is set only when a directory row with that id exists.
            hlink.Text = obj.ToString();
        }
        // A separate count with the same filter, used only for the label; the pager gets its total
        // from ReturnPageList.
        object objCount = DbHelperSQL.GetSingle("select count(*) from view_zhuantiinfo where muluid in(" + ids + ")");
        lblFileNum.Text = objCount.ToString();
    }

   

    public void BindDataForControl(Repeater gridView, AspNetPager aspnetPager)
    {
        pageIndex = aspnetPager.CurrentPageIndex;
        if (pageIndex <= 0)
            pageIndex = 1;
        DataSet ds = PBClass.ReturnPageList(procName, tblName, fieldKey, fieldNameShow, PageSize, pageIndex, fieldOrder, Order, fieldWhere, fieldDistinct, out PageCount, out Counts, out OutSelectSql);
        gridView.DataSource = ds.Tables[0];
        gridView.DataBind();
        aspnetPager.PageSize = PageSize;
        aspnetPager.RecordCount = Counts;
    }
    protected void AspNetPager1_PageChanging(object src, Wuqi.Webdiyer.PageChangingEventArgs e)
    {
        AspNetPager1.CurrentPageIndex = e.NewPageIndex;
        // fieldWhere is already set because Page_Load runs before this event handler.
        BindDataForControl(rpList, AspNetPager1);
    }
   
}
