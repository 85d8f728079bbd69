/*
 * Maintains file categories and the file types linked to each one. On the first request it builds
 * a tree of every category under a fixed root and fills both type checkbox lists. Selecting a node
 * opens the edit panel, which stores the category id in a hidden field and checks that category's
 * linked types. The update, add and delete handlers write the category and its link rows, then
 * rebuild the tree. Update and delete act on the id in the hidden field, so a node must have been
 * selected before either runs.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using QUATENEX.DBUtility;
using QUATENEX.BLL;
using QUATENEX.Model;

public partial class Manager_MoveTest : System.Web.UI.Page
{

    protected void Page_Load(object sender, EventArgs e)
    {
        // Binding only on the first request keeps postbacks from resetting the checkbox choices
        // and tree selection before the click handlers read them.
        if (!IsPostBack)
        {


            TreeViewDataBind();
            BindList(ckbType);
            BindList(ckbType_Add);
        }
    }
    /// <summary>
    /// Each item shows the type name and carries the type id as its value, and that id is what the
    /// link rows store as TypeID.
    /// </summary>
    protected void BindList(CheckBoxList ckb)
    {
        QUATENEX.BLL.File_Type_Img BLL = new QUATENEX.BLL.File_Type_Img();
        ckb.DataSource = BLL.GetList(" 1=1 order by name");
        ckb.DataTextField = "name";
        ckb.DataValueField = "id";
        ckb.DataBind();

    }
    public void showIntro(string id)
    {
        QUATENEX.BLL.File_BigClass bll = new QUATENEX.BLL.File_BigClass();
        QUATENEX.Model.File_BigClass model = bll.GetModel(int.Parse(id));
        hd_id.Value = model.id.ToString();
        txtTitle.Text = model.name;

        // Each link row adds its TypeID and a comma, so rows 5 and 7 give "5,7,"; the trailing
        // comma is cut before checking.
        DataSet ds = new QUATENEX.BLL.File_BigClass_TO_Type().GetList(" BigClassID=" + int.Parse(id));

        string IDs = "";
        if (ds.Tables[0].Rows.Count > 0)
        {
            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                IDs += ds.Tables[0].Rows[i]["TypeID"].ToString() + ",";

            }
        }
        // Rebinding restores plain item text and clears every selection, so red marks left from
        // the previously shown category do not carry over.
        BindList(ckbType);
        if (IDs != "")
        {
            IDs = IDs.Substring(0, IDs.Length - 1);

            #region 选中CheckedBoxList//选中文件类型
            SetChecked(ckbType, IDs, ",");

            #endregion
        }




    }

    /// <summary>
    /// 根据传入值，选择CheckBoxList中指定值，未找到，不处理
    /// </summary>
    /// <param name="checkList">CheckBoxList控件对象</param>
    /// <param name="selval">传入分隔后的值，例如：“5,6,7",有相同值，仅第一次选中</param>
    /// <param name="separator">分隔符</param>
    /// <returns>返回未建立的选项，多个时，以分隔符相连</returns>
    public static string SetChecked(CheckBoxList checkList, string selval, string separator)
    {
        // Wrapping the list and each value in separators makes matches exact: ",5,17," contains
        // ",17," but not ",7,".
        selval = separator + selval + separator;

        for (int i = 0; i < checkList.Items.Count; i++)
        {
            checkList.Items[i].Selected = false;
            string tmpstr = separator + checkList.Items[i].Value + separator;
            if (selval.IndexOf(tmpstr) != -1)
            {
                checkList.Items[i].Selected = true;
                // Text that already holds a font tag has its colour switched instead of being
                // wrapped a second time.
                checkList.Items[i].Text = (checkList.Items[i].Text.IndexOf("font") == -1) ? "<font color=\"red\">" + checkList.Items[i].Text + "</font>" : checkList.Items[i].Text.Replace("Black", "red");
                // Removing each matched token leaves only the unmatched values, so ",5,9," becomes
                // ",9," after 5 matches. If everything matches, only one separator is left. It is
                // doubled so that the trim below yields "" rather than failing.
                selval = selval.Replace(tmpstr, separator);
                if (selval == separator)
                    selval += separator;
            }
        }
        selval = selval.Substring(1, selval.Length - 2);
        return selval;
    }


    /// <summary>
    /// 提取选中的checkbox值
    /// </summary>
    /// <param name="checkList">CheckBoxList控件对象</param>
    /// <param name="separator">分隔符</param>
    /// <returns>返回选中值，多个时，以分隔符相连</returns>
    public static string GetChecked(CheckBoxList checkList, string separator)
    {
        // The result keeps a trailing separator, for example "3,8,", and is empty when nothing is
        // checked.
        string s = "";
        for (int i = 0; i < checkList.Items.Count; i++)
        {
            if (checkList.Items[i].Selected)
            {
                s += checkList.Items[i].Value + separator;
            }
        }

        return s;

    }

    private void TreeViewDataBind()
    {
        TreeView1.Nodes.Clear();
        TreeNode nodeRoot = new TreeNode();
        nodeRoot.Text = "文件类型";
        nodeRoot.Value = "0";
        nodeRoot.SelectAction = TreeNodeSelectAction.Expand;
        TreeView1.Nodes.Add(nodeRoot);
        // The root's value is "0", and every category becomes a direct child of it, one flat level
        // deep.
        TreeViewBind(nodeRoot.ChildNodes, "0");

    }
    private void TreeViewBind(TreeNodeCollection tnc, string Id)
    {
        QUATENEX.BLL.File_BigClass BLL = new QUATENEX.BLL.File_BigClass();
        DataTable dt = BLL.GetAllList().Tables[0];
        foreach (DataRow dr in dt.Rows)
        {
            TreeNode tn = new TreeNode();
            tn.Text = dr["name"].ToString();
            tn.Value = dr["id"].ToString();
            tnc.Add(tn);
        }

    }


    protected void TreeView1_SelectedNodeChanged(object sender, EventArgs e)
    {
        panel1.Visible = true;
        // The node value is the category id. The root expands on click instead of selecting, so it
        // does not reach here.
        showIntro(TreeView1.SelectedNode.Value);
    }

    private void ddlBind(DropDownList ddl)
    {
        ddl.Items.Clear();
        DataSet ds = DbHelperSQL.Query("select * from File_Mulu");
        DataTable dtd = ds.Tables[0];
        dtd.Select(" fid='0'");
        addOtherDll(ddl, "", "0", dtd, 1);

        // The "no parent" entry, with value 0, is inserted after the recursion so it sits first.
        ListItem model = new ListItem("--无父类--", "0");
        ddl.Items.Insert(0, model);
    }


    /// <summary>
    /// Recursively adds the rows whose fid equals DirId, each followed at once by its own children.
    /// Indentation is deep full-width spaces, so top items get one space and their children two.
    /// </summary>
    private void addOtherDll(DropDownList ddl, string Pading, string DirId, DataTable datatable, int deep)
    {
        DataRow[] dr = datatable.Select("fid='" + DirId + "'");
        foreach (DataRow drs in dr)
        {
            string spa = "";
            for (int i = 0; i < deep; i++)
            {
                spa += "　";
            }
            ListItem tnc = new ListItem(spa + "|--" + drs["name"].ToString(), drs["id"].ToString());
            ddl.Items.Add(tnc);
            addOtherDll(ddl, spa, drs["id"].ToString(), datatable, deep + 1);
        }
    }

    protected void btnUpdate_ServerClick(object sender, EventArgs e)
    {
        QUATENEX.BLL.File_BigClass bll = new QUATENEX.BLL.File_BigClass();
        QUATENEX.Model.File_BigClass model = bll.GetModel(int.Parse(hd_id.Value));
        model.name = txtTitle.Text.Trim();
        bll.Update(model);

        // The category's links are cleared first and then recreated from the checked boxes, so
        // unchecking a type removes its link.
        DbHelperSQL.ExecuteSql("delete from File_BigClass_TO_Type where bigclassid=" + int.Parse(hd_id.Value));

        QUATENEX.BLL.File_BigClass_TO_Type bllT = new QUATENEX.BLL.File_BigClass_TO_Type();
        for (int i = 0; i < ckbType.Items.Count; i++)
        {
            if (ckbType.Items[i].Selected)
            {
                QUATENEX.Model.File_BigClass_TO_Type model1 = new QUATENEX.Model.File_BigClass_TO_Type();
                model1.BigClassID = int.Parse(hd_id.Value);
                model1.TypeID = int.Parse(ckbType.Items[i].Value);

                int Tid = bllT.Add(model1);
                if (Tid < 1)
                {
                    // A failed link shows a message, but the loop carries on with the remaining
                    // types.
                    LTP.Common.MessageBox.Show(Page, "添加子类型出错");
                }
            }
        }



        TreeViewDataBind();
        TreeView1.ExpandAll();
        // Reloading the panel re-marks the checked types from the stored links.
        showIntro(hd_id.Value);
    }
    protected void btnAdd_ServerClick(object sender, EventArgs e)
    {
        QUATENEX.BLL.File_BigClass bll = new QUATENEX.BLL.File_BigClass();
        QUATENEX.Model.File_BigClass model = new QUATENEX.Model.File_BigClass();
        model.name = txtTitle_add.Text.Trim();
        // The id returned by Add becomes the BigClassID of each new link row.
        int id = bll.Add(model);
        QUATENEX.BLL.File_BigClass_TO_Type bllT = new QUATENEX.BLL.File_BigClass_TO_Type();
        for (int i = 0; i < ckbType_Add.Items.Count; i++)
        {
            if (ckbType_Add.Items[i].Selected)
            {
                QUATENEX.Model.File_BigClass_TO_Type model1 = new QUATENEX.Model.File_BigClass_TO_Type();
                model1.BigClassID = id;
                model1.TypeID = int.Parse(ckbType_Add.Items[i].Value);

                int Tid = bllT.Add(model1);

                if (Tid < 1)
                {
                    LTP.Common.MessageBox.Show(Page, "添加子类型出错");
                }

            }
        }

        TreeViewDataBind();
        TreeView1.ExpandAll();
    }
    protected void btnDel_ServerClick(object sender, EventArgs e)
    {
        QUATENEX.BLL.File_BigClass bll = new QUATENEX.BLL.File_BigClass();

        bll.Delete(int.Parse(hd_id.Value));
        // The link rows go too, and the panel is hidden because the hidden id no longer names a
        // category.
        DbHelperSQL.ExecuteSql("delete from File_BigClass_TO_Type where BigClassID=" + int.Parse(hd_id.Value));

        TreeViewDataBind();
        TreeView1.ExpandAll();
        panel1.Visible = false;
    }
}
