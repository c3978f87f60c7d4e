using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;

using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Internet.Server
{
	public partial class ChartCore : IFrameClient, IAdornmentHost
	{
		// the display context every element gets through IRequiresDisplayInfo
		internal ChartDisplayInfo WP;
		// the frame: border, background and docked bars around the chart
		internal ListFrame XH;
		// the 3D engine: Chart3D, View3D and the angles live in it
		internal Renderer3D Engine3D;
		// the series and element colours
		internal Palette m_Palette;
		// the chart's font
		internal Font XA;
		// the commands' state (no toolbar is shown on the server)
		internal CommandBar commandBar;
		// the docked toolbar; null when the chart shows none (15 pixels are kept for it at the bottom)
		internal IBar m_ToolBar;
		// the user's margins around the plot area, in pixels; 0 on a side leaves that side automatic
		internal RECT m_PlotMargins;
		// the depth of the 3D scene in pixels, as the layout computes it
		internal int m_SceneDepth;
		// the size of the picture when exporting an image; Empty paints at the control's size
		internal Size ExportSize;

		private Color insideColor = Color.White;
		private bool scrollable;

		/// <summary>
		/// Creates the display context; the rest of the chart is built around it.
		/// </summary>
		internal void InitDisplayInfo()
		{
			// Must run before InitDisplay and InitAttributes, which hand WP to the elements they
			// create through SetDisplayInfoRecursive.
			WP = new ChartDisplayInfo((Chart)this);
		}

		/// <summary>
		/// Creates the frame, the 3D engine, the palette, the font and the command bar.
		/// </summary>
		internal void InitDisplay()
		{
			XH = new ListFrame(this);
			RenderHelpers.SetDisplayInfoRecursive(XH, WP);
			XH.Adornment = new DefaultBorder();
			Engine3D = new Renderer3D();
			m_Palette = new Palette();
			XA = RenderHelpers.CreateDefaultFont();
			commandBar = new CommandBar();
		}

		/// <summary>
		/// The font of the chart's texts, where an element has no font of its own. It hides WebControl.Font, which
		/// is a FontInfo of the HTML element.
		/// </summary>
		[Category("Appearance")]
		public new Font Font
		{
			get { return XA; }
			set
			{
				// A null font falls back to the default, so XA is never null after a set.
				XA = value != null ? value : RenderHelpers.CreateDefaultFont();
				OnSetProp(SetPropFlag.AllMargins | SetPropFlag.Repaint);
			}
		}

		/// <summary>
		/// The background colour of the plot area.
		/// </summary>
		[Category("Appearance"), DefaultValue(typeof(Color), "White")]
		public Color InsideColor
		{
			get { return insideColor; }
			set
			{
				insideColor = value;
				OnSetProp(SetPropFlag.Repaint);
			}
		}

		/// <summary>
		/// Draws the chart in 3D.
		/// </summary>
		[Category("3D"), DefaultValue(false)]
		public bool Chart3D
		{
			get { return Engine3D.Show3D; }
			set
			{
				Engine3D.Show3D = value;
				OnSetProp(SetPropFlag.AllMargins | SetPropFlag.Repaint);
			}
		}

		/// <summary>
		/// Turns the 3D chart by AngleX and AngleY, instead of the plain oblique view.
		/// </summary>
		[Category("3D"), DefaultValue(false)]
		public bool View3D
		{
			get { return Engine3D.Show3DView; }
			set
			{
				Engine3D.Show3DView = value;
				OnSetProp(SetPropFlag.AllMargins | SetPropFlag.Repaint);
			}
		}

		/// <summary>
		/// The turn of the 3D view about the horizontal axis, in degrees (steps of 5, -90 to 90).
		/// </summary>
		[Category("3D"), DefaultValue(30)]
		public int AngleX
		{
			get { return Engine3D.AngleX; }
			set { Engine3D.AngleX = value; OnSetProp(SetPropFlag.AllMargins | SetPropFlag.Repaint); }
		}

		/// <summary>
		/// The turn of the 3D view about the vertical axis, in degrees (steps of 5).
		/// </summary>
		[Category("3D"), DefaultValue(30)]
		public int AngleY
		{
			get { return Engine3D.AngleY; }
			set { Engine3D.AngleY = value; OnSetProp(SetPropFlag.AllMargins | SetPropFlag.Repaint); }
		}

		/// <summary>
		/// The perspective of the turned 3D view; 0 draws it without.
		/// </summary>
		[Category("3D"), DefaultValue(0)]
		public int Perspective
		{
			get { return Engine3D.Perspective; }
			set { Engine3D.Perspective = value; OnSetProp(SetPropFlag.Repaint); }
		}

		/// <summary>
		/// How the faces of the 3D chart are shaded.
		/// </summary>
		[Category("3D"), DefaultValue(typeof(Shadow), "Simple")]
		public Shadow Shadow
		{
			get { return Engine3D.Shadow; }
			set { Engine3D.Shadow = value; OnSetProp(SetPropFlag.Repaint); }
		}

		/// <summary>
		/// How the series are stacked on one another.
		/// </summary>
		[DefaultValue(typeof(Stacked), "None")]
		public Stacked Stacked
		{
			get { return m_GlobalAttributes.m_nStacked; }
			set { m_GlobalAttributes.m_nStacked = value; OnSetProp(SetPropFlag.AllScales | SetPropFlag.InitZero | SetPropFlag.Redraw); }
		}

		/// <summary>
		/// Draws the categories down the vertical axis and the values across (horizontal bars).
		/// </summary>
		[DefaultValue(false)]
		public bool Horizontal
		{
			get { return m_GlobalAttributes.IsType(HorizontalType); }
			set
			{
				// Sets or clears only the horizontal bit; the other type bits are kept.
				m_GlobalAttributes.m_nType = value ? m_GlobalAttributes.m_nType | HorizontalType : m_GlobalAttributes.m_nType & ~HorizontalType;
				OnSetProp(SetPropFlag.AllScales | SetPropFlag.AllMargins | SetPropFlag.Redraw);
			}
		}

		// the horizontal chart, as ChartDisplayInfo tests it
		private const ChartType HorizontalType = (ChartType)512;

		/// <summary>
		/// The categories can be scrolled (the view shows part of them).
		/// </summary>
		internal bool Scrollable
		{
			get { return scrollable; }
			set
			{
				scrollable = value;
				OnSetProp(SetPropFlag.AllMargins | SetPropFlag.Repaint);
			}
		}

		/// <summary>
		/// The background colour of the chart.
		/// </summary>
		internal Color ChartBackColor
		{
			get { return BackColor; }
			set
			{
				BackColor = value;
				OnSetProp(SetPropFlag.Repaint);
			}
		}

		/// <summary>
		/// The chart's colours.
		/// </summary>
		internal Palette Palette
		{
			get { return m_Palette; }
		}

		/// <summary>
		/// The state of the chart's commands, as the context menus read and set it.
		/// </summary>
		internal ICommandBar Commands
		{
			get { return commandBar; }
		}

		/// <summary>
		/// The command bar the extensions add their commands to.
		/// </summary>
		internal CommandBar CommandBar
		{
			get { return commandBar; }
		}

		/// <summary>
		/// True when the chart's type has one of the flags: the gallery's properties, and the drawing modes that
		/// share their bits (black and white).
		/// </summary>
		internal bool HasTypeFlag(ChartTypeEx type)
		{
			if (m_GlobalAttributes == null)
				return false;
			return (m_GlobalAttributes.m_dwTypeProp & type) != 0;
		}

		/// <summary>
		/// Makes an adornment the chart's border.
		/// </summary>
		internal void AddAdornment(IAdornment adornment, bool isSerializing)
		{
			XH.Adornment = adornment;
			if (!isSerializing)
				OnAdornmentChanged();
		}

		/// <summary>
		/// Makes an adornment the chart's background.
		/// </summary>
		internal void AddBackAdornment(IAdornment adornment, bool isSerializing)
		{
			if (adornment != null)
				adornment.Host = this;
			XH.BackAdornment = adornment;
			OnSetProp(SetPropFlag.Repaint);
			if (!isSerializing)
				OnAdornmentChanged();
		}

		/// <summary>
		/// Puts a background adornment back (the one an attached adornment replaced).
		/// </summary>
		internal void RestoreBackAdornment(IAdornment back, bool isSerializing)
		{
			AddBackAdornment(back, isSerializing);
		}

		private void OnAdornmentChanged()
		{
			Chart chart = this as Chart;
			if (chart != null)
				chart.OnAdornmentDirty();
		}

		/// <summary>
		/// Brings the chart's layout up to date for printing into rMain, before a docked bar measures itself against it.
		/// </summary>
		internal void UpdateLayout(IGraphicsEx gx, bool bPrint, ref Rectangle rMain)
		{
			// A print rectangle with no area falls back to the screen layout.
			if (rMain.Width <= 0 || rMain.Height <= 0)
				UpdateLayout(gx, bPrint);
			else
				LayoutChart(gx, rMain);
		}

		/// <summary>
		/// Brings the chart's layout up to date on the screen, before a docked bar measures itself against it.
		/// </summary>
		internal void UpdateLayout(IGraphicsEx gx, bool bPrint)
		{
			Rectangle rc = WP.m_rcControl;
			if (rc.Width <= 0 || rc.Height <= 0)
				rc = XH.ClientRect;
			// the first paint: the frame has placed nothing yet, the picture's bounds stand for its client
			if (rc.Width <= 0 || rc.Height <= 0)
				rc = XH.ClientBounds;
			LayoutChart(gx, rc);
		}

		// lays the chart out in rc (the client rectangle the frame leaves), again when rc is not the last one
		private void LayoutChart(IGraphicsEx gx, Rectangle rc)
		{
			if (rc.Width <= 0 || rc.Height <= 0)
				return;
			PrepareData();
			// A rectangle different from the last one marks the layout to be computed again rather
			// than reused.
			if (rc != (Rectangle)WP.m_rcControl)
				WP.m_dwFlags |= ScaleFlags.LogInvalid;
			WP.RenderLayers(gx, false, ref rc, 0);
		}

		/// <summary>
		/// The chart painted into a new bitmap of that size (Chart.ImageSize: ExportSize, or the control's size).
		/// </summary>
		internal Bitmap PaintImage(Size size)
		{
			// Bitmap does not take a zero or negative size, so each side is at least 1 pixel. The
			// caller owns the returned bitmap.
			Bitmap bitmap = new Bitmap(Math.Max(1, size.Width), Math.Max(1, size.Height), PixelFormat.Format32bppArgb);
			using (IGraphicsEx gx = new GraphicsEx(Graphics.FromImage(bitmap)))
				Paint(gx, bitmap.Size);
			return bitmap;
		}

		// IFrameClient: the frame asks the chart

		IDisplayInfo IFrameClient.DisplayInfo
		{
			get { return WP; }
		}

		/// <summary>
		/// The frame's own bar with that ID, taken out of the frame's list (loading puts it back), or a new empty bar.
		/// </summary>
		IBar IFrameClient.CreateKnownBar(int id)
		{
			// The loop returns right after Remove, so the enumeration never goes on over the
			// changed list.
			foreach (object obj in XH.BarList)
			{
				DockableBar bar = obj as DockableBar;
				// Only a bar with the right ID and flag 8 set is taken out of the list; otherwise
				// a new bar is made.
				if (bar != null && bar.ID == id && (bar.Flags & (BarFlags)8) != 0)
				{
					XH.BarList.Remove(bar);
					return bar;
				}
			}
			DockableBar newBar = new DockableBar();
			newBar.ID = id;
			return newBar;
		}

		void IFrameClient.GetAdornmentInfo(ref AdornmentInfo info)
		{
			info.host = this;
			Color back = ChartBackColor;
			// An empty back colour is given to the frame as white.
			info.clrBack = back.IsEmpty ? Color.White : back;
			info.clrExternal = Color.White;
			info.adornmentBack = XH.BackAdornmentObject;
			info.toolBorder = ToolBorder.None;
		}

		// the chart takes the whole client; it is laid out once the bars took their parts (and again after the frame)
		void IFrameClient.LayoutClient(BarLayoutEventArgs e, LayoutClientState state)
		{
			// Before the bars there is no room known yet. The chart is laid out only once the bars
			// have taken their parts.
			if (state == ClientBeforeBars)
				return;
			LayoutChart(e.m_gx, e.m_rect);
		}

		// the plot's background, the axes (interlaced bands, grid lines, ticks, labels, lines), the titles, the series,
		// and in trial the watermark; the chart's own background and border are the frame's
		void IFrameClient.PaintClient(PaintBar paintBar, IGraphicsEx gx, ref Rectangle rClient)
		{
			if (gx == null || rClient.Width <= 0 || rClient.Height <= 0)
				return;
			// The licence is checked before any layout. A chart it does not allow paints only the
			// message.
			if (WL != null && !WL.AllowsChart)
			{
				// a bad or expired licence: its message instead of the chart
				string code;
				string message = string.Format(WF, ic(WP.GetLicenseStatus(WL.ExpirationEvent, out code)), code);
				using (DrawText text = new DrawText(Color.Black, StringAlignment.Center, StringAlignment.Center))
					text.DrawString(gx, XA, message, ref rClient);
				return;
			}
			if (XH.BackAdornmentObject is DevStudioLogo)
				return;	// the promo, with a picture of the chart in it, takes the chart's place
			// each point takes the attributes of the first condition it meets, as the data and the conditions are now
			if (ActiveConditionalAttributes != null)
				ActiveConditionalAttributes.Recalculate();
			LayoutChart(gx, rClient);
			if (Engine3D.Show3D)
			{
				// the turned view (View3D) fits the plot's box, as deep as the series, into the plot
				RECT scene = WP.m_rcChart;
				// The depth is m_zMax when it is positive, otherwise the depth the layout
				// computed.
				Engine3D.SelectView(ref scene, ref scene, 0, WP.m_zMax > 0 ? WP.m_zMax : m_SceneDepth);
			}
			// The current object is saved here and put back at the end, so the caller sees no
			// change from this paint.
			object savedObject = gx.CurrentObject;
			RenderContext vs = new RenderContext((Chart)this, false, true);
			vs.m_gx = gx;
			Rectangle plot = WP.m_rcChart;
			vs.m_rcChart = plot;
			vs.AreaColor = InsideColor;
			vs.m_fontLabels = XA;

			Rectangle control = WP.m_rcControl;
			// the bands around the plot by DockArea (left, top, right, bottom), and the plot: the axes, then the titles use them up
			Rectangle[] sides = new Rectangle[] {
				Rectangle.FromLTRB(control.Left, plot.Top, plot.Left, plot.Bottom),
				Rectangle.FromLTRB(plot.Left, control.Top, plot.Right, plot.Top),
				Rectangle.FromLTRB(plot.Right, plot.Top, control.Right, plot.Bottom),
				Rectangle.FromLTRB(plot.Left, plot.Bottom, plot.Right, control.Bottom),
				plot
			};

			// Cleared between steps, so each step starts with no current object set.
			gx.CurrentObject = null;
			// the page's handlers may paint the plot's background, or the workspace (axes, titles, series), themselves
			Color inside = InsideColor;
			// RaisePaintWorkspace(true) is called first, and the fill is skipped when it returns
			// true. A fully transparent colour or an empty plot also skips the fill.
			if (!((Chart)this).RaisePaintWorkspace(true, gx) && HasTypeFlag(ChartTypeEx.Requires3D) && inside.A != 0 && plot.Width > 0 && plot.Height > 0)
			{
				Brush brush = new SolidBrush(inside);
				vs.FillWall(brush, plot);
				brush.Dispose();
			}
			// True means the page painted the workspace itself. Stripes, axes, constant lines,
			// titles, series and the loop line are then all skipped.
			bool ownWorkspace = ((Chart)this).RaisePaintWorkspace(false, gx);
			if (HasTypeFlag(ChartTypeEx.Requires3D) && !ownWorkspace)
			{
				if (m_Stripes != null)
					m_Stripes.DrawAll(vs);
				m_Axes.DrawAxes(vs, sides, LegendOptions.None);
				gx.CurrentObject = null;
				// the constant lines drawn behind the series (DisableLine), then the others in front of them
				if (m_ConstantLines != null)
					m_ConstantLines.RenderAll(vs, true);
			}
			if (m_Titles != null && m_Titles.Count != 0 && !ownWorkspace)
			{
				m_Titles.LayoutAll(vs, sides);
				gx.CurrentObject = null;
			}

			if (!ownWorkspace)
				PaintSeries(gx);
			// Drawn after the series, so the loop line lies on top of them.
			if (!ownWorkspace)
				PaintLoopPos(gx);
			// The second pass draws the constant lines that go in front of the series.
			if (m_ConstantLines != null && HasTypeFlag(ChartTypeEx.Requires3D) && !ownWorkspace)
				m_ConstantLines.RenderAll(vs, false);

			gx.CurrentObject = null;
			// Drawn last, over everything else. It appears only in trial and never on an exported
			// picture.
			if (WL != null && WL.ExpirationEvent == RenderFlags.Trial && !WL.Exporting)
				WP.DrawWatermark(gx, WatermarkOpacity);
			gx.CurrentObject = savedObject;
		}

		private const LayoutClientState ClientBeforeBars = (LayoutClientState)0;

		// how much the trial watermark shows over the chart
		private const float WatermarkOpacity = 0.3f;

		// IAdornmentHost: the border or the background changed

		void IAdornmentHost.RecalcLayout(bool bRepaint)
		{
			// Margins are always computed again; a repaint is asked for only when bRepaint is set.
			OnSetProp(bRepaint ? SetPropFlag.AllMargins | SetPropFlag.Repaint : SetPropFlag.AllMargins);
		}
	}
}
