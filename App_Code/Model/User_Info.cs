/*
 * Serializable user row, read and written in full by BLL.User_Info. The login page reads only the
 * id and power columns of user_info into session.
 */
using System;

namespace QUATENEX.Model
{
    /// <summary>
    /// 实体类User_Info：用户
    /// </summary>
    [Serializable]
    public class User_Info
    {
        public int id { get; set; }
        public string name { get; set; }    //用户名
        public string password { get; set; }    //密码
        public int Power { get; set; }    //权限
        public int ClassID { get; set; }
        public int sex { get; set; }    //性别
        public DateTime birthday { get; set; }    //生日
        public int State { get; set; }    //状态
    }
}
