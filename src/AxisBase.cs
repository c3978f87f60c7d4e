using System;
using System.Drawing;

using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Internet.Server
{
	/// <summary>
	/// The scale of an axis: its range, steps, scroll view and the mapping between values and pixels.
	/// </summary>
	public abstract class AxisBase : AxisSectionBase, IRequiresDisplayInfo, IPersistable, IDisposable, IAxisBase
	{
		internal Chart m_chart;

		// place in the AxisCollection, built-in primary axis, side, in use (non-zero), value axis (Y data)
		internal int vl;
		internal bool wd;
		internal AxisPosition wb;
		internal int vj;
		internal bool vk;
		internal AxisStyle wj;

		// min and max as set or as collected from the data (vm == double.MaxValue while collecting), and the scale in use
		internal double vm, vn;
		internal double vo, vp;
		// the visible part of the scale (after FL), pixels per unit (0 = the view fills the axis), scroll size and position in pixels
		internal double wg, wh;
		internal double vs;
		internal int vt, vu;
		// view set by code, resize hit by the mouse
		internal bool we, wy;
		private bool zoomed;

		// step and minor step (positive = set by code, negative = computed, 0 = none yet), log base, scale unit, label value
		internal double vq, vr, vv, vw, vx;
		internal short vy;
		internal int vz, wc;

		internal Line wa;
		internal LabelList wl, ws;
		internal ValueFormat wn, m_ValuesFormat;
		internal double[] wt;
		internal IValueCalculator wz;
		internal AxisSectionCollection xa;
		internal IUIObject wk;
		internal Font wr;

		// pane index and the pane's offsets from the near and the far edge of the plot
		internal int wo, wp, wq;

		// the pixel of the view's first value and the signed pixel length to its last value (negative upwards)
		private int pixelStart, pixelLength;
		// the thickness measured by F5 since the last F4
		private int measuredThickness;

		private static Font fallbackFont;

		internal AxisBase() : this(true)
		{
			// an extra axis: a value axis, unused until a series or the code puts it to use
			vj = 0;
		}

		internal AxisBase(bool bYData)
		{
			vk = bYData;
			vj = 1;
			wb = bYData ? AxisPosition.LEFT : AxisPosition.BOTTOM;
			wj = AxisStyle.AUTOSCALE;
			tickMark = TickMark.Outside;
			minorTickMark = TickMark.Inside;
			vm = 0;
			vn = bYData ? 100 : 0;
			vo = vm;
			vp = vn;
			wg = vo;
			wh = vp;
			vw = 1;
			vx = 1;
			m_ValuesFormat = new ValueFormat(this);
			if (!bYData)
			{
				m_ValuesFormat.decimalPlaces = 0;
				m_ValuesFormat.UpdateFormatString(false);
			}
		}

		#region Interfaces

		void IRequiresDisplayInfo.SetDisplayInfo(IDisplayInfo di)
		{
			Attach(di);
			m_chart = display != null ? display.OwnerChart : null;
			RenderHelpers.SetDisplayInfoRecursive(wa, display);
			if (wl != null)
				wl.Attach(display);
			if (ws != null)
				ws.Attach(display);
			RenderHelpers.SetDisplayInfoRecursive(xa, display);
			wz = null;
		}

		void IPersistable.Serialize(bool saving, IPersistBase persist)
		{
			SerializeSettings(saving, persist);
			wj = (AxisStyle)persist.Serialize("Style", wj, AxisStyle.AUTOSCALE);
			if (!saving || (wj & AxisStyle.AUTOSCALE) == 0)
			{
				persist.Serialize("Min", ref vm, 0d);
				persist.Serialize("Max", ref vn, vk ? 100d : 0d);
			}
			double step = vq > 0 ? vq : 0, minorStep = vr > 0 ? vr : 0;
			persist.Serialize("Step", ref step, 0d);
			persist.Serialize("MinorStep", ref minorStep, 0d);
			persist.Serialize("LogBase", ref vv, 0d);
			persist.Serialize("ScaleUnit", ref vw, 1d);
			persist.Serialize("LabelValue", ref vx, 1d);
			persist.Serialize("LabelAngle", ref vy, (short)0);
			persist.Serialize("FirstLabel", ref vz, 0);
			persist.Serialize("Separation", ref wc, 0);
			persist.Serialize("PixPerUnit", ref vs, 0d);
			persist.Serialize("Pane", ref wo, 0);
			wb = (AxisPosition)persist.Serialize("Position", wb, vk ? AxisPosition.LEFT : AxisPosition.BOTTOM);
			wr = (Font)persist.SerializeAsFont("Font", wr, ObjFlags.None);
			wa = (Line)persist.Serialize("Line", wa, "Line", ObjFlags.None);
			m_ValuesFormat = (ValueFormat)persist.Serialize("LabelsFormat", m_ValuesFormat, "ValueFormat", ObjFlags.None);
			wn = (ValueFormat)persist.Serialize("DataFormat", wn, "ValueFormat", ObjFlags.None);
			if (!saving)
			{
				vq = step;
				vr = minorStep;
				if (m_ValuesFormat == null)
					m_ValuesFormat = new ValueFormat(this);
				m_ValuesFormat.owningAxis = this;
				if (wn != null)
					wn.owningAxis = this;
				if (display != null)
					RenderHelpers.SetDisplayInfoRecursive(wa, display);
				wz = null;
				if ((wj & AxisStyle.AUTOSCALE) == 0 || vm != double.MaxValue)
					SetScale(vm, vn);
			}
		}

		void IDisposable.Dispose()
		{
			RenderHelpers.DisposeIfPossible(wr);
			wr = null;
		}

		double IAxisBase.StepBase { get { return vq; } }
		double IAxisBase.MinorStep { get { return vr > 0 ? vr : 0; } }
		double IAxisBase.LabelValue { get { return vx; } }
		int IAxisBase.FirstLabel { get { return vz; } }
		AxisStyle IAxisBase.Style { get { return wj; } }
		bool IAxisBase.Visible { get { return vj != 0; } }
		LineInfo IAxisBase.GridInfo { get { return Grid.lineInfo; } }
		Font IAxisBase.MyFont { get { return ass; } }
		double[] IAxisBase.CustomStepsArray { get { return wt; } }

		string IAxisBase.GetAxisLabel(string label)
		{
			return GetAxisLabel(label);
		}

		string IAxisBase.GetPointLabel(string label, int series, int point)
		{
			return GetPointLabel(label, series, point);
		}

		ILabelList IAxisBase.GetILabelList(out int count)
		{
			if (wl == null || wl.Count == 0)
			{
				count = 0;
				return LabelList.JG();
			}
			count = wl.Count;
			return wl;
		}

		void IAxisBase.GetMinMax(out double min, out double max, bool bView)
		{
			GetMinMax(out min, out max, bView);
		}

		IValueFormat IAxisBase.GetValueFormat(bool bData)
		{
			return EZ(bData);
		}

		#endregion

		#region Properties

		/// <summary>
		/// The lowest value of the scale. Setting it turns the automatic scale off.
		/// </summary>
		public double Min
		{
			get { return IsReversed ? vn : vm; }
			set
			{
				if (IsReversed)
					vn = value;
				else
					vm = value;
				SetUserScale();
			}
		}

		/// <summary>
		/// The highest value of the scale. Setting it turns the automatic scale off.
		/// </summary>
		public double Max
		{
			get { return IsReversed ? vm : vn; }
			set
			{
				if (IsReversed)
					vm = value;
				else
					vn = value;
				SetUserScale();
			}
		}

		/// <summary>
		/// The format of the axis labels.
		/// </summary>
		public ValueFormat LabelsFormat
		{
			get { return m_ValuesFormat; }
		}

		/// <summary>
		/// The font the labels are drawn with: the axis font, or the chart's.
		/// </summary>
		internal Font ass
		{
			get
			{
				if (wr != null)
					return wr;
				if (display != null)
					return ((IDisplayInfo)display).Font;
				if (fallbackFont == null)
					fallbackFont = new Font(FontFamily.GenericSansSerif, 8f);
				return fallbackFont;
			}
		}

		/// <summary>
		/// The margin side the axis takes, as a SetPropFlag/ScaleFlags side bit.
		/// </summary>
		internal int wf
		{
			get { return 1 << Side; }
		}

		/// <summary>
		/// Zoomed by Axis.Zoom; clearing it (Axis.ZoomOff) shows the whole scale again, or the window PixPerUnit and ScrollPosition give.
		/// </summary>
		internal bool ww
		{
			get { return zoomed; }
			set
			{
				zoomed = value;
				if (!value)
				{
					we = false;
					FQ();
				}
			}
		}

		// the side in the chart: in a horizontal chart the left and bottom, the top and right sides trade places
		private int Side
		{
			get
			{
				int side = (int)wb;
				if (display != null && display.m_bHorizontal)
					side = 3 - side;
				return side;
			}
		}

		// the scale runs from its high value to its low one
		private bool IsReversed
		{
			get { return vm != double.MaxValue && vm > vn; }
		}

		#endregion

		#region Style, kind and orientation

		internal bool ET(AxisStyle style)
		{
			return (wj & style) != 0;
		}

		internal void EU(AxisStyle style, bool on, bool notify)
		{
			if (on)
				wj |= style;
			else
				wj &= ~style;
			if (notify && display != null)
				display.NotifySetProp((SetPropFlag)wf | SetPropFlag.SCALE | SetPropFlag.REFRESH);
		}

		/// <summary>
		/// True for the chart's X axis: the category axis, or the axis of the X values.
		/// </summary>
		internal bool FS()
		{
			return !vk;
		}

		/// <summary>
		/// True when the axis runs horizontally (at the top or the bottom of the plot).
		/// </summary>
		internal bool FI()
		{
			int side = Side;
			return side == (int)AxisPosition.TOP || side == (int)AxisPosition.BOTTOM;
		}

		internal bool IsHorz()
		{
			return FI();
		}

		internal bool IsVertical()
		{
			return !FI();
		}

		/// <summary>
		/// True when the values of the axis are the indexes of the categories, each centred in its slot.
		/// </summary>
		internal bool FJ(ViewSettings gr)
		{
			return FS() && display != null && !display.HasValueData;
		}

		/// <summary>
		/// The value in the space the axis is linear in: the logarithm when the axis has a log base.
		/// </summary>
		internal double FL(double value)
		{
			if (vv == 0)
				return value;
			return Math.Log(Math.Max(value, double.Epsilon), vv);
		}

		// the inverse of FL
		private double FromLinear(double value)
		{
			if (vv == 0)
				return value;
			return Math.Pow(vv, value);
		}

		/// <summary>
		/// n is 0 when a date axis steps through time (TimeScaler), 1 when its values are category indexes.
		/// </summary>
		internal void FD(out int n)
		{
			n = (FS() && display != null && !display.OwnerChart.VN.xArray.HasData) ? 1 : 0;
		}

		#endregion

		#region Scale

		/// <summary>
		/// Forgets the collected min and max before the data is scanned again.
		/// </summary>
		internal void ResetScale()
		{
			vm = double.MaxValue;
			vn = double.MinValue;
		}

		/// <summary>
		/// Widens the collected min and max of an automatic scale to take in a value.
		/// </summary>
		internal void EY(double value)
		{
			if ((wj & AxisStyle.AUTOSCALE) == 0 || double.IsNaN(value) || double.IsInfinity(value) || ChartData.IsHiddenValue(value))
				return;
			if (IsReversed)
			{
				if (value > vm)
					vm = value;
				if (value < vn)
					vn = value;
			}
			else
			{
				if (value < vm)
					vm = value;
				if (value > vn)
					vn = value;
			}
		}

		/// <summary>
		/// Swaps the ends of the scale (Inverted changed).
		/// </summary>
		internal void EX()
		{
			double d = vm; vm = vn; vn = d;
			d = vo; vo = vp; vp = d;
			d = wg; wg = wh; wh = d;
		}

		/// <summary>
		/// The automatic scale: nice min, max and steps around the collected data.
		/// </summary>
		internal void F8()
		{
			double lo = vm, hi = vn;
			if (lo == double.MaxValue || hi == double.MinValue)
			{
				// nothing collected: the categories start at 0 (ChartDisplayInfo.ComputeAxisBounds spans the points)
				if (!vk)
				{
					SetScale(0, 0);
					return;
				}
				lo = 0;
				hi = 100;
			}
			else if (lo > hi)
			{
				double d = lo; lo = hi; hi = d;
			}

			IValueCalculator calc = Calculator();
			double step;
			if (vv != 0)
			{
				if (hi <= 0)
				{
					lo = 1;
					hi = vv;
				}
				else if (lo <= 0)
					lo = Math.Pow(vv, Math.Floor(FL(hi)) - 1);
				double l = Math.Floor(FL(lo) + 1e-9), h = Math.Ceiling(FL(hi) - 1e-9);
				if (h <= l)
					h = l + 1;
				lo = FromLinear(l);
				hi = FromLinear(h);
				step = 1;
			}
			else
			{
				calc.Normalize(ref lo, ref hi);
				bool b1, b2;
				double start = lo;
				step = Math.Abs(calc.ComputeRange(0, hi - lo, out b1, out b2, ref start));
				if (calc.DataDriven || step == 0)
					step = LinearScaler.NiceStep(hi - lo, 10);
			}
			if (vq <= 0)
				vq = -step;
			if (vr <= 0)
				vr = -MinorStepOf(Math.Abs(vq));

			if ((wj & AxisStyle.INVERTED) != 0)
				SetScale(hi, lo);
			else
				SetScale(lo, hi);
		}

		// makes [min, max] the scale in use and keeps the view inside it
		private void SetScale(double min, double max)
		{
			vm = min;
			vn = max;
			vo = min;
			vp = max;
			if (!we)
				FQ();
			else
				ClampView();
		}

		// Min or Max set by code
		private void SetUserScale()
		{
			wj &= ~AxisStyle.AUTOSCALE;
			if (vm == double.MaxValue || vn == double.MinValue)
				return;
			if (vq <= 0 && vv == 0)
			{
				vq = -LinearScaler.NiceStep(vn - vm, 10);
				if (vr <= 0)
					vr = -MinorStepOf(Math.Abs(vq));
			}
			SetScale(vm, vn);
			if (display != null)
				display.NotifySetProp((SetPropFlag)wf | SetPropFlag.SCALE | SetPropFlag.REFRESH);
		}

		private void ClampView()
		{
			double lo = FL(vo), hi = FL(vp);
			double min = Math.Min(lo, hi), max = Math.Max(lo, hi);
			wg = Math.Max(min, Math.Min(max, wg));
			wh = Math.Max(min, Math.Min(max, wh));
			if (wg == wh)
			{
				wg = lo;
				wh = hi;
				we = false;
			}
		}

		/// <summary>
		/// The view from the scroll position: a window of the axis length at PixPerUnit, or the whole scale.
		/// </summary>
		internal void FQ()
		{
			double lo = FL(vo), hi = FL(vp);
			int len = Math.Abs(pixelLength);
			double total = Math.Abs(hi - lo);
			if (vs <= 0 || len == 0 || len / vs >= total)
			{
				wg = lo;
				wh = hi;
				if (vs > 0 && len != 0)
					vt = vu = 0;
				return;
			}
			double dir = hi >= lo ? 1 : -1;
			vt = (int)Math.Round(total * vs);
			vu = Math.Max(0, Math.Min(vu, vt - len));
			wg = lo + dir * vu / vs;
			wh = wg + dir * len / vs;
		}

		/// <summary>
		/// The range of the axis, low value first: the visible part with bView, else the whole scale.
		/// </summary>
		internal void GetMinMax(out double min, out double max, bool bView)
		{
			double a, b;
			if (bView)
			{
				a = FromLinear(wg);
				b = FromLinear(wh);
			}
			else
			{
				a = vo;
				b = vp;
			}
			min = Math.Min(a, b);
			max = Math.Max(a, b);
		}

		/// <summary>
		/// The calculator of the steps (ScaleFactory's choice, made again when the axis or its format changed).
		/// </summary>
		internal IValueCalculator Calculator()
		{
			if (wt != null)
			{
				if (!(wz is CustomStepScale))
					wz = new CustomStepScale(this);
			}
			else if (display != null)
				wz = ScaleFactory.Create(this);
			else if (wz == null || wz is CustomStepScale)
				wz = new LinearScaler(this, null, null);
			return wz;
		}

		// the minor step of a major step: a quarter of a 2, a fifth of a 1 or a 5
		private static double MinorStepOf(double step)
		{
			if (step <= 0)
				return 0;
			double mantissa = step / Math.Pow(10, Math.Floor(Math.Log10(step) + 1e-9));
			return Math.Abs(mantissa - 2) < 1e-6 ? step / 4 : step / 5;
		}

		// the automatic step for a span of the linear space shown on `pixels` pixels, labels `spacing` pixels apart at least
		private double AutoStep(IValueCalculator calc, double span, int pixels, int spacing)
		{
			span = Math.Abs(span);
			int maxSteps = Math.Max(1, pixels / Math.Max(1, spacing));
			if (vv != 0)
				return Math.Max(1, Math.Ceiling(span / maxSteps));
			if (FS() && display != null && !display.HasValueData && !calc.DataDriven)
			{
				// categories: every one, or every n-th
				return Math.Max(1, Math.Ceiling(span / maxSteps - 1e-9));
			}
			TimeScaler time = calc as TimeScaler;
			if (time != null)
				return time.NiceStep(span, Math.Min(maxSteps, 10));
			return Math.Max(LinearScaler.NiceStep(span, 10), LinearScaler.NiceStep(span, maxSteps));
		}

		/// <summary>
		/// The step for an axis drawn on `pixels` pixels (a gallery that draws its own axis, as the radar).
		/// </summary>
		internal void CalculateStep(PaintMarkBase paint, int pixels)
		{
			if (vq > 0)
				return;
			double min, max;
			GetMinMax(out min, out max, true);
			vq = -AutoStep(Calculator(), FL(max) - FL(min), pixels, ass.Height * 2);
			if (vr <= 0)
				vr = -MinorStepOf(Math.Abs(vq));
		}

		void IAxisBase.CalculateStep(PaintMarkBase paint, int pixels)
		{
			CalculateStep(paint, pixels);
		}

		/// <summary>
		/// Steps, view, scroll size and pixels per unit for the layout; adr is the axis length in pixels, 0 for the plot's.
		/// </summary>
		internal void EW(ViewSettings gr, int adr)
		{
			Place(adr);
			int len = Math.Abs(pixelLength);
			if (len == 0)
				return;

			double lo = FL(vo), hi = FL(vp);
			if (vs > 0)
				FQ();
			else
			{
				if (!we)
				{
					wg = lo;
					wh = hi;
				}
				else
					ClampView();
				double total = Math.Abs(hi - lo), view = Math.Abs(wh - wg);
				if (view > 0 && view < total)
				{
					vt = (int)Math.Round(total * len / view);
					vu = (int)Math.Round(Math.Abs(wg - lo) * len / view);
				}
				else
					vt = vu = 0;
			}

			if (vq <= 0 || vr <= 0)
			{
				IValueCalculator calc = Calculator();
				int spacing = LabelSpacing(gr);
				if (vq <= 0)
					vq = -AutoStep(calc, wh - wg, len, spacing);
				if (vr <= 0)
					vr = -(FS() && !display.HasValueData ? 1 : MinorStepOf(Math.Abs(vq)));
			}
		}

		// the pixels a label needs along the axis
		private int LabelSpacing(ViewSettings gr)
		{
			Font font = ass;
			int height = font.Height;
			if (!FI() || vy == 90 || vy == 270)
				return height * 2;
			string a = FormatLabel(FromLinear(wg)), b = FormatLabel(FromLinear(wh));
			float width;
			IGraphicsEx gx = gr != null ? gr.m_gx : null;
			if (gx != null)
				width = Math.Max(gx.MeasureString(a, font).Width, gx.MeasureString(b, font).Width);
			else
				width = Math.Max(a.Length, b.Length) * height * 0.6f;
			return (int)Math.Ceiling(width) + height;
		}

		#endregion

		#region Pixels

		// the pixels of the axis from the plot rectangle: adr is its length, 0 for the plot's extent
		private void Place(int adr)
		{
			if (display == null)
				return;
			RECT rc = display.m_rcChart;
			if (FI())
			{
				int inset = vk ? wp : 0;
				pixelStart = rc.left + inset;
				pixelLength = adr > 0 ? adr : Math.Max(0, rc.right - rc.left - inset - (vk ? wq : 0));
			}
			else
			{
				int inset = vk ? wp : 0;
				pixelStart = rc.bottom - inset;
				pixelLength = -(adr > 0 ? adr : Math.Max(0, rc.bottom - rc.top - inset - (vk ? wq : 0)));
			}
		}

		/// <summary>
		/// Places the axis on the plot (adr: the axis length in pixels, 0 for the plot's).
		/// </summary>
		internal void FR(int adr)
		{
			Place(adr);
		}

		/// <summary>
		/// Settles the mapping between values and pixels once the view is known.
		/// </summary>
		internal void F3(int adr)
		{
			Place(adr);
			if (wg == wh)
			{
				wg = FL(vo);
				wh = FL(vp);
			}
		}

		/// <summary>
		/// The pixel where a value of the axis is drawn.
		/// </summary>
		public int ValueToPixel(double value)
		{
			double span = wh - wg;
			if (span == 0 || pixelLength == 0)
				return pixelStart;
			double px = pixelStart + (FL(value) - wg) * pixelLength / span;
			if (px > int.MaxValue / 2)
				return int.MaxValue / 2;
			if (px < int.MinValue / 2)
				return int.MinValue / 2;
			return (int)Math.Round(px);
		}

		/// <summary>
		/// The value of the axis at a pixel.
		/// </summary>
		public double PixelToValue(int pixel)
		{
			if (pixelLength == 0)
				return FromLinear(wg);
			return FromLinear(wg + (pixel - pixelStart) * (wh - wg) / pixelLength);
		}

		#endregion

		#region Labels and formats

		/// <summary>
		/// The format of the values: the data format (when set and bData) or the labels format.
		/// </summary>
		internal ValueFormat EZ(bool bData)
		{
			return (bData && wn != null) ? wn : m_ValuesFormat;
		}

		internal ValueFormat GetLabelConverter(bool bData)
		{
			return EZ(bData);
		}

		/// <summary>
		/// A format of the axis changed: the calculator may change kind (dates, numbers), the labels and margins change.
		/// </summary>
		internal void AxisPropertiesChanged(bool recalc, bool formatSymbolChanged)
		{
			if (display == null)
				return;
			wz = null;
			if (recalc)
			{
				SetPropFlag flags = SetPropFlag.SCALE | SetPropFlag.LABELS | SetPropFlag.REFRESH | (SetPropFlag)wf;
				display.NotifySetProp(flags);
			}
		}

		// the label text of a value: divided by the scale unit, in the labels format
		internal string FormatLabel(double value)
		{
			if (vw != 0 && vw != 1)
				value /= vw;
			return Calculator().FormatValue(value, m_ValuesFormat);
		}

		internal string GetAxisLabel(string label)
		{
			return GetAxisLabelX(label);
		}

		internal string GetPointLabel(string label, int series, int point)
		{
			return GetPointLabelX(label, series, point);
		}

		/// <summary>
		/// The label an axis step is drawn with; Axis lets the chart's event change it.
		/// </summary>
		protected virtual string GetAxisLabelX(string label)
		{
			return label;
		}

		/// <summary>
		/// The label of a point; Axis lets the chart's event change or hide (null) it.
		/// </summary>
		protected virtual string GetPointLabelX(string label, int series, int point)
		{
			return label;
		}

		/// <summary>
		/// The size of the widest value of the axis in the font (the data editor's cells).
		/// </summary>
		internal Size FH(IGraphicsEx gx, Font font, bool bData)
		{
			ValueFormat format = EZ(bData);
			double unit = (vw != 0) ? vw : 1;
			Size size = Size.Empty;
			foreach (double v in new double[] { vo, vp, vm, vn })
			{
				if (v == double.MaxValue || v == double.MinValue)
					continue;
				Size sz = gx.MeasureString(format.FormatNumber(v / unit), font).ToSize();
				size.Width = Math.Max(size.Width, sz.Width + 1);
				size.Height = Math.Max(size.Height, sz.Height);
			}
			return size;
		}

		/// <summary>
		/// Brings the custom labels object up to date with the chart.
		/// </summary>
		internal void FZ()
		{
			RenderHelpers.SetDisplayInfoRecursive(wk, display);
		}

		#endregion

		#region Layout and painting

		/// <summary>
		/// Starts a new margin measurement.
		/// </summary>
		internal void F4(bool bForce)
		{
			measuredThickness = 0;
		}

		/// <summary>
		/// Grows the margin of the axis's side (rcMargins: X left, Y top, Width right, Height bottom) to hold its ticks and labels.
		/// </summary>
		internal void F5(IGraphicsEx gx, ref Rectangle rcMargins, ref SetPropFlag changed)
		{
			if (vj == 0)
				return;
			int thickness = MeasureThickness(gx);
			if (thickness <= measuredThickness)
				return;
			measuredThickness = thickness;
			switch ((AxisPosition)Side)
			{
				case AxisPosition.LEFT:
					if (thickness > rcMargins.X) { rcMargins.X = thickness; changed |= (SetPropFlag)wf; }
					break;
				case AxisPosition.TOP:
					if (thickness > rcMargins.Y) { rcMargins.Y = thickness; changed |= (SetPropFlag)wf; }
					break;
				case AxisPosition.RIGHT:
					if (thickness > rcMargins.Width) { rcMargins.Width = thickness; changed |= (SetPropFlag)wf; }
					break;
				default:
					if (thickness > rcMargins.Height) { rcMargins.Height = thickness; changed |= (SetPropFlag)wf; }
					break;
			}
		}

		// ticks, labels and gaps across the axis
		private int MeasureThickness(IGraphicsEx gx)
		{
			Font font = ass;
			int tick = (tickMark & TickMark.Outside) != 0 ? 4 : 0;
			if (display != null)
				tick = display.XScrToPrn(tick);
			int gap = display != null ? display.XScrToPrn(2) : 2;

			Size text = Size.Empty;
			if (wl != null && wl.Count != 0)
			{
				bool any;
				text = wl.GetTextExtent(gx, font, false, out any);
			}
			else
			{
				double min, max;
				GetMinMax(out min, out max, false);
				foreach (double v in new double[] { min, max, (min + max) / 2 })
				{
					Size sz = gx.MeasureString(FormatLabel(v), font).ToSize();
					text.Width = Math.Max(text.Width, sz.Width);
					text.Height = Math.Max(text.Height, sz.Height);
				}
			}

			double angle = vy * Math.PI / 180;
			double cos = Math.Abs(Math.Cos(angle)), sin = Math.Abs(Math.Sin(angle));
			int across;
			if (FI())
				across = (int)Math.Ceiling(text.Width * sin + text.Height * cos);
			else
				across = (int)Math.Ceiling(text.Width * cos + text.Height * sin);
			if ((wj & AxisStyle.STAGGERED) != 0 && FI())
				across *= 2;
			return tick + gap + across + gap;
		}

		/// <summary>
		/// Paints the axis (line, ticks, labels, gridlines, interlaced bands, sections) or, with LegendOptions.ALLAXIS, tells the part hit.
		/// </summary>
		internal LegendOptions FV(ViewSettings gr, Rectangle[] rcPane, ref SetPropFlag flags, LegendOptions element, out AxisSection section)
		{
			throw new NotImplementedException("axis painting: J5");
		}

		#endregion
	}
}
