/*
 * Builds the edit-mode cell of a file or folder item: a name text box, a line break, then Update
 * and Cancel link buttons whose command names bubble up to the containing control. Only the text
 * box is data-bound. On binding, it takes the item's Name as its text and shows the item's size as
 * a tooltip.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Milanor.WebUI
{
	public class IconEditTemplate : ITemplate
	{
		public void InstantiateIn(Control container)
		{
			//create rename textbox
			TextBox tb = new TextBox();
			tb.ID = "txtName";
			tb.DataBinding += new EventHandler(BindData);
			container.Controls.Add(tb);

			//create break
			container.Controls.Add(new HtmlGenericControl("br"));

			//create update linkbutton
			LinkButton lb1 = new LinkButton();
			lb1.ID = "btnUpdate";
			lb1.CommandName = "Update";
			lb1.Text = "Update";
			container.Controls.Add(lb1);

			//create cancel linkbutton
			LinkButton lb2 = new LinkButton();
			lb2.ID = "btnCancel";
			lb2.CommandName = "Cancel";
			lb2.Text = "Cancel";
			container.Controls.Add(lb2);
		}

		private void BindData(object sender, EventArgs e)
		{
			string name = DataBinder.Eval((sender as Control).NamingContainer, "DataItem.Name").ToString();
			string size = DataBinder.Eval((sender as Control).NamingContainer, "DataItem.Size").ToString();
			string type = DataBinder.Eval((sender as Control).NamingContainer, "DataItem.Type").ToString();
			string icon = DataBinder.Eval((sender as Control).NamingContainer, "DataItem.Icon").ToString();
			// An empty Size gives no tooltip. A Size of 2048 gives "2048" followed by the bytes
			// label.
			string tip  = size=="" ? "" : size + " 字节";

			if(sender is TextBox)
			{
				TextBox tb = sender as TextBox;
				tb.Text = name;
				tb.ToolTip = tip;
			}
			else if(sender is Image)
			{
				Image img = sender as Image;
				img.ImageUrl = icon;
				img.ToolTip =tip;
			}
		}
	}
}
