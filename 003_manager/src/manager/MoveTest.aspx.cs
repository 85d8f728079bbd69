/*
 * Maintains the file directory tree stored in File_Mulu, with id 0 as the virtual root. The left
 * TreeView and both parent dropdowns are built recursively from the fid links. Selecting a node
 * loads it into panel1 for editing. Update, add and delete each write through the File_MuLu BLL,
 * then rebuild the tree and both dropdowns so they match the table.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using LTP.Common;
using QUATENEX.DBUtility;

public partial class Manager_MoveTest : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            TreeViewDataBind();
            ddlBind(ddlDaohang);
            ddlBind(ddlDaohang_Add);
        }
    }
    //显示详情 包括修改详情
    public void showIntro(string id)
    {
        QUATENEX.BLL.File_MuLu bll = new QUATENEX.BLL.File_MuLu();
        QUATENEX.Model.File_MuLu model = bll.GetModel(int.Parse(id));
        // hd_id keeps the selected id across the postback, so update and delete know which
        // directory to act on.
        this.hd_id.Value = model.id.ToString();
        this.txtTitle.Text = model.name;
        // Setting SelectedValue throws ArgumentOutOfRangeException if the parent id is not among
        // the dropdown items. Top-level directories match the "0" entry.
        this.ddlDaohang.SelectedValue = model.FID.ToString();
        this.rbtnIsShare.SelectedValue = model.isShare.ToString();

    }
    //绑定左侧的树形目录结构
    private void TreeViewDataBind()
    {
        TreeView1.Nodes.Clear();
        TreeNode root = new TreeNode();
        root.Text = "文件目录";
        root.Value = "0";
        // With Expand, a click on the root only expands it, so SelectedNodeChanged never receives
        // the value "0".
        root.SelectAction = TreeNodeSelectAction.Expand;
        TreeView1.Nodes.Add(root);
        TreeViewBind(root.ChildNodes, "0");
        TreeView1.ExpandDepth = 1;  //一级展开
    } 

    /// <summary>
    /// 绑定树类目
    /// </summary>
    private void TreeViewBind(TreeNodeCollection tnc, string Id)
    {
        QUATENEX.BLL.File_MuLu bll_1 = new QUATENEX.BLL.File_MuLu();
        // Runs one query per directory, loading each node's children by its id. The recursion
        // fills a node's subtree before the node joins its parent's collection.
        DataTable dt = bll_1.GetList(" fid=" + Id).Tables[0];
        foreach (DataRow row in dt.Rows)
        {
            TreeNode nodes2 = new TreeNode();
            nodes2.Text = row["name"].ToString();//节点名称                                           
            nodes2.Value = row["id"].ToString();//节点值       
            TreeViewBind(nodes2.ChildNodes, nodes2.Value);
            tnc.Add(nodes2);
        }
    } 

    protected void TreeView1_SelectedNodeChanged(object sender, EventArgs e)
    {
        panel1.Visible = true;
        this.showIntro(TreeView1.SelectedNode.Value);
    }

    //目录下拉列表
    private void ddlBind(DropDownList ddl)
    {
        ddl.Items.Clear();
        System.Data.DataTable dt = DbHelperSQL.Query("select * from File_Mulu").Tables[0];
        dt.Select(" fid='0'");
        addOtherDll(ddl,"", "0", dt,1);
        ListItem item = new ListItem("--无父类--","0");
        ddl.Items.Insert(0, item);

    }
    private void addOtherDll(DropDownList ddl,string Pading,string DirId,DataTable datatable,int deep)
    {
        // Children are taken from the table already in memory. deep sets the indent: top-level
        // entries get one full-width space before "|--", their children two, and grandchildren
        // three.
        DataRow[] crows = datatable.Select("fid='" + DirId + "'");
        foreach (DataRow row in crows)
        {
            string reName="";
            for(int i=0;i<deep;i++)
            {
                reName += "　";
            }
            ListItem item = new ListItem( reName+"|--"+row["name"].ToString(), row["id"].ToString());
            ddl.Items.Add(item);
            this.addOtherDll(ddl,reName, row["id"].ToString(), datatable,deep + 1);
        }
    }

    //更新目录
    protected void btnUpdate_ServerClick(object sender, EventArgs e)
    {
        QUATENEX.Model.File_MuLu model = new QUATENEX.Model.File_MuLu();
        model.name = this.txtTitle.Text.Trim();
        model.FID = int.Parse(this.ddlDaohang.SelectedValue);
        model.id = int.Parse(this.hd_id.Value);
        model.isShare = int.Parse(this.rbtnIsShare.SelectedValue);
        // Commas around both the id list and FID make the match whole-id. With the list "5,12",
        // FID 2 gives ",2,", which is not found in ",5,12,", while FID 12 is rejected.
        if (("," + PBClass.returnSonMuluID_Str(model.id) + ",").Contains("," + model.FID + ","))
        {
            MessageBox.Show(this.Page, "不能选择本目录或其子目录作为父目录");
            return;
        }
        QUATENEX.BLL.File_MuLu bll = new QUATENEX.BLL.File_MuLu();
        bll.Update(model);
        this.TreeViewDataBind(); 
        ddlBind(ddlDaohang);
        ddlBind(ddlDaohang_Add);
        TreeView1.ExpandDepth = 1;  //一级展开
    }

    //添加父类目录信息
    protected void btnAdd_ServerClick(object sender, EventArgs e)
    {
        QUATENEX.Model.File_MuLu model = new QUATENEX.Model.File_MuLu();
        model.name = this.txtTitle_add.Text.Trim();
        model.FID = int.Parse(this.ddlDaohang_Add.SelectedValue);
        model.isShare = int.Parse(this.rbtnIsShare_Add.SelectedValue);
        QUATENEX.BLL.File_MuLu bll = new QUATENEX.BLL.File_MuLu();
        int t = bll.Add(model);
        // The tree and dropdowns are rebuilt only when Add returns a positive value; otherwise a
        // failure message is shown.
        if (t > 0)
        {
            this.TreeViewDataBind(); 

            ddlBind(ddlDaohang);
            ddlBind(ddlDaohang_Add);
            TreeView1.ExpandDepth = 1;  //一级展开  
        }
        else
        {
            MessageBox.Show(this.Page, "添加失败");
        }
    }
    //删除目录信息
    protected void btnDel_ServerClick(object sender, EventArgs e)
    {
        // Acts on the directory last loaded by showIntro. panel1 is hidden afterwards so the
        // deleted directory's details are no longer shown.
        int id = int.Parse(this.hd_id.Value);
        QUATENEX.BLL.File_MuLu bll = new QUATENEX.BLL.File_MuLu();
        bll.Delete(id);
        this.TreeViewDataBind();
        ddlBind(ddlDaohang);
        ddlBind(ddlDaohang_Add);
        TreeView1.ExpandDepth = 1;  //一级展开
        panel1.Visible = false;
       
    }
    protected void btnInitXML_Click(object sender, EventArgs e)
    {
        // Regenerates the tree XML through PBClass, starting from the top-level parent id "0".
        PBClass.initXML("0");
    }
}
