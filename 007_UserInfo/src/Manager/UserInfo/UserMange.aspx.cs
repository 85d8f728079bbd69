/*
 * Edits one user record chosen by the uid query value. On first load, showInfo fills the form from
 * the business layer; btnAdd_Click writes the form back through Update and returns to
 * userlist.aspx. Client script can call checkUser through AjaxPro to ask whether a new name is
 * already taken.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using AjaxPro;


namespace ces
{
    [AjaxNamespace("ces")]
    public partial class Manager_UserInfo_UserMange : System.Web.UI.Page
    {
       
        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility.RegisterTypeForAjax(typeof(Manager_UserInfo_UserMange));
            // Filling the form only on first load keeps the values posted back from being
            // overwritten before btnAdd_Click reads them.
            if (!IsPostBack)
            {
                this.showInfo(Request.QueryString["uid"].ToString());
            }
        }

        [AjaxPro.AjaxMethod]
        public bool checkUser(string name, string uname)
        {
            // With a single parameter, not in (@oldname) acts as name <> @oldname, so renaming amy
            // to bob returns true only if a row other than amy is named bob.
            string str = "select count(*) from user_info where name not in (@oldname) and name=@name";
            return QUATENEX.DBUtility.DbHelperSQL.Exists(str,
                new SqlParameter("@oldname", uname ?? ""),
                new SqlParameter("@name", name ?? ""));
        }

        #region <修改>
        protected void btnAdd_Click(object sender, EventArgs e)
        {
            // Reloads the record by uid so that columns the form never edits keep their stored
            // values when Update saves the whole model.
            QUATENEX.Model.User_Info model = new QUATENEX.BLL.User_Info().GetModel(int.Parse(Request.QueryString["uid"].ToString()));

            model.name = txtName.Text.Trim();
            if (txtPass.Text.Trim() != "")   //密码不显示在页面上，不填则不改
            {
                model.password = txtPass.Text.Trim();
            }
            model.Power = int.Parse(rbtnPower.SelectedValue);
            // ClassID is set to 0 on every save, whatever was stored before.
            model.ClassID = 0; 
            model.sex = int.Parse(rbtnSex.SelectedValue);

            if (txtBirthday.Value != "")
            {
                model.birthday = Convert.ToDateTime(txtBirthday.Value);
            }
            else
            {
                model.birthday = DateTime.Now;
            }


            model.State = int.Parse(rbtnState.SelectedValue);
            new QUATENEX.BLL.User_Info().Update(model);
            Response.Redirect("userlist.aspx");
        }
        #endregion
        protected void showInfo(string id)
        {
            QUATENEX.Model.User_Info model = new QUATENEX.BLL.User_Info().GetModel(int.Parse(id));

            txtName.Text = model.name;
            txtPass.Text = model.password;
            rbtnSex.SelectedValue = model.sex.ToString();
            txtBirthday.Value = model.birthday.ToShortDateString();
            rbtnPower.SelectedValue = model.Power.ToString();
            rbtnState.SelectedValue = model.State.ToString();
        }
    }
}
