/*
 * Serializable directory row. FID points at the parent's id, and PBClass walks that link to build
 * lists and trees.
 */
using System;

namespace QUATENEX.Model
{
    /// <summary>
    /// 实体类File_MuLu：文件目录
    /// </summary>
    [Serializable]
    public class File_MuLu
    {
        public int id { get; set; }
        public string name { get; set; }    //目录名称
        public int FID { get; set; }    //父目录ID（0：顶级）
        public int isShare { get; set; }    //是否共享
    }
}
