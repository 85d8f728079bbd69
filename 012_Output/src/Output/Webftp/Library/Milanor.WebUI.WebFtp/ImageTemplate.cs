/*
 * Adds one Image with the given ID per templated item and, on data binding, sets its URL to the
 * string form of the configured field of the item's data.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Milanor.WebUI
{
	public class ImageTemplate : ITemplate
	{
		private string _id;
		private string _bindField;

		public ImageTemplate(string id, string bindField)
		{
			this._id = id;
			this._bindField = bindField;
		}

		public void InstantiateIn(Control container)
		{
			Image img = new Image();
			img.ID = _id;
			img.DataBinding += new EventHandler(BindData);
			container.Controls.Add(img);
		}

		private void BindData(object sender, EventArgs e)
		{
			Image img = sender as Image;
			img.ImageUrl = DataBinder.Eval(img.NamingContainer, "DataItem." + _bindField).ToString();
		}
	}
}
