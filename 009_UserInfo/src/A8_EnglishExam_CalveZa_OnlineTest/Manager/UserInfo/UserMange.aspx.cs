/*
 * Adds a user from form input: btnAdd_Click copies the fields into a User_Info model and passes it
 * to the business layer's Add, then shows a message with the result. checkUser lets client script
 * test whether a name already exists in user_info, which works only because Page_Load registers
 * this type with AjaxPro.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using LTP.Common;
using AjaxPro;

using QUATENEX.Model;
using QUATENEX.BLL;
using QUATENEX.DBUtility;

[AjaxNamespace("QUATENEX")]
public partial class Manager_UserInfo_UserMange : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        AjaxPro.Utility.RegisterTypeForAjax(typeof(Manager_UserInfo_UserMange));
    }
    [AjaxMethod]
    public bool checkUser(string name)
    {
        // A null name is sent as an empty string, so the parameter always carries a value.
        return DbHelperSQL.Exists("select count(*) from user_info where name=@name", new SqlParameter("@name", name ?? string.Empty));
    }
    protected void btnAdd_Click(object sender, EventArgs e)
    {
        QUATENEX.Model.User_Info model = new QUATENEX.Model.User_Info();
        model.name = this.txtName.Text.Trim();
        model.password = this.txtPass.Text.Trim();
        model.Power = int.Parse(this.rbtnPower.SelectedValue);
        // New users always start with ClassID 0.
        model.ClassID = 0;
        model.sex = int.Parse(this.rbtnSex.SelectedValue);
        if (this.txtBirthday.Value != "")
        {
            model.birthday = Convert.ToDateTime(this.txtBirthday.Value);
        }
        else
        {
            // An empty birthday field falls back to the current server time.
            model.birthday = DateTime.Now;
        }
        model.State = int.Parse(this.rbtnState.SelectedValue);
        int count = new QUATENEX.BLL.User_Info().Add(model);
        // Any count above zero counts as success.
        if (count > 0)
        {
            MessageBox.ShowAndRedirect(this.Page, "添加成功", "");
        }
        else
        {
            MessageBox.Show(this.Page, "添加失败");
        }
    }
}
