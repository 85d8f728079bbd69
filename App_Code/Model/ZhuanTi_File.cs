/*
 * Serializable attachment row of a topic. FILE_Src, BigImgSrc and FLV_Src are the paths that
 * PBClass.DelFiles resolves through urlconvertorlocal and removes from disk.
 */
using System;

namespace QUATENEX.Model
{
    /// <summary>
    /// 实体类ZhuanTi_File：专题的附件文件
    /// </summary>
    [Serializable]
    public class ZhuanTi_File
    {
        public int ID { get; set; }
        public int ZhuanTi_ID { get; set; }    //所属专题
        public string FileName { get; set; }    //文件名称
        public string FILE_Src { get; set; }    //文件路径
        public string BigImgSrc { get; set; }    //预览图路径
        public string FLV_Src { get; set; }    //视频预览路径
        public string Type_Img { get; set; }    //类型图标
        public string Type_Name { get; set; }    //文件类型
        /// <summary>
        /// The size is kept as display text, not as a number.
        /// </summary>
        public string DaXiao_WenZi { get; set; }    //文件大小（文字）
        public DateTime AddTime { get; set; }    //上传时间
    }
}
