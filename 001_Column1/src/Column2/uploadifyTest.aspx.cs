/*
 * Second upload step for one topic. On first load it requires the zt and tt query values,
 * otherwise it redirects to upload_first.aspx. It shows the title and keeps the id in hdid, and
 * Ajax methods list, rename and delete that topic's files.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using LTP.Common;
using AjaxPro;

public partial class uploadifyTest : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        Utility.RegisterTypeForAjax(typeof(uploadifyTest));
        if (!IsPostBack)
        {
            if ((Request.QueryString["zt"] != null) && (Request.QueryString["tt"] != null))
            {
                string id = Request.Params["zt"].ToString();
                string title = Request.Params["tt"].ToString();
                // HtmlEncode makes the title show as text, not markup.
                lblZTname.Text = HttpUtility.HtmlEncode(title);
                hdid.Value = id;
            }
            else
            {
                Response.Redirect("upload_first.aspx");
            }
        }
    }

    [AjaxMethod]
    public DataSet getFiles(string id)
    {
       // Lists the newest files first, at most 1000; quotes are doubled so the id stays inside the
       // string literal.
       string strSql = "select top 1000 * from zhuanti_file where zhuanti_id='"+(id ?? "").Replace("'", "''")+"' order by addtime desc ";
       DataSet ds = QUATENEX.DBUtility.DbHelperSQL.Query(strSql);
       return ds;
    }

    [AjaxMethod]
    public void updateName(string id,string name)
    {
        QUATENEX.BLL.ZhuanTi_File bll = new QUATENEX.BLL.ZhuanTi_File();
        // int.Parse throws on a non-numeric id before anything is updated.
        QUATENEX.Model.ZhuanTi_File model = bll.GetModel(int.Parse(id));
        model.FileName = name.Trim();
        bll.Update(model);

    }

    [AjaxMethod]
    public void delFile(string id)
    {
        // PBClass.DelFiles runs with the same id before the database row is deleted.
        PBClass.DelFiles(id);
        QUATENEX.BLL.ZhuanTi_File bll = new QUATENEX.BLL.ZhuanTi_File();
        bll.Delete(int.Parse(id));
    }
}
