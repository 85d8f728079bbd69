/*
 * Stores and removes topic comments in User_PingLun. Add inserts the topic id, content, author id
 * and time supplied by the caller and returns the new identity. Delete removes one comment by ID.
 */
using System;
using System.Data.SqlClient;
using QUATENEX.DBUtility;

namespace QUATENEX.BLL
{
    /// <summary>
    /// 业务逻辑类User_PingLun：专题评论
    /// </summary>
    public class User_PingLun
    {
        /// <summary>
        /// 增加一条数据，返回新ID（失败返回 0）
        /// </summary>
        public int Add(QUATENEX.Model.User_PingLun model)
        {
            // addTime is written exactly as the model holds it, so the caller must set it.
            object obj = DbHelperSQL.GetSingle("insert into User_PingLun(ZhuanTiID,Content,addManId,addTime) values (@ZhuanTiID,@Content,@addManId,@addTime);select @@IDENTITY",
                new SqlParameter("@ZhuanTiID", model.ZhuanTiID),
                new SqlParameter("@Content", model.Content),
                new SqlParameter("@addManId", model.addManId),
                new SqlParameter("@addTime", model.addTime));
            return obj == null ? 0 : Convert.ToInt32(obj);
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public bool Delete(int ID)
        {
            // Returns false when no comment has that ID.
            return DbHelperSQL.ExecuteSql("delete from User_PingLun where ID=@ID", new SqlParameter("@ID", ID)) > 0;
        }
    }
}
