/*
 * Adds one TextBox with the given ID per templated item and, when the item data-binds, fills its
 * text with the string form of the configured field of the item's data.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Milanor.WebUI
{
	public class TextBoxTemplate : ITemplate
	{
		private string _id;
		private string _bindField;

		public TextBoxTemplate(string id, string bindField)
		{
			this._id = id;
			this._bindField = bindField;
		}

		public void InstantiateIn(Control container)
		{
			TextBox tb = new TextBox();
			tb.ID = _id;
			tb.DataBinding += new EventHandler(BindData);
			container.Controls.Add(tb);
		}

		private void BindData(object sender, EventArgs e)
		{
			TextBox tb = sender as TextBox;
			tb.Text = DataBinder.Eval(tb.NamingContainer, "DataItem." + _bindField).ToString();
		}
	}
}
