/*
 * Fills any empty access key, text or image URL of the shared styled button with edit defaults,
 * key "E" and EditButton.png under ResourceDirectory, then renders it.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Com.LanviLor.WebControls.Button
{
	/// <summary>
	/// EditButton 的摘要说明。
	/// </summary>
	[	
		ToolboxData("<{0}:EditButton runat=server></{0}:EditButton>")
	]
	public class EditButton : BaseButton
	{
		protected override void Render(HtmlTextWriter output)
		{
			if(AccessKey=="")AccessKey="E";
			if(Text=="")Text="编辑";
			if(ImageUrl=="")ImageUrl=string.Format("{0}Images/EditButton.png",ResourceDirectory);
			base.Render(output);
		}
	}
}
