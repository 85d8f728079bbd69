/*
 * Serializable link row pairing a big class id with a file type id, plus its own id.
 */
using System;

namespace QUATENEX.Model
{
    /// <summary>
    /// 实体类File_BigClass_TO_Type：文件大类包含的文件类型
    /// </summary>
    [Serializable]
    public class File_BigClass_TO_Type
    {
        public int id { get; set; }
        public int BigClassID { get; set; }    //大类ID
        public int TypeID { get; set; }    //文件类型ID
    }
}
