/*
 * Fills any empty access key, text or image URL of the shared styled button with add defaults, key
 * "A" and AddButton.png under ResourceDirectory, then renders it.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Com.LanviLor.WebControls.Button
{
	/// <summary>
	/// AddButton 的摘要说明。
	/// </summary>
	[	
		ToolboxData("<{0}:AddButton runat=server></{0}:AddButton>")
	]
	public class AddButton:BaseButton
	{
		protected override void Render(HtmlTextWriter output)
		{
			if(AccessKey=="")AccessKey="A";
			if(Text=="")Text="添加";
			if(ImageUrl=="")ImageUrl=string.Format("{0}Images/AddButton.png",ResourceDirectory);
			base.Render(output);
		}
	}
}
