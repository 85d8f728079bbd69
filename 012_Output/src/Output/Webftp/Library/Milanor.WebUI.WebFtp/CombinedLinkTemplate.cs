/*
 * Builds a template that adds both a command link button and a hyperlink to each container, then
 * fills in only one of them during data binding. Both controls share BindData, which reads type,
 * path and name from the container's data item: folders get button text, and files get hyperlink
 * text plus a URL built from the encoded path.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Milanor.WebUI
{
	public class CombinedLinkTemplate : ITemplate
	{
		private string _id;
		private string _commandName;
		private string _urlFormat;
		private string _urlTarget;

		public CombinedLinkTemplate(string id, string commandName, string urlFormat, string urlTarget)
		{
			this._id = id;
			this._commandName = commandName;
			this._urlFormat = urlFormat;
			this._urlTarget = urlTarget;
		}

		public void InstantiateIn(Control container)
		{
			LinkButton lb = new LinkButton();
			lb.ID = _id;
			lb.CommandName = _commandName;
			lb.DataBinding += new EventHandler(BindData);
			container.Controls.Add(lb);
			
			HyperLink hl = new HyperLink();
			// The "hl" prefix keeps the hyperlink's ID distinct from the button's ID within the
			// same naming container.
			hl.ID = "hl" + _id;
			hl.DataBinding += new EventHandler(BindData);
			container.Controls.Add(hl);
		}

		private void BindData(object sender, EventArgs e)
		{
			Control ctrl = sender as Control;
			// The values are read through NamingContainer, the control that holds the bound data
			// item, not through the sender itself.
			string type = DataBinder.Eval(ctrl.NamingContainer, "DataItem.type").ToString();
			string path = DataBinder.Eval(ctrl.NamingContainer, "DataItem.path").ToString();
			string name = DataBinder.Eval(ctrl.NamingContainer, "DataItem.name").ToString();

			// If the type is neither "folder" nor "file", both controls are left unset.
			if(type=="folder" && sender is LinkButton)
			{
				LinkButton lb = sender as LinkButton;
				lb.Text = HttpUtility.HtmlEncode(name);
			}
			else if(type=="file" && sender is HyperLink)
			{
				HyperLink hl = sender as HyperLink;
				hl.Text = HttpUtility.HtmlEncode(name);
				// With the format "view.aspx?p={0}" and the path "a b", the URL becomes
				// "view.aspx?p=a+b".
				hl.NavigateUrl = string.Format(_urlFormat, HttpUtility.UrlEncode(path));
				hl.Target = _urlTarget;
			}
		}
	}
}
