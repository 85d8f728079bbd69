/*
 * Searches either topics (view_zhuantiinfo) or single files (view_fileintro) and shows the results
 * in a paged GridView or a paged DataList. btnSearch_Click builds a filtered SELECT, saves it in
 * strsql and binds one of the two lists. The pager, edit and delete handlers later rebind from
 * that same saved string, so paging and edits keep the current filters. GetPage fetches one page
 * through SqlDataAdapter, and GetPageRecord counts the whole result for the pager. Deleting a
 * topic removes its row through the BLL first, and only when that succeeds its attached files,
 * file rows and comments.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using QUATENEX.DBUtility;
using LTP.Common;
using System.Data.SqlClient;
using QUATENEX.BLL;
using QUATENEX.Model;
public partial class Manager_File_File_Search : System.Web.UI.Page
{   
    /// <summary>
    /// Empty until a search has run. Both bind methods then fall back to an unfiltered query of
    /// their view.
    /// </summary>
    string strsql { get { return (string)ViewState["strsql"] ?? ""; } set { ViewState["strsql"] = value; } }  //查询语句（回发后保留）
    #region Load
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            this.ddlMuLuBind();
            this.ddlTypeBind();
        }
    }

    #region 绑定

    /// <summary>
    /// Binds the topic grid for the pager's current page and gives the pager the total row count,
    /// which it needs to draw its page links.
    /// </summary>
    private void gvListBind(string sql)
    {
        if (sql == "")
        {
            sql = "select top 100000 * from view_zhuantiinfo";
        }
        int returnItems;
        DataSet ds = GetPage(sql, AspNetPager1.CurrentPageIndex, AspNetPager1.PageSize, out returnItems);
        this.AspNetPager1.RecordCount = returnItems;
        gvList.DataSource = ds;
        gvList.DataBind();
    }
    //dl
    private void dlListBind(string sql)
    {
        if (sql == "")
        {
            sql = "select top 100000 * from view_fileintro";
        }
        int returnItems;
        DataSet ds = GetPage(sql, AspNetPager2.CurrentPageIndex, AspNetPager2.PageSize, out returnItems);
        this.AspNetPager2.RecordCount = returnItems;
        dlFiles.DataSource = ds;
        dlFiles.DataBind();
    }
    public DataSet GetPage(string sql, int currentPage, int pagesize, out int recordcount)
    {
        SqlDataAdapter data = new SqlDataAdapter(sql, QUATENEX.DBUtility.DbHelperSQL.connectionString);
        DataSet objDataSet = new DataSet();
        // currentPage is 1-based: page 3 with pagesize 20 skips 40 rows and returns the next 20.
        // Fill still reads the skipped rows from the server and drops them, so later pages cost
        // more. The count then reruns the whole query.
        int MaxRecords = (currentPage - 1) * pagesize;
        data.Fill(objDataSet, MaxRecords, pagesize, "table");
        recordcount = GetPageRecord(sql);
        return objDataSet;
    }
    /// <summary>
    /// Turns the page query into a total-row count. The regex drops the first uppercase "ORDER BY"
    /// and the rest of its line, then wraps what is left as a derived table. For example, "select *
    /// from v ORDER BY id" becomes "select count(*) from (select * from v ) as temp".
    /// </summary>
    public int GetPageRecord(string sql)
    {

        sql = System.Text.RegularExpressions.Regex.Replace(sql, "ORDER BY.*", "");
        sql = "select count(*) from (" + sql + ") as temp";
        return int.Parse(QUATENEX.DBUtility.DbHelperSQL.GetSingle(sql).ToString());
    }
    #endregion
    #endregion

    #region 
    /// <summary>
    /// Both pagers rebind from strsql, so moving to another page keeps the filters of the last
    /// search.
    /// </summary>
    protected void AspNetPager1_PageChanged(object sender, EventArgs e)
    {
        gvListBind(strsql);
    }
    protected void AspNetPager2_PageChanged(object sender, EventArgs e)
    {
        dlListBind(strsql);
    }
    protected void gvList_RowDeleting(object sender, GridViewDeleteEventArgs e)
    {
        // The first data key of the row is the topic id.
        int id = int.Parse(gvList.DataKeys[e.RowIndex].Values[0].ToString());
        QUATENEX.BLL.ZhuanTi_Intro bll = new QUATENEX.BLL.ZhuanTi_Intro();
        int t = bll.Delete(id);
        // Dependent files and rows are removed only after the topic row itself was deleted. On
        // failure nothing else is touched and the admin sees a message.
        if (t > 0)
        {
            PBClass.DelZhuanTiFiles(id.ToString());

            string sql1 = "delete from zhuanti_file where zhuanti_id='" + id + "'";
            DbHelperSQL.ExecuteSql(sql1);
            string sql2 = "delete from user_pinglun where zhuantiid='" + id + "'";
            DbHelperSQL.ExecuteSql(sql2);
            gvListBind(strsql); 
        }
        else
        {
            MessageBox.Show(this.Page, "删除失败"); 
        }
    }

    #region 选择删除按钮事件


    /// <summary>
    /// Deletes every checked topic on the current grid page with the same cascade as RowDeleting.
    /// Failed deletions are skipped without a message, and the grid is rebound once after the loop.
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
        this.gvListBind(strsql); 
    }
    #endregion

    #region Dl_Command 删除修改

    protected void dlFiles_EditCommand(object source, DataListCommandEventArgs e)
    {
        // Setting EditItemIndex switches that item to its edit template. The list has to be
        // rebound before the change shows.
        this.dlFiles.EditItemIndex = e.Item.ItemIndex;
        this.dlListBind(strsql);
    }
    

    protected void dlFiles_CancelCommand(object source, DataListCommandEventArgs e)
    {
        // -1 leaves edit mode.
        this.dlFiles.EditItemIndex = -1;
        this.dlListBind(strsql);
    }

    protected void dlFiles_UpdateCommand(object source, DataListCommandEventArgs e)
    {
        // The DataList key of the item is the ZhuanTi_File id. The new name comes from the edit
        // template's txtNewName box.
        string keyid = dlFiles.DataKeys[e.Item.ItemIndex].ToString();
        string newname = ((TextBox)e.Item.FindControl("txtNewName")).Text.Trim();
        QUATENEX.Model.ZhuanTi_File model = new QUATENEX.BLL.ZhuanTi_File().GetModel(int.Parse(keyid));
        model.FileName = newname;
        new QUATENEX.BLL.ZhuanTi_File().Update(model);
        this.dlFiles.EditItemIndex = -1;
        this.dlListBind(strsql); 
    }

    protected void dlFiles_DeleteCommand(object source, DataListCommandEventArgs e)
    {
        string keyid = dlFiles.DataKeys[e.Item.ItemIndex].ToString();

        // The stored file is removed through PBClass before the database row, using the same id.
        PBClass.DelFiles(keyid);
        new QUATENEX.BLL.ZhuanTi_File().Delete(int.Parse(keyid));
        this.dlFiles.EditItemIndex = -1;
        this.dlListBind(strsql); 
    }
    #endregion
    #endregion
    //目录下拉列表
    protected void ddlMuLuBind()
    {
        QUATENEX.BLL.File_MuLu bll_1 = new QUATENEX.BLL.File_MuLu();
        DataSet ds = bll_1.GetAllList();

        DataTable dt = ds.Tables[0];
        // Fills ddlMuLu from the directory table through PBClass.AddOtherDll, passing the parent,
        // text and value column names.
        PBClass.AddOtherDll("", 0, dt, 1, ddlMuLu, "fid", "name","id");

        // The "0" entry heads the list, and btnSearch_Click treats that value as no directory
        // filter.
        ListItem item = new ListItem("==所有目录==", "0");
        this.ddlMuLu.Items.Insert(0, item);

    }
    //分类下拉列表
    protected void ddlTypeBind()
    {
        QUATENEX.BLL.File_BigClass bll = new QUATENEX.BLL.File_BigClass();
        DataSet ds = bll.GetAllList();
        this.ddlType.DataTextField = "name";
        this.ddlType.DataValueField = "id";
        this.ddlType.DataSource = ds;
        this.ddlType.DataBind();
        // As with directories, "0" means no category filter.
        ListItem item = new ListItem("==全部文件==", "0");
        this.ddlType.Items.Insert(0, item);
    }

    //单位换算返回
    public string returnDaXiao(string num)
    {
        // Treats num as a byte count. 1536 gives "1.50KB", 5242880 gives "5.00MB", and anything
        // from 1024³ up is shown in GB. Sizes under 1 KB still show in KB, so 512 gives "0.50KB".
        // double.Parse throws on non-numeric input.
        double daxiao = double.Parse(num);  //该文件大小
        if (daxiao / 1024 / 1024 < 1)      //不足1MB
        {
            double kbdaxiao = daxiao / 1024;
            return kbdaxiao.ToString("F2") + "KB";
        }
        if (daxiao / 1024 / 1024 / 1024 < 1)
        {
            double mbdaxiao = daxiao / 1024 / 1024;
            return mbdaxiao.ToString("F2") + "MB";
        }
        double gbdaxiao = daxiao / 1024 / 1024 / 1024;
        return gbdaxiao.ToString("F2") + "GB";
    }

    //SQL字符串文本转义
    private string SqlText(string value)
    {
        // Doubles single quotes so typed text stays inside its SQL string literal. null becomes
        // "".
        return value == null ? "" : value.Replace("'", "''");
    }

    protected void btnSearch_Click(object sender, EventArgs e)
    {
        // Both pagers return to page 1, because a new filter can leave fewer pages than the one
        // being shown.
        AspNetPager1.CurrentPageIndex = 1;
        AspNetPager2.CurrentPageIndex = 1;
        // Only the checked mode runs. With neither radio checked, nothing is bound and strsql
        // keeps its old value.
        if (this.ipZhuanti.Checked)
        {
            // Shows the topic row and hides the file row plus s1 and s2, which only the file mode
            // shows.
            this.trZhuanti.Attributes.Add("style", "display: ");
            this.trFiles.Attributes.Add("style", "display:none ");
            this.s1.Attributes.Add("style", "display:none ");
            this.s2.Attributes.Add("style", "display:none ");
            // "where 1=1" lets each optional filter start with "and", whatever filters came before
            // it.
            strsql = "select top 10000 * from view_zhuantiinfo where 1=1 ";
            if (txtKey.Text.Trim() != "")
            {
                strsql += " and title like '%" + SqlText(txtKey.Text.Trim()) + "%' ";
            }
            if (ddlMuLu.SelectedValue != "0")
            {
                strsql += " and muluid='" + SqlText(ddlMuLu.SelectedValue) + "' ";
            }
            if (this.txtUploadMan.Text.Trim() != "")
            {
                strsql += " and addmanname like '%" + SqlText(txtUploadMan.Text.Trim()) + "%' ";
            }
            // Two dates give an inclusive BETWEEN. A single date gives a strict > or <.
            if (txtStartTime.Value != "" && txtEndTime.Value != "")
            {
                strsql += " and addtime between '" + SqlText(txtStartTime.Value) + "' and '" + SqlText(txtEndTime.Value) + "' ";
            }
            if (txtStartTime.Value != "" && txtEndTime.Value == "")
            {
                strsql += "and addtime>'" + SqlText(txtStartTime.Value) + "' ";
            }
            if (txtStartTime.Value == "" && txtEndTime.Value != "")
            {
                strsql += "and addtime<'" + SqlText(txtEndTime.Value) + "' ";
            }


            this.gvListBind(strsql); 
        }
        if (ipFile.Checked)
        {
            this.trFiles.Attributes.Add("style", "display: ");
            this.trZhuanti.Attributes.Add("style", "display:none ");
            this.s1.Attributes.Add("style", "display: ");
            this.s2.Attributes.Add("style", "display: ");
            // The file view names its columns differently from the topic view: filename instead of
            // title, uname instead of addmanname.
            strsql = "select top 10000 * from view_fileintro where 1=1 ";
            if (txtKey.Text.Trim() != "")
            {
                strsql += " and filename like '%" + SqlText(txtKey.Text.Trim()) + "%' ";
            }
            if (ddlMuLu.SelectedValue != "0")
            {
                strsql += " and muluid='" + SqlText(ddlMuLu.SelectedValue) + "' ";
            }
            if (this.txtUploadMan.Text.Trim() != "")
            {
                strsql += " and uname like '%" + SqlText(txtUploadMan.Text.Trim()) + "%' ";
            }
            if (txtStartTime.Value != "" && txtEndTime.Value != "")
            {
                strsql += " and addtime between '" + SqlText(txtStartTime.Value) + "' and '" + SqlText(txtEndTime.Value) + "' ";
            }
            if (txtStartTime.Value != "" && txtEndTime.Value == "")
            {
                strsql += " and addtime>'" + SqlText(txtStartTime.Value) + "' ";
            }
            if (txtStartTime.Value == "" && txtEndTime.Value != "")
            {
                strsql += " and addtime<'" + SqlText(txtEndTime.Value) + "' ";
            }
            //分类
            if (ddlType.SelectedValue != "0")
            {
                strsql += " and bigclassid='" + SqlText(ddlType.SelectedValue) + "' "; 
            }
            double daxiao;
            // The size box is in MB and is compared with daxiao_kb after multiplying by 1024
            // twice, so 2.5 becomes 2621440. Text that is not a number drops the size filter.
            // rbtnBiJiao "1" means larger than; any other value means smaller than.
            if (double.TryParse(txtDaXiao.Text.Trim(), out daxiao))
            {
                if (rbtnBiJiao.SelectedValue == "1")
                {
                    strsql += " and  daxiao_kb>" + (long)(daxiao * 1024 * 1024) + " ";
                }
                else
                {
                    strsql += " and  daxiao_kb<" + (long)(daxiao * 1024 * 1024) + " ";
                }
            }
            dlListBind(strsql);

               
        }
    }
}
