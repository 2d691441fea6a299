/*
 * Fills any empty access key, text or image URL of the shared styled button with next-step
 * defaults, key "N" and NextButton.png under ResourceDirectory, then renders it.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Com.LanviLor.WebControls.Button
{
	/// <summary>
	/// NextButton 的摘要说明。
	/// </summary>
	[	
		ToolboxData("<{0}:NextButton runat=server></{0}:NextButton>")
	]
	public class NextButton : BaseButton
	{
		protected override void Render(HtmlTextWriter output)
		{
			if(AccessKey=="")AccessKey="N";
			if(Text=="")Text="下一步";
			if(ImageUrl=="")ImageUrl=string.Format("{0}Images/NextButton.png",ResourceDirectory);
			base.Render(output);
		}
	}
}
