/*
 * Fills any empty access key, text or image URL of the shared styled button with save defaults,
 * key "S" and SaveButton.png under ResourceDirectory, then renders it.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Com.LanviLor.WebControls.Button
{
	/// <summary>
	/// SaveButton 的摘要说明。
	/// </summary>
	[	
		ToolboxData("<{0}:SaveButton runat=server></{0}:SaveButton>")
	]
	public class SaveButton : BaseButton
	{
		protected override void Render(HtmlTextWriter output)
		{
			if(AccessKey=="")AccessKey="S";
			if(Text=="")Text="保存";
			if(ImageUrl=="")ImageUrl=string.Format("{0}Images/SaveButton.png",ResourceDirectory);
			base.Render(output);
		}
	}
}
