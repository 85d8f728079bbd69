/*
 * Data access for the directory table File_MuLu, whose rows form a tree through FID. Add, Update
 * and Delete act on single rows, and GetModel maps one row to the model. GetAllList reuses GetList
 * with an empty filter.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using QUATENEX.DBUtility;

namespace QUATENEX.BLL
{
    /// <summary>
    /// 业务逻辑类File_MuLu：文件目录
    /// </summary>
    public class File_MuLu
    {
        /// <summary>
        /// 增加一条数据，返回新ID（失败返回 0）
        /// </summary>
        public int Add(QUATENEX.Model.File_MuLu model)
        {
            object obj = DbHelperSQL.GetSingle("insert into File_MuLu(name,FID,isShare) values (@name,@FID,@isShare);select @@IDENTITY",
                new SqlParameter("@name", model.name),
                new SqlParameter("@FID", model.FID),
                new SqlParameter("@isShare", model.isShare));
            return obj == null ? 0 : Convert.ToInt32(obj);
        }

        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool Update(QUATENEX.Model.File_MuLu model)
        {
            // All three columns are rewritten. To change just one of them, load the row with
            // GetModel first so the others keep their values.
            return DbHelperSQL.ExecuteSql("update File_MuLu set name=@name,FID=@FID,isShare=@isShare where id=@id",
                new SqlParameter("@name", model.name),
                new SqlParameter("@FID", model.FID),
                new SqlParameter("@isShare", model.isShare),
                new SqlParameter("@id", model.id)) > 0;
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public bool Delete(int id)
        {
            return DbHelperSQL.ExecuteSql("delete from File_MuLu where id=@id", new SqlParameter("@id", id)) > 0;
        }

        /// <summary>
        /// 得到一个对象实体（不存在返回 null）
        /// </summary>
        public QUATENEX.Model.File_MuLu GetModel(int id)
        {
            // An id that matches no row yields an empty table, which is turned into null below.
            DataSet ds = DbHelperSQL.Query("select top 1 * from File_MuLu where id=@id", new SqlParameter("@id", id));
            if (ds.Tables[0].Rows.Count == 0)
            {
                return null;
            }
            DataRow row = ds.Tables[0].Rows[0];
            QUATENEX.Model.File_MuLu model = new QUATENEX.Model.File_MuLu();
            model.id = Convert.ToInt32(row["id"]);
            model.name = row["name"].ToString();
            // FID and isShare must not be NULL, because Convert.ToInt32 throws on DBNull.
            model.FID = Convert.ToInt32(row["FID"]);
            model.isShare = Convert.ToInt32(row["isShare"]);
            return model;
        }

        /// <summary>
        /// 获得数据列表（strWhere：不含 where 的条件）
        /// </summary>
        public DataSet GetList(string strWhere)
        {
            // strWhere is a condition without the word where. An empty or blank string returns all
            // rows, and null throws at Trim.
            return DbHelperSQL.Query("select * from File_MuLu" + (strWhere.Trim() != "" ? " where " + strWhere : ""));
        }

        /// <summary>
        /// 获得全部数据列表
        /// </summary>
        public DataSet GetAllList()
        {
            // The empty filter makes GetList skip the where clause, which gives every directory.
            return GetList("");
        }
    }
}
