/*
 * Serializable topic row. MuLuID ties it to a File_MuLu directory and addManID to the user who
 * added it. BLL.ZhuanTi_Intro writes every field on each update, so all of them must be filled
 * before saving.
 */
using System;

namespace QUATENEX.Model
{
    /// <summary>
    /// 实体类ZhuanTi_Intro：专题
    /// </summary>
    [Serializable]
    public class ZhuanTi_Intro
    {
        public int ID { get; set; }
        public string Title { get; set; }    //标题
        public int MuLuID { get; set; }    //所属目录
        public string Content { get; set; }    //内容
        public int isGongKai { get; set; }    //是否公开
        public DateTime AddTime { get; set; }    //添加时间
        public int addManID { get; set; }    //上传人
        public int isTuiJian { get; set; }    //是否推荐
        public int HitNum { get; set; }    //点击数
        public int State { get; set; }    //状态
    }
}
