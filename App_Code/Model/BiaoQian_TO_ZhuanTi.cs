/*
 * Serializable link row holding its own id plus the tag and topic ids it joins.
 */
using System;

namespace QUATENEX.Model
{
    /// <summary>
    /// 实体类BiaoQian_TO_ZhuanTi：标签与专题的关系
    /// </summary>
    [Serializable]
    public class BiaoQian_TO_ZhuanTi
    {
        public int id { get; set; }
        public int BiaoQianID { get; set; }    //标签ID
        public int ZhuanTiID { get; set; }    //专题ID
    }
}
