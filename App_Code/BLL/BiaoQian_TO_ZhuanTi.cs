/*
 * Records a link between a tag and a topic as one BiaoQian_TO_ZhuanTi row and returns the new
 * row's identity.
 */
using System;
using System.Data.SqlClient;
using QUATENEX.DBUtility;

namespace QUATENEX.BLL
{
    /// <summary>
    /// 业务逻辑类BiaoQian_TO_ZhuanTi：标签与专题的关系
    /// </summary>
    public class BiaoQian_TO_ZhuanTi
    {
        /// <summary>
        /// 增加一条数据，返回新ID（失败返回 0）
        /// </summary>
        public int Add(QUATENEX.Model.BiaoQian_TO_ZhuanTi model)
        {
            // Both ids are inserted as given. Nothing here checks that the tag or topic exists or
            // that the pair is new.
            object obj = DbHelperSQL.GetSingle("insert into BiaoQian_TO_ZhuanTi(BiaoQianID,ZhuanTiID) values (@BiaoQianID,@ZhuanTiID);select @@IDENTITY",
                new SqlParameter("@BiaoQianID", model.BiaoQianID),
                new SqlParameter("@ZhuanTiID", model.ZhuanTiID));
            return obj == null ? 0 : Convert.ToInt32(obj);
        }
    }
}
