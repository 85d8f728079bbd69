/*
 * On every load, including postbacks, reads the treexml app setting into xmlSrc and binds all rows
 * of view_mulu to the rpMuLu repeater.
 */
using System;
using System.Configuration;
using System.Data;


/// <summary>
///UC_mulu 的自定义 Web 用户控件类。
///</summary>
public partial class UC_mulu : System.Web.UI.UserControl {
    
    /// <summary>
    ///rpMuLu 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.WebControls.Repeater rpMuLu;

    public string xmlSrc = "";

    protected void Page_Load(object sender, EventArgs e) {
        // A missing treexml key makes ToString throw.
        xmlSrc = ConfigurationManager.AppSettings["treexml"].ToString();
        LiuLanMuLuBind();
    }

    protected void LiuLanMuLuBind() {
        string sql = "select * from view_mulu";
        DataSet ds = QUATENEX.DBUtility.DbHelperSQL.Query(sql);
        rpMuLu.DataSource = ds;
        rpMuLu.DataBind();
    }
}
