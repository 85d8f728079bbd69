/*
 * Data access for User_Info. Add and Update share one parameter builder whose last entry is a
 * typed @id with no value; Update fills it, and Add's insert text never refers to it. GetModel
 * maps a row back to the model or returns null for an unknown id.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using QUATENEX.DBUtility;

namespace QUATENEX.BLL
{
    /// <summary>
    /// 业务逻辑类User_Info：用户
    /// </summary>
    public class User_Info
    {
        /// <summary>
        /// 增加一条数据，返回新ID（失败返回 0）
        /// </summary>
        public int Add(QUATENEX.Model.User_Info model)
        {
            object obj = DbHelperSQL.GetSingle("insert into User_Info(name,password,Power,ClassID,sex,birthday,State) values (@name,@password,@Power,@ClassID,@sex,@birthday,@State);select @@IDENTITY",
                Parameters(model));
            return obj == null ? 0 : Convert.ToInt32(obj);
        }

        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool Update(QUATENEX.Model.User_Info model)
        {
            SqlParameter[] parameters = Parameters(model);
            // Index 7 is the @id entry. If model.id matches no row, nothing is updated and false
            // is returned.
            parameters[7].Value = model.id;
            return DbHelperSQL.ExecuteSql("update User_Info set name=@name,password=@password,Power=@Power,ClassID=@ClassID,sex=@sex,birthday=@birthday,State=@State where id=@id",
                parameters) > 0;
        }

        private SqlParameter[] Parameters(QUATENEX.Model.User_Info model)
        {
            return new SqlParameter[] {
                new SqlParameter("@name", model.name),
                new SqlParameter("@password", model.password),
                new SqlParameter("@Power", model.Power),
                new SqlParameter("@ClassID", model.ClassID),
                new SqlParameter("@sex", model.sex),
                new SqlParameter("@birthday", model.birthday),
                new SqlParameter("@State", model.State),
                new SqlParameter("@id", SqlDbType.Int) };
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public bool Delete(int id)
        {
            return DbHelperSQL.ExecuteSql("delete from User_Info where id=@id", new SqlParameter("@id", id)) > 0;
        }

        /// <summary>
        /// 得到一个对象实体（不存在返回 null）
        /// </summary>
        public QUATENEX.Model.User_Info GetModel(int id)
        {
            // An unknown id gives an empty table and so a null model.
            DataSet ds = DbHelperSQL.Query("select top 1 * from User_Info where id=@id", new SqlParameter("@id", id));
            if (ds.Tables[0].Rows.Count == 0)
            {
                return null;
            }
            DataRow row = ds.Tables[0].Rows[0];
            QUATENEX.Model.User_Info model = new QUATENEX.Model.User_Info();
            model.id = Convert.ToInt32(row["id"]);
            model.name = row["name"].ToString();
            model.password = row["password"].ToString();
            // Power, ClassID, sex and State must not be NULL, because Convert.ToInt32 throws on
            // DBNull.
            model.Power = Convert.ToInt32(row["Power"]);
            model.ClassID = Convert.ToInt32(row["ClassID"]);
            model.sex = Convert.ToInt32(row["sex"]);
            // birthday must not be NULL either, because Convert.ToDateTime throws on DBNull.
            model.birthday = Convert.ToDateTime(row["birthday"]);
            model.State = Convert.ToInt32(row["State"]);
            return model;
        }
    }
}
