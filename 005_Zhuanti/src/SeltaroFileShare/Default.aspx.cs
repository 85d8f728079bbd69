/*
 * Builds the home page. The first load fills a type drop-down and two 15-row lists from
 * view_zhuantiinfo, one ordered by addtime and one by hitnum. The search button stores the form
 * fields in session keys and redirects to searchzt.aspx or searchfl.aspx, which read those keys
 * back.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using QUATENEX.DBUtility;


public partial class _Default : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // Binding runs only on the first request, so the search postback does not rebind and reset
        // the type the user picked.
        if (!IsPostBack)
        {
            ddlTypeBind();
            NewListBind();
            HotListBind();
        }
    }

    //绑定文件类别
    protected void ddlTypeBind()
    {
        QUATENEX.BLL.File_BigClass bll = new QUATENEX.BLL.File_BigClass();
        DataSet ds = bll.GetAllList();
        ddlType.DataTextField = "name";
        ddlType.DataValueField = "id";
        ddlType.DataSource = ds;
        ddlType.DataBind();

        // This item is inserted after DataBind so that binding does not remove it. Its value "0"
        // is the one searchfl.aspx treats as no type filter.
        ListItem li = new ListItem("==全部文件==", "0");
        ddlType.Items.Insert(0, li);
    }
    //新帖推荐
    protected void NewListBind()
    {
        string strSql = "select top 15 * from view_zhuantiinfo order by addtime desc";
        DataSet ds = DbHelperSQL.Query(strSql);

        rpNewList.DataSource = ds;
        rpNewList.DataBind();
    }
    //热帖推荐
    protected void HotListBind()
    {
        string strSql = "select top 15 * from view_zhuantiinfo order by hitnum desc, addtime desc";
        DataSet ds = DbHelperSQL.Query(strSql);

        rpHotList.DataSource = ds;
        rpHotList.DataBind();
    }

    /// <summary>
    /// Writes one li for each row whose fid equals pid. A row with children gets an open li, a
    /// nested ul filled by a recursive call, and then the closing tags. A row without children
    /// becomes a leaf whose click calls allChange. Each row costs one extra query to test for
    /// children.
    /// </summary>
    public void getNode(string pid)
    {
        QUATENEX.BLL.File_MuLu bll = new QUATENEX.BLL.File_MuLu();
        DataSet ds = bll.GetList(" fid=" + pid);
        if (ds.Tables[0].Rows.Count > 0)
        {
            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                DataSet dss = bll.GetList(" fid=" + ds.Tables[0].Rows[i]["id"].ToString());
                if (dss.Tables[0].Rows.Count > 0)
                {
                    Response.Write("<li rel='" + ds.Tables[0].Rows[i]["id"].ToString() + "' >" + HttpUtility.HtmlEncode(ds.Tables[0].Rows[i]["name"].ToString()));
                    Response.Write("<ul>");

                    string str = ds.Tables[0].Rows[i]["id"].ToString();
                    getNode(str);

                    Response.Write("</ul></li>");
                }
                else
                {
                    Response.Write("<li rel='" + ds.Tables[0].Rows[i]["id"].ToString() + "' onclick='allChange(this.rel);'>" + HttpUtility.HtmlEncode(ds.Tables[0].Rows[i]["name"].ToString()) + "</li>");
                }
            }
        }
    }

    //搜索 
    protected void btnSearch_Click(object sender, EventArgs e)
    {
        if (rdZT.Checked)
        {
            // Both branches set these five keys, and they are all that searchzt.aspx reads.
            // search_muluid is left empty, so the directory filter is skipped.
            Session["search_key"] = txtKey.Value.Trim();
            Session["search_muluid"] = "";
            Session["search_uploadman"] = txtUploadMan.Value.Trim();
            Session["search_startTime"] = txtStartTime.Value;
            Session["search_endTime"] = txtEndTime.Value;
            Response.Redirect("searchzt.aspx");
        }
        else
        {
            Session["search_key"] = txtKey.Value.Trim();
            Session["search_muluid"] = "";
            Session["search_uploadman"] = txtUploadMan.Value.Trim();
            Session["search_startTime"] = txtStartTime.Value;
            Session["search_endTime"] = txtEndTime.Value;
            // Only this branch sets search_typeid. searchfl.aspx sends the user back here when
            // that key is missing.
            Session["search_typeid"] = ddlType.SelectedValue;
            // "1" makes searchfl.aspx keep sizes above search_bjNum. Any other value keeps sizes
            // below it.
            if (rdDaYu.Checked)
                Session["search_biJiao"] = "1";
            else
                Session["search_biJiao"] = "2";
            Session["search_bjNum"] = txtDaXiao.Value.Trim();
            Response.Redirect("searchfl.aspx");
        }
    }
}
