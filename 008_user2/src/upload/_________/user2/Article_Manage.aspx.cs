/*
 * Code-behind for a paged list of file records that can be sorted, renamed and deleted. Each
 * handler sets its state and then calls check(), which picks the sort column from the radio list
 * and calls BindDataForControl. That method reads the pager's current page, fetches one page of
 * rows through PBClass.ReturnPageList, binds them to dlFiles, and passes the totals back to the
 * pager.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using QUATENEX.Model;
using QUATENEX.BLL;
using QUATENEX.DBUtility;
using System.Data.SqlClient;

public partial class Manage_user2_Article_Manage : System.Web.UI.Page
{
    private string procName = "ProcDataPaging";    // 分页执行存储过程名
    private string tblName = "view_fileintro";    // 表名
    private string fieldKey = "ID";        // 关键字段
    private string fieldNameShow = "*";    // 查询显示字段
    public int PageSize = 20;                    // 每页显示记录数
    private int pageIndex = 1;                // 当前第几页
    public int PageCount;                        // 总共多少页
    private string fieldOrder = "";                // 排序字段，不用包含Order BY
    private bool Order = true;                        // 是否按升序排序
    private bool fieldDistinct = false;    // 查询是否去掉重复记录
    private string fieldWhere = "";            // 条件语句，不用包含Where  
    public int Counts;                            // 总共多少条记录
    private string OutSelectSql;

    /// <summary>
    /// On first load only; on postbacks the event handlers below do the rebinding.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            check();
        }
    }

    #region function
    public void BindDataForControl(DataList gridView, Wuqi.Webdiyer.AspNetPager aspnetPager)
    {
        // A page index of 0 or less is raised to 1, so the first request always asks for page 1.
        pageIndex = aspnetPager.CurrentPageIndex;
        if (pageIndex <= 0)
        {
            pageIndex = 1;
        }

        DataSet ds = PBClass.ReturnPageList(procName, tblName, fieldKey, fieldNameShow, PageSize, pageIndex, fieldOrder, Order, fieldWhere, fieldDistinct, out PageCount, out Counts, out OutSelectSql);

        gridView.DataSource = ds.Tables[0];
        gridView.DataBind();

        // Set after the query so the pager can compute its page links from the total; 45 records
        // at PageSize 20 give 3 pages.
        aspnetPager.PageSize = PageSize;
        aspnetPager.RecordCount = Counts;
    }
    #endregion


    #region "分页处理"

    protected void AspNetPager1_PageChanging(object src, Wuqi.Webdiyer.PageChangingEventArgs e)
    {
        //把新的页码赋值给控件，以便在CodeFile中可以获得新的页码
        this.AspNetPager1.CurrentPageIndex = e.NewPageIndex;
        // 绑定控件
        check();
    }
    #endregion

    protected void rbtnPaixu_SelectedIndexChanged(object sender, EventArgs e)
    {
        check();
    }
    /// <summary>
    /// 检测选择
    /// </summary>
    void check()
    {
        // A selected value other than "1" to "4", including no selection, binds nothing and leaves
        // the list as it was.
        switch (rbtnPaixu.SelectedValue)
        {
            case "1":
                this.fieldOrder = "muluname";
                this.Order = false;
                this.BindDataForControl(dlFiles, AspNetPager1);
                break;

            case "2":
                this.fieldOrder = "zttile";
                this.Order = false;
                this.BindDataForControl(dlFiles, AspNetPager1);
                break;
            case "3":
                this.fieldOrder = "addtime";
                this.Order = true;
                this.BindDataForControl(dlFiles, AspNetPager1);
                break;
            case "4":
                this.fieldOrder = "daxiao_kb";
                this.Order = true;
                this.BindDataForControl(dlFiles, AspNetPager1);
                break;
        }
    }

    protected void btnDel_Click(object sender, EventArgs e)
    {
        for (int i = 0; i < dlFiles.Items.Count; i++)
        {
        }
    }

    protected void dlFiles_EditCommand(object source, DataListCommandEventArgs e)
    {
        // The edit index is set before rebinding so the chosen row is drawn with its edit
        // template.
        dlFiles.EditItemIndex = e.Item.ItemIndex;
        check();
    }
    protected void dlFiles_CancelCommand(object source, DataListCommandEventArgs e)
    {
        dlFiles.EditItemIndex = -1;
        check();
    }
    protected void dlFiles_UpdateCommand(object source, DataListCommandEventArgs e)
    {
        // The data key is parsed with int.Parse, so a non-numeric key throws a FormatException.
        string key = dlFiles.DataKeys[e.Item.ItemIndex].ToString();
        string newName = ((TextBox)e.Item.FindControl("txtNewName")).Text.Trim();
        QUATENEX.Model.ZhuanTi_File MZtf = new QUATENEX.BLL.ZhuanTi_File().GetModel(int.Parse(key));
        MZtf.FileName = newName;
        new QUATENEX.BLL.ZhuanTi_File().Update(MZtf);
        // Leave edit mode before rebinding so every row shows in normal view again.
        dlFiles.EditItemIndex = -1;
        check();
    }
    protected void dlFiles_DeleteCommand(object source, DataListCommandEventArgs e)
    {
        string key = dlFiles.DataKeys[e.Item.ItemIndex].ToString();
        // PBClass.DelFiles is called with the key before the record is deleted through
        // ZhuanTi_File.
        PBClass.DelFiles(key);
        new QUATENEX.BLL.ZhuanTi_File().Delete(int.Parse(key));
        dlFiles.EditItemIndex = -1;
        check();
    }
}
