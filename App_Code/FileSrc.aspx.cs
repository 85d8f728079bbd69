using System;
using System.Data.SqlClient;
using QUATENEX.DBUtility;
using System.Web.Security;
using System.Web.UI.HtmlControls;
using QUATENEX.Model;
using QUATENEX.BLL;

public partial class Manager_System_Param_FileSrc : System.Web.UI.Page
{
    protected System.Web.UI.HtmlControls.HtmlHead Head1;
    protected System.Web.UI.HtmlControls.HtmlInputButton Button1;
    protected System.Web.UI.WebControls.Label lblOldSrc;
    protected System.Web.UI.HtmlControls.HtmlInputText txtSrc;
    protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
    protected System.Web.UI.HtmlControls.HtmlForm Form1;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Fills the label only on the first request; after a postback, btnAdd_Click refreshes it
        // once the new path is saved.
        if (!IsPostBack)
        {
            lblOldSrc.Text = getOldSrc();
        }
    }

    public string getOldSrc()
    {
        object obj = DbHelperSQL.GetSingle("select filesrc from system_param where id=1");
        // Both a null result and an empty string count as unset, so the label shows a fixed
        // placeholder message instead.
        if (obj == null || obj.ToString() == "")
        {
            return "还未设置文件上传保存路径";
        }
        else
        {
            return obj.ToString(); 
        }
    }

    protected void btnAdd_Click(object sender, EventArgs e)
    {
        // If any page validator fails, the handler returns and nothing is saved.
        if (!Page.IsValid) return;
        QUATENEX.BLL.System_Param bll=new QUATENEX.BLL.System_Param();
        // Loads the row with id 1, the same row getOldSrc reads, changes only FileSrc, then writes
        // it back.
        QUATENEX.Model.System_Param model=bll.GetModel(1);
        model.FileSrc = txtSrc.Value.Trim();
        bll.Update(model);
        // Re-reads the database, so the label shows the stored value rather than the typed one.
        lblOldSrc.Text = getOldSrc();
    }
}
