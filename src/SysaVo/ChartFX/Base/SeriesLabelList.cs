using System;
using System.Drawing;

using SysaVo.ChartFX.Internet.Server;

namespace SysaVo.ChartFX.Base
{
	/// <summary>
	/// The X values of the points as labels, formatted by the X axis (the headers of a data grid).
	/// </summary>
	internal sealed class SeriesLabelList : ILabelList
	{
		private Axis axisX;
		private ChartData data;

		internal SeriesLabelList(Axis axisX, ChartData data)
		{
			this.axisX = axisX;
			this.data = data;
		}

		/// <summary>
		/// The X value of the point (of the first series), or null when it has none.
		/// </summary>
		public string this[int index]
		{
			get
			{
				// Labels come from the first series only; there are none without points, series or
				// X values.
				if (index < 0 || index >= data.Points || data.Series == 0 || !data.XValues.HasData)
					return null;
				double x = data.XValues[data.GetDataIndex(0, index)];
				// A hidden X value gives no label.
				if (ChartData.IsHiddenValue(x))
					return null;
				return axisX.GetValueFormat(true).FormatNumber(x);
			}
		}

		public int Count
		{
			get { return data.Points; }
		}

		public Size GetTextExtent(IGraphicsEx gx, Font font, bool bAll, out bool bAny)
		{
			bAny = false;
			int width = 0, height = 0;
			for (int i = 0; i < Count; i++)
			{
				string s = this[i];
				SizeF size;
				// With bAll an empty label still gives the height of a line of text, but no width;
				// without bAll it is left out.
				if (s == null || s.Length == 0)
				{
					if (!bAll)
						continue;
					size = gx.MeasureString("X", font);
					size.Width = 0;
				}
				else
				{
					// bAny is set only when at least one label has text.
					bAny = true;
					size = gx.MeasureString(s, font);
				}
				// Rounded up so that text is not clipped: 12.2 pixels becomes 13.
				width = Math.Max(width, (int)Math.Ceiling(size.Width));
				height = Math.Max(height, (int)Math.Ceiling(size.Height));
			}
			return new Size(width, height);
		}
	}
}
