/*
 * Fills any empty access key, text or image URL of the shared styled button with login defaults,
 * key "L" and LoginButton.png under ResourceDirectory, then renders it.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Com.LanviLor.WebControls.Button
{
	/// <summary>
	/// LoginButton 的摘要说明。
	/// </summary>
	[	
		ToolboxData("<{0}:LoginButton runat=server></{0}:LoginButton>")
	]
	public class LoginButton : BaseButton
	{
		protected override void Render(HtmlTextWriter output)
		{
			if(AccessKey=="")AccessKey="L";
			if(Text=="")Text="登录";
			if(ImageUrl=="")ImageUrl=string.Format("{0}Images/LoginButton.png",ResourceDirectory);
			base.Render(output);
		}
	}
}
