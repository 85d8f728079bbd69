/*
 * Pages a data grid for a host page, keeping the page size, total row count and zero-based current
 * page in ViewState and showing them in labels. The navigation links and the go-to box change the
 * current page, raise GridDataBind so the host rebinds its rows, and then call Init_Control to
 * enable or disable the links. RowTotal is only set from outside this class, and CurPage, Rownum
 * and PageCount are public for the host to read. init_Lbl fills the labels only on the first
 * request.
 */
using System;


/// <summary>
///GridPage 的自定义 Web 用户控件类。
///</summary>
public partial class GridPage : System.Web.UI.UserControl {
    
    /// <summary>
    ///Lbl_U_PageTotal 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.WebControls.Label Lbl_U_PageTotal;
    
    /// <summary>
    ///Lbl_U_Page 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.WebControls.Label Lbl_U_Page;
    
    /// <summary>
    ///Lbl_U_Record 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.WebControls.Label Lbl_U_Record;
    
    /// <summary>
    ///lBtn_U_First 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.WebControls.LinkButton lBtn_U_First;
    
    /// <summary>
    ///lBtn_U_Pro 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.WebControls.LinkButton lBtn_U_Pro;
    
    /// <summary>
    ///lBtn_U_Next 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.WebControls.LinkButton lBtn_U_Next;
    
    /// <summary>
    ///lBtn_U_Last 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.WebControls.LinkButton lBtn_U_Last;
    
    /// <summary>
    ///txtPage 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.WebControls.TextBox txtPage;
    
    /// <summary>
    ///btnGo 控件。
    ///</summary>
    /// <remarks>
    ///自动生成的字段。
    ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
    ///</remarks>
    protected global::System.Web.UI.WebControls.Button btnGo;

    /// <summary>
    /// Raised after each navigation step; the handlers invoke it directly, so a handler must be
    /// attached before any link or button is clicked.
    /// </summary>
    public event EventHandler GridDataBind;

    protected void Page_Load(object sender, EventArgs e) {
        if (!this.Page.IsPostBack) {
            init_Lbl();
        }
    }

    public int RowCount {
        get {
            if (this.ViewState["RowCount"] != null) {
                return Convert.ToInt32(this.ViewState["RowCount"].ToString());
            }
            // The default of 20 is written to ViewState on first read, so later postbacks keep it.
            this.ViewState["RowCount"] = 20;
            return 20;
        }
        set {
            this.ViewState["RowCount"] = value;
        }
    }

    public int RowTotal {
        get {
            if (this.ViewState["RowTotal"] != null) {
                return Convert.ToInt32(this.ViewState["RowTotal"].ToString());
            }
            this.ViewState["RowTotal"] = 0;
            return 0;
        }
        set {
            this.ViewState["RowTotal"] = value;
        }
    }

    /// <summary>
    /// Zero-based page index.
    /// </summary>
    public int CurPage {
        get {
            if (this.ViewState["CurPage"] != null) {
                int page = Convert.ToInt32(this.ViewState["CurPage"].ToString());
                // Each read steps a stored page back by one if that page starts at or past
                // RowTotal. For example, with 45 rows at 20 per page, a stored 3 gives 60 >= 45,
                // so 2 is saved and returned. Only one step is taken per read.
                if (page * RowCount >= RowTotal && page > 0) {
                    this.ViewState["CurPage"] = page - 1;
                }
                return Convert.ToInt32(this.ViewState["CurPage"].ToString());
            }
            this.ViewState["CurPage"] = 0;
            return 0;
        }
        set {
            this.ViewState["CurPage"] = value;
        }
    }

    /// <summary>
    /// Rows on the current page: either a full RowCount or the remainder on the last page. For
    /// example, page 2 of 45 rows at 20 gives 45 - 40 = 5.
    /// </summary>
    public int Rownum {
        get {
            if ((CurPage + 1) * RowCount > RowTotal) {
                if (RowTotal - CurPage * RowCount > 0) {
                    return RowTotal - CurPage * RowCount;
                }
                return 0;
            }
            return RowCount;
        }
    }

    /// <summary>
    /// Rounds up, so 45 rows at 20 per page gives 2 + 1 = 3 pages. RowCount must be nonzero, since
    /// it is the divisor.
    /// </summary>
    public int PageCount {
        get {
            if (RowTotal % RowCount != 0) {
                return RowTotal / RowCount + 1;
            }
            return RowTotal / RowCount;
        }
    }

