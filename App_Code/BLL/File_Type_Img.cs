/*
 * Lists rows of File_Type_Img, optionally filtered by a raw where-condition.
 */
using System;
using System.Data;
using QUATENEX.DBUtility;

namespace QUATENEX.BLL
{
    /// <summary>
    /// 业务逻辑类File_Type_Img：文件类型及图标
    /// </summary>
    public class File_Type_Img
    {
        /// <summary>
        /// 获得数据列表（strWhere：不含 where 的条件）
        /// </summary>
        public DataSet GetList(string strWhere)
        {
            // A blank strWhere selects all rows.
            return DbHelperSQL.Query("select * from File_Type_Img" + (strWhere.Trim() != "" ? " where " + strWhere : ""));
        }
    }
}
