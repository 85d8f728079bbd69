/*
 * Data access for File_BigClass: add, rename, delete, load one row into a model, and list every
 * row ordered by id. Each call opens its own connection through DbHelperSQL, and Update and Delete
 * report success as more than zero affected rows.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using QUATENEX.DBUtility;

namespace QUATENEX.BLL
{
    /// <summary>
    /// 业务逻辑类File_BigClass：文件大类
    /// </summary>
    public class File_BigClass
    {
        /// <summary>
        /// 增加一条数据，返回新ID（失败返回 0）
        /// </summary>
        public int Add(QUATENEX.Model.File_BigClass model)
        {
            object obj = DbHelperSQL.GetSingle("insert into File_BigClass(name) values (@name);select @@IDENTITY",
                new SqlParameter("@name", model.name));
            return obj == null ? 0 : Convert.ToInt32(obj);
        }

        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool Update(QUATENEX.Model.File_BigClass model)
        {
            // Returns false when no row has model.id, so a stale id shows up as false rather than
            // as an exception.
            return DbHelperSQL.ExecuteSql("update File_BigClass set name=@name where id=@id",
                new SqlParameter("@name", model.name),
                new SqlParameter("@id", model.id)) > 0;
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public bool Delete(int id)
        {
            return DbHelperSQL.ExecuteSql("delete from File_BigClass where id=@id", new SqlParameter("@id", id)) > 0;
        }

        /// <summary>
        /// 得到一个对象实体（不存在返回 null）
        /// </summary>
        public QUATENEX.Model.File_BigClass GetModel(int id)
        {
            DataSet ds = DbHelperSQL.Query("select top 1 * from File_BigClass where id=@id", new SqlParameter("@id", id));
            // An unknown id gives an empty table, which is mapped to null.
            if (ds.Tables[0].Rows.Count == 0)
            {
                return null;
            }
            DataRow row = ds.Tables[0].Rows[0];
            QUATENEX.Model.File_BigClass model = new QUATENEX.Model.File_BigClass();
            // Convert.ToInt32 throws on a DBNull id, while a NULL name becomes an empty string
            // through DBNull.ToString().
            model.id = Convert.ToInt32(row["id"]);
            model.name = row["name"].ToString();
            return model;
        }

        /// <summary>
        /// 获得全部数据列表
        /// </summary>
        public DataSet GetAllList()
        {
            // The rows come back in a table named "ds", ascending by id.
            return DbHelperSQL.Query("select * from File_BigClass order by id");
        }
    }
}
