<%@ Page Language="C#" %>
<%@ Register Src="GridPage.ascx" TagName="GridPage" TagPrefix="uc1" %>
<script runat="server">
    // GridPage 示例：按 CurPage/RowCount 分页显示专题
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
            ListBind();
    }

    protected void GridPage1_GridDataBind(object sender, EventArgs e)
    {
        ListBind();
    }

    void ListBind()
    {
        System.Data.DataSet ds = QUATENEX.DBUtility.DbHelperSQL.Query("select * from zhuanti_intro order by id");
        GridPage1.RowTotal = ds.Tables[0].Rows.Count;
        PagedDataSource pds = new PagedDataSource();
        pds.DataSource = ds.Tables[0].DefaultView;
        pds.AllowPaging = true;
        pds.PageSize = GridPage1.RowCount;
        pds.CurrentPageIndex = GridPage1.CurPage;
        rpList.DataSource = pds;
        rpList.DataBind();
    }
</script>
<html>
<head><title>分页控件示例</title></head>
<body>
<form id="form1" runat="server">
<ul>
<asp:Repeater ID="rpList" runat="server">
    <ItemTemplate><li><a href='../../../005_Zhuanti/src/Zhuanti/zhuanti.aspx?ztid=<%# Eval("id") %>'><%# Eval("title") %></a></li></ItemTemplate>
</asp:Repeater>
</ul>
<uc1:GridPage ID="GridPage1" runat="server" RowCount="5" OnGridDataBind="GridPage1_GridDataBind" />
</form>
</body>
</html>
