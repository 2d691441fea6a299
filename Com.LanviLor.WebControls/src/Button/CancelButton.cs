/*
 * Fills any empty access key, text or image URL of the shared styled button with cancel defaults,
 * key "C" and CancelButton.png under ResourceDirectory, then renders it.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Com.LanviLor.WebControls.Button
{
	/// <summary>
	/// CancelButton 的摘要说明。
	/// </summary>
	[	
		ToolboxData("<{0}:CancelButton runat=server></{0}:CancelButton>")
	]
	public class CancelButton:BaseButton
	{
		protected override void Render(HtmlTextWriter output)
		{
			if(AccessKey=="")AccessKey="C";
			if(Text=="")Text="取消";
			if(ImageUrl=="")ImageUrl=string.Format("{0}Images/CancelButton.png",ResourceDirectory);
			base.Render(output);
		}
	}
}
