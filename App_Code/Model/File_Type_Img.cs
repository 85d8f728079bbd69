/*
 * Serializable row that maps a file extension to the icon file name shown for it.
 */
using System;

namespace QUATENEX.Model
{
    /// <summary>
    /// 实体类File_Type_Img：文件类型及图标
    /// </summary>
    [Serializable]
    public class File_Type_Img
    {
        public int id { get; set; }
        public string name { get; set; }    //扩展名
        public string Type_Img { get; set; }    //图标文件名
    }
}
