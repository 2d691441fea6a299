/*
 * Fills any empty access key, text or image URL of the shared styled button with previous-step
 * defaults, key "P" and PreviousButton.png under ResourceDirectory, then renders it.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Com.LanviLor.WebControls.Button
{
	/// <summary>
	/// PreviousButton 的摘要说明。
	/// </summary>
	[	
		ToolboxData("<{0}:PreviousButton runat=server></{0}:PreviousButton>")
	]
	public class PreviousButton : BaseButton
	{
		protected override void Render(HtmlTextWriter output)
		{
			if(AccessKey=="")AccessKey="P";
			if(Text=="")Text="上一步";
			if(ImageUrl=="")ImageUrl=string.Format("{0}Images/PreviousButton.png",ResourceDirectory);
			base.Render(output);
		}
	}
}
