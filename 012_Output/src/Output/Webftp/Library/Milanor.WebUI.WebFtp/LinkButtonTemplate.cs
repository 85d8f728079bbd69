/*
 * Adds one LinkButton per templated item with the given ID and command name, so a click bubbles
 * that command up. On data binding, it sets the button's text from the configured field.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Milanor.WebUI
{
	public class LinkButtonTemplate : ITemplate
	{
		private string _id;
		private string _bindField;
		private string _commandName;

		public LinkButtonTemplate(string id, string bindField, string commandName)
		{
			this._id = id;
			this._bindField = bindField;
			this._commandName = commandName;
		}

		public void InstantiateIn(Control container)
		{
			LinkButton lb = new LinkButton();
			lb.ID = _id;
			lb.CommandName = _commandName;
			lb.DataBinding += new EventHandler(BindData);
			container.Controls.Add(lb);
		}

		private void BindData(object sender, EventArgs e)
		{
			LinkButton lb = sender as LinkButton;
			// Encoded because the text is rendered as markup.
			lb.Text = HttpUtility.HtmlEncode(DataBinder.Eval(lb.NamingContainer, "DataItem." + _bindField).ToString());
		}
	}
}
