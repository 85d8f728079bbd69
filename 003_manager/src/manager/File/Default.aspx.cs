/*
 * Page class whose load handler is empty, so requests to this page run no custom server-side logic
 * here.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using LTP.Common;
using QUATENEX.BLL;
using QUATENEX.Model;
using QUATENEX.DBUtility;

public partial class Manager_File_Default : System.Web.UI.Page
{
    /// <summary>
    /// Runs on every request, including postbacks, but changes no control or page state.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
