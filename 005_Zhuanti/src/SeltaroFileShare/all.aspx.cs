/*
 * Shows a paged, sortable list of rows from view_fileintro in a Repeater. The first load, a pager
 * page change and a change of the sort option all go through check(). check() picks the sort
 * column and direction, then calls BindDataForControl. That method runs the paging procedure and
 * gives the returned table and total row count back to the repeater and pager.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using QUATENEX.DBUtility;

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
    bool fieldDistinct = false;
    /// <summary>
    /// Filter text handed to the paging procedure with the leading " and ", keeping only rows with
    /// bigclassid 1.
    /// </summary>
    string fieldWhere = " and bigclassid =1 ";
    public int PageCount;
    public int Counts;
    string OutSelectSql;

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            check();
        }
    }

    public void BindDataForControl(Repeater gridView, Wuqi.Webdiyer.AspNetPager aspnetPager)
    {
        pageIndex = aspnetPager.CurrentPageIndex;
        // A page index of zero or below is treated as the first page.
        if (pageIndex <= 0)
        {
            pageIndex = 1;
        }
        // The procedure also fills PageCount, Counts and OutSelectSql through its out parameters.
        DataSet dataSource = PBClass.ReturnPageList(procName, tblName, fieldKey, fieldNameShow,
                                            PageSize, pageIndex, fieldOrder, Order,
                                            fieldWhere, fieldDistinct,
                                            out PageCount, out Counts, out OutSelectSql);

        gridView.DataSource = dataSource.Tables[0];
        gridView.DataBind();
        aspnetPager.PageSize = PageSize;
        // With PageSize 20, a Counts of 45 lets the pager show 3 pages.
        aspnetPager.RecordCount = Counts;
    }

    protected void AspNetPager1_PageChanging(object src, Wuqi.Webdiyer.PageChangingEventArgs e)
    {
        // The new index must be set before check(), because BindDataForControl reads it from the
        // pager.
        AspNetPager1.CurrentPageIndex = e.NewPageIndex;
        check();
    }

    protected void rbtnPaixu_SelectedIndexChanged(object sender, EventArgs e)
    {
        check();
    }

    private void check()
    {
        // When the selected value matches no case, nothing is bound and the list stays as it was.
        switch (rbtnPaixu.SelectedValue)
        {
            case "1":   //按目录
                fieldOrder = "muluname";
                // The directory and title sorts pass Order false, while the time and size sorts
                // pass true.
                Order = false;
                BindDataForControl(rpList, AspNetPager1);
                break;
            case "2":   //按表题
                fieldOrder = "zttile";
                Order = false;
                BindDataForControl(rpList, AspNetPager1);
                break;
            case "3":   //按时间
                fieldOrder = "addtime";
                Order = true;
                BindDataForControl(rpList, AspNetPager1);
                break;
            case "4":   //按大小
                fieldOrder = "daxiao_kb";
                Order = true;
                BindDataForControl(rpList, AspNetPager1);
                break;
        }
    }
}
