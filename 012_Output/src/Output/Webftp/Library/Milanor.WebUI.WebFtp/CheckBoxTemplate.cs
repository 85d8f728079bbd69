/*
 * Adds one CheckBox per templated item and sets its checked state from a named field of the item's
 * data once data binding runs.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Milanor.WebUI
{
	public class CheckBoxTemplate : ITemplate
	{
		private string _id;
		private string _bindField;

		public CheckBoxTemplate(string id, string bindField)
		{
			this._id = id;
			this._bindField = bindField;
		}

		public void InstantiateIn(Control container)
		{
			CheckBox cb = new CheckBox();
			cb.ID = _id;
			cb.DataBinding += new EventHandler(BindData);
			container.Controls.Add(cb);
		}

		private void BindData(object sender, EventArgs e)
		{
			CheckBox cb = sender as CheckBox;
			// The field value is unboxed, so it must hold a bool.
			cb.Checked = (bool)DataBinder.Eval(cb.NamingContainer, "DataItem." + _bindField);
		}
	}
}
