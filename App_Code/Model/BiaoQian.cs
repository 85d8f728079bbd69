/*
 * Serializable holder for a tag row: its identity and name.
 */
using System;

namespace QUATENEX.Model
{
    /// <summary>
    /// 实体类BiaoQian：标签
    /// </summary>
    [Serializable]
    public class BiaoQian
    {
        public int id { get; set; }
        public string name { get; set; }    //标签名称
    }
}
