/*
 * Shows a date as a read-only text box plus a calendar icon whose click calls the DateTimecalendar
 * function from Cdatetime.js under ResourceDirectory. The date is kept in a plain field, not view
 * state; on each request OnInit reads it back from the posted box named ClientID_TimeValue. When
 * DateChanged has handlers, the box's onchange posts back to this control. RaisePostBackEvent then
 * raises DateChanged unconditionally, without comparing old and new dates.
 */
using System;
using System.Web;
using System.Web.UI;
using System.ComponentModel;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Com.LanviLor.WebControls
{
	/// <summary>
	/// Summary description for DateTimeControl.
	/// </summary>
	[	
		ToolboxData("<{0}:DateTimeControl runat=server></{0}:DateTimeControl>"),
		DefaultEvent("DateChanged"),
		DefaultProperty("Text")
	]
	public class DateTimeControl : WebControl, IPostBackEventHandler
	{
		private static readonly object ChangedEvent=new object();

		[Category(""),Browsable(true),Description("资源文件位置"),DefaultValue("")]
		public string ResourceDirectory
		{   
			get {return resourceDirectory;}
			set {resourceDirectory=value;}
		}
		private string resourceDirectory="/webctrl_client/1_1/";

		public DateTime Value
		{
			get {return Values;}
			set {Values=value;}
		}
		[Category(""),Browsable(true),Description("时间"),DefaultValue("")]
		private DateTime Values=DateTime.Today;
		
		public event EventHandler DateChanged
		{
			add{Events.AddHandler(ChangedEvent,value);}
			remove {Events.RemoveHandler(ChangedEvent,value);}
		}

		protected virtual void OnDateChanged(EventArgs e)
		{
			EventHandler handler = (EventHandler)Events[ChangedEvent];
			if (handler != null) handler(this,e);
		}

		public void RaisePostBackEvent(string eventArgument)
		{
			OnDateChanged(new System.EventArgs());
		}

		protected override void AddAttributesToRender(HtmlTextWriter writer)
		{
			base.AddAttributesToRender(writer);
		}

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			// The key matches the name written in RenderContents. Convert.ToDateTime throws
			// FormatException on posted text it cannot parse, such as an empty box; when the field
			// is absent, Value keeps today or the value set in markup.
			if(Page.Request[ClientID+"_TimeValue"]!=null)
			  Values=Convert.ToDateTime(Page.Request[ClientID+"_TimeValue"]);
		}

		protected override void OnPreRender(EventArgs e)
		{
			// Registering under one key writes the script tag once per page, even when several of
			// these controls are present.
			if(!Page.IsClientScriptBlockRegistered("DateTimeControlScript"))		
			  Page.RegisterClientScriptBlock("DateTimeControlScript", String.Format("<script src='{0}Cdatetime.js'></script>",ResourceDirectory));
			base.OnPreRender(e);
		}
		protected override void RenderContents(HtmlTextWriter writer)
		{
			//添加日历控件
			string timeValue=Value.Year.ToString()+"-"+Value.Month.ToString()+"-"+Value.Day.ToString();
			writer.WriteBeginTag("Input");
			writer.WriteAttribute("name",ClientID+"_TimeValue");
			writer.WriteAttribute("id",ClientID+"_TimeValue");
			writer.WriteAttribute("readonly","true");
			writer.WriteAttribute("type","text");
			writer.WriteAttribute("align","absMiddle");
			writer.WriteAttribute("style","border-style:Groove;height:18px;width:100px");
			writer.WriteAttribute("value",timeValue);
			// A page that handles DateChanged posts back through this control when a date is picked.
			if(Events[ChangedEvent]!=null)
			  writer.WriteAttribute("onchange",Page.GetPostBackEventReference(this));
			writer.Write('>');
			writer.WriteBeginTag("Img");
			// Passes the text box element itself, found through document.all by its id, to the
			// calendar script.
			writer.WriteAttribute("onclick","DateTimecalendar(document.all."+ClientID+"_TimeValue);");
			writer.WriteAttribute("style","height:18px;cursor:hand;");
			writer.WriteAttribute("align","absMiddle");
			writer.WriteAttribute("src",String.Format("{0}images/calendar.gif",ResourceDirectory));
			writer.Write('>');
			base.RenderContents(writer);
		}
		protected override void Render(HtmlTextWriter writer)
		{
			base.Render(writer);
		}
	}
}
