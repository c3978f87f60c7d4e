using System;

namespace SysaVo.ChartFX.Internet.Server
{
	/// <summary>
	/// One line of the user legend: a text and the attributes whose marker it shows.
	/// </summary>
	public sealed class UserLegendBoxItem
	{
		private PointAttributes attributes;
		private string label;

		/// <summary>
		/// The attributes (a condition's) whose colour the line's marker shows.
		/// </summary>
		public PointAttributes Attributes
		{
			get { return attributes; }
			set { attributes = value; }
		}

		/// <summary>
		/// The text of the line.
		/// </summary>
		public string Label
		{
			get { return label; }
			set { label = value; }
		}
	}
}
