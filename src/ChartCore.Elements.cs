using System.ComponentModel;
using System.Drawing;
using System.Globalization;

using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Internet.Server
{
	public partial class ChartCore
	{
		// the chart's elements: titles, stripes, constant lines
		internal TitleCollection X1;
		internal StripeCollection WZ;
		internal ConstantLineCollection X0;

		// the data editor and the bar that docks it in the frame
		internal DataEditor XG;
		internal IBarImpl XD;

		// the real-time loop-position line, created when first asked for
		internal Line W3;

		/// <summary>
		/// The titles of the chart, each docked on a side.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public TitleCollection Titles
		{
			get { return X1; }
		}

		/// <summary>
		/// The stripes: bands drawn between two values of an axis.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public StripeCollection Stripes
		{
			get { return WZ; }
		}

		/// <summary>
		/// The constant lines: lines drawn at a fixed value of an axis.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ConstantLineCollection ConstantLines
		{
			get { return X0; }
		}

		/// <summary>
		/// The data editor: a grid of the chart's values docked to the chart (hidden until made visible).
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public DataEditor DataEditor
		{
			get { return XG; }
		}

		internal Font DefaultFont
		{
			get { return XA; }
		}

		/// <summary>
		/// Creates the titles, stripes and constant lines, and the data editor docked in the frame.
		/// </summary>
		internal void InitElements()
		{
			X1 = new TitleCollection();
			WZ = new StripeCollection();
			X0 = new ConstantLineCollection();
			RenderHelpers.SetDisplayInfoRecursive(X1, WP);
			RenderHelpers.SetDisplayInfoRecursive(WZ, WP);
			RenderHelpers.SetDisplayInfoRecursive(X0, WP);

			XG = new DataEditor();
			DockableBar bar = new DockableBar(XG);
			XD = bar;
			XH.Add(bar, true, false);
			RenderHelpers.SetDisplayInfoRecursive(XG, WP);
			XG.Visible = false;
		}
	}
}
