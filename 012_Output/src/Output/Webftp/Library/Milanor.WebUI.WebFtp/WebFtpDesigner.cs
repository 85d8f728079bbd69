/*
 * Supplies the design-time look of a web control: a dotted grey placeholder box sized to the
 * control's Width and Height and showing its ID. It also lets the designer resize the control.
 */
using System.Text;
using System.Drawing.Design;
using System.Security.Permissions;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Milanor.WebUI
{
	public class WebFtpDesigner : ControlDesigner 
	{
		private static readonly string defaultText = 
			"<label style='align:center; valign:middle; font-size:small; font-family: Arial; background-color: #eeeeee; padding:2px; border:2px dotted gray; width:{0}; height:{1};'><center>{2}</center></label>";

		public override string GetDesignTimeHtml() 
		{ 
			WebControl control = (WebControl)base.Component;

			StringBuilder innerContents = new StringBuilder();
			// Placeholders {0}, {1} and {2} take Width, Height and ID, in that order.
			innerContents.AppendFormat(defaultText, control.Width, control.Height, control.ID);

			return innerContents.ToString(); 
		}

		public override bool AllowResize
		{
			get
			{
				return true;
			}
		}
	}
}
