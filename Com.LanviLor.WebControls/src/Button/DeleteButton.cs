/*
 * Fills any empty access key, text or image URL of the shared styled button with delete defaults,
 * key "D" and DeleteButton.png under ResourceDirectory, then renders it.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Com.LanviLor.WebControls.Button
{
	/// <summary>
	/// DeleteButton 的摘要说明。
	/// </summary>
	[	
		ToolboxData("<{0}:DeleteButton runat=server></{0}:DeleteButton>")
	]
	public class DeleteButton : BaseButton
	{
		protected override void Render(HtmlTextWriter output)
		{
			if(AccessKey=="")AccessKey="D";
			if(Text=="")Text="删除";
			if(ImageUrl=="")ImageUrl=string.Format("{0}Images/DeleteButton.png",ResourceDirectory);
			base.Render(output);
		}
	}
}
