/*
 * Fills any empty access key, text or image URL of the shared styled button with find defaults,
 * key "F" and FindButton.png under ResourceDirectory, then renders it.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Com.LanviLor.WebControls.Button
{
	/// <summary>
	/// FindButton 的摘要说明。
	/// </summary>
	[	
		ToolboxData("<{0}:FindButton runat=server></{0}:FindButton>")
	]
	public class FindButton : BaseButton
	{
		protected override void Render(HtmlTextWriter output)
		{
			if(AccessKey=="")AccessKey="F";
			if(Text=="")Text="查找";
			if(ImageUrl=="")ImageUrl=string.Format("{0}Images/FindButton.png",ResourceDirectory);
			base.Render(output);
		}
	}
}
