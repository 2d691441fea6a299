/*
 * Fills any empty access key, text or image URL of the shared styled button with close defaults,
 * key "C" and CloseButton.png under ResourceDirectory, then renders it.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Com.LanviLor.WebControls.Button
{
	/// <summary>
	/// CloseButton 的摘要说明。
	/// </summary>
	[	
		ToolboxData("<{0}:CloseButton runat=server></{0}:CloseButton>")
	]
	public class CloseButton : BaseButton
	{
		protected override void Render(HtmlTextWriter output)
		{
			if(AccessKey=="")AccessKey="C";
			if(Text=="")Text="关闭";
			if(ImageUrl=="")ImageUrl=string.Format("{0}Images/CloseButton.png",ResourceDirectory);
			base.Render(output);
		}
	}
}
