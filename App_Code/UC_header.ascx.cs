/*
 * Drives a header search bar: a category list picks one of three search modes, and that choice
 * decides which filter list is shown and where the search goes. On first load, both filter lists
 * are filled from business-layer queries and their visibility is set from the default category.
 * Changing the category only changes visibility again. Searching writes the criteria into session
 * keys and redirects, so the result pages read their input from session state rather than the
 * query string.
 */
using System;
using System.Web.UI.WebControls;


/// <summary>
///UC_header 的自定义 Web 用户控件类。
///</summary>
public partial class UC_header : System.Web.UI.UserControl {
    
    /// <summary>
    ///lblUserName 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.WebControls.Label lblUserName;
    
    /// <summary>
    ///ScriptManager1 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.ScriptManager ScriptManager1;
    
    /// <summary>
    ///ddlclass 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.WebControls.DropDownList ddlclass;
    
    /// <summary>
    ///ddlMulu 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.WebControls.DropDownList ddlMulu;
    
    /// <summary>
    ///ddlType 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.WebControls.DropDownList ddlType;
    
    /// <summary>
    ///keyword 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlInputText keyword;
    
    /// <summary>
    ///RequiredFieldValidator1 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
    
    /// <summary>
    ///btnSearch 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.WebControls.Button btnSearch;
    
    /// <summary>
    ///UpdatePanel1 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.UpdatePanel UpdatePanel1;

    protected void Page_Load(object sender, EventArgs e) {
        // Binding runs only on the first request, because view state keeps the list items on
        // postback; rebinding then would discard the user's selections.
        if (!IsPostBack) {
            ddlmulubind();
            ddlTypeBind();
            // This must follow binding so the filter lists start out matching the category list's
            // initial value.
            checkDll();
        }
    }

    protected void btnSearch_Click(object sender, EventArgs e) {
        // Only the values "1", "2" and "3" do anything; any other value writes nothing and does
        // not redirect.
        switch (ddlclass.SelectedValue) {
            case "1":
                Session["search_key"] = keyword.Value.Trim();
                Session["search_muluid"] = ddlMulu.SelectedValue;
                Session["search_uploadman"] = "";
                Session["search_startTime"] = "";
                Session["search_endTime"] = "";
                Response.Redirect("searchzt.aspx");
                break;
            // Only this branch writes search_typeid, search_biJiao and search_bjNum, and it blanks
            // the directory and uploader keys.
            case "2":
                Session["search_key"] = keyword.Value.Trim();
                Session["search_muluid"] = "";
                Session["search_uploadman"] = "";
                Session["search_startTime"] = "";
                Session["search_endTime"] = "";
                Session["search_typeid"] = ddlType.SelectedValue;
                Session["search_biJiao"] = "";
                Session["search_bjNum"] = "";
                Response.Redirect("searchfl.aspx");
                break;
            // This mode reuses searchzt.aspx but moves the typed text into search_uploadman and
            // blanks search_key, so the same page searches by uploader instead.
            case "3":
                Session["search_key"] = "";
                Session["search_muluid"] = "";
                Session["search_uploadman"] = keyword.Value.Trim();
                Session["search_startTime"] = "";
                Session["search_endTime"] = "";
                Response.Redirect("searchzt.aspx");
                break;
        }
    }

    protected void ddlclass_SelectedIndexChanged(object sender, EventArgs e) {
        checkDll();
    }

    /// <summary>
    /// For a category value other than "1", "2" or "3", both lists keep their current visibility.
    /// </summary>
    protected void checkDll() {
        switch (ddlclass.SelectedValue) {
            case "1":
                ddlMulu.Visible = true;
                ddlType.Visible = false;
                break;
            case "2":
                ddlMulu.Visible = false;
                ddlType.Visible = true;
                break;
            case "3":
                ddlMulu.Visible = false;
                ddlType.Visible = false;
                break;
        }
    }

    protected void ddlmulubind() {
        // The filter string " fid=0" limits the list to rows whose fid is 0, so only those entries
        // appear.
        ddlMulu.DataSource = new QUATENEX.BLL.File_MuLu().GetList(" fid=0");
        ddlMulu.DataTextField = "name";
        ddlMulu.DataValueField = "id";
        ddlMulu.DataBind();
        ListItem allItem = new ListItem("所有目录", "0");
        // DataBind replaces all items, so the "all" entry is inserted after binding. Its value "0"
        // is what search_muluid receives when no directory is chosen.
        ddlMulu.Items.Insert(0, allItem);
    }

    protected void ddlTypeBind() {
        ddlType.DataSource = new QUATENEX.BLL.File_BigClass().GetAllList();
        ddlType.DataTextField = "name";
        ddlType.DataValueField = "id";
        ddlType.DataBind();
        ListItem allItem = new ListItem("全部文件", "0");
        // As with the directory list, "0" is the value passed on as search_typeid when no type is
        // chosen.
        ddlType.Items.Insert(0, allItem);
    }
}