    public void Init_Control() {
        // Previous mirrors First and Last mirrors Next; with no rows PageCount is 0, so CurPage <
        // -1 leaves Next and Last disabled.
        lBtn_U_First.Enabled = CurPage > 0;
        lBtn_U_Pro.Enabled = lBtn_U_First.Enabled;
        lBtn_U_Next.Enabled = CurPage < PageCount - 1;
        lBtn_U_Last.Enabled = lBtn_U_Next.Enabled;
    }

    public void init_Lbl() {
        // With no rows the zero-based value is shown, so the label reads 0 rather than 1.
        if (RowTotal == 0) {
            Lbl_U_Page.Text = Convert.ToString(CurPage);
        } else if (CurPage > PageCount) {
            CurPage = 0;
            Lbl_U_Page.Text = Convert.ToString(CurPage + 1);
        } else {
            Lbl_U_Page.Text = Convert.ToString(CurPage + 1);
        }
        Lbl_U_Record.Text = RowTotal.ToString();
        Lbl_U_PageTotal.Text = PageCount.ToString();
        Init_Control();
    }

    protected void lBtn_U_First_Click(object sender, EventArgs e) {
        CurPage = 0;
        Lbl_U_Page.Text = Convert.ToString(CurPage + 1);
        // The host rebinds before Init_Control runs, so the button states use any RowTotal the
        // handler sets.
        GridDataBind(sender, e);
        Init_Control();
    }

    protected void lBtn_U_Pro_Click(object sender, EventArgs e) {
        // Reads CurPage, which may clamp, and stores one less; Init_Control disables Previous at
        // page 0.
        CurPage -= 1;
        Lbl_U_Page.Text = Convert.ToString(CurPage + 1);
        GridDataBind(sender, e);
        Init_Control();
    }

    protected void lBtn_U_Next_Click(object sender, EventArgs e) {
        // A step past the last page is undone by the CurPage getter on its next read.
        CurPage += 1;
        Lbl_U_Page.Text = Convert.ToString(CurPage + 1);
        GridDataBind(sender, e);
        Init_Control();
    }

    protected void lBtn_U_Last_Click(object sender, EventArgs e) {
        // With no pages nothing happens, so CurPage is never set to -1.
        if (PageCount > 0) {
            CurPage = PageCount - 1;
            Lbl_U_Page.Text = Convert.ToString(CurPage + 1);
            GridDataBind(sender, e);
            Init_Control();
        }
    }

    protected void btnGo_Click(object sender, EventArgs e) {
        // The box holds a one-based page number.
        if (txtPage.Text.Trim() != "") {
            try {
                // Parsed only to validate; a non-integer writes an alert script into the response
                // and stops.
                int.Parse(txtPage.Text);
            } catch {
                Response.Write("<script>alert('请输入整数！');</script>");
                return;
            }
            // Inputs at or above PageCount go to the last page, so with 3 pages an input of 3
            // lands on index 2. Inputs of zero or less go to the first page.
            if (Convert.ToInt32(txtPage.Text) >= PageCount) {
                lBtn_U_Last_Click(sender, e);
            } else if (Convert.ToInt32(txtPage.Text) <= 0) {
                lBtn_U_First_Click(sender, e);
            } else {
                CurPage = Convert.ToInt32(txtPage.Text) - 1;
                Lbl_U_Page.Text = Convert.ToString(CurPage + 1);
                GridDataBind(sender, e);
                Init_Control();
            }
            // Rewrites the box with the page actually shown, so out-of-range input is corrected.
            txtPage.Text = Convert.ToString(CurPage + 1);
            return;
        }
        // With an empty box, an out-of-range current page goes to the last or first page, and any
        // other page moves back one, as Previous does.
        if (CurPage >= PageCount) {
            lBtn_U_Last_Click(sender, e);
            return;
        }
        if (CurPage <= 0) {
            lBtn_U_First_Click(sender, e);
            return;
        }
        CurPage -= 1;
        Lbl_U_Page.Text = Convert.ToString(CurPage + 1);
        GridDataBind(sender, e);
        Init_Control();
    }
}
