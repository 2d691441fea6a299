/*
 * Renders a VML column chart from three comma-separated lists in matching order: Data holds the
 * values, DataInfor the label under each column, and ColorArr each column's fill colour. The
 * constructor prepares the outer group, the white shadowed frame, the vertical axis and the
 * three-dimensional floor. Render parses the lists and derives the slot width and vertical scale.
 * drawColumn then adds the striped background, ten gridlines with value labels, the label table,
 * and an extruded bar through createColumn for each non-zero value. All the pieces are
 * concatenated in fields and written out at the end of Render.
 */
using System;
using System.Text;
using System.Web;
using System.Web.UI;
using System.ComponentModel;

namespace Com.LanviLor.WebControls.VmlChart
{
	/// <summary>
	/// ChartVolumeReport 的摘要说明。
	/// </summary>
	[DefaultProperty("Text")]
	[ToolboxData("<{0}:ChartVolumeReport runat=server></{0}:ChartVolumeReport>")]
	public class ChartVolumeReport : System.Web.UI.Control
	{
		#region 内部属性
		/// <summary>
		/// Plot origin in VML units: bx is the left edge of the plot at x 1000, and by is the
		/// baseline at y 4700, where y grows downward.
		/// </summary>
		private int bx = 1000;
		private int by = 4700;
		/// <summary>
		/// yh and xw shift the back wall up and to the right to draw the depth of the
		/// three-dimensional frame.
		/// </summary>
		private int yh = 80;
		private int xw = 80;
		private int count = 0;
		/// <summary>
		/// Number of decimal places kept in the gridline values.
		/// </summary>
		private int deci = 2;
		private double step;
		private double max;
		private double min;
		private double ystep;
		private string data;
		private string dataInfor;
		private string colorArr;

		private string[] Color;
		private string[] tmpdata;
		private string[] tmpdatainfor;
		#endregion

		/// <summary>
		/// data
		/// </summary>
		[Bindable(true),
		Category("Data"),
		DefaultValue("")]
		public string Data
		{
			get
			{
				return data;
			}
			set
			{
				data = value;
			}
		}

		/// <summary>
		/// dataInfor
		/// </summary>
		[Bindable(true),
		Category("Data"),
		DefaultValue("")]
		public string DataInfor
		{
			get
			{
				return dataInfor;
			}
			set
			{
				dataInfor = value;
			}
		}

		/// <summary>
		/// colorArr
		/// </summary>
		[Bindable(true),
		Category("Data"),
		DefaultValue("")]
		public string ColorArr
		{
			get
			{
				return colorArr;
			}
			set
			{
				colorArr = value;
			}
		}

		#region 变量
		private string str_Volume = string.Empty;
		private string str_Group3 = string.Empty;
		private string str_TempA = string.Empty;
		private string str_info = string.Empty;
		private string str_dinfo = string.Empty;
		private string temp = string.Empty;
		#endregion

