/*
 * Fills any empty access key, text or image URL of the shared styled button with reset defaults,
 * key "R" and ResetButton.png under ResourceDirectory, then renders it.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Com.LanviLor.WebControls.Button
{
	/// <summary>
	/// ResetButton 的摘要说明。
	/// </summary>
	[	
		ToolboxData("<{0}:ResetButton runat=server></{0}:ResetButton>")
	]
	public class ResetButton : BaseButton
	{
		protected override void Render(HtmlTextWriter output)
		{
			if(AccessKey=="")AccessKey="R";
			if(Text=="")Text="重写";
			if(ImageUrl=="")ImageUrl=string.Format("{0}Images/ResetButton.png",ResourceDirectory);
			base.Render(output);
		}
	}
}
