using System;


/// <summary>
///UC_dropdownlist_mulu 的自定义 Web 用户控件类。
///</summary>
public partial class UC_dropdownlist_mulu : System.Web.UI.UserControl {

    protected void Page_Load(object sender, EventArgs e) {
    }
}
