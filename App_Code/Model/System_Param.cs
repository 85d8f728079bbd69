/*
 * Serializable system parameter row that holds the path where uploaded files are saved.
 */
using System;

namespace QUATENEX.Model
{
    /// <summary>
    /// 实体类System_Param：系统参数
    /// </summary>
    [Serializable]
    public class System_Param
    {
        public int id { get; set; }
        public string FileSrc { get; set; }    //文件上传保存路径
    }
}
