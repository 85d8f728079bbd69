/*
 * Manages one record chosen by the ztid query-string value, using two paged lists: the record's
 * files and its comments. On the first request, Page_Load fills the file list, the directory
 * dropdown, the record's fields and the comment list. GetPage loads one page of any query, and
 * GetPageRecord counts the query's full result so the pager can show the total. The file edit,
 * update and delete handlers and the comment add and delete handlers change data through the BLL
 * classes, then rebind their list. btnUpdateIntro_Click saves the form and reloads it with
 * showInfo.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using LTP.Common;
using System.Text.RegularExpressions;

using QUATENEX.BLL;
using QUATENEX.Model;
 

public class Manager_File_Zhuanti_View : System.Web.UI.Page
{
    protected Label lblZTName;
    protected Button btnUpdateIntro;
    protected TextBox txtTitle;
    protected RequiredFieldValidator RequiredFieldValidator2;
    protected DropDownList ddlMulu;
    protected CustomValidator CustomValidator1;
    protected TextBox txtHit;
    protected RadioButtonList rbtnGongKai;
    protected TextBox txtTuiJian;
    protected RegularExpressionValidator RegularExpressionValidator1;
    protected HtmlTextArea txtcontent;
    protected Label lblFileNum;
    protected ScriptManager ScriptManager1;
    protected DataList dlFiles;
    protected Wuqi.Webdiyer.AspNetPager AspNetPager1;
    protected UpdatePanel UpdatePanel1;
    protected Label lblPingLunNum;
    protected Repeater rpPingLun;
    protected Wuqi.Webdiyer.AspNetPager AspNetPager2;
    protected UpdatePanel UpdatePanel2;
    protected HtmlTextArea txtPLContent;
    protected RequiredFieldValidator RequiredFieldValidator1;
    protected Button btnPLadd;
    protected HtmlForm form1;
   
    protected void Page_Load(object sender, EventArgs e)
    {
        // Binding runs only on the first request; on postbacks the controls keep their state, and
        // each handler rebinds only what it changed.
        if (!IsPostBack)
        {
            dlBind();
            // ddlBind must run before showInfo, because showInfo sets ddlMulu.SelectedValue and
            // that value has to exist among the items.
            ddlBind();
            showInfo();
            rpBind();
        }
      
    }

    protected void showInfo()
    {
        string strID = Request.QueryString["ztid"].ToString();
        // Single quotes in ztid are doubled so the value stays inside the SQL string literal.
        DataSet ds= QUATENEX.DBUtility.DbHelperSQL.Query("select * from view_zhuantiinfo where id= '" + strID.Replace("'", "''") + "'");
        // If no row matches, every label and input keeps its markup default.
        if (ds.Tables[0].Rows.Count > 0)
        {
            lblZTName.Text = ds.Tables[0].Rows[0]["title"].ToString();
            lblFileNum.Text = ds.Tables[0].Rows[0]["filenum"].ToString();
            lblPingLunNum.Text = ds.Tables[0].Rows[0]["pinglunnum"].ToString();

            txtTitle.Text = ds.Tables[0].Rows[0]["title"].ToString();
            ddlMulu.SelectedValue = ds.Tables[0].Rows[0]["muluid"].ToString();
            txtHit.Text = ds.Tables[0].Rows[0]["hitnum"].ToString();
            rbtnGongKai.SelectedValue = ds.Tables[0].Rows[0]["isgongkai"].ToString();
            txtcontent.Value = ds.Tables[0].Rows[0]["content"].ToString();
            txtTuiJian.Text = ds.Tables[0].Rows[0]["istuijian"].ToString();
        }
    }

    protected void ddlBind()
    {

        //导航下拉框绑定
        QUATENEX.BLL.File_MuLu fg = new QUATENEX.BLL.File_MuLu();
        DataSet ds = fg.GetAllList();
        DataTable source = ds.Tables[0];
        PBClass.AddOtherDll("", 0, source, 1, ddlMulu, "fid", "name", "id");
        ListItem listItem = new ListItem("==请选择目录==", "0");
        // The placeholder is inserted after the fill, so it always sits first with value "0".
        ddlMulu.Items.Insert(0, listItem);
    }

    protected void dlBind()
    {
        string strID = Request.QueryString["ztid"].ToString();
        // GetPageRecord counts the rows of this same query, so the total shown by the pager is
        // capped at 100000.
        string strSql = "select top 100000 * from view_fileintro where zhuanti_id='" + strID.Replace("'", "''") + "'";
        // The page size is set before GetPage reads it to compute the offset.
        AspNetPager1.PageSize = 10;
        int recordcount;
        DataSet ds = GetPage(strSql, AspNetPager1.CurrentPageIndex, AspNetPager1.PageSize, out recordcount);
        AspNetPager1.RecordCount = recordcount;

        dlFiles.DataSource = ds;
        dlFiles.DataBind();

    }

    protected void rpBind()
    {
        string strID = Request.QueryString["ztid"].ToString();
        string strSql = "select top 1000000 * from view_pinglun where zhuantiid='" + strID.Replace("'", "''") + "'";
        AspNetPager2.PageSize = 10;
        int recordcount;
        DataSet ds = GetPage(strSql, AspNetPager2.CurrentPageIndex, AspNetPager2.PageSize, out recordcount);
        AspNetPager2.RecordCount = recordcount;

        rpPingLun.DataSource = ds;
        rpPingLun.DataBind();

    }

      //获得ds
    public DataSet GetPage(string sql, int currentPage, int pagesize, out int recordcount)
    {
        SqlDataAdapter adapter = new SqlDataAdapter(sql, QUATENEX.DBUtility.DbHelperSQL.connectionString);
        DataSet ds = new DataSet();
        // For example, page 3 with size 10 gives startindex 20, so Fill skips 20 rows and keeps
        // rows 20 to 29.
        int startindex = (currentPage - 1) * pagesize;
        adapter.Fill(ds, startindex, pagesize, "table");
        // The total comes from a second query, run after the page has been filled.
        recordcount = GetPageRecord(sql);
        return ds;

    }
     //获得特定sql语句的总记录数
    public int GetPageRecord(string sql)
    {
        // The match is case-sensitive, so only an uppercase "ORDER BY" and the rest of the string
        // after it are removed.
        sql = Regex.Replace(sql, "ORDER BY.*", "");
        // The query becomes a derived table named temp, and its rows are counted.
        sql = "select count(*) from (" + sql + ") as temp";

        return int.Parse(QUATENEX.DBUtility.DbHelperSQL.GetSingle(sql).ToString());

    }
   
    protected void AspNetPager1_PageChanged(object sender, EventArgs e)
    {
        dlBind();
    }


    protected void AspNetPager2_PageChanged(object sender, EventArgs e)
    {
        rpBind();
    }

      //转化文件大小
    public string returnDaXiao(string num)
    {
        // num is a byte count; text that is not a number throws here.
        double dt = double.Parse(num);

        // For example, 2048 bytes is under 1 MB, so it shows as 2.00KB. 5242880 bytes is exactly 1
        // MB or more, so it goes on and shows as 5.00MB.
        if (dt / 1024 / 1024 < 1)
        {
            double dx = dt / 1024;
            return dx.ToString("F2") + "KB";

        }
        else
        {
            if (dt / 1024 / 1024 / 1024 < 1)
            {

                double dx = dt / 1024 / 1024;
                return dx.ToString("F2") + "MB";
            }
            else
            {
                return (dt / 1024 / 1024 / 1024).ToString("F2") + "GB";
            }
        }



    }

    protected void dlFiles_EditCommand(object source, DataListCommandEventArgs e)
    {
        // Setting the edit index and then rebinding makes that item render in its edit template.
        dlFiles.EditItemIndex = e.Item.ItemIndex;
        dlBind();
    }
    protected void dlFiles_CancelCommand(object source, DataListCommandEventArgs e)
    {
        dlFiles.EditItemIndex = -1;
        dlBind();
    }
    protected void dlFiles_UpdateCommand(object source, DataListCommandEventArgs e)
    {
        string id = dlFiles.DataKeys[e.Item.ItemIndex].ToString();
        string fileNewName = ((TextBox)e.Item.FindControl("txtNewName")).Text.Trim();
        // The stored model is loaded and only FileName is changed, so all other fields are written
        // back with their saved values.
        QUATENEX.Model.ZhuanTi_File zf = new QUATENEX.BLL.ZhuanTi_File().GetModel(int.Parse(id));
        zf.FileName = fileNewName;
        new QUATENEX.BLL.ZhuanTi_File().Update(zf);
        dlFiles.EditItemIndex = -1;
        dlBind();
    }


    protected void dlFiles_DeleteCommand(object source, DataListCommandEventArgs e)
    {
        string id = dlFiles.DataKeys[e.Item.ItemIndex].ToString();
        // PBClass.DelFiles receives the same id before the row itself is deleted.
        PBClass.DelFiles(id);
        QUATENEX.BLL.ZhuanTi_File zf = new QUATENEX.BLL.ZhuanTi_File();
        zf.Delete(int.Parse(id));

        // The edit index is cleared so that no row stays in edit mode after the list shifts.
        dlFiles.EditItemIndex = -1;
        dlBind();
    }

    protected void btnPLadd_Click(object sender, EventArgs e)
    {
        //文件评论信息存入数据库
        QUATENEX.Model.User_PingLun pl = new QUATENEX.Model.User_PingLun();
        // int.Parse throws if ztid is missing or not a number.
        pl.ZhuanTiID = int.Parse(Request.QueryString["ztid"].ToString());
        pl.Content = txtPLContent.Value;

        pl.addManId = 0;
        pl.addTime = DateTime.Now;


        QUATENEX.BLL.User_PingLun userpinglun = new QUATENEX.BLL.User_PingLun();
        int pinglunid = userpinglun.Add(pl);

        // A negative id from Add is treated as failure; on success, rebinding shows the new
        // comment.
        if (pinglunid < 0)
        {
            MessageBox.Show(this.Page, "评论失败");
        }
        else
        {
            rpBind();
        }
    }

    protected void BtnDel_Click(object sender, CommandEventArgs e)
    {
        // The comment id arrives in the button's CommandName.
        int ID = System.Convert.ToInt32(e.CommandName);

        new QUATENEX.BLL.User_PingLun().Delete(ID);

        rpBind();
    }
    protected void btnUpdateIntro_Click(object sender, EventArgs e)
    {
        string strID = Request.QueryString["ztid"].ToString();
        // The existing record is loaded first, so fields that are not on the form keep their
        // stored values.
        QUATENEX.Model.ZhuanTi_Intro zh=new QUATENEX.BLL.ZhuanTi_Intro().GetModel(int.Parse(strID));
        zh.Title = txtTitle.Text.Trim();
        // If the placeholder is selected, MuLuID is saved as 0.
        zh.MuLuID =int.Parse( ddlMulu.SelectedValue);
        zh.Content = txtcontent.Value;
        zh.isGongKai =int.Parse(rbtnGongKai.SelectedValue);
        // An empty box saves 0; text that is not a number makes int.Parse throw.
        if (txtTuiJian.Text != "")
          {
              zh.isTuiJian = int.Parse(txtTuiJian.Text.Trim());
          }
          else
          {
              zh.isTuiJian = 0;
          }
         new QUATENEX.BLL.ZhuanTi_Intro().Update(zh);

         // Reloading refreshes the labels, including the record title, from the saved data.
         showInfo();
    }
}
