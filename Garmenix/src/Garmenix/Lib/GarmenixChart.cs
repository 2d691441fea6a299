/*
 * Draws a diagram on an in-memory bitmap cleared to white, with black outlines, lines and text in
 * one shared font; ClassRect records where each box sits so overlaps can be tested.
 */
using System;
using System.Collections;
using System.Drawing;

namespace Garmenix.Lib
{
	/// <summary>
	/// UML 图：在白底的 bm 上画框、文字和连线。
	/// </summary>
	public class GarmenixChart
	{
		public Bitmap bm;
		private Graphics g;
		private Font font = new Font(FontFamily.GenericSansSerif, 9);

		public GarmenixChart(int width, int height)
		{
			bm = new Bitmap(width, height);
			g = Graphics.FromImage(bm);
			g.Clear(Color.White);
		}
		public void DrawRect(int x, int y, int w, int h)
		{
			g.DrawRectangle(Pens.Black, x, y, w, h);
		}
		public void DrawString(string text, int x, int y)
		{
			g.DrawString(text, font, Brushes.Black, x, y);
		}
		public void DrawLine(int x1, int y1, int x2, int y2)
		{
			g.DrawLine(Pens.Black, x1, y1, x2, y2);
		}
	}

	/// <summary>
	/// 图上一个类或枚举的框，EntityContacts 是它指向其它框的属性行。
	/// </summary>
	public class ClassRect
	{
		public string Name;
		public int x;
		public int y;
		public int width;
		public int height;
		public ArrayList EntityContacts = new ArrayList();

		//矩形(x, y, w, h)与本框重叠时为 true
		public bool InThisRect(int x, int y, int w, int h)
		{
			// Strict comparisons make touching edges count as no overlap: a box at x 0 with width
			// 10 and a rectangle at x 10 do not overlap.
			return x < this.x + width && this.x < x + w && y < this.y + height && this.y < y + h;
		}
	}
}
