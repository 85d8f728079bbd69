/*
 * Updates, deletes and loads attachment rows of ZhuanTi_File by ID. Delete runs only the SQL
 * delete and leaves the files on disk. PBClass.DelFiles uses GetModel to find the stored paths,
 * which is why it must run before the row is deleted here.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using QUATENEX.DBUtility;

namespace QUATENEX.BLL
{
    /// <summary>
    /// 业务逻辑类ZhuanTi_File：专题的附件文件
    /// </summary>
    public class ZhuanTi_File
    {
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool Update(QUATENEX.Model.ZhuanTi_File model)
        {
            // Every column is overwritten, including AddTime and the three paths. A partly filled
            // model would write its null strings as NULL, so load the row with GetModel, change
            // it, then update.
            return DbHelperSQL.ExecuteSql("update ZhuanTi_File set ZhuanTi_ID=@ZhuanTi_ID,FileName=@FileName,FILE_Src=@FILE_Src,BigImgSrc=@BigImgSrc,FLV_Src=@FLV_Src,Type_Img=@Type_Img,Type_Name=@Type_Name,DaXiao_WenZi=@DaXiao_WenZi,AddTime=@AddTime where ID=@ID",
                new SqlParameter("@ZhuanTi_ID", model.ZhuanTi_ID),
                new SqlParameter("@FileName", model.FileName),
                new SqlParameter("@FILE_Src", model.FILE_Src),
                new SqlParameter("@BigImgSrc", model.BigImgSrc),
                new SqlParameter("@FLV_Src", model.FLV_Src),
                new SqlParameter("@Type_Img", model.Type_Img),
                new SqlParameter("@Type_Name", model.Type_Name),
                new SqlParameter("@DaXiao_WenZi", model.DaXiao_WenZi),
                new SqlParameter("@AddTime", model.AddTime),
                new SqlParameter("@ID", model.ID)) > 0;
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public bool Delete(int ID)
        {
            return DbHelperSQL.ExecuteSql("delete from ZhuanTi_File where ID=@ID", new SqlParameter("@ID", ID)) > 0;
        }

        /// <summary>
        /// 得到一个对象实体（不存在返回 null）
        /// </summary>
        public QUATENEX.Model.ZhuanTi_File GetModel(int ID)
        {
            // An ID with no row gives an empty table, which is returned as null.
            DataSet ds = DbHelperSQL.Query("select top 1 * from ZhuanTi_File where ID=@ID", new SqlParameter("@ID", ID));
            if (ds.Tables[0].Rows.Count == 0)
            {
                return null;
            }
            DataRow row = ds.Tables[0].Rows[0];
            QUATENEX.Model.ZhuanTi_File model = new QUATENEX.Model.ZhuanTi_File();
            model.ID = Convert.ToInt32(row["ID"]);
            model.ZhuanTi_ID = Convert.ToInt32(row["ZhuanTi_ID"]);
            // NULL text columns come back as empty strings, and DelFiles relies on that to skip
            // absent paths.
            model.FileName = row["FileName"].ToString();
            model.FILE_Src = row["FILE_Src"].ToString();
            model.BigImgSrc = row["BigImgSrc"].ToString();
            model.FLV_Src = row["FLV_Src"].ToString();
            model.Type_Img = row["Type_Img"].ToString();
            model.Type_Name = row["Type_Name"].ToString();
            model.DaXiao_WenZi = row["DaXiao_WenZi"].ToString();
            // AddTime must not be NULL, because Convert.ToDateTime throws on DBNull.
            model.AddTime = Convert.ToDateTime(row["AddTime"]);
            return model;
        }
    }
}
