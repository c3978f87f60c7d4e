using System.ComponentModel;
using System.Drawing;
using System.Globalization;

using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Internet.Server
{
	public partial class ChartCore
	{
		// the chart's elements: titles, stripes, constant lines
		internal TitleCollection m_Titles;
		internal StripeCollection m_Stripes;
		internal ConstantLineCollection m_ConstantLines;

		// the data editor and the bar that docks it in the frame
		internal DataEditor m_DataEditor;
		internal IBarImpl m_DataEditorBar;

		// the real-time loop-position line, created when first asked for
		internal Line m_LoopPosLine;

		/// <summary>
		/// The titles of the chart, each docked on a side.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public TitleCollection Titles
		{
			get { return m_Titles; }
		}

		/// <summary>
		/// The stripes: bands drawn between two values of an axis.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public StripeCollection Stripes
		{
			get { return m_Stripes; }
		}

		/// <summary>
		/// The constant lines: lines drawn at a fixed value of an axis.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ConstantLineCollection ConstantLines
		{
			get { return m_ConstantLines; }
		}

		/// <summary>
		/// The data editor: a grid of the chart's values docked to the chart (hidden until made visible).
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public DataEditor DataEditor
		{
			get { return m_DataEditor; }
		}

		/// <summary>
		/// The same Font object XA holds, not a copy, so changing XA changes what this returns.
		/// </summary>
		internal Font DefaultFont
		{
			get { return XA; }
		}

		/// <summary>
		/// Creates the titles, stripes and constant lines, and the data editor docked in the frame.
		/// </summary>
		internal void InitElements()
		{
			m_Titles = new TitleCollection();
			m_Stripes = new StripeCollection();
			m_ConstantLines = new ConstantLineCollection();
			// Each collection gets WP right after it is created, before anything is added to it.
			RenderHelpers.SetDisplayInfoRecursive(m_Titles, WP);
			RenderHelpers.SetDisplayInfoRecursive(m_Stripes, WP);
			RenderHelpers.SetDisplayInfoRecursive(m_ConstantLines, WP);

			m_DataEditor = new DataEditor();
			DockableBar bar = new DockableBar(m_DataEditor);
			m_DataEditorBar = bar;
			// The bar goes into XH before the editor gets WP and is hidden. A new chart therefore
			// shows no grid until DataEditor.Visible is set.
			XH.Add(bar, true, false);
			RenderHelpers.SetDisplayInfoRecursive(m_DataEditor, WP);
			m_DataEditor.Visible = false;
		}
	}
}
