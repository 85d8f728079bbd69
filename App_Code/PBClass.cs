/*
 * Static helpers shared by the pages. They turn the File_MuLu parent-child table into an indented
 * drop-down list, a list of descendant ids or a tree XML file; they call a paging stored procedure
 * and hand back its output values; and they remove attachment files from disk or send one to the
 * browser. The drop-down and XML builders recurse along FID links, while the id list grows a
 * queue. The file helpers map stored virtual paths to physical ones through urlconvertorlocal.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;
using System.Xml;
using QUATENEX.DBUtility;

/// <summary>
/// 公共方法：目录下拉框、分页存储过程、子目录、目录树XML、附件文件的删除与下载
/// </summary>
public class PBClass
{
    /// <summary>
    /// 把 DirId 下的目录逐层缩进加入下拉框（子目录递归）
    /// </summary>
    /// <param name="Pading">上一层的缩进</param>
    /// <param name="DirId">父目录ID</param>
    /// <param name="datatable">全部目录</param>
    /// <param name="deep">层次（缩进的空格数）</param>
    /// <param name="ddl">下拉框</param>
    /// <param name="fid">父目录ID列名</param>
    /// <param name="name">名称列名</param>
    /// <param name="id">ID列名</param>
    public static void AddOtherDll(string Pading, int DirId, DataTable datatable, int deep, DropDownList ddl, string fid, string name, string id)
    {
        // DataTable.Select builds its filter from the column name and id, for example "FID=3", and
        // matches every child of DirId in the in-memory table, so the walk makes no database
        // calls.
        foreach (DataRow row in datatable.Select(fid + "=" + DirId))
        {
            string reName = "";
            for (int i = 0; i < deep; i++)
            {
                reName += "　";
            }
            // The item's text is the indent plus "|--" plus the name, and its value is the id
            // column's text.
            ddl.Items.Add(new ListItem(reName + "|--" + row[name].ToString(), row[id].ToString()));
            // Depth-first order places each directory's children directly under it, before its
            // next sibling. The data must have no FID cycle, or this recursion never ends.
            AddOtherDll(reName, Convert.ToInt32(row[id]), datatable, deep + 1, ddl, fid, name, id);
        }
    }

    /// <summary>
    /// 分页存储过程：返回第 pageIndex 页的数据
    /// </summary>
    /// <param name="procName">分页存储过程名</param>
    /// <param name="tblName">表名或视图名</param>
    /// <param name="fieldKey">主键</param>
    /// <param name="fieldNameShow">显示的字段（空：全部）</param>
    /// <param name="pageSize">每页记录数</param>
    /// <param name="pageIndex">当前页码</param>
    /// <param name="fieldOrder">排序字段（空：主键）</param>
    /// <param name="order">是否倒序</param>
    /// <param name="fieldWhere">条件（以 " and " 开头，空串表示没有）</param>
    /// <param name="distinct">是否去掉重复记录</param>
    /// <param name="pageCount">总页数</param>
    /// <param name="counts">总记录数</param>
    /// <param name="outSelectSql">执行的 select 语句</param>
    public static DataSet ReturnPageList(string procName, string tblName, string fieldKey, string fieldNameShow, int pageSize, int pageIndex, string fieldOrder, bool order, string fieldWhere, bool distinct, out int pageCount, out int counts, out string outSelectSql)
    {
        // The indexes used below depend on this order, including the outputs at 9, 10 and 11.
        SqlParameter[] parameters = {
            new SqlParameter("@tblName", SqlDbType.NVarChar, 255),
            new SqlParameter("@fieldKey", SqlDbType.NVarChar, 255),
            new SqlParameter("@fieldShow", SqlDbType.NVarChar, 1000),
            new SqlParameter("@pageSize", SqlDbType.Int),
            new SqlParameter("@pageIndex", SqlDbType.Int),
            new SqlParameter("@fieldOrder", SqlDbType.NVarChar, 255),
            new SqlParameter("@order", SqlDbType.Bit),
            new SqlParameter("@where", SqlDbType.NVarChar, 2000),
            new SqlParameter("@distinct", SqlDbType.Bit),
            new SqlParameter("@pageCount", SqlDbType.Int),
            new SqlParameter("@counts", SqlDbType.Int),
            new SqlParameter("@outSql", SqlDbType.NVarChar, 4000) };
        parameters[0].Value = tblName;
        parameters[1].Value = fieldKey;
        parameters[2].Value = fieldNameShow;
        parameters[3].Value = pageSize;
        parameters[4].Value = pageIndex;
        parameters[5].Value = fieldOrder;
        parameters[6].Value = order;
        parameters[7].Value = fieldWhere;
        parameters[8].Value = distinct;
        // Marking these as output makes PrepareCommand leave their null values alone so the
        // procedure can fill them.
        parameters[9].Direction = ParameterDirection.Output;
        parameters[10].Direction = ParameterDirection.Output;
        parameters[11].Direction = ParameterDirection.Output;
        // Output values can be read only after the command has run, which is why they are copied
        // out after this call.
        DataSet ds = DbHelperSQL.RunProcedure(procName, parameters, "ds");
        // A procedure that leaves @pageCount or @counts unset returns DBNull, which is reported as
        // 0.
        pageCount = parameters[9].Value == DBNull.Value ? 0 : Convert.ToInt32(parameters[9].Value);
        counts = parameters[10].Value == DBNull.Value ? 0 : Convert.ToInt32(parameters[10].Value);
        // DBNull.ToString() gives an empty string, so an unset @outSql yields "".
        outSelectSql = parameters[11].Value.ToString();
        return ds;
    }

    /// <summary>
    /// 返回目录及其全部子目录的ID："id,id,..."
    /// </summary>
    public static string returnSonMuluID_Str(int muluId)
    {
        // All directories are loaded in one query, and the walk then runs in memory.
        DataTable dt = DbHelperSQL.Query("select id,fid from File_MuLu").Tables[0];
        List<string> ids = new List<string>();
        ids.Add(muluId.ToString());
        // ids doubles as a breadth-first queue: the loop re-reads Count, so ids appended during
        // the walk are visited too. For example, with links 1→2, 1→3 and 2→4 and muluId 1, the
        // result is "1,2,3,4".
        for (int i = 0; i < ids.Count; i++)
        {
            foreach (DataRow row in dt.Select("fid=" + ids[i]))
            {
                // The Contains check keeps a repeated or cyclic id from being queued twice, at the
                // cost of a linear search for each row.
                if (!ids.Contains(row["id"].ToString()))
                {
                    ids.Add(row["id"].ToString());
                }
            }
        }
        // The starting id always comes first, even when no directory has it, so the string is
        // never empty.
        return string.Join(",", ids.ToArray());
    }

    #region 目录树XML
    /// <summary>
    /// 生成目录树XML，保存到 appSettings 的 treexml
    /// </summary>
    public static void initXML(string fid)
    {
        XmlDocument xml = new XmlDocument();
        // Save writes the file in the encoding that this declaration names.
        xml.AppendChild(xml.CreateXmlDeclaration("1.0", "gb2312", null));
        XmlElement root = xml.CreateElement("tree");
        root.SetAttribute("id", "0");
        xml.AppendChild(root);
        // int.Parse makes a non-numeric fid throw FormatException before the number goes into the
        // query text.
        DataSet ds = DbHelperSQL.Query("select * from file_mulu where fid=" + int.Parse(fid));
        foreach (DataRow row in ds.Tables[0].Rows)
        {
            XmlElement node = xml.CreateElement("item");
            node.SetAttribute("id", row["id"].ToString());       //目录ID
            node.SetAttribute("text", row["name"].ToString());   //目录名称
            // Top-level items get open, call and select set to "1" along with their own icons,
            // while nested items from getXMLData get icons only.
            node.SetAttribute("open", "1");
            node.SetAttribute("im0", "tombs.gif");
            node.SetAttribute("im1", "tombs.gif");
            node.SetAttribute("im2", "iconSafe.gif");
            node.SetAttribute("call", "1");
            node.SetAttribute("select", "1");
            root.AppendChild(node);
            // The recursion attaches each directory's children under its node, so the XML nesting
            // mirrors the FID tree.
            getXMLData(row["id"].ToString(), node, xml);
        }
        // The target path comes from appSettings treexml and is mapped through the current
        // request, so an active HttpContext is required. Each call overwrites the file.
        xml.Save(HttpContext.Current.Server.MapPath(ConfigurationManager.AppSettings["treexml"]));
    }

    //子目录节点
    private static void getXMLData(string fid, XmlElement xe, XmlDocument xml)
    {
        // fid is an id read from the previous query. One query runs for every visited directory.
        DataSet ds = DbHelperSQL.Query("select * from file_mulu where fid=" + fid);
        foreach (DataRow row in ds.Tables[0].Rows)
        {
            XmlElement node = xml.CreateElement("item");
            node.SetAttribute("id", row["id"].ToString());
            node.SetAttribute("text", row["name"].ToString());
            node.SetAttribute("im0", "book_titel.gif");
            node.SetAttribute("im1", "book.gif");
            node.SetAttribute("im2", "book_titel.gif");
            xe.AppendChild(node);
            getXMLData(row["id"].ToString(), node, xml);
        }
    }
    #endregion

    #region 附件文件
    /// <summary>
    /// 删除一个附件的文件（文件、预览图、视频预览），记录由调用者删除
    /// </summary>
    public static void DelFiles(string fileId)
    {
        // int.Parse throws on a non-numeric fileId. An unknown id returns quietly and deletes
        // nothing.
        QUATENEX.Model.ZhuanTi_File model = new QUATENEX.BLL.ZhuanTi_File().GetModel(int.Parse(fileId));
        if (model == null)
        {
            return;
        }
        // The three stored paths are handled alike, and a NULL column, read as an empty string, is
        // skipped.
        foreach (string src in new string[] { model.FILE_Src, model.BigImgSrc, model.FLV_Src })
        {
            // Paths whose file is already gone are skipped, so one missing file does not stop the
            // others.
            if (src != "" && System.IO.File.Exists(urlconvertorlocal(src)))
            {
                System.IO.File.Delete(urlconvertorlocal(src));
            }
        }
    }

    /// <summary>
    /// 删除专题全部附件的文件
    /// </summary>
    public static void DelZhuanTiFiles(string ztId)
    {
        // Only files on disk are removed, and the ZhuanTi_File rows stay. The caller must delete
        // the rows after this, because DelFiles needs them to find the paths.
        DataSet ds = DbHelperSQL.Query("select ID from ZhuanTi_File where ZhuanTi_ID=@id", new SqlParameter("@id", int.Parse(ztId)));
        foreach (DataRow row in ds.Tables[0].Rows)
        {
            DelFiles(row["ID"].ToString());
        }
    }

    /// <summary>
    /// 文件路径（~/... 或 /...）转为本地路径
    /// </summary>
    public static string urlconvertorlocal(string url)
    {
        // MapPath("~/") gives the site's physical root.
        string tmpRootDir = HttpContext.Current.Server.MapPath("~/");
        // Leading '~', '/' and '\' are stripped so that Path.Combine treats the rest as relative;
        // a rooted second argument would replace the site root. For example, "~/upload/a.doc"
        // becomes the root plus "upload/a.doc".
        return Path.Combine(tmpRootDir, url.TrimStart('~', '/', '\\').Replace('\\', '/'));
    }

    /// <summary>
    /// 以附件形式把文件发送给浏览器
    /// </summary>
    public static void FileDownload(string FullFileName)
    {
        FileInfo DownloadFile = new FileInfo(FullFileName);
        HttpResponse Response = HttpContext.Current.Response;
        Response.Clear();
        Response.ClearHeaders();
        // With buffering off, the file streams out instead of collecting in memory first.
        Response.Buffer = false;
        Response.ContentType = "application/octet-stream";
        // The name is URL-encoded as UTF-8 so that non-ASCII file names survive in the header.
        Response.AppendHeader("Content-Disposition", "attachment;filename=" + HttpUtility.UrlEncode(DownloadFile.Name, Encoding.UTF8));
        // FileInfo.Length throws FileNotFoundException for a missing file, and by then the
        // response has already been cleared.
        Response.AppendHeader("Content-Length", DownloadFile.Length.ToString());
        Response.WriteFile(DownloadFile.FullName);
        Response.Flush();
        // Response.End stops the page by throwing ThreadAbortException, so no page markup follows
        // the file and code after a FileDownload call does not run.
        Response.End();
    }
    #endregion
}
