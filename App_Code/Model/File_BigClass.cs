/*
 * Serializable holder for a file big class row with only an id and a name.
 */
using System;

namespace QUATENEX.Model
{
    /// <summary>
    /// 实体类File_BigClass：文件大类
    /// </summary>
    [Serializable]
    public class File_BigClass
    {
        public int id { get; set; }
        public string name { get; set; }    //大类名称
    }
}
