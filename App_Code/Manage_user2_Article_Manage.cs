/*
 * Shows the records of View_ZhuanTiInfo in a GridView one page at a time, with AspNetPager1
 * supplying the page index and size and receiving the total count. Deleting works on a single row
 * or on every checked row. Each delete goes through the ZhuanTi_Intro business object first. Only
 * when that succeeds are the stored files and the zhuanti_file and user_pinglun rows for the same
 * id removed. The grid is rebound on first load, on page change and after deletes.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text.RegularExpressions;
using System.Collections;//导入哈希表类

public class Manage_user2_Article_Manage : System.Web.UI.Page
{
    protected HtmlInputButton Button1;
    protected Button Button2;
    protected GridView gvList;
    protected Wuqi.Webdiyer.AspNetPager AspNetPager1;
    protected HtmlForm fom;

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            gvListBind();
        }
        
    }

    /// <summary>
    /// Reads the current page from the pager, so the pager's index and size must be set before the
    /// call.
    /// </summary>
    private void gvListBind()
    {
        string sql = "select * from View_ZhuanTiInfo  ";
        int recordcount;
        DataSet ds = GetPage(sql, AspNetPager1.CurrentPageIndex, AspNetPager1.PageSize, out recordcount);
        AspNetPager1.RecordCount = recordcount;

        gvList.DataSource = ds;
        gvList.DataBind();
    }

      //获得ds
    public DataSet GetPage(string sql, int currentPage, int pagesize, out int recordcount)
    {
        SqlDataAdapter adapter = new SqlDataAdapter(sql, QUATENEX.DBUtility.DbHelperSQL.connectionString);
        DataSet ds = new DataSet();
        // Pages are 1-based, so page 3 with size 20 gives startindex 40. Fill then skips 40 rows
        // and keeps up to 20, reading the skipped rows on the client side.
        int startindex = (currentPage - 1) * pagesize;
        adapter.Fill(ds, startindex, pagesize, "table");
        recordcount = GetPageRecord(sql);
        return ds;

    }
     //获得特定sql语句的总记录数
    public int GetPageRecord(string sql)
    {
        // SQL Server rejects ORDER BY inside a derived table without TOP, so the clause is cut
        // off. The match is case-sensitive and "." stops at a newline, so only an upper-case ORDER
        // BY is removed, up to the end of its line.
        sql = Regex.Replace(sql, "ORDER BY.*", "");
        sql = "select count(*) from (" + sql + ") as temp";

        return int.Parse(QUATENEX.DBUtility.DbHelperSQL.GetSingle(sql).ToString());

    }
   
    protected void AspNetPager1_PageChanged(object sender, EventArgs e)
    {
        gvListBind();
    }
    protected void gvList_RowDeleting(object sender, GridViewDeleteEventArgs e)
    {
        // The first DataKeys value of the clicked row is taken as the record id.
        int intID = int.Parse(gvList.DataKeys[e.RowIndex].Values[0].ToString());
        QUATENEX.BLL.ZhuanTi_Intro zhuantiintro = new QUATENEX.BLL.ZhuanTi_Intro();

        int intCount = zhuantiintro.Delete(intID);

        // Files and dependent rows are removed only after the main record was deleted. A failed
        // delete leaves them untouched and shows a message.
        if (intCount > 0)
        {
            PBClass.DelZhuanTiFiles(intID.ToString());
            string sql = "delete from zhuanti_file where zhuanti_id='" + intID + "'";
            QUATENEX.DBUtility.DbHelperSQL.ExecuteSql(sql);
           

            //同时删除相关评论数据
            sql = "delete from user_pinglun where zhuantiid='" + intID + "'";
            QUATENEX.DBUtility.DbHelperSQL.ExecuteSql(sql);
            
            gvListBind();

        }
        else
        {
            LTP.Common.MessageBox.Show(this.Page, "删除失败");

        }


    }
    protected void selectDel_Click(object sender, EventArgs e)
    {
        // Only rows of the current page are visited. Checked rows whose delete returns 0 are
        // skipped without a message.
        for (int i = 0; i < gvList.Rows.Count; i++)
        {
            CheckBox chk = (CheckBox)gvList.Rows[i].Cells[0].FindControl("CheckBox1");
            if (chk.Checked)
            {
                string strID = gvList.DataKeys[gvList.Rows[i].RowIndex].Value.ToString();
                int intID = int.Parse(strID);
                //删除关联文件记录
                QUATENEX.BLL.ZhuanTi_Intro zhuantiintro = new QUATENEX.BLL.ZhuanTi_Intro();
                zhuantiintro.GetModel(intID);
                int intCount = zhuantiintro.Delete(intID);

                if (intCount > 0)
                {
                    PBClass.DelZhuanTiFiles(intID.ToString());
                    QUATENEX.DBUtility.DbHelperSQL.ExecuteSql("delete from zhuanti_file where zhuanti_id='" + intID + "'");
                    QUATENEX.DBUtility.DbHelperSQL.ExecuteSql("delete from user_pinglun where zhuantiid='" + intID + "'");
                }

               
            }



        }


        // Rebinding once after the loop keeps row indexes stable while deleting.
        gvListBind();
    }
    protected void Button1_Click(object sender, EventArgs e)
    {
        Response.Redirect("File_Search.aspx");
    }
}
