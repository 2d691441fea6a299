/*
 * Renders a fixed-size HTML button element with a background image and an underlined access-key
 * hint, and turns a click into a server Click event. The click script posts back to this control,
 * running client validation first when the page has validators. On postback ASP.NET calls
 * RaisePostBackEvent, which validates on the server if CausesValidation is set and then fires
 * Click. The subclasses fill in default text, key and image before calling Render.
 */
using System;
using System.Web;
using System.Web.UI;
using System.ComponentModel;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Com.LanviLor.WebControls.Button
{
	/// <summary>
	/// BaseButton 的摘要说明。
	/// </summary>
	[
		ToolboxData("<{0}:BaseButton runat=server></{0}:BaseButton>"),
		DefaultProperty("Text"),
		DefaultEvent("Click")
	]
	public class BaseButton : WebControl, IPostBackEventHandler
	{
		/// <summary>
		/// Key under which Click handlers are stored in each control's Events list; a single static
		/// instance is enough because every control keeps its own list.
		/// </summary>
		private static readonly object ClickEvent=new object();

		[Category(""),Browsable(true),Description("资源文件位置"),DefaultValue("")]
		public string ResourceDirectory
		{   
			get {return resourceDirectory;}
			set {resourceDirectory=value;}
		}
		private string resourceDirectory="/webctrl_client/1_1/";

		[Category(""),Browsable(true),DefaultValue("true"),Description("是否引发验证")]
		public bool CausesValidation
		{
			get {return _CausesValidation;}
			set {_CausesValidation=value;}
		}//end CausesValidation
		private bool _CausesValidation=true;

		[Category(""),Browsable(true),Description("背景图片位置"),DefaultValue("")]
		public string ImageUrl
		{   
			get {return imageUrl;}
			set {imageUrl=value;}
		}
		private string imageUrl="";

		[Category(""),Browsable(true),Description("按纽文本"),DefaultValue("")]
		public string Text
		{   
			get {return text;}
			set {text=value;}
		}
		private string text="";

		/// <summary>
		/// Passing the Button tag makes WebControl write a button element as the outer tag, with
		/// the attributes and contents added below.
		/// </summary>
		public BaseButton():base(HtmlTextWriterTag.Button)
		{
		}

		public event EventHandler Click
		{
			add{Events.AddHandler(ClickEvent,value);}
			remove {Events.RemoveHandler(ClickEvent,value);}
		}

		protected virtual void OnClick(EventArgs e)
		{
			EventHandler handler = (EventHandler)Events[ClickEvent];
			if (handler != null) handler(this,e);
		}


		public void RaisePostBackEvent(string eventArgument)
		{
			// The page is validated on the server too, as ASP.NET's own buttons do, so Click can read
			// Page.IsValid.
			if (CausesValidation)
				Page.Validate();
			OnClick(new System.EventArgs());
		}

		protected override void AddAttributesToRender(HtmlTextWriter writer)
		{
			base.AddAttributesToRender(writer);
			// Example: with validators and CausesValidation set, the attribute becomes
			// javascript:if(...) followed by the postback call, so the postback runs only when the
			// test passes; otherwise it is javascript: directly followed by the call.
			String href="javascript:";
			// The typeof test keeps the click working when the validation script is not on the
			// page: the postback then runs without client validation.
			if (Page.Validators.Count > 0 && CausesValidation)
				href+="if(typeof(Page_ClientValidate) != 'function' || Page_ClientValidate())";

			href+=Page.GetPostBackEventReference(this);
			writer.AddAttribute(HtmlTextWriterAttribute.Onclick,href); 
		}

		protected override void RenderContents(HtmlTextWriter writer)
		{
			writer.Write(Text);
			// Example: Text Save with AccessKey S writes Save(<U>S</U>); an empty AccessKey still
			// writes the parentheses with an empty underline.
			writer.Write("(<U>"+AccessKey+"</U>)");
			base.RenderContents(writer);
		}
		protected override void Render(HtmlTextWriter writer)
		{
			Style.Add("WIDTH","74px");
			Style.Add("HEIGHT","24px");
			Style.Add("FONT-SIZE","9pt");
			Style.Add("TEXT-ALIGN","center");
			Style.Add("BORDER","none");
			
			Style.Add("PADDING-LEFT","19px");
			Style.Add("BACKGROUND-IMAGE","url("+ImageUrl+")");

			// Clearing Height and Width keeps WebControl from writing a second height or width
			// next to the fixed 74px by 24px set above.
			Height=Unit.Empty;
			Width=Unit.Empty;

			base.Render(writer);
		}
	}
}
