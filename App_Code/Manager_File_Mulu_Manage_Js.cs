/*
 * Serves the two-level File_MuLu tree to browser script through AjaxPro. Page_Load registers the
 * class so client code can call the marked methods. returnDaoHang builds a nested HTML list whose
 * links call getIntro with a row id, and getIntro returns that row. showIntro fills the hidden id,
 * the title box and the parent drop-down from one record. Rows with fid 0 are roots, and other
 * rows hang under the root whose id equals their fid.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using AjaxPro;

using QUATENEX.BLL;
using QUATENEX.Model;


 

public class Manager_File_Mulu_Manage_Js : System.Web.UI.Page
{
    protected HiddenField hd_id;
    protected TextBox txtTitle;
    protected TextBox txtSrc;
    protected DropDownList ddlDaohang;
    protected TextBox txtIntro;
    protected HtmlForm form1;
   
    protected void Page_Load(object sender, EventArgs e)
    {
 
        
        AjaxPro.Utility.RegisterTypeForAjax(typeof(Manager_File_Mulu_Manage_Js));
    }


    [AjaxPro.AjaxMethod()]
    public string returnDaoHang()
    {
        StringBuilder sb = new StringBuilder();

        // Runs one extra query per root to fetch its children, so deeper levels never appear in
        // the list.
        DataSet dsDH = QUATENEX.DBUtility.DbHelperSQL.Query("select * from File_MuLu where fid=0");
        for (int i = 0; i < dsDH.Tables[0].Rows.Count; i++)
        {
            // Names are HTML-encoded, while ids go into the onclick call as they are.
            sb.Append("<li><a href='#' onclick='getIntro(" + dsDH.Tables[0].Rows[i]["id"] + ")'>" + HttpUtility.HtmlEncode(dsDH.Tables[0].Rows[i]["name"].ToString()) + "</a>");

            string id = dsDH.Tables[0].Rows[i]["id"].ToString();
            string sql = "select * from File_MuLu where fid=" + id;
            DataSet ds = QUATENEX.DBUtility.DbHelperSQL.Query(sql);

            if (ds.Tables[0].Rows.Count > 0)
            {
                sb.Append("<ul>");
                for (int j = 0; j < ds.Tables[0].Rows.Count; j++)
                {
                    sb.Append("<li><a href='#' onclick='getIntro(" + ds.Tables[0].Rows[j]["id"] + ")'>" + HttpUtility.HtmlEncode(ds.Tables[0].Rows[j]["name"].ToString()) + "</a> </li>");
                }

                sb.Append("</ul>");

            }

            sb.Append("</li>");


        }

        return sb.ToString();
    }

    [AjaxPro.AjaxMethod()]
    public DataSet getIntro(string id)
    {
        // int.Parse throws a FormatException on a non-numeric id before any query runs.
        string sql = "select * from File_MuLu where id=" + int.Parse(id);
        DataSet ds = QUATENEX.DBUtility.DbHelperSQL.Query(sql);
        return ds;


    }


    [AjaxPro.AjaxMethod()]
    public string testInfo(string id)
    {
        // Returns the given id followed by a fixed suffix.
        string str = id + "测试测";
        return str;
    }

    [AjaxPro.AjaxMethod()]
    public void showIntro(string id)
    {
        QUATENEX.BLL.File_MuLu mulu = new QUATENEX.BLL.File_MuLu();

        QUATENEX.Model.File_MuLu m = mulu.GetModel(int.Parse(id));
        hd_id.Value = m.id.ToString();
        txtTitle.Text = m.name;
        // The drop-down must be rebuilt before SelectedValue is set, because the value has to
        // match an existing item.
        ddlDaoHangBind();

        ddlDaohang.SelectedValue =m.FID.ToString();

    }


    [AjaxPro.AjaxMethod()]
    private void ddlDaoHangBind()
    {
        // The CASE prefixes every non-root name with "|-- " so children look indented in the list.
        string sqlDaoHang = "select  id,fid ,case when fid='0' then name else '|-- '+ name end name from File_MuLu";
        DataTable dt = QUATENEX.DBUtility.DbHelperSQL.Query(sqlDaoHang).Tables[0];
        DataTable reDrs = new DataTable();
        DataColumn column = new DataColumn();
        column.DataType = Type.GetType("System.String");
        column.ColumnName = "name";

        DataColumn column2 = new DataColumn();
        column2.DataType = Type.GetType("System.String");
        column2.ColumnName = "id";

        // Columns are added as name then id, matching the positional Rows.Add calls below.
        reDrs.Columns.Add(column);
        reDrs.Columns.Add(column2);

        // Each root is followed by its own children. Rows whose fid points to a non-root parent
        // are left out. For example, root A with id 1 and child B with fid 1 give the items A and
        // "|-- B".
        foreach (DataRow drF in dt.Select(" fid='0'"))
        {
            reDrs.Rows.Add(drF["name"].ToString(), drF["id"].ToString());
            foreach (DataRow drS in dt.Select("fid='" + drF["id"].ToString() + "'"))
            {
                reDrs.Rows.Add(drS["name"].ToString(), drS["id"].ToString());
               
            }
        }

        ddlDaohang.Items.Clear();
        ddlDaohang.DataSource = reDrs;
        ddlDaohang.DataTextField = "name";
        ddlDaohang.DataValueField = "id";
        ddlDaohang.DataBind();
        // The top item has value 0, the same fid that marks a root, so selecting it means no
        // parent.
        ListItem listItem = new ListItem("=无父类=", "0");
        ddlDaohang.Items.Insert(0, listItem);
    }

}
