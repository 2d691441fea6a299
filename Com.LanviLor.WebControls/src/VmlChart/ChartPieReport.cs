/*
 * A server control that builds VML markup for an extruded pie chart from comma-separated strings.
 * Render splits Data, DataInfor and Color into parallel arrays, calls showMorePie, then writes
 * strPie to the response. The constructor opens the chart groups in strPie, and createPie appends
 * one slice at a time to it. showColorInfo and showDataInfo build legend markup in str_temp and
 * strdivdatainfo.
 */
namespace Com.LanviLor.WebControls.VmlChart 
{
    using System;
    using System.ComponentModel;
    using System.Collections;
    using System.Web;
    using System.Web.UI;

    [
    DefaultProperty("Text"),
    ToolboxData("<{0}:ChartPieReport runat=server></{0}:ChartPieReport>")
    ]
    public partial class ChartPieReport : System.Web.UI.Control
    {
        /// <summary>
        /// Legend colour boxes, newest first, because showColorInfo prepends.
        /// </summary>
        string str_temp="";
        /// <summary>
        /// Legend labels; the constructor opens the div and showDataInfo appends one row per call.
        /// </summary>
        string strdivdatainfo="";
        int max;
        string data;
        string dataInfor;
        string color;
        string strPie;

        ArrayList resultData=new ArrayList();


        /// <summary>
        /// Pie radius in VML coordinate units, matching the -2000..2000 arc box in createPie's
        /// paths.
        /// </summary>
        int r=2000;
        int colorInfoTop=-2000;
        int dataInfoTop=10;
        double total=0;

        /// <summary>
        /// Parallel arrays filled by Render; index i means the same slice in each.
        /// </summary>
        string[] tmpdata;
        string[] tmpdatainfor;
        string[] tmpColor;

        [
        Bindable(true),
        Category("Appearance"),
        DefaultValue("")
        ]
        public int Max 
        {
            get 
            {
                return max;
            }
            set
            {
                max=value;
            }
        }


        [
            Bindable(true),
            Category("Data"),
            DefaultValue("")
        ]
        public string Data 
        {
            get 
            {
                return data;
            }
            set
            {
                data=value;
            }
        }

        [
        Bindable(true),
        Category("Data"),
        DefaultValue("")
        ]
        public string DataInfor 
        {
            get 
            {
                return dataInfor;
            }
            set
            {
                dataInfor=value;
            }
        }

        [
        Bindable(true),
        Category("Data"),
        DefaultValue("")
        ]
        public string Color 
        {
            get 
            {
                return color;
            }
            set
            {
                color=value;
            }
        }



        public ChartPieReport()
        {
            // strPie starts null, and += treats that as empty. The outer group and the inner
            // group1 are left open here, so later appends land inside group1.
            strPie+="<v:group id=\"p\" CoordOrig=\"3000,2700\" CoordSize=\"7200,4050\" style=\"WIDTH:480px;POSITION:relative;HEIGHT:270px\">";
            strPie+="<v:rect style=\"LEFT:-3000px;WIDTH:9600px;POSITION:relative;TOP:-2700px;HEIGHT:5400px\" fillcolor=\"white\"";
            strPie+="strokecolor=\"black\" coordsize=\"21600,21600\">";
            strPie+="<v:shadow on=\"t\" type=\"single\" color=\"silver\" offset=\"4pt,3pt\"></v:shadow>";
            strPie+="</v:rect>";
            strPie+="<v:group id=\"group1\" CoordSize=\"6600,5400\" style=\"WIDTH:8000px;POSITION:absolute;HEIGHT:5400px\">";
            strdivdatainfo="<div id=\"dataInfo\">";
        }

        //渲染控件
        protected override void Render(HtmlTextWriter output) 
        {

            // Data, DataInfor and Color must all be set before rendering, because Split is called
            // on each.
            tmpdata=data.Split(',');
            tmpdatainfor=dataInfor.Split(',');
            tmpColor=color.Split(',');
            this.showMorePie();
            // Writes to Page.Response directly; the HtmlTextWriter passed in is not used.
            Page.Response.Write(strPie);

        }

        //显示颜色框
        public void showColorInfo(int i)
        {
            // Boxes sit 373 units apart: i=0 gives -2300, i=1 gives -1927.
            int ColorTmp=this.colorInfoTop-300+i*373;
            string strColorTmp;
            strColorTmp="<v:rect id='a"+i+"' style='position:relative;left:2600;top:"+ColorTmp+";"+
                              "WIDTH:180;HEIGHT:180;' fillcolor='"+AttributeEncode(this.tmpColor[i])+"' strokecolor='black'>"+
                               "<v:shadow on='t' type='single' color='silver' offset='2pt,2pt'>"+
                               "</v:shadow>"+
                               "</v:rect>";
            this.str_temp=strColorTmp+this.str_temp;
        }

