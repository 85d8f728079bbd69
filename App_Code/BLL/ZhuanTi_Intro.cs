/*
 * Data access for topics in ZhuanTi_Intro. Add and Update build the same ten parameters through
 * Parameters, where the last one, @ID, starts with no value: Update sets it, and Add's insert
 * never refers to it. Delete returns the affected row count instead of a bool, and GetModel maps
 * all ten columns or returns null.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using QUATENEX.DBUtility;

namespace QUATENEX.BLL
{
    /// <summary>
    /// 业务逻辑类ZhuanTi_Intro：专题
    /// </summary>
    public class ZhuanTi_Intro
    {
        /// <summary>
        /// 增加一条数据，返回新ID（失败返回 0）
        /// </summary>
        public int Add(QUATENEX.Model.ZhuanTi_Intro model)
        {
            object obj = DbHelperSQL.GetSingle("insert into ZhuanTi_Intro(Title,MuLuID,Content,isGongKai,AddTime,addManID,isTuiJian,HitNum,State) values (@Title,@MuLuID,@Content,@isGongKai,@AddTime,@addManID,@isTuiJian,@HitNum,@State);select @@IDENTITY",
                Parameters(model));
            // A missing identity value comes back as null from GetSingle and is reported as 0.
            return obj == null ? 0 : Convert.ToInt32(obj);
        }

        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool Update(QUATENEX.Model.ZhuanTi_Intro model)
        {
            SqlParameter[] parameters = Parameters(model);
            // Index 9 is @ID, the tenth entry, so reordering the builder breaks this positional
            // write.
            parameters[9].Value = model.ID;
            return DbHelperSQL.ExecuteSql("update ZhuanTi_Intro set Title=@Title,MuLuID=@MuLuID,Content=@Content,isGongKai=@isGongKai,AddTime=@AddTime,addManID=@addManID,isTuiJian=@isTuiJian,HitNum=@HitNum,State=@State where ID=@ID",
                parameters) > 0;
        }

        /// <summary>
        /// The names match the placeholders in both statements. The untyped entries take their type
        /// from the model values, and null strings become DBNull in PrepareCommand.
        /// </summary>
        private SqlParameter[] Parameters(QUATENEX.Model.ZhuanTi_Intro model)
        {
            return new SqlParameter[] {
                new SqlParameter("@Title", model.Title),
                new SqlParameter("@MuLuID", model.MuLuID),
                new SqlParameter("@Content", model.Content),
                new SqlParameter("@isGongKai", model.isGongKai),
                new SqlParameter("@AddTime", model.AddTime),
                new SqlParameter("@addManID", model.addManID),
                new SqlParameter("@isTuiJian", model.isTuiJian),
                new SqlParameter("@HitNum", model.HitNum),
                new SqlParameter("@State", model.State),
                new SqlParameter("@ID", SqlDbType.Int) };
        }

        /// <summary>
        /// 删除一条数据，返回删除的行数
        /// </summary>
        public int Delete(int ID)
        {
            // A result of 0 means no topic had that ID. The files of the topic's attachments are
            // removed from disk separately by PBClass.DelZhuanTiFiles.
            return DbHelperSQL.ExecuteSql("delete from ZhuanTi_Intro where ID=@ID", new SqlParameter("@ID", ID));
        }

        /// <summary>
        /// 得到一个对象实体（不存在返回 null）
        /// </summary>
        public QUATENEX.Model.ZhuanTi_Intro GetModel(int ID)
        {
            // An unknown ID yields an empty table and so a null model.
            DataSet ds = DbHelperSQL.Query("select top 1 * from ZhuanTi_Intro where ID=@ID", new SqlParameter("@ID", ID));
            if (ds.Tables[0].Rows.Count == 0)
            {
                return null;
            }
            DataRow row = ds.Tables[0].Rows[0];
            QUATENEX.Model.ZhuanTi_Intro model = new QUATENEX.Model.ZhuanTi_Intro();
            model.ID = Convert.ToInt32(row["ID"]);
            model.Title = row["Title"].ToString();
            model.MuLuID = Convert.ToInt32(row["MuLuID"]);
            model.Content = row["Content"].ToString();
            // isGongKai, addManID, isTuiJian, HitNum and State must not be NULL, because
            // Convert.ToInt32 throws on DBNull.
            model.isGongKai = Convert.ToInt32(row["isGongKai"]);
            model.AddTime = Convert.ToDateTime(row["AddTime"]);
            model.addManID = Convert.ToInt32(row["addManID"]);
            model.isTuiJian = Convert.ToInt32(row["isTuiJian"]);
            model.HitNum = Convert.ToInt32(row["HitNum"]);
            model.State = Convert.ToInt32(row["State"]);
            return model;
        }
    }
}
