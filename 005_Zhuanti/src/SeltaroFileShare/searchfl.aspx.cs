/*
 * Runs the file search set up on Default.aspx. Search reads the criteria from session and builds a
 * query on view_fileintro, passing text values as SqlParameters. GetPage then fills one 20-row
 * page and counts every matching row so AspNetPager1 can size its page links. A page change reruns
 * Search with the same session values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Text;
using System.Text.RegularExpressions;
using QUATENEX.DBUtility;

public partial class searchfl : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // Redirect ends the request, so Search never runs without the session values that
        // btnSearch_Click stores.
        if (Session["search_typeid"] == null)   //未搜索或会话已过期
        {
            Response.Redirect("Default.aspx");
        }
        if (!IsPostBack)
        {
            Search();
        }
    }

    /// <summary>
    /// Wraps each case-sensitive occurrence of the key in a highlighted span. The empty check is
    /// needed because string.Replace throws when given an empty search string.
    /// </summary>
    public string changeColor(string title)
    {
        string key = Session["search_key"].ToString();
        if (key != "")
            title = title.Replace(key, "<span style=\"background-color: #FFFF00;color: #FF0000;\">" + key + "</span>");
        return title;
    }

    protected void Search()
    {
        string key = Session["search_key"].ToString();
        string mlid = Session["search_muluid"].ToString();
        string upload = Session["search_uploadman"].ToString();
        string startTime = Session["search_startTime"].ToString();
        string endTime = Session["search_endTime"].ToString();
        string bj = Session["search_biJiao"].ToString(); //大于=1 小于=2
        string bjNum = Session["search_bjNum"].ToString();
        string bigclassid = Session["search_typeid"].ToString();

        StringBuilder str = new StringBuilder();
        List<SqlParameter> parms = new List<SqlParameter>();
        // top 10000 caps both the rows that can be paged through and the total reported to the
        // pager. "where 1=1" lets every filter below start with "and".
        str.Append("select top 10000 * from view_fileintro where 1=1 ");
        if (key != "")
        {
            str.Append(" and filename like '%' + @key + '%' ");
            parms.Add(new SqlParameter("@key", key));
        }
        if (mlid != "" && mlid != "0")
        {
            str.Append(" and muluid=@mlid");
            parms.Add(new SqlParameter("@mlid", mlid));
        }
        if (upload != "")
        {
            str.Append(" and uname like '%' + @upload + '%' ");
            parms.Add(new SqlParameter("@upload", upload));
        }
        // With both dates the range is inclusive on both ends. With only one date the bound on
        // that side is strict. With neither, no date condition is added.
        if (startTime != "" && endTime != "")
        {
            str.Append(" and addtime between @startTime and @endTime ");
            parms.Add(new SqlParameter("@startTime", startTime));
            parms.Add(new SqlParameter("@endTime", endTime));
        }
        else if (startTime != "" && endTime == "")
        {
            str.Append(" and addtime>@startTime ");
            parms.Add(new SqlParameter("@startTime", startTime));
        }
        else if (startTime == "" && endTime != "")
        {
            str.Append(" and addtime<@endTime ");
            parms.Add(new SqlParameter("@endTime", endTime));
        }
        // Empty or "0", the value of the all-files item, means every type.
        if (bigclassid != "" && bigclassid != "0")
        {
            str.Append(" and bigclassid=@bigclassid ");
            parms.Add(new SqlParameter("@bigclassid", bigclassid));
        }
        double daxiao;
        // Text that does not parse as a number, including empty text, drops the size filter. The
        // value is multiplied by 1024*1024 and truncated, so 1.5 becomes 1572864. Because it is a
        // parsed number, it is written into the SQL instead of passed as a parameter.
        if (double.TryParse(bjNum, out daxiao))
        {
            if (bj == "1")
            {
                str.Append(" and  daxiao_kb>" + (long)(daxiao * 1024 * 1024) + " ");
            }
            else
            {
                str.Append(" and  daxiao_kb<" + (long)(daxiao * 1024 * 1024) + " ");
            }
        }
        
        str.Append(" order by addtime desc");

        string sql = str.ToString();
        int recordcount;
        AspNetPager1.PageSize = 20;
        DataSet ds = GetPage(sql, parms.ToArray(), AspNetPager1.CurrentPageIndex, AspNetPager1.PageSize, out recordcount);
        AspNetPager1.RecordCount = recordcount;
        dlRel.DataSource = ds;
        dlRel.DataBind();
    }


    /// <summary>
    /// 返回分页后的数据集
    /// </summary>
    /// <param name="sql"></param>
    /// <param name="currentPage"></param>
    /// <param name="pagesize"></param>
    /// <param name="recordcount"></param>
    /// <returns></returns>
    public DataSet GetPage(string sql, int currentPage, int pagesize, out int recordcount)
    {
        return GetPage(sql, new SqlParameter[0], currentPage, pagesize, out recordcount);
    }

    /// <summary>
    /// Fill with a start record and a maximum reads the result from its first row, skips beginrow
    /// rows and keeps at most pagesize. For example, page 3 with size 20 skips 40 rows and keeps
    /// rows 41 to 60. The same parameter array is then reused for the count query.
    /// </summary>
    private DataSet GetPage(string sql, SqlParameter[] parms, int currentPage, int pagesize, out int recordcount)
    {
        SqlDataAdapter Sda = new SqlDataAdapter(sql, DbHelperSQL.connectionString);
        Sda.SelectCommand.Parameters.AddRange(parms);
        DataSet ds = new DataSet();
        int beginrow = (currentPage - 1) * pagesize;
        Sda.Fill(ds, beginrow, pagesize, "table");
        // A SqlParameter can belong to only one collection at a time. They are detached here
        // before GetPageRecord adds them to its own command.
        Sda.SelectCommand.Parameters.Clear();

        recordcount = GetPageRecord(sql, parms);
        return ds;
    }

    /// <summary>
    /// 获取分页 记录数量
    /// </summary>
    /// <param name="sql"></param>
    /// <returns></returns>
    public int GetPageRecord(string sql)
    {
        sql = Regex.Replace(sql, "ORDER BY.*", "");
        // Wrapping the query as a derived table makes count(*) return the number of rows the query
        // itself would return.
        sql = "select count(*) from (" + sql + ") as temp";
        return int.Parse(DbHelperSQL.GetSingle(sql).ToString());
    }

    /// <summary>
    /// Counts the same way as the overload above but opens its own connection so the query's
    /// parameters can be bound. The connection closes when the using block ends.
    /// </summary>
    private int GetPageRecord(string sql, SqlParameter[] parms)
    {
        sql = Regex.Replace(sql, "ORDER BY.*", "");
        sql = "select count(*) from (" + sql + ") as temp";
        using (SqlConnection conn = new SqlConnection(DbHelperSQL.connectionString))
        using (SqlCommand cmd = new SqlCommand(sql, conn))
        {
            cmd.Parameters.AddRange(parms);
            conn.Open();
            object result = cmd.ExecuteScalar();
            cmd.Parameters.Clear();
            return int.Parse(result.ToString());
        }
    }

    protected void AspNetPager1_PageChanged(object sender, EventArgs e)
    {
        // Search takes the page to fetch from AspNetPager1.CurrentPageIndex, so the criteria stay
        // the same and only the page changes.
        Search();
    }
}
