using System;

using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Internet.Server
{
	/// <summary>
	/// The labels that the data brings with it: the series legends and series keys, and the point labels
	/// of the X axis.
	/// </summary>
	internal sealed class CommonLabels
	{
		private ChartCore chart;
		// created when first asked for: null means no series has a legend
		internal LabelList serLeg;
		internal LabelList serKey;

		internal CommonLabels(ChartCore chart)
		{
			this.chart = chart;
		}

		/// <summary>
		/// The legend of each series.
		/// </summary>
		internal LabelList SerLeg
		{
			get
			{
				// The list is created here on first use. ResetLabels clears it rather than
				// dropping it, so once created it stays non-null.
				if (serLeg == null)
					serLeg = new LabelList(chart.WP, false);
				return serLeg;
			}
		}

		/// <summary>
		/// The short legend (key) of each series.
		/// </summary>
		internal LabelList SerKey
		{
			get
			{
				if (serKey == null)
					serKey = new LabelList(chart.WP, false);
				return serKey;
			}
		}

		/// <summary>
		/// Back to the default labels: no series legends or keys, no point labels.
		/// </summary>
		internal void ResetLabels()
		{
			if (serLeg != null)
				serLeg.Clear();
			if (serKey != null)
				serKey.Clear();
			// The X axis may be absent. Its point labels and key labels are cleared in place.
			Axis axisX = chart.PrimaryXAxis;
			if (axisX != null)
			{
				if (axisX.labels != null)
					axisX.labels.Clear();
				if (axisX.keyLabels != null)
					axisX.keyLabels.Clear();
			}
		}
	}
}
