/*
 * Shows a browsable view of the server folders under a configured root, listing each folder's
 * subfolders and files, and, unless read-only, lets users upload files, create folders, rename
 * entries and delete entries. OnInit builds the child controls and wires their events: a path
 * label, an admin panel with upload and new-folder inputs, a DataGrid and a DataList. On the first
 * request Page_Load resets the current path to Root and Reflesh binds the view chosen by Mode. The
 * current path is a virtual path ending in "/", kept in ViewState; navigation extends or trims it,
 * and each file operation maps it to a physical path. GetFolderContent builds the listing as a
 * DataTable with deny-filtered files and icons looked up in a static XmlResource, and Render
 * writes a style block followed by the label, panel and grid or list.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Runtime.Serialization.Formatters.Soap;

namespace Milanor.WebUI
{
	/// <summary>
	///		为 Intranet服务器应用程序提供浏览服务器文件系统的界面。
	/// </summary>
	[
		   ToolboxData("<{0}:WebFtp runat=server></{0}:WebFtp>"), 
		   Designer(typeof(WebFtpDesigner)), 
		   ToolboxBitmap(typeof(WebFtp), "Milanor.WebUI.WebFtp.bmp"),
		   DefaultProperty("Text")
	]
	public class WebFtp : System.Web.UI.WebControls.WebControl, INamingContainer
	{
		/// <summary>
		/// Indexes into dg.Columns that must match the order in which InitDg adds the columns; the
		/// data-bound and command handlers read cells through them, so reordering the columns in
		/// InitDg means renumbering these.
		/// </summary>
		private const int COL_ICON = 0;
		private const int COL_NAME = 1;
		private const int COL_SIZE = 2;
		private const int COL_TYPE = 3;
		private const int COL_DATE = 4;
		private const int COL_EDIT = 5;
		private const int COL_DEL = 6;

		#region Constructor
		/// <summary>
		/// Defaults for the control's look. InitDg copies the border and background settings onto
		/// the grid during OnInit, so values changed after that point never reach the grid.
		/// </summary>
		public WebFtp()
		{
			Width = 100;
			Height = 30;
			BorderWidth = System.Web.UI.WebControls.Unit.Pixel(1);
			BorderStyle = BorderStyle.Solid;
			BorderColor = Color.DarkGray;
			BackColor = Color.Transparent;
		}
		#endregion

		#region Property
		private string _Root = "./";
		private string _ClientFilesFolder = "./images/webftp/";
		private string _DenyFileFilter = "exe;bat;reg;";
		private bool _AttachTimeStampToUploadedFile = true;
		private bool _ReadOnly = false;
		private bool _ShowRootPath = false;
		private bool _ShowMouseOverEffect = true;
		private Color _MouseOverColor = Color.FromArgb(255, 255, 192);
		/// <summary>
		/// Detail renders the DataGrid and Icon renders the DataList; the mode also picks the
		/// "smallIcon" or "bigIcon" category in GetResource.
		/// </summary>
		private WebFtpMode _Mode = WebFtpMode.Detail;
		/// <summary>
		/// Used as dl.RepeatColumns when InitDatalist runs.
		/// </summary>
		private int _ColumnCount = 5;
		private string _UrlFormat = "";
		private string _UrlTarget = "";
		private bool _ShowFieldType = true;
		private bool _ShowFieldSize = true;
		private bool _ShowFieldDate = true;

		[Description("显示模式：Detail | Icon")]
		public WebFtpMode Mode
		{
			get	{ return _Mode; }
		}

		[Description("Icon模式下列数")]
		public int ColumnCount 
		{
			get	{ return _ColumnCount; }
		}

		[DefaultValue(@"./")]
		[Description("根目录。所有文件访问操作都会被限制在根目录下。请确保有此目录的操作权限")]
		public string Root
		{
			get	
			{ 
				return _Root; 
			}
			// Setting Root also resets CurrPath in ViewState. GetRelativePathFromRoot and
			// ShowParentFolder assume that CurrPath begins with the exact Root string.
			set	
			{ 
				_Root = value;
				CurrPath = value;
			}
		}

		[Description("WebFtp使用到的客户端文件夹路径，该文件夹中包含图像文件和webftp配置文件等")]
		[DefaultValue(@"./images/webftp/")]
		public string ClientFilesFolder
		{
			get	
			{ 
				return _ClientFilesFolder; 
			}
			set	
			{ 
				_ClientFilesFolder = value;
			}
		}

		[Description("文件过滤器。若文件具有该属性列出的后缀名，则不会显示出来，且无法上传。格式如：exe;bat;reg;")]
		[DefaultValue(@"exe;bat;reg;")]
		public string DenyFileFilter
		{
			get	
			{ 
				return _DenyFileFilter; 
			}
			set	
			{ 
				_DenyFileFilter = value;
			}
		}

		[DefaultValue(true)]
		[Description("上传文件时是否自动附上时间标签，以避免文件冲突。")]
		public bool AttachTimeStampToUploadedFile
		{
			get	
			{ 
				return _AttachTimeStampToUploadedFile; 
			}
			set	
			{ 
				_AttachTimeStampToUploadedFile = value;
			}
		}

		[DefaultValue(false)]
		[Description("是否只读。若该属性值为true则只能浏览和下载文件；反之则开启编辑功能。")]
		public bool ReadOnly
		{
			get	
			{ 
				return _ReadOnly; 
			}
			set	
			{ 
				_ReadOnly = value;
			}
		}

		[DefaultValue(false)]
		[Description("是否显示根目录")]
		public bool ShowRootPath
		{
			get	
			{ 
				return _ShowRootPath; 
			}
			set	
			{ 
				_ShowRootPath = value;
			}
		}

		[DefaultValue(true)]
		[Description("是否展现鼠标移动效果")]
		public bool ShowMouseOverEffect
		{
			get	
			{ 
				return _ShowMouseOverEffect; 
			}
			set	
			{ 
				_ShowMouseOverEffect = value;
			}
		}

		[Description("鼠标悬停时的背景色")]
		public Color MouseOverColor
		{
			get	
			{ 
				return _MouseOverColor; 
			}
			set	
			{ 
				_MouseOverColor = value;
			}
		}

		[DefaultValue("")]
		[Description("Url格式，设置该属性后点击文件不直接下载，而是跳到指定的页面。格式如：target.aspx?path={0}")]
		public string UrlFormat
		{
			get	
			{ 
				return _UrlFormat; 
			}
			set	
			{ 
				_UrlFormat = value;
			}
		}

		[DefaultValue("")]
		[Description("超链接的目标框架，该属性同UrlFormat一同使用。格式如：_self, _blank, myframe..")]
		public string UrlTarget
		{
			get	
			{ 
				return _UrlTarget; 
			}
			set	
			{ 
				_UrlTarget = value;
			}
		}

		[DefaultValue(true)]
		[Description("是否显示文件类型")]
		public bool ShowFieldType
		{
			get	
			{ 
				return _ShowFieldType; 
			}
			set	
			{ 
				_ShowFieldType = value;
			}
		}

		[DefaultValue(true)]
		[Description("是否显示文件大小")]
		public bool ShowFieldSize
		{
			get	
			{ 
				return _ShowFieldSize; 
			}
			set	
			{ 
				_ShowFieldSize = value;
			}
		}
		
		[DefaultValue(true)]
		[Description("是否显示创建时间")]
		public bool ShowFieldDate
		{
			get	
			{ 
				return _ShowFieldDate; 
			}
			set	
			{ 
				_ShowFieldDate = value;
			}
		}

		/// <summary>
		/// Lowercases the filter and splits it on ';', dropping empty pieces. For example,
		/// "exe;bat;reg;" gives {"exe","bat","reg"}, and a trailing or doubled semicolon adds
		/// nothing. The array is rebuilt on every access.
		/// </summary>
		protected string[] DenyFileFilterArray
		{
			get { return DenyFileFilter.ToLower().Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries); }
		}
		
		/// <summary>
		/// Reading the path requires that the Root setter or Page_Load has stored a value first;
		/// otherwise ViewState returns null and ToString throws.
		/// </summary>
		protected string CurrPath
		{
			get { return ViewState["CurrPath"].ToString(); }
			set	{ ViewState["CurrPath"] = value; }
		}

		#endregion

		#region Render Html

		/// <summary>
		/// Writes the output directly instead of calling the base Render, so no outer tag carrying
		/// the control's own size or border is emitted. Only the children named in
		/// RenderServerComponent appear, which means the "br" element added in CreateComponent is
		/// never written; the hr plays that role.
		/// </summary>
		protected override void Render(HtmlTextWriter output)
		{
			RenderClientScript(output);
			RenderServerComponent(output);
		}

		private void RenderClientScript(HtmlTextWriter output)
		{ 
			output.Write("<style>{0} {1}</style>", 
				"A { TEXT-DECORATION: none }", 
				"A:hover { TEXT-DECORATION: underline }"
				);
		}
		
		private void RenderServerComponent(HtmlTextWriter output)
		{
			lblCurrPath.RenderControl(output);
			output.Write("<hr width=100% size=1 color=darkgray>");
			panAdmin.RenderControl(output);

			// Both views are created every time, but only the one matching Mode is written to the
			// page.
			if (Mode == WebFtpMode.Detail)
				dg.RenderControl(output);
			else
				dl.RenderControl(output);
		}
		
		#endregion

		#region 组件创建
		/// <summary>
		/// The children are built in OnInit so that they exist before view state loads and postback
		/// events are raised; the grid's edit index and the button clicks depend on this.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// The order matters: the controls must exist before they are styled, and
		/// SetComponentProperty is what adds the grid to the control tree.
		/// </summary>
		private void InitializeComponent()
		{
			CreateComponent();
			SetComponentProperty();
			SetComponentEvent();
		}


		protected Label lblCurrPath;
		protected Label lblUpload;
		protected Label lblNewFolder;
		protected TextBox txtNewFolder;
		protected Button btnNewFolder;
		protected Panel panAdmin;
		protected Button btnUpload;
		protected Panel panInfo;
		protected Label lblInfo;
		protected HtmlInputFile file;
		protected DataGrid dg;
	
		/// <summary>
		/// 动态创建组件
		/// </summary>
		private void CreateComponent()
		{
			this.lblCurrPath = new Label();
			this.lblUpload = new Label();
			this.lblNewFolder = new Label();
			this.txtNewFolder = new TextBox();
			this.btnNewFolder = new Button();
			this.panAdmin = new Panel();
			this.btnUpload = new Button();
			this.panInfo = new Panel();
			this.lblInfo = new Label();
			this.file = new HtmlInputFile();
			this.dg = new DataGrid();
			this.dl = new System.Web.UI.WebControls.DataList();

			// The grid joins Controls later, in SetComponentProperty, once it has been styled.
			Controls.Add(lblCurrPath);
			Controls.Add(new HtmlGenericControl("br"));
			Controls.Add(panAdmin);
			
			// The order here sets the panel layout: the error bar, then the upload inputs, then
			// the new-folder inputs.
			panAdmin.Controls.Add(panInfo);
			panAdmin.Controls.Add(lblUpload);
			panAdmin.Controls.Add(file);
			panAdmin.Controls.Add(btnUpload);
			panAdmin.Controls.Add(lblNewFolder);
			panAdmin.Controls.Add(txtNewFolder);		
			panAdmin.Controls.Add(btnNewFolder);

			panInfo.Controls.Add(lblInfo);
		}

		/// <summary>
		/// 组件属性设置
		/// </summary>
		private void SetComponentProperty()
		{
			lblCurrPath.Font.Size = FontUnit.XLarge;
			lblCurrPath.CssClass = "webftp_title";

			panInfo.BackColor = Color.Yellow;
			// The error bar stays hidden until ShowInfo receives non-empty text.
			panInfo.Visible = false;
			
			lblInfo.ForeColor = Color.Red;
			lblInfo.CssClass = "webftp_info";

			file.Attributes.Add("class", "webftp_textbox");
			lblUpload.Text = "上传文件"; 
			btnUpload.Text = "上传";
			btnUpload.CssClass = "webftp_button";

			lblNewFolder.Text = "&nbsp;新建目录";
			txtNewFolder.CssClass = "webftp_textbox";
			btnNewFolder.CssClass = "webftp_button";
			btnNewFolder.Text = "创建";
			
			panAdmin.BackColor = Color.LightGray;
			panAdmin.BorderStyle = BorderStyle.Solid;
			panAdmin.BorderWidth = Unit.Pixel(1);
			panAdmin.Attributes.Add("style", "border-color:#eeeeee darkgray darkgray #eeeeee; border-width:1px 1px 1px 1px;");
			
			// InitDg reads ShowFieldSize, ShowFieldType, ShowFieldDate, ShowMouseOverEffect and
			// UrlFormat at this moment. These must therefore be set before OnInit, for example in
			// markup, to shape the columns.
			InitDg();
			Controls.Add(dg); // 先设样式再加入控件树：Mono 的 DataGrid 无法还原加入后才改的样式视图状态
			InitDatalist();
		}

		/// <summary>
		/// 组件事件设置
		/// </summary>
		private void SetComponentEvent()
		{
			btnUpload.Click += new System.EventHandler(this.btnUpload_Click);
			btnNewFolder.Click += new System.EventHandler(this.btnNewFolder_Click);

			dg.ItemCommand += new DataGridCommandEventHandler(dg_ItemCommand);
			dg.ItemDataBound += new DataGridItemEventHandler(dg_ItemDataBound);
			dg.CancelCommand += new DataGridCommandEventHandler(dg_CancelCommand);
			dg.EditCommand += new DataGridCommandEventHandler(dg_EditCommand);
			dg.UpdateCommand += new DataGridCommandEventHandler(dg_UpdateCommand);
			dg.DeleteCommand += new DataGridCommandEventHandler(dg_DeleteCommand);

			dl.ItemDataBound += new DataListItemEventHandler(dl_ItemDataBound);
			dl.ItemCommand += new DataListCommandEventHandler(dl_ItemCommand);
			dl.CancelCommand += new DataListCommandEventHandler(dl_CancelCommand);
			dl.EditCommand += new DataListCommandEventHandler(dl_EditCommand);
			dl.UpdateCommand += new DataListCommandEventHandler(dl_UpdateCommand);
			dl.DeleteCommand += new DataListCommandEventHandler(dl_DeleteCommand);

			this.Load += new System.EventHandler(Page_Load);
		}
		#endregion

		/// <summary>
		/// 重置组件状态
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Only the first request resets the path and binds. On postbacks the listing comes
			// back from view state, and each event handler rebinds after it changes something.
			if (!Page.IsPostBack)
			{
				CurrPath = Root;
				Reflesh();
			}
		}

		/// <summary>
		/// 获取便于显示 WEB 地址
		/// </summary>
		private string GetRelativePathFromRoot()
		{
			// With Root "./files/" and CurrPath "./files/docs/", this gives "docs/" when
			// ShowRootPath is false, or the whole "./files/docs/" when it is true. At the root
			// itself the hidden case gives an empty title.
			return (ShowRootPath ? CurrPath : CurrPath.Substring(Root.Length));
		}

		/// <summary>
		/// 刷新
		/// </summary>
		public void Reflesh()
		{
			// Read-only mode hides the rename and delete columns and the whole admin panel before
			// rebinding.
			dg.Columns[COL_EDIT].Visible = !ReadOnly;
			dg.Columns[COL_DEL].Visible = !ReadOnly;
			panAdmin.Visible = !ReadOnly;

			ShowFolder();
		}
		
		
		/// <summary>
		/// 显示特定目录下的子目录或文件
		/// </summary>
		private void ShowFolder()
		{			
			lblCurrPath.Text = GetRelativePathFromRoot();
			// Any error message left from an earlier action is cleared on every folder change.
			ShowInfo("");

			if (Mode == WebFtpMode.Detail) BindDg();
			if (Mode == WebFtpMode.Icon) BindDatalist();
		}

		/// <summary>
		/// Example: CurrPath "./files/docs/sub/" is trimmed to "./files/docs/sub" and then cut
		/// after its last "/", giving "./files/docs/". The root test is an exact string comparison
		/// with Root, so it stops correctly only if CurrPath was built from Root by appending
		/// "name/".
		/// </summary>
		private void ShowParentFolder()
		{
			if (CurrPath == Root)
				return;

			CurrPath = CurrPath.TrimEnd('/');
			CurrPath = CurrPath.Substring(0, CurrPath.LastIndexOf("/") + 1);
			
			ShowFolder();
		}
		
        
		#region XmlResource 配置信息
		/// <summary>
		/// Static, so one instance is shared by every WebFtp in the application domain. It is
		/// loaded once from the first ConfigFile resolved, and later changes to ClientFilesFolder
		/// do not reload it.
		/// </summary>
		private static XmlResource _Resource;
		
		protected XmlResource Resource
		{
			get
			{
				if (_Resource == null)
				{
					// Any failure while loading is replaced by a generic exception naming the
					// config path; the original exception's details are dropped.
					try
					{
						_Resource = new XmlResource(ConfigFile, false);
					}
					catch
					{
						throw new Exception("找不到 WebFtp 配置文件: " + ConfigFile);
					}
				}
				return _Resource;
			}
		}

		protected string ConfigFile
		{
			get
			{
				// Maps the virtual ClientFilesFolder to a physical path, adds a "/" if the result
				// lacks one, and appends webftp.xml.
				string path = HttpContext.Current.Server.MapPath(ClientFilesFolder);
				if (!path.EndsWith("/"))
					path += "/";

				return path + @"webftp.xml";
			}
		}

		private string GetResource(string key)
		{
			return GetResource(Mode == WebFtpMode.Detail ? "smallIcon" : "bigIcon", key);
		}

		private string GetResource(string cat, string key)
		{
			// A key with no entry falls back to the "default" key of the same category. For
			// example, an extension missing from the config gets the default icon.
			string res = Resource.Get(cat, key);
			return (res == null) ? Resource.Get(cat, "default") : res;
		}
		#endregion

		#region 与图标URL相关
		private string GetFileIcon(string fileExtension)
		{
			// The URL is ClientFilesFolder joined directly to the configured file name, so the
			// folder value needs a trailing "/", as its default has.
			return ClientFilesFolder + GetResource(fileExtension);
		}
		private string GetFolderIcon()
		{			
			return ClientFilesFolder + GetResource("folder");
		}

		/// <summary>
		/// The up, edit, update, delete and cancel images use fixed file names inside
		/// ClientFilesFolder rather than entries from webftp.xml.
		/// </summary>
		private string GetUpIcon()
		{
			return ClientFilesFolder + "up.gif";
		}

		private string GetEditIcon()
		{
			return ClientFilesFolder + "edit.gif";
		}

		private string GetUpdateIcon()
		{
			return ClientFilesFolder + "update.gif";
		}

		private string GetDeleteIcon()
		{
			return ClientFilesFolder + "delete.gif";
		}

		private string GetCancelIcon()
		{
			return ClientFilesFolder + "cancel.gif";
		}		
		#endregion

		/// <summary>
		/// 根据一个文件夹实际路径 获取 指定目录下的所有文件 和 文件夹
		/// </summary>
		public DataTable GetFolderContent(string path, string root, string[] denyFileFilterArray)
		{
			// Every column is a string, so size holds the byte count as text and date holds
			// CreationTime formatted for the current culture.
			DataTable table = new DataTable();
			table.Columns.Add(new DataColumn("name", typeof(string)));
			table.Columns.Add(new DataColumn("type", typeof(string)));
			table.Columns.Add(new DataColumn("date", typeof(string)));
			table.Columns.Add(new DataColumn("size", typeof(string)));
			table.Columns.Add(new DataColumn("icon", typeof(string)));
			table.Columns.Add(new DataColumn("path", typeof(string)));

			DirectoryInfo d = new DirectoryInfo(path);
			// A folder that does not exist yields an empty table that still has all six columns.
			if (d.Exists)
			{
				// The ".." row is added everywhere except the root, tested by comparing the
				// physical path strings; its path column holds the current folder itself.
				if (path != root)
					table.Rows.Add(new object[] {"..", "folder", "", "", GetFolderIcon(), path});

				DirectoryInfo [] diArray = d.GetDirectories();
				foreach (DirectoryInfo di in diArray)
				{
					table.Rows.Add(new object[] {di.Name, "folder", di.CreationTime.ToString(), "", GetFolderIcon(), di.FullName});
				}

				FileInfo [] fiArray = d.GetFiles();
				foreach (FileInfo fi in fiArray)
				{
					// Strips the dot and lowercases the extension to match DenyFileFilterArray;
					// for example, "Report.PDF" gives "pdf".
					string extension = fi.Extension.TrimStart('.').ToLower();

					// The array is cast to IList to use Contains. Only files are filtered; folders
					// are always listed.
					if (!((IList)denyFileFilterArray).Contains(extension))
						table.Rows.Add(new object[] {fi.Name, "file", fi.CreationTime.ToString(), fi.Length.ToString(), GetFileIcon(extension), fi.FullName});
				}
			}
			return table;
		}

		#region DataGrid模式相关

		/// <summary>
		/// 根据当前路径 获取 指定目录下的所有文件 和 文件夹
		/// </summary>
		public DataView GetFolderContent()
		{
			// Both the current path and Root are mapped to physical paths so that GetFolderContent
			// can decide whether to add the ".." row.
			string path = HttpContext.Current.Server.MapPath(CurrPath);
			string root = HttpContext.Current.Server.MapPath(Root);
			DataTable table = GetFolderContent(path, root, DenyFileFilterArray);
			
			// Sorting "type desc" puts "folder" before "file", because "o" sorts after "i". Within
			// each type, name sorts ascending, which keeps ".." ahead of ordinary names.
			table.DefaultView.Sort = "type desc, name";
			return table.DefaultView;
		}

		/// <summary>
		/// Columns are added in the same order as the COL_ constants: icon, name, size, type, date,
		/// edit, delete.
		/// </summary>
		private void InitDg()
		{
			dg.ID = "dg";
			dg.BorderWidth = BorderWidth;
			dg.BorderStyle = BorderStyle;
			dg.BorderColor = BorderColor;
			dg.BackColor = BackColor;
			dg.Width = Unit.Percentage(100);
			dg.GridLines = GridLines.None;

			dg.ShowHeader = false;
			dg.AutoGenerateColumns = false;

			TemplateColumn icon = new TemplateColumn();
			icon.ItemTemplate = new ImageTemplate("imgIcon", "icon");
			icon.ItemStyle.Width = Unit.Pixel(20);
			dg.Columns.Add(icon);

			TemplateColumn name = new TemplateColumn();
			// When UrlFormat is set, the name cell uses CombinedLinkTemplate with the format and
			// target. Otherwise it uses a LinkButtonTemplate bound to "name". Both use the ID
			// "btnName" and the command "Select", which dg_ItemCommand handles.
			if (UrlFormat != "")
				name.ItemTemplate = new CombinedLinkTemplate("btnName", "Select", UrlFormat, UrlTarget);
			else
				name.ItemTemplate = new LinkButtonTemplate("btnName", "name", "Select");
			
			// The edit row swaps the name link for a TextBox called "txtName", which
			// dg_UpdateCommand reads.
			name.EditItemTemplate = new TextBoxTemplate("txtName", "name");
			dg.Columns.Add(name);

			BoundColumn size = new BoundColumn();
			size.DataField = "size";
			size.ReadOnly = true;
			dg.Columns.Add(size);
			dg.Columns[COL_SIZE].Visible = ShowFieldSize;
			
			BoundColumn type = new BoundColumn();
			type.DataField = "type";
			type.ReadOnly = true;
			dg.Columns.Add(type);
			dg.Columns[COL_TYPE].Visible = ShowFieldType;

			BoundColumn date = new BoundColumn();
			date.DataField = "date";
			date.ReadOnly = true;
			dg.Columns.Add(date);
			dg.Columns[COL_DATE].Visible = ShowFieldDate;
			
			EditCommandColumn edit = new EditCommandColumn();
			edit.ButtonType = ButtonColumnType.LinkButton;
			// The command texts are img markup, so the edit column shows icons. EditCommandColumn
			// raises the Edit, Update and Cancel commands that route to the dg_ handlers below.
			edit.UpdateText = "<img border=0 src=" + GetUpdateIcon() + " title=更新>";
			edit.CancelText = "<img border=0 src=" + GetCancelIcon() + " title=取消>";
			edit.EditText = "<img border=0 src=" + GetEditIcon() + " title=重命名>";
			edit.ItemStyle.Width = Unit.Pixel(40);
			edit.ItemStyle.HorizontalAlign = HorizontalAlign.Left;

			dg.Columns.Add(edit);
			
			ButtonColumn delete = new ButtonColumn();
			delete.Text = "<img border=0 src=" + GetDeleteIcon() + " title=删除>";
			// The "Delete" command name makes the grid raise DeleteCommand in addition to
			// ItemCommand.
			delete.CommandName = "Delete";
			delete.ItemStyle.Width = Unit.Pixel(30);
			dg.Columns.Add(delete);

			// Without the hover effect, the icon and name cells get a fixed light grey background
			// instead.
			if (!ShowMouseOverEffect)
			{
				icon.ItemStyle.BackColor = Color.FromArgb(0xF7, 0xF7, 0xF7);
				name.ItemStyle.BackColor = Color.FromArgb(0xF7, 0xF7, 0xF7);
			}
		}

		private void BindDg()
		{
			dg.DataSource = GetFolderContent();
			dg.DataBind();
		}

		#region DataGrid事件
		private void dg_ItemDataBound(object sender, DataGridItemEventArgs e)
		{
			// An ItemIndex of -1 marks header, footer and pager rows, which have no buttons. For
			// data rows, the delete link gets a client-side confirm dialog that cancels the
			// postback when the user declines.
			if (e.Item.ItemIndex >= 0)
			{
				(e.Item.Cells[COL_DEL].Controls[0] as LinkButton).Attributes.Add
					("onclick", "javascript:return confirm('您确定删除吗？')");

				if (ShowMouseOverEffect)
				{
					// Builds a hex color from the RGB parts; the default MouseOverColor
					// (255,255,192) gives "#FFFFC0".
					string strColor = string.Format("#{0}{1}{2}", MouseOverColor.R.ToString("X2"), MouseOverColor.G.ToString("X2"), MouseOverColor.B.ToString("X2"));
					string strScript = string.Format("this.style.backgroundColor='{0}';this.style.color='buttontext';this.style.cursor='default';", strColor);
					e.Item.Attributes.Add("onmouseover", strScript);
					e.Item.Attributes.Add("onmouseout", "this.style.backgroundColor='';this.style.color='';");
				}
				
				// The ".." row gets no rename or delete buttons. In the row being edited the name
				// is a TextBox, so link is null and both buttons stay visible.
				LinkButton link = e.Item.Cells[COL_NAME].FindControl("btnName") as LinkButton;
				if (link != null && link.Text == "..")
				{
					e.Item.Cells[COL_EDIT].Controls[0].Visible = false;
					e.Item.Cells[COL_DEL].Controls[0].Visible = false;
				}
			}
		}

		private void dg_ItemCommand(object source, DataGridCommandEventArgs e)
		{
			// The type comes from the text of the bound type cell, either "folder" or "file". On a
			// postback this text is restored from view state rather than from a fresh listing.
			if (e.Item.ItemIndex >= 0 && e.CommandName == "Select")
			{
				string strFolderName = (e.Item.Cells[COL_NAME].FindControl("btnName") as LinkButton).Text;
				string strFileType = e.Item.Cells[COL_TYPE].Text;

				if (strFileType == "folder")
				{
					if (strFolderName == "..")
					{
						ShowParentFolder();
					}
					else
					{
						// Appending "name/" keeps CurrPath ending in "/", which ShowParentFolder
						// and GetRelativePathFromRoot rely on.
						CurrPath = CurrPath + strFolderName + "/";
						ShowFolder();
					}
				}
				else
				{
					// A file click hands the shown name and its mapped physical path to
					// Common.Download.
					Common.Download(strFolderName, HttpContext.Current.Server.MapPath(CurrPath + strFolderName));
				}
			}
		}

		private void dg_CancelCommand(object source, DataGridCommandEventArgs e)
		{
			dg.EditItemIndex = -1;
			BindDg();
		}

		/// <summary>
		/// The target is the current folder's physical path joined with the row's name. Afterwards
		/// the grid leaves edit mode and rebinds, so the deleted entry disappears.
		/// </summary>
		private void dg_DeleteCommand(object source, DataGridCommandEventArgs e)
		{
			string name = (e.Item.Cells[COL_NAME].FindControl("btnName") as LinkButton).Text;
			string type = e.Item.Cells[COL_TYPE].Text;
			string parentPath = HttpContext.Current.Server.MapPath(CurrPath);

			if (type == "folder")
				Common.RemoveFolder(parentPath + name);
			else
				Common.RemoveFile(parentPath + name);

			dg.EditItemIndex = -1;
			BindDg();
		}

		private void dg_UpdateCommand(object source, DataGridCommandEventArgs e)
		{
			// The old name comes from ViewState because the edit row shows only the TextBox. This
			// requires that dg_EditCommand ran on an earlier postback.
			string oldName = ViewState["OldName"].ToString();
			string newName = (e.Item.Cells[COL_NAME].FindControl("txtName") as TextBox).Text;
			string type = e.Item.Cells[COL_TYPE].Text;
			string parentPath = HttpContext.Current.Server.MapPath(CurrPath);

			try
			{
				// The new name is resolved inside the current folder through Common.PathInFolder,
				// and file renames also receive the deny list. When an exception occurs, its
				// message goes to the error bar and the return leaves the row in edit mode so the
				// name can be corrected.
				if (type == "folder")
					Common.RenameFolder(parentPath + oldName, Common.PathInFolder(parentPath, newName));
				else
					Common.RenameFile(parentPath + oldName, Common.PathInFolder(parentPath, newName), DenyFileFilterArray);
			}
			catch(Exception ex)
			{
				ShowInfo(ex.Message);
				return;
			}

			dg.EditItemIndex = -1;
			BindDg();
		}


		private void dg_EditCommand(object source, DataGridCommandEventArgs e)
		{
			// The name is captured before switching to edit mode, because the edit template
			// replaces the link that holds it.
			ViewState["OldName"] = (e.Item.Cells[COL_NAME].FindControl("btnName") as LinkButton).Text;
			
			dg.EditItemIndex = e.Item.ItemIndex;
			BindDg();
		}

		#endregion
		#endregion

		#region DataList模式相关
		protected DataList dl;

		/// <summary>
		/// Icon mode lays the items out left to right and wraps them every ColumnCount items.
		/// </summary>
		private void InitDatalist()
		{
			dl.ID = "dl";
			dl.RepeatDirection = RepeatDirection.Horizontal;
			dl.RepeatColumns = _ColumnCount;
			dl.Width = Unit.Percentage(100);

			dl.ItemTemplate = new IconNormalTemplate();
			dl.EditItemTemplate = new IconEditTemplate();			
		}
		
		private void BindDatalist()
		{
			dl.DataSource = GetFolderContent();
			dl.DataBind();
		}

		/// <summary>
		/// Turns a ClientID into the form __doPostBack expects. For example,
		/// "WebFtp1_dl__ctl0_btnName" becomes "WebFtp1$dl$$ctl0$btnName" after the first Replace,
		/// then "WebFtp1$dl$_ctl0$btnName" after the second.
		/// </summary>
		private string GetPostId(Control ctrl)
		{
			return ctrl.ClientID.Replace("_", "$").Replace("$$", "$_");
		}	
		#region DataList事件
		private void dl_ItemDataBound(object sender, DataListItemEventArgs e)
		{
			if (e.Item.ItemIndex >= 0)
			{
				LinkButton delLink = e.Item.FindControl("btnDelete") as LinkButton;
				LinkButton editLink = e.Item.FindControl("btnEdit") as LinkButton;
				LinkButton link = e.Item.FindControl("btnName") as LinkButton;

				// The delete and edit links in the icon template show their images through link
				// text set here, at bind time.
				delLink.Text = "<img border=0 src=" + GetDeleteIcon() + ">";
				editLink.Text = "<img border=0 src=" + GetEditIcon() + ">";

				// Each link gets an explicit client-side postback call that uses the converted ID
				// from GetPostId.
				link.Attributes.Add("onclick", string.Format("javascript:__doPostBack('{0}', '')", GetPostId(link)));
				editLink.Attributes.Add("onclick", string.Format("javascript:__doPostBack('{0}', '')", GetPostId(editLink)));
				delLink.Attributes.Add("onclick", string.Format("javascript:__doPostBack('{0}', '')", GetPostId(delLink)));
				
				// As in the grid, the ".." entry hides its delete and edit links.
				if (link != null && link.Text == "..")
				{
					delLink.Visible = false;
					editLink.Visible = false;
				}
			}
		}

		private void dl_ItemCommand(object source, DataListCommandEventArgs e)
		{
			if (e.Item.ItemIndex >= 0 && e.CommandName == "Select")
			{
				LinkButton delLink = e.Item.FindControl("btnDelete") as LinkButton;
				LinkButton editLink = e.Item.FindControl("btnEdit") as LinkButton;
				LinkButton nameLink = e.Item.FindControl("btnName") as LinkButton;

				string strName = nameLink.Text;
				string strType = DataBinder.Eval(nameLink.NamingContainer, "DataItem.Type").ToString();
				
				if (strType == "folder")
				{
					if (strName == "..")
					{
						ShowParentFolder();
					}
					else
					{
						// Navigation works as in dg_ItemCommand: folders extend CurrPath with
						// "name/", ".." goes up a level, and files are passed to Common.Download.
						CurrPath = CurrPath + strName + "/";
						ShowFolder();
					}
				}
				else
				{
					Common.Download(strName, HttpContext.Current.Server.MapPath(CurrPath + strName));
				}
			}
		}

		/// <summary>
		/// Leaves edit mode and rebinds the list so that every item goes back to the normal
		/// template.
		/// </summary>
		private void dl_CancelCommand(object source, DataListCommandEventArgs e)
		{
			dl.EditItemIndex = -1;
			BindDatalist();
		}

		private void dl_DeleteCommand(object source, DataListCommandEventArgs e)
		{
			dl.EditItemIndex = -1;
			BindDatalist();
		}

		/// <summary>
		/// Puts the clicked item into the edit template and rebinds so the change shows.
		/// </summary>
		private void dl_EditCommand(object source, DataListCommandEventArgs e)
		{			
			dl.EditItemIndex = e.Item.ItemIndex;
			BindDatalist();
		}

		private void dl_UpdateCommand(object source, DataListCommandEventArgs e)
		{
			dl.EditItemIndex = -1;
			BindDatalist();
		}

		#endregion
		#endregion

		#region 业务逻辑代码	
		/// <summary>
		/// Hands the file input, the virtual CurrPath, the timestamp flag and the deny list to
		/// Common.UploadFile. On success it clears the error bar and rebinds the grid; any
		/// exception's message is shown in the error bar instead.
		/// </summary>
		private void btnUpload_Click(object sender, EventArgs e)
		{	
			try
			{
				Common.UploadFile(file, CurrPath, AttachTimeStampToUploadedFile, DenyFileFilterArray);

				ShowInfo("");
				BindDg();
			}
			catch(Exception ex)
			{
				ShowInfo(ex.Message);
			}
		}

		private void btnNewFolder_Click(object sender, EventArgs e)
		{
			try
			{
				// The typed folder name is resolved inside the current physical folder through
				// Common.PathInFolder before the folder is created; errors are reported the same
				// way as for uploads.
				string path = Common.PathInFolder(HttpContext.Current.Server.MapPath(CurrPath), txtNewFolder.Text);
				Common.CreateFolder(path);

				ShowInfo("");
				BindDg();
			}
			catch(Exception ex)
			{
				ShowInfo(ex.Message);
			}
		}

		/// <summary>
		/// 在操作出错时显示出错信息
		/// </summary>
		private void ShowInfo(string info)
		{
			// An empty string hides the yellow error bar; any other text shows it in red.
			panInfo.Visible = (info != "");
			lblInfo.Text = info;
		}

		#endregion
	}
}
