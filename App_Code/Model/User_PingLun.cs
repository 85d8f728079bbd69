/*
 * Serializable topic comment row: the topic it belongs to, its text, the author's user id and when
 * it was added.
 */
using System;

namespace QUATENEX.Model
{
    /// <summary>
    /// 实体类User_PingLun：专题评论
    /// </summary>
    [Serializable]
    public class User_PingLun
    {
        public int ID { get; set; }
        public int ZhuanTiID { get; set; }    //专题ID
        public string Content { get; set; }    //评论内容
        public int addManId { get; set; }    //评论人
        public DateTime addTime { get; set; }    //评论时间
    }
}