        //显示数据标题
        public void showDataInfo(int i)
        {
            // Rows sit 11 apart from 0: i=0 gives 0, i=2 gives 22.
            int dataInfoTmp=this.dataInfoTop-10+i*11;
            string strdatainfomation;
            strdatainfomation="<Div align='left' style='font-size:9pt;position:relative;top:"+dataInfoTmp+";left:420'>"+                    
                HttpUtility.HtmlEncode(this.tmpdatainfor[i])+"</Div>";
            this.strdivdatainfo=this.strdivdatainfo+strdatainfomation;
        }



        /// <summary>
        /// sa and ea are fractions of a full turn, turned into radians by 2π. With sa=0 and ea=0.25
        /// the start point is (2000,0) and the end is (0,-2000); cos(π/2)·2000 rounds to 0, and y
        /// is negated for screen coordinates.
        /// </summary>
        public void createPie(double sa,double ea,string color,string n) //追加一段饼形
        {
            double start=Convert.ToDouble(2*Math.PI*sa);
            double end=Convert.ToDouble(2*Math.PI*ea);
            int x1the=Convert.ToInt32((r*Math.Cos(start)));
            int y1the=Convert.ToInt32((-r*Math.Sin(start)));
            int x2the=Convert.ToInt32(r*Math.Cos(end));
            int y2the=Convert.ToInt32(-r*Math.Sin(end));

            int zIndex;    

            // The tooltip needs only attribute encoding, but the alert text also needs JavaScript
            // escaping first.
            string script=AttributeEncode(ScriptStringEncode(n));
            string title=AttributeEncode(n);
            // This assigns the color parameter, which hides the field of the same name; the field
            // is unchanged.
            color=AttributeEncode(color);

            // z-index depends on the start fraction: sa=0.2 gives 100-20=80, sa=0.8 gives
            // 200-80=120, and 0.3<sa<0.75 gives 100.
            if(sa<=0.3)
            {
                zIndex=100-Convert.ToInt32(sa*100);
                // The path runs from the centre to the start point, along the arc to the end
                // point, back to the centre, and then closes; the Extrusion adds 20pt of depth.
                this.strPie+="<v:shape onclick='JavaScript:alert(\""+script+"\")' title='"+title+"' style='position:relative;left:-800;top:-1000;z-index:"+zIndex+";width:7000;height:6000'  " +
                    "fillcolor='"+color+"' path='m 0,0 l "+x1the+","+y1the+" ar -2000,-2000,2000,2000,"+x1the+","+y1the+","+x2the+","+y2the+", l 0,0 x e'>                                "+
                    "<v:Extrusion on='t' foredepth='0' backdepth='20pt' rotationangle='66,0' color='"+color+"'></v:Extrusion>" +
                    "</v:shape>";
            }
            else if(sa>=0.75)
            {
                zIndex=100-Convert.ToInt32(sa*100)+100;
                this.strPie+="<v:shape onclick='JavaScript:alert(\""+script+"\")' title='"+title+"' style='position:relative;left:-800;top:-1000;z-index:"+zIndex+";width:7000;height:6000' "+
                    "fillcolor='"+color+"' path='m 0,0 l "+x1the+","+y1the+" ar -2000,-2000,2000,2000,"+x1the+","+y1the+","+x2the+","+y2the+", l 0,0 x e'>                                "+
                    "<v:Extrusion on='t' foredepth='0' backdepth='20pt' rotationangle='66,0' color='"+color+"'></v:Extrusion>" +
                    "</v:shape>";
            }
            else
            {
                this.strPie+="<v:shape onclick='JavaScript:alert(\""+script+"\")' title='"+title+"' style='position:relative;left:-800;top:-1000;z-index:100;width:7000;height:6000' "+
                    "fillcolor='"+color+"' path='m 0,0 l "+x1the+","+y1the+" ar -2000,-2000,2000,2000,"+x1the+","+y1the+","+x2the+","+y2the+", l 0,0 x e'>                                "+
                    "<v:Extrusion on='t' foredepth='0' backdepth='20pt' rotationangle='66,0' color='"+color+"'></v:Extrusion>" +
                    "</v:shape>";
            }

        }

        private static string AttributeEncode(string s)
        {
            if(s==null) return null;
            // The extra &#39; replacement keeps a quote from ending the single-quoted attributes
            // this class writes.
            return HttpUtility.HtmlEncode(s).Replace("'","&#39;");
        }

        private static string ScriptStringEncode(string s)
        {
            if(s==null) return null;
            // The backslash is escaped first so the added escapes are not doubled, and < > become
            // \x3c \x3e so the text cannot close a script tag.
            return s.Replace("\\","\\\\").Replace("\"","\\\"").Replace("'","\\'")
                .Replace("\r","\\r").Replace("\n","\\n").Replace("<","\\x3c").Replace(">","\\x3e");
        }

    }
}
