/*
 * Builds a home page that fills two search dropdowns and two lists, the 15 newest and the 15
 * most-hit rows of view_zhuantiinfo, but only on the first request. The search button copies the
 * form's criteria into session keys and redirects to searchzt.aspx or searchfl.aspx, depending on
 * the rdZT radio button.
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
using QUATENEX.DBUtility;
using System.Web.SessionState;

public partial class _Default : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // Binding only on the first request matters because rebinding on a postback would reset
        // the dropdown selections before btnSearch_Click reads them.
        if (!IsPostBack)
        {
            ddlMuLuBind();
            ddlTypeBind();
            NewListBind();
            HotListBind();
        }
    }

    #region 搜索栏目的查询
    protected void ddlMuLuBind()
    {
        QUATENEX.BLL.File_MuLu bll = new QUATENEX.BLL.File_MuLu();
        DataSet ds = bll.GetAllList();
        DataTable dt = ds.Tables[0];
        PBClass.AddOtherDll("", 0, dt, 1, ddlMuLu, "fid", "name", "id");
        // The "0" item is inserted after binding, so it stays first above the bound directory
        // entries.
        ListItem li = new ListItem("==所有目录==", "0");
        ddlMuLu.Items.Insert(0, li);
    }

    protected void ddlTypeBind()
    {
        QUATENEX.BLL.File_BigClass bll = new QUATENEX.BLL.File_BigClass();
        DataSet ds = bll.GetAllList();
        ddlType.DataTextField = "name";
        ddlType.DataValueField = "id";
        ddlType.DataSource = ds;
        ddlType.DataBind();
        ListItem li = new ListItem("==全部文件==", "0");
        ddlType.Items.Insert(0, li);
    }
    #endregion

    #region 新闻列表展示
    protected void NewListBind()
    {
        string sql = "select top 15 * from view_zhuantiinfo order by addtime desc";
        DataSet ds = DbHelperSQL.Query(sql);
        rpNewList.DataSource = ds;
        rpNewList.DataBind();
    }

    protected void HotListBind()
    {
        // Rows with equal hitnum are ordered newest first by addtime.
        string sql = "select top 15 * from view_zhuantiinfo order by hitnum desc, addtime desc";
        DataSet ds = DbHelperSQL.Query(sql);
        rpHotList.DataSource = ds;
        rpHotList.DataBind();
    }
    #endregion

    #region 搜索导航事件
    protected void btnSearch_Click(object sender, EventArgs e)
    {
        // This branch sets no search_typeid, search_biJiao or search_bjNum, so any values from an
        // earlier search in the same session stay in place.
        if (rdZT.Checked)
        {
            Session["search_key"] = txtKey.Value.Trim();
            Session["search_muluid"] = ddlMuLu.SelectedValue;
            Session["search_uploadman"] = txtUploadMan.Value.Trim();
            // The start and end times are stored as typed, with no trimming or date parsing.
            Session["search_startTime"] = txtStartTime.Value;
            Session["search_endTime"] = txtEndTime.Value;
            Response.Redirect("searchzt.aspx");
        }
        else
        {
            Session["search_key"] = txtKey.Value.Trim();
            Session["search_muluid"] = ddlMuLu.SelectedValue;
            Session["search_uploadman"] = txtUploadMan.Value.Trim();
            Session["search_startTime"] = txtStartTime.Value;
            Session["search_endTime"] = txtEndTime.Value;
            Session["search_typeid"] = ddlType.SelectedValue;
            // The comparison mode is stored as "1" when rdDaYu is checked and "2" otherwise.
            if (rdDaYu.Checked)
            {
                Session["search_biJiao"] = "1";
            }
            else
            {
                Session["search_biJiao"] = "2";
            }
            // The size is trimmed but not checked to be a number.
            Session["search_bjNum"] = txtDaXiao.Value.Trim();
            Response.Redirect("searchfl.aspx");

        }
    }
    #endregion
}
