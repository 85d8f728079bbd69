/*
 * Lists user_info rows ten per page in a DataList driven by an external pager, deletes a row by
 * its data key, and exposes an AJAX method that reports whether a user name exists. Page_Load
 * registers the page for AJAX calls on every request but binds the list only on the first load.
 * Page changes and deletes both rebind through dlBind, which gets one page of rows from GetPage
 * and the total row count from GetPageRecord.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Text.RegularExpressions;

namespace QUATENEX
{
    [AjaxPro.AjaxNamespace("QUATENEX")]
    public partial class Manager_UserInfo_UserList : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Manager_UserInfo_UserList));
            if (!IsPostBack)
            {
                dlBind();
            }
        }
        [AjaxPro.AjaxMethod]
        public bool checkUser(string name)
        {
            string str = "select count(*) from user_info where name=@name";
            // A null name is sent as an empty string.
            return QUATENEX.DBUtility.DbHelperSQL.Exists(str, new SqlParameter("@name", name ?? ""));
        }
        #region 绑定数据
        protected void dlBind()
        {
            string sql = "select * from user_info";
            this.AspNetPager1.PageSize = 10;
            int total;
            DataSet ds = this.GetPage(sql, this.AspNetPager1.CurrentPageIndex, this.AspNetPager1.PageSize, out total);
            this.AspNetPager1.RecordCount = total;
            this.dlUser.DataSource = ds;
            this.dlUser.DataBind();
        }
        public DataSet GetPage(string sql, int currentPage, int pagesize, out int recordcount)
        {
            System.Data.SqlClient.SqlDataAdapter sda = new System.Data.SqlClient.SqlDataAdapter(sql, QUATENEX.DBUtility.DbHelperSQL.connectionString);
            DataSet ds = new DataSet();
            // Pages are 1-based, so page 3 with a page size of 10 skips 20 rows.
            int firstResult = (currentPage - 1) * pagesize;
            // Fill reads from the start of the result set, drops the rows before firstResult, and
            // keeps at most pagesize rows in "table".
            sda.Fill(ds, firstResult, pagesize, "table");
            recordcount = GetPageRecord(sql);
            return ds;
        }
        public int GetPageRecord(string sql)
        {
            // SQL Server rejects ORDER BY in a derived table without TOP, so any ORDER BY tail is
            // removed before the query is wrapped for counting.
            sql = Regex.Replace(sql, @"ORDER BY.*", "");
            sql = "select count(*) from (" + sql + ") as temp";
            return int.Parse(QUATENEX.DBUtility.DbHelperSQL.GetSingle(sql).ToString());
        }
        protected void AspNetPager1_PageChanged(object sender, EventArgs e)
        {
            this.dlBind();
        }
        #endregion
        #region 删除
        protected void dlUser_DeleteCommand(object source, DataListCommandEventArgs e)
        {
            // DataKeys is indexed by the item's position on the current page and gives that row's
            // key.
            string id = this.dlUser.DataKeys[e.Item.ItemIndex].ToString();
            new QUATENEX.BLL.User_Info().Delete(int.Parse(id));

            // Leaves edit mode before the list is rebound.
            this.dlUser.EditItemIndex = -1;
            this.dlBind();
        }
        #endregion
    }
}
