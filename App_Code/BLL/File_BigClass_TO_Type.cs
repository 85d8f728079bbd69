/*
 * Adds links between a file big class and a file type, and lists those links with an optional raw
 * condition.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using QUATENEX.DBUtility;

namespace QUATENEX.BLL
{
    /// <summary>
    /// 业务逻辑类File_BigClass_TO_Type：文件大类包含的文件类型
    /// </summary>
    public class File_BigClass_TO_Type
    {
        /// <summary>
        /// 增加一条数据，返回新ID（失败返回 0）
        /// </summary>
        public int Add(QUATENEX.Model.File_BigClass_TO_Type model)
        {
            object obj = DbHelperSQL.GetSingle("insert into File_BigClass_TO_Type(BigClassID,TypeID) values (@BigClassID,@TypeID);select @@IDENTITY",
                new SqlParameter("@BigClassID", model.BigClassID),
                new SqlParameter("@TypeID", model.TypeID));
            return obj == null ? 0 : Convert.ToInt32(obj);
        }

        /// <summary>
        /// 获得数据列表（strWhere：不含 where 的条件）
        /// </summary>
        public DataSet GetList(string strWhere)
        {
            // strWhere is appended verbatim after " where ". A blank or whitespace-only string
            // lists every row, and null throws at Trim.
            return DbHelperSQL.Query("select * from File_BigClass_TO_Type" + (strWhere.Trim() != "" ? " where " + strWhere : ""));
        }
    }
}
