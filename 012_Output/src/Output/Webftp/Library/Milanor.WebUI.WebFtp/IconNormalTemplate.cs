/*
 * Builds the normal-mode cell of a file or folder item: an icon image, a 120-pixel name link
 * button carrying the Select command, and Edit and Delete link buttons, separated by line breaks.
 * The image and the name button share one binding handler. It reads Name, Size, Type and Icon from
 * the item and branches on the sender's control type.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Milanor.WebUI
{
	public class IconNormalTemplate : ITemplate
	{
		public void InstantiateIn(Control container)
		{
			//create Image
			Image img = new Image();
			img.DataBinding += new EventHandler(BindData);
			container.Controls.Add(img);
			
			//create break
			container.Controls.Add(new HtmlGenericControl("br"));

			//create filename or dirname linkbutton
			LinkButton lb1 = new LinkButton();
			lb1.ID = "btnName";
			lb1.CommandName = "Select";
			lb1.DataBinding += new EventHandler(BindData);
			lb1.Width = Unit.Pixel(120);
			container.Controls.Add(lb1);

			//create break
			container.Controls.Add(new HtmlGenericControl("br"));

			//create edit linkbutton
			LinkButton lb2 = new LinkButton();
			lb2.ID = "btnEdit";
			lb2.CommandName = "Edit";
			lb2.Text = "Edit";
			container.Controls.Add(lb2);

			//create delete linkbutton
			LinkButton lb3 = new LinkButton();
			lb3.ID = "btnDelete";
			lb3.CommandName = "Delete";
			lb3.Text = "Delete";
			container.Controls.Add(lb3);
		}

		private void BindData(object sender, EventArgs e)
		{
			string name = DataBinder.Eval((sender as Control).NamingContainer, "DataItem.Name").ToString();
			string size = DataBinder.Eval((sender as Control).NamingContainer, "DataItem.Size").ToString();
			string type = DataBinder.Eval((sender as Control).NamingContainer, "DataItem.Type").ToString();
			string icon = DataBinder.Eval((sender as Control).NamingContainer, "DataItem.Icon").ToString();
			// A Size of 512 becomes "512" plus the bytes label. An empty Size leaves the tooltip
			// blank.
			string tip  = size=="" ? "" : size + " 字节";

			if(sender is LinkButton)
			{
				LinkButton lb = sender as LinkButton;
				// Name is HTML-encoded because LinkButton renders Text as markup.
				lb.Text = HttpUtility.HtmlEncode(name);
				lb.ToolTip = tip;
			}
			else if(sender is Image)
			{
				Image img = sender as Image;
				img.ImageUrl = icon;
				img.ToolTip = tip;
			}
		}
	}
}
