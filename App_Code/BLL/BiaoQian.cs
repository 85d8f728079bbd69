/*
 * Inserts a tag row by name and returns the identity that the same batch selects back.
 */
using System;
using System.Data.SqlClient;
using QUATENEX.DBUtility;

namespace QUATENEX.BLL
{
    /// <summary>
    /// 业务逻辑类BiaoQian：标签
    /// </summary>
    public class BiaoQian
    {
        /// <summary>
        /// 增加一条数据，返回新ID（失败返回 0）
        /// </summary>
        public int Add(QUATENEX.Model.BiaoQian model)
        {
            object obj = DbHelperSQL.GetSingle("insert into BiaoQian(name) values (@name);select @@IDENTITY",
                new SqlParameter("@name", model.name));
            // GetSingle yields null when no value comes back, so 0 means no id.
            return obj == null ? 0 : Convert.ToInt32(obj);
        }
    }
}
