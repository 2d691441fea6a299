/*
 * Draws a pie from tmpdata. Each value becomes a slice whose span is its share of total, with its
 * colour box and label, and then the group and div markup is closed.
 */
namespace Com.LanviLor.WebControls.VmlChart 
{
    using System;

    public partial class ChartPieReport
    {
        //追加全部饼形、颜色框和数据标题
        public void showMorePie()
        {
            Max=tmpdata.Length;
            for(int i=0;i<Max;i++)
                total+=Convert.ToDouble(tmpdata[i]);

            double start=0;
            for(int i=0;i<Max;i++)
            {
                // Slices are fractions of the whole: for values 1 and 3, total is 4, so the first
                // slice spans 0 to 0.25 and the second spans 0.25 to 1.
                double end=start+Convert.ToDouble(tmpdata[i])/total;
                resultData.Add(end-start);
                this.createPie(start,end,this.tmpColor[i],this.tmpdatainfor[i]);
                this.showColorInfo(i);
                this.showDataInfo(i);
                start=end;
            }
            strPie+=this.str_temp+"</v:group></v:group>"+this.strdivdatainfo+"</div>";
        }
    }
}
