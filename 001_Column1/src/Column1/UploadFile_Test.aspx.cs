/*
 * Two-step publishing page, first step. On first load it fills the directory dropdown. Ajax
 * methods search tags and turn typed tag text into stored tag rows. The Add button saves the
 * topic, links it to the ids in the hidden field tagsid, then goes to upload_second.aspx with the
 * new id and title.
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
using System.Web.Caching;

/// <summary>
/// AJAX设置命名空间 命名主规则 
/// 模块首字母大写如 QUATENEX,NTW,EMV
/// 程序库首子母小写如 fcl,bg,fnc
/// 自定义最好是不要用空间嵌套，要平行
/// </summary>
[AjaxNamespace("QUATENEX")]

public partial class UploadFile_Test : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        //注册类
        Utility.RegisterTypeForAjax(typeof(UploadFile_Test));
        // Binding only on the first request keeps the user's dropdown choice across postbacks,
        // since rebinding would reset it.
        if (!IsPostBack)
        {
            //绑定目录
            ddlBind();
        }
    }
    //目录绑定
    protected void ddlBind()
    {
        QUATENEX.BLL.File_MuLu bll = new QUATENEX.BLL.File_MuLu();
        DataSet ds = bll.GetAllList();
        DataTable dt = ds.Tables[0];
        PBClass.AddOtherDll("", 0, dt, 1, ddlMuLu, "fid", "name", "id");
        // Inserted after binding so the placeholder stays first; its value "0" parses as MuLuID 0
        // on submit.
        ListItem li = new ListItem("==请选择目录==", "0");
        ddlMuLu.Items.Insert(0, li);
    }

    [AjaxMethod]
    public DataTable getBiaoQian(string key)
    {
        // Doubling single quotes keeps the key inside the LIKE literal; a null key becomes empty
        // and so matches every name.
        string sql = "select * from view_biaoqian  where name like '%" + (key ?? "").Replace("'", "''") + "%'";
        return QUATENEX.DBUtility.DbHelperSQL.Query(sql).Tables[0];
    }

    [AjaxMethod]
    public DataTable insertTags(string tags)
    {
        QUATENEX.BLL.BiaoQian bll = new QUATENEX.BLL.BiaoQian();
        QUATENEX.Model.BiaoQian model=new QUATENEX.Model.BiaoQian();
        string pid = "";
        
        // Tags are split on spaces with empty entries dropped. Each name is looked up exactly and
        // added only when absent, so the ids cover existing and new tags alike.
        foreach (string str in tags.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
        {
            object obj = QUATENEX.DBUtility.DbHelperSQL.GetSingle("select id from view_biaoqian where name='" + str.Replace("'", "''") + "'");
            if (obj == null || obj.ToString()=="")
            {
                model.name = str.ToString();
                int r = bll.Add(model);
                if (r > 0)
                {
                    pid += r.ToString()+",";
                }

            }
            else
            {
                pid += obj.ToString()+",";

            }
        }
        // When no id was collected, from blank input or failed adds, an empty table is returned
        // instead of running an empty IN list.
        if (pid == "")
        {
            return new DataTable();
        }
        // Drops the trailing comma, so "12,15," becomes "12,15".
        pid = pid.Substring(0, pid.LastIndexOf(","));
        return QUATENEX.DBUtility.DbHelperSQL.Query("select * from view_biaoqian where id in(" + pid + ")").Tables[0];
    }



    /// <summary>
    /// 进入下一步
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnAdd_Click(object sender, EventArgs e)
    {
        QUATENEX.BLL.ZhuanTi_Intro bll = new QUATENEX.BLL.ZhuanTi_Intro();
        QUATENEX.Model.ZhuanTi_Intro model = new QUATENEX.Model.ZhuanTi_Intro();
        model.Title = txtTitle.Text.Trim();
        model.MuLuID = int.Parse(ddlMuLu.SelectedValue);
        model.Content = txtcontent.Value;
        model.isGongKai = int.Parse(rbtnIsShare.SelectedValue);
        model.AddTime = DateTime.Now;
        model.addManID = 0;
        model.isTuiJian = 0;
        model.HitNum = 0;
        model.State = 0;
        int r = bll.Add(model);
        if (r > 0)
        {
            // The query string is cut off and the target sits in the same folder:
            // /site/page.aspx?x=1 with new id 42 becomes /site/upload_second.aspx?zt=42&tt= plus
            // the encoded title.
            string url = VirtualPathUtility.GetDirectory(Request.RawUrl.Split('?')[0]) + "upload_second.aspx?zt=" + r + "&tt=" + HttpUtility.UrlEncode(model.Title);
            if (tagsid.Value != "")
            {
                // tagsid is read as ids each followed by a comma: "3,7," yields "3" and "7".
                string[] arr = tagsid.Value.Substring(0, tagsid.Value.Length - 1).Split(',');

                foreach (string str in arr)
                {
                    QUATENEX.Model.BiaoQian_TO_ZhuanTi bzmodel = new QUATENEX.Model.BiaoQian_TO_ZhuanTi();
                    bzmodel.BiaoQianID = int.Parse(str);
                    bzmodel.ZhuanTiID = r;
                    int i = new QUATENEX.BLL.BiaoQian_TO_ZhuanTi().Add(bzmodel);
                    if (i <= 0)
                    {
                        MessageBox.ShowAndRedirect(this.Page, "添加标签专题关系错误", url);
                        // Clearing url stops the Response.Redirect below after a failed link; the
                        // remaining tags are still linked.
                        url = "";
                    }
                }

            }
            if (url != "")
            {
                Response.Redirect(url);
            }

        }
        else
        {
            MessageBox.Show(this, "系统出错,添加失败");
        }
    }
}
