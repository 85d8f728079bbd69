// Stand-in for LTP.Common (MessageBox only): written from the project's calls.
using System.Web.UI;

namespace LTP.Common
{
    /// <summary>
    /// 在页面上弹出提示框
    /// </summary>
    public class MessageBox
    {
        public static void Show(Page page, string msg)
        {
            page.ClientScript.RegisterStartupScript(page.GetType(), "message", "<script>alert('" + msg.Replace("'", "\\'") + "');</script>");
        }

        public static void ShowAndRedirect(Page page, string msg, string url)
        {
            page.ClientScript.RegisterStartupScript(page.GetType(), "message", "<script>alert('" + msg.Replace("'", "\\'") + "');window.location.href='" + url.Replace("'", "\\'") + "';</script>");
        }
    }
}
