/*
 * Shows rows from view_fileintro in the rpList repeater, one page at a time, with AspNetPager1
 * choosing the page and rbtnPaixu choosing the sort. Each path (first load, page change, sort
 * change) goes through check. check sets fieldOrder and Order, then calls BindDataForControl. That
 * method passes all the paging fields to PBClass.ReturnPageList, binds the first returned table
 * and writes the returned total back to the pager. fieldWhere is empty, so no extra condition is
 * passed.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.SessionState;

public partial class all : System.Web.UI.Page
{
    string procName = "ProcDataPaging";
    string tblName = "view_fileintro";
    string fieldKey = "ID";
    string fieldNameShow = "";
    public int PageSize = 20;
    int pageIndex = 1;
    string fieldOrder = "";
    bool Order = true;
    string fieldWhere = "";
    bool fieldDistinct = false;
    public int PageCount = 0;
    public int Counts = 0;
    string OutSelectSql = "";

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            check();
        }
    }

    /// <summary>
    /// 绑定数据
    /// </summary>
    public void BindDataForControl(Repeater gridView, Wuqi.Webdiyer.AspNetPager aspnetPager)
    {

        // The page index is read from the pager, so callers must set CurrentPageIndex before
        // binding. Zero or below falls back to page 1.
        pageIndex = aspnetPager.CurrentPageIndex;
        if (pageIndex <= 0)
        {
            pageIndex = 1;
        }
        DataSet ds = PBClass.ReturnPageList(this.procName, this.tblName, this.fieldKey, this.fieldNameShow, this.PageSize, this.pageIndex, this.fieldOrder, this.Order, this.fieldWhere, this.fieldDistinct, out this.PageCount, out this.Counts, out this.OutSelectSql);
        gridView.DataSource = ds.Tables[0];
        gridView.DataBind();
        aspnetPager.PageSize = this.PageSize;
        // The pager receives the total row count from the out parameter together with PageSize.
        // For example, 45 rows at 20 per page span 3 pages.
        aspnetPager.RecordCount = this.Counts;

    }

    protected void AspNetPager1_PageChanging(Object src, Wuqi.Webdiyer.PageChangingEventArgs e)
    {
        // This is set before check so the bind reads the new page rather than the one being left.
        AspNetPager1.CurrentPageIndex = e.NewPageIndex;
        check();
    }

    #region 排序
    protected void rbtnPaixu_SelectedIndexChanged(object sender, EventArgs e)
    {
        check();
    }

    private void check()
    {
        switch (rbtnPaixu.SelectedValue)
        {
            case "1":
                fieldOrder = "muluname";
                Order = false;
                BindDataForControl(rpList, AspNetPager1);
                break;
            case "2":
                fieldOrder = "zttile";
                Order = false;
                BindDataForControl(rpList, AspNetPager1);
                break;
            case "3":
                fieldOrder = "addtime";
                Order = true;
                BindDataForControl(rpList, AspNetPager1);
                break;
            case "4":
                fieldOrder = "daxiao_kb";
                Order = true;
                BindDataForControl(rpList, AspNetPager1);
                break;

            // Any other value binds nothing, so the repeater stays empty until a sort option is
            // selected.
            default:
                break;
        }
    }
    #endregion
}