		/// <summary>
		/// 构造函数
		/// </summary>
		public ChartVolumeReport()
		{
			str_Volume += "<v:group ID=\"group2\" style=\"WIDTH:480px;POSITION:relative;HEIGHT:270px\" coordsize=\"7200,4050\">";
			str_Volume += "<v:rect style=\"WIDTH:9600px;HEIGHT:5400px\" fillcolor=\"white\" strokecolor=\"black\" coordsize=\"21600,21600\">";
			str_Volume += "<v:shadow on=\"t\" type=\"single\" color=\"silver\" offset=\"4pt,3pt\"></v:shadow>";
			str_Volume += "</v:rect>";

			// The 9600 by 5400 coordinate space of this group is the space the numbers below refer
			// to, such as the axis at x 1000 and the floor at y 4700.
			str_Group3 += "<v:group ID=\"group3\" style=\"DISPLAY:block;WIDTH:9600px;POSITION:relative;HEIGHT:5400px\" coordsize=\"9600,5400\">";
			str_Group3 += "<v:line from=\"1000,500\" to=\"1000,4900\" style=\"Z-INDEX:1;POSITION:absolute\" strokeweight=\"1pt\">";
			str_Group3 += "<v:stroke StartArrow=\"classic\" />";
			str_Group3 += "</v:line>";

			str_Group3 += "<v:polyLine filled=\"t\" fillcolor=\"#adaead\" strokecolor=\"#adaead\" strokeweight=\"1pt\" points=\"1000,700,1100,620,1100,4620,1000,4700,1000,700\"></v:polyLine>";
			str_Group3 += "<v:polyLine filled=\"t\" fillcolor=\"#d6d7d6\" strokecolor=\"#d6d7d6\" strokeweight=\"1pt\" points=\"1000,4700,1100,4620,9100,4620,9000,4700,1000,4700\"></v:polyLine>";
			str_Group3 += "<v:polyLine filled=\"t\" fillcolor=\"#efefef\" strokecolor=\"#efefef\" strokeweight=\"1pt\" points=\"1000,4700,9000,4700,9000,4900,1000,4900,1000,4700\"></v:polyLine>";
			str_Group3 += "<v:polyLine filled=\"t\" fillcolor=\"#fc0\" strokecolor=\"#fc0\" strokeweight=\"1pt\" points=\"9000,4700,9100,4620,9100,4820,9000,4900,9000,4700\"></v:polyLine>";

			str_info = "<div id=\"info\">";
			str_dinfo = "<div id=\"dinfo\">";
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="output"></param>
		protected override void Render(HtmlTextWriter output)
		{
			#region 准备数据
			// Entries are matched by index, so DataInfor and ColorArr need at least as many
			// entries as Data.
			Color = colorArr.Split(new Char[] { ',' });
			tmpdata = data.Split(new Char[] { ',' });
			tmpdatainfor = dataInfor.Split(new Char[] { ',' });

			count = tmpdata.Length;
			// Integer division splits the 8000-unit plot width into equal slots; for example, 3
			// values give slots of 2666.
			step = (8000 / count);

			// Values are converted with the current culture's number format.
			max = Convert.ToDouble(tmpdata[0]);
			min = Convert.ToDouble(tmpdata[0]);

			for (int i = 0; i < tmpdata.Length; i++)
			{
				if (Convert.ToDouble(tmpdata[i]) / 1 > max)
					max = Convert.ToDouble(tmpdata[i]);
				if (Convert.ToDouble(tmpdata[i]) / 1 < min)
					min = Convert.ToDouble(tmpdata[i]);
			}

			// Scales the largest value to 4000 units, the height covered by ten gridlines 400
			// apart: with max 200, ystep is 20.
			ystep = 4000 / max;
			#endregion

			drawColumn();

			// The markup is written to Page.Response directly, not to output.
			Page.Response.Write(str_Volume);
		}
		private void drawColumn()
		{
			for (int i = 0; i < tmpdata.Length; i++)
			{
				// Odd slots get a light stripe on the back wall and a darker band on the floor,
				// which alternates the background. Each pair is prepended to str_TempA.
				if (i % 2 != 0)
				{
					temp = "<v:PolyLine filled=t fillcolor='#F7F7F7' strokecolor='#F7F7F7' strokeweight=1pt points='" + (bx + i * step + xw) + "," + (by - yh - 10) + " " + (bx + i * step + xw) + ",500 " + (bx + (i / 1 + 1) * step + xw) + ",500 " + (bx + (i / 1 + 1) * step + xw) + "," + (by - yh - 10) + " " + (bx + i * step + xw) + "," + (by - yh - 10) + "'/>";

					str_TempA = temp + "<v:PolyLine filled=t fillcolor='#dedfde' strokecolor='#dedfde' strokeweight=1pt points='" + (bx + i * step) + "," + (by) + " " + (bx + (i / 1 + 1) * step) + "," + (by) + " " + (bx + (i / 1 + 1) * step) + "," + (by + 200) + " " + (bx + i * step) + "," + (by + 200) + " " + (bx + i * step) + "," + (by) + "'/>" + str_TempA;
				}
			}

			string vColor = "";
			double tline = 0;
			double dat = 0;
			string dinfo;
			string info;

			for (int i = 1; i < 11; i++)
			{
				// Gridline i stands for i tenths of max, rounded to deci places. With deci 2 the
				// expression reduces to Math.Round(100 * x) / 100, so max 123.456 and i 1 give
				// 12.35.
				if (deci > 0)
					dat = (Math.Round(Math.Pow(10, deci) * i * (max) * 0.1) * Math.Pow(10, deci + 1) / Math.Pow(10, deci + deci + 1));
				else
					dat = (Math.Round(i * (max) * 0.1));

				if (i % 3 == 0)
					vColor = "#B5E3B5";
				else
					vColor = "#E7E3E7";
				temp = "<v:Line title=" + dat + " strokecolor='" + vColor + "' strokeweight=1pt from='" + (bx + xw) + "," + (by - i * 400 - yh) + "' to='" + 9100 + "," + (by - i * 400 - yh) + "'/>";
				str_TempA += temp;

				temp = "<v:Line title=" + dat + " strokecolor='#E7E3E7' strokeweight=1pt from='" + (bx) + "," + (by - i * 400) + "' to='" + (bx + xw) + "," + (by - i * 400 - yh) + "'/>";
				str_TempA += temp;

				temp = "<v:Line title=" + dat + " strokecolor='#000000' strokeweight=1pt from='" + (bx) + "," + (by - i * 400) + "' to='" + (bx - 100) + "," + (by - i * 400) + "'/>";
				str_TempA += temp;

				// The labels run top down: label i shows (11 - i) tenths of max, so the first
				// shows max and the tenth shows max / 10, each placed 12.5 lower.
				tline = 0 + i * 12.5;
				if (deci > 0)
					dat = (Math.Round(Math.Pow(10, deci) * (11 - i) * (max) * 0.1) * Math.Pow(10, deci + 1) / Math.Pow(10, deci + deci + 1));
				else
					dat = (Math.Round((11 - i) * (max) * 0.1));
				dinfo = "<Div align='right' style='font-size:9pt;position:relative;top:" + tline + ";left:-555'>" + dat + "</Div>";
				str_dinfo += dinfo;
			}
			info = "<TABLE cellspacing='0' cellpadding='0' border=0 style='POSITION:absolute;LEFT:6px;TOP:299px;width:535px;'><TR>";
			for (int i = 0; i < tmpdata.Length; i++)
			{
				// Each label cell gets an integer share of the width, for example 33% for three
				// values. A zero value gets a label but no column.
				info += "<TD width='" + 100/tmpdata.Length + "%' align='center'><FONT SIZE=2>" + HttpUtility.HtmlEncode(tmpdatainfor[i].ToString()) + "</FONT></TD>";
				if (Convert.ToDouble(tmpdata[i]) / 1 != 0)
					createColumn(i);
			}
			info += "</TR></TABLE>";
			str_info = info;
			// Background and gridlines come first, followed by str_Group3, which holds the axis,
			// the floor and the bars added by createColumn.
			str_Volume += str_TempA;
			str_Volume += str_Group3;
			str_Volume += str_info;
			str_Volume += "</div>";
			str_Volume += str_dinfo;
			str_Volume += "</div>";
			str_Volume += "</v:group></v:group>";
		}

		private void createColumn(int index)
		{
			// A column fills the middle half of its slot, from a quarter to three quarters of
			// step: with step 2000 and index 1, x runs from 3500 to 4500. Its top is 4700 minus
			// value times ystep, so with ystep 20 a value of 50 ends at 3700.
			double idata = bx + index * step / 1 + step / 4;
			double txt = Convert.ToDouble(tmpdata[index]) * ystep;
			double Height = 4700 - txt;
			string info = tmpdatainfor[index] + ":" + tmpdata[index];
			// The colour is attribute-encoded like the title. The alert text is script-escaped first
			// and then attribute-encoded. The browser HTML-decodes the attribute before running it,
			// so swapping the order would let quotes end the script string.
			string color = AttributeEncode(Color[index]);
			str_Group3 += "<v:polyLine onclick='JavaScript:alert(\"" + AttributeEncode(ScriptStringEncode(info)) + "\")' title='" + AttributeEncode(info) + "' style='z-index:9' filled=t fillcolor='" + color + "' strokecolor='" + color + "' strokeweight=1pt points='" + idata + "," + (by) + " " + idata + "," + (Height) + " " + (idata + step / 2) + "," + (Height) + " " + (idata + step / 2) + "," + (by) + " " + idata + "," + (by) + "'><v:Extrusion on='t' foredepth='0' backdepth='15pt' color='" + color + "' rotationangle='0,0'></v:Extrusion></v:polyLine>";
		}

		private static string AttributeEncode(string value)
		{
			if (value == null)
				return string.Empty;
			// The attributes here are single-quoted, so the apostrophe is turned into &#39;
			// explicitly after HTML encoding.
			return HttpUtility.HtmlEncode(value).Replace("'", "&#39;");
		}

		private static string ScriptStringEncode(string value)
		{
			if (value == null)
				return string.Empty;
			StringBuilder sb = new StringBuilder(value.Length);
			foreach (char c in value)
			{
				if (c == '\\')
					sb.Append("\\\\");
				else if (c < 0x20 || c == '"' || c == '\'' || c == '<' || c == '>' || c == '&' || c == '\u2028' || c == '\u2029')
					sb.Append(string.Format("\\u{0:x4}", (int)c));
				else
					sb.Append(c);
			}
			return sb.ToString();
		}
	}
}
