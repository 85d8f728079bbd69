/*
 * Reads and updates System_Param rows. GetModel maps one row or returns null for an absent id, and
 * Update writes only FileSrc.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using QUATENEX.DBUtility;

namespace QUATENEX.BLL
{
    /// <summary>
    /// 业务逻辑类System_Param：系统参数
    /// </summary>
    public class System_Param
    {
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool Update(QUATENEX.Model.System_Param model)
        {
            // Only FileSrc changes. The row must already exist; otherwise no row is affected and
            // false is returned.
            return DbHelperSQL.ExecuteSql("update System_Param set FileSrc=@FileSrc where id=@id",
                new SqlParameter("@FileSrc", model.FileSrc),
                new SqlParameter("@id", model.id)) > 0;
        }

        /// <summary>
        /// 得到一个对象实体（不存在返回 null）
        /// </summary>
        public QUATENEX.Model.System_Param GetModel(int id)
        {
            DataSet ds = DbHelperSQL.Query("select top 1 * from System_Param where id=@id", new SqlParameter("@id", id));
            if (ds.Tables[0].Rows.Count == 0)
            {
                return null;
            }
            DataRow row = ds.Tables[0].Rows[0];
            QUATENEX.Model.System_Param model = new QUATENEX.Model.System_Param();
            model.id = Convert.ToInt32(row["id"]);
            // A NULL FileSrc comes back as an empty string, not null.
            model.FileSrc = row["FileSrc"].ToString();
            return model;
        }
    }
}
