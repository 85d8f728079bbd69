/*
 * Lists the signed-in user's own topics from view_zhuantiinfo, twenty per page, filtered on
 * addmanid equal to the FileShare_Uid session value. Visitors without that session value are sent
 * to login.aspx. The first load binds from Page_Load. Later page changes rebuild the filter
 * themselves, because fields start over with each request and Page_Load does not set them on
 * postback.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Wuqi.Webdiyer;


public partial class myFile : System.Web.UI.Page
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
    public int PageSize = 20;//每页记录数
    int pageIndex = 1;//当前页码
    string fieldOrder = "" ;//排序字段列表
    bool Order = true ;//是否倒序
    string fieldWhere = "" ;//查询条件.不含'where'.空串表示没有.
    public myFile()
    {
    }
    #endregion 

    protected void Page_Load(object sender, EventArgs e)
    {
        if (Session["FileShare_Uid"] == null)   //未登录或会话已过期
        {
            // Response.Redirect(string) ends the response, so the binding below does not run for a
            // visitor without a session.
            Response.Redirect("login.aspx");
        }
        if (!IsPostBack)
        {
            string uid = Session["FileShare_Uid"].ToString();
            string isSuper = Session["FileShare_IsSuper"].ToString();
            // Builds the filter from the session value and not from anything in the request.
            fieldWhere = " and addmanid=" + uid ;

            BindDataForControl(rpList, AspNetPager1);
        }
    }

    

    public void BindDataForControl(Repeater gridView, AspNetPager aspnetPager)
    {
        pageIndex = aspnetPager.CurrentPageIndex;
        // Clamps a pager index below 1 so the procedure always gets a 1-based page.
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
        // Without this line fieldWhere would keep its empty default on a postback, and every
        // user's topics would be listed.
        fieldWhere = " and addmanid=" + Session["FileShare_Uid"].ToString();
        BindDataForControl(rpList, AspNetPager1);
    }
}
