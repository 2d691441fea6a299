/*
 * Fills any empty access key, text or image URL of the shared styled button with confirm defaults,
 * key "O" and ConfirmButton.png under ResourceDirectory, then renders it.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Com.LanviLor.WebControls.Button
{
	/// <summary>
	/// ConfirmButton 的摘要说明。
	/// </summary>
	[	
		ToolboxData("<{0}:ConfirmButton runat=server></{0}:ConfirmButton>")
	]
	public class ConfirmButton : BaseButton
	{
		protected override void Render(HtmlTextWriter output)
		{
			if(AccessKey=="")AccessKey="O";
			if(Text=="")Text="确定";
			if(ImageUrl=="")ImageUrl=string.Format("{0}Images/ConfirmButton.png",ResourceDirectory);
			base.Render(output);
		}
	}
}
