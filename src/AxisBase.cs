using System;
using System.Collections.Generic;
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

		// min and max as set or as collected from the data (minValue == double.MaxValue while collecting), and the scale in use
		internal double vm, vn;
		internal double vo, vp;
		// the visible part of the scale (after ToLinear), pixels per unit (0 = the view fills the axis), scroll size and position in pixels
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
		// the thickness measured by GrowMargins since the last StartMeasure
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
			persist.Serialize("LabelAngle", ref vy, 0);
			persist.Serialize("FirstLabel", ref vz, 0);
			persist.Serialize("Separation", ref wc, 0);
			persist.Serialize("PixPerUnit", ref vs, 0d);
			persist.Serialize("Pane", ref wo, 0);
			wb = (AxisPosition)persist.Serialize("Position", wb, vk ? AxisPosition.LEFT : AxisPosition.BOTTOM);
			wr = (Font)persist.SerializeAsFont("Font", wr, ObjFlags.None);
			wa = (Line)persist.Serialize("Line", wa, "Line", ObjFlags.None);
			m_ValuesFormat = (ValueFormat)persist.Serialize("LabelsFormat", m_ValuesFormat, "ValueFormat", ObjFlags.None);
			wn = (ValueFormat)persist.Serialize("DataFormat", wn, "ValueFormat", ObjFlags.None);
			if ((persist.FileMask & ChartCore.NoData) == 0)
			{
				if (wl == null)
					wl = new LabelList(display, FS());
				wl.Serialize(saving, persist, "Labels");
			}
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
			get { return vm != double.MaxValue && (wj & AxisStyle.INVERTED) != 0; }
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

		// the inverse of ToLinear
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
			n = (FS() && display != null && !display.OwnerChart.m_VisualData.xArray.HasData) ? 1 : 0;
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
					if (display == null || display.OwnerChart.m_Axes == null || display.OwnerChart.PrimaryXAxis != this)
					{
						SetScale(0, 0);
						return;
					}
					// the view set on the categories stays
					vm = vn = 0;
					display.ComputeAxisBounds();
					if (!we)
						FQ();
					else
						ClampView();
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
		/// Steps, view, scroll size and pixels per unit for the layout; axisLength in pixels, 0 for the plot's.
		/// </summary>
		internal void EW(ViewSettings gr, int axisLength)
		{
			Place(axisLength);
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
			{
				width = Math.Max(gx.MeasureString(a, font).Width, gx.MeasureString(b, font).Width);
				if (wl != null && wl.Count != 0)
				{
					bool any;
					width = Math.Max(width, wl.GetTextExtent(gx, font, false, out any).Width);
				}
			}
			else
				width = Math.Max(a.Length, b.Length) * height * 0.6f;
			return (int)Math.Ceiling(width) + height;
		}

		#endregion

		#region Pixels

		// the pixels of the axis from the plot rectangle, axisLength long (0 for the plot's extent)
		private void Place(int axisLength)
		{
			if (display == null)
				return;
			RECT rc = display.m_rcChart;
			if (FI())
			{
				int inset = vk ? wp : 0;
				pixelStart = rc.left + inset;
				pixelLength = axisLength > 0 ? axisLength : Math.Max(0, rc.right - rc.left - inset - (vk ? wq : 0));
			}
			else
			{
				int inset = vk ? wp : 0;
				pixelStart = rc.bottom - inset;
				pixelLength = -(axisLength > 0 ? axisLength : Math.Max(0, rc.bottom - rc.top - inset - (vk ? wq : 0)));
			}
		}

		/// <summary>
		/// Places the axis on the plot (axisLength in pixels, 0 for the plot's).
		/// </summary>
		internal void FR(int axisLength)
		{
			Place(axisLength);
		}

		/// <summary>
		/// Settles the mapping between values and pixels once the view is known.
		/// </summary>
		internal void F3(int axisLength)
		{
			Place(axisLength);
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
			section = null;
			if (vj == 0 || display == null || gr == null || gr.m_gx == null)
				return 0;
			IGraphicsEx gx = gr.m_gx;
			int side = Side;
			Rectangle plot = display.m_rcChart;
			bool hasBand = rcPane != null && rcPane.Length > side;
			Rectangle band = hasBand ? rcPane[side] : SideBand(plot, display.m_rcControl, side);
			int thickness = MeasureThickness(gx);
			flags |= (SetPropFlag)wf;

			// the axis line lies on the edge of the side's band next to the plot; the axis takes its thickness of the band
			int lineAt = InnerEdge(band, side);
			int a0 = Math.Min(pixelStart, pixelStart + pixelLength), a1 = Math.Max(pixelStart, pixelStart + pixelLength);
			if (hasBand)
				rcPane[side] = ShrinkBand(band, side, thickness);

			if ((element & LegendOptions.ALLAXIS) != 0)
			{
				// the axis is hit when its strip reaches the detection pixel
				if (!gr.m_bDetecting || gr.m_bmpDetect == null)
					return 0;
				gr.ResetDetect();
				gx.FillRectangle(gr.m_brushFill != null ? gr.m_brushFill : Brushes.Black, AxisStrip(side, lineAt, thickness, a0, a1));
				return gr.DetectCheck() ? LegendOptions.SCROLLBAR : 0;
			}
			display.OwnerChart.RaisePaintAxis(this);
			PaintAxis(gr, gx, plot, side, lineAt, a0, a1, out section);
			return 0;
		}

		// a tick of the axis: its value in the linear space (ToLinear) and as the axis shows it, its pixel, and the label of a major one
		private struct Tick
		{
			internal double linear;
			internal double value;
			internal int pixel;
			internal bool major;
			internal string label;
		}

		// interlaced bands, then for each tick in increasing order its grid line, tick mark and label (in the section
		// it falls in), then the axis line
		private void PaintAxis(ViewSettings gr, IGraphicsEx gx, Rectangle plot, int side, int lineAt, int a0, int a1, out AxisSection section)
		{
			section = null;
			RenderContext ctx = gr as RenderContext;
			bool horz = side == (int)AxisPosition.TOP || side == (int)AxisPosition.BOTTOM;
			int dir = (side == (int)AxisPosition.LEFT || side == (int)AxisPosition.TOP) ? -1 : 1;
			List<Tick> ticks = ComputeTicks();

			// only the axis line and the labels are parts of the image map
			object savedObject = gx.CurrentObject;
			gx.CurrentObject = null;
			if ((wj & AxisStyle.INTERLACE) != 0)
				PaintInterlace(gr, plot, ticks, horz, a0, a1);

			Font font0 = ass;
			DrawText dt0 = new DrawText(display.GetElementColor(ElementColor.AxisText, textColor), StringAlignment.Center, StringAlignment.Center);
			Color alternate0 = display.GetElementColor(ElementColor.AxisAlternateColor, alternateColor);
			Pen linePen = CreateLinePen(wa, ElementColor.AxisGridLines);
			Pen gridPen = CreateLinePen(gridLine, ElementColor.Grid);
			Pen minorPen = CreateLinePen(minorGridLine, ElementColor.Grid);
			int tickLen = display.XScrToPrn(4), minorLen = display.XScrToPrn(2), gap = display.XScrToPrn(2);
			int labelAt = lineAt + dir * (((tickMark & TickMark.Outside) != 0 ? tickLen : 0) + gap);
			bool staggered = (wj & AxisStyle.STAGGERED) != 0 && horz;
			bool sections = xa != null && xa.Count != 0 && ctx != null;
			if (sections)
				xa.Initialize(this, false);
			int row = 0;
			foreach (Tick tick in ticks)
			{
				Font font = font0;
				DrawText dt = dt0;
				bool grid = tick.major ? gridlines : minorGridlines;
				Pen pen = tick.major ? gridPen : minorPen;
				TickMark tm = tick.major ? tickMark : minorTickMark;
				Color alternate = alternate0;
				AxisSection inSection = null;
				if (sections)
				{
					inSection = xa.FindSection(ctx, tick.major, tick.value, ref font, ref dt, ref grid, ref pen, ref tm, ref alternate);
					if (inSection != null)
						section = inSection;
					gx.CurrentObject = null;
				}
				int p = tick.pixel;
				if (grid)
				{
					if (horz)
						gr.WallLine(pen, p, plot.Top, p, plot.Bottom - 1);
					else
						gr.WallLine(pen, plot.Left, p, plot.Right - 1, p);
				}
				int len = tick.major ? tickLen : minorLen;
				if ((tm & TickMark.Outside) != 0)
					DrawTick(gr, linePen, horz, p, lineAt, lineAt + dir * len);
				if ((tm & TickMark.Inside) != 0)
					DrawTick(gr, linePen, horz, p, lineAt, lineAt - dir * len);
				if (tick.major && tick.label != null && tick.label.Length != 0)
				{
					if (inSection != null)
						gx.CurrentObject = inSection;
					else
						gx.CurrentObject = new AxisLinkWrapper(this, new LabelValuePair(tick.label, tick.value));
					int offset = staggered && (row & 1) != 0 ? font.Height : 0;
					// in the turned view the label goes where the view shows the axis' front edge
					Point at = horz ? gr.Front(p, labelAt + dir * offset) : gr.Front(labelAt + dir * offset, p);
					DrawLabel(gx, tick.label, font, dt.Color, side, horz ? at.X : at.Y, horz ? at.Y : at.X);
					gx.CurrentObject = null;
					row++;
				}
			}
			if (sections)
				xa.Release();

			gx.CurrentObject = this;
			DrawTick(gr, linePen, !horz, lineAt, a0, a1);
			gx.CurrentObject = savedObject;

			dt0.Dispose();
			linePen.Dispose();
			gridPen.Dispose();
			minorPen.Dispose();
		}

		// the ticks in the view, low to high: categories (labelled every step from FirstLabel), or the steps of the scale
		// with the minor steps between them
		private List<Tick> ComputeTicks()
		{
			List<Tick> ticks = new List<Tick>();
			double lo = Math.Min(wg, wh), hi = Math.Max(wg, wh);
			if (double.IsNaN(lo) || double.IsNaN(hi) || double.IsInfinity(hi - lo))
				return ticks;

			if (FS() && !display.HasValueData)
			{
				int points = display.OwnerChart.m_VisualData.pointCount;
				double first = Math.Min(vo, vp) + 0.5;
				int every = Math.Max(1, (int)Math.Round(Math.Abs(vq)));
				int start = Math.Max(0, (int)Math.Ceiling(lo - first - 1e-9));
				int end = Math.Min(points - 1, (int)Math.Floor(hi - first + 1e-9));
				for (int i = start; i <= end; i++)
				{
					int k = i - vz;
					Tick tick = NewTick(first + i, k >= 0 && k % every == 0);
					if (tick.major)
					{
						string label = wl != null ? wl[i] : null;
						if (label == null || label.Length == 0)
							label = FormatLabel(tick.value + display.OwnerChart.m_ChartData.dataOffset);
						tick.label = GetAxisLabel(label);
					}
					ticks.Add(tick);
				}
				return ticks;
			}
			if (hi <= lo)
				return ticks;

			IValueCalculator calc = Calculator();
			double step = Math.Abs(vq);
			if (step == 0 || double.IsNaN(step))
				step = LinearScaler.NiceStep(hi - lo, 10);
			double origin = Math.Min(FL(vo), FL(vp));
			double eps = (hi - lo) * 1e-9;
			bool changed = false;
			double v = lo + calc.ComputeStep(true, lo, origin, step, ref changed);
			double limit = hi - v, offset = 0, result = v;
			List<double> majors = new List<double>();
			for (int guard = 0; guard < 1000 && v <= hi + eps; guard++)
			{
				majors.Add(v);
				bool bLabel, bInside;
				double inc = calc.ComputeRange(offset, limit, out bLabel, out bInside, ref result);
				if (!bInside || !(inc > 0))
					break;
				offset += inc;
				double next = calc.DataDriven ? result : LinearScaler.Snap(v + inc, inc);
				if (!(next > v))
					break;
				v = next;
				result = v;
			}

			List<double> minors = new List<double>();
			double minor = Math.Abs(vr);
			bool wantMinors = minorTickMark != TickMark.NONE || minorGridlines || (xa != null && xa.Count != 0);
			if (wantMinors && vv == 0 && minor > 0 && minor < step && (hi - lo) / minor < 2000)
			{
				for (double m = origin + RenderHelpers.CeilingWithTolerance((lo - origin) / minor) * minor; m <= hi + eps; m += minor)
				{
					double value = LinearScaler.Snap(m, minor);
					bool onMajor = false;
					foreach (double major in majors)
					{
						if (Math.Abs(major - value) < minor * 1e-6)
						{
							onMajor = true;
							break;
						}
					}
					if (!onMajor)
						minors.Add(value);
				}
			}

			int iMajor = 0, iMinor = 0;
			while (iMajor < majors.Count || iMinor < minors.Count)
			{
				if (iMinor >= minors.Count || (iMajor < majors.Count && majors[iMajor] <= minors[iMinor]))
				{
					Tick tick = NewTick(majors[iMajor], true);
					string label = wl != null ? wl[iMajor] : null;
					if (label == null || label.Length == 0)
						label = FormatLabel(tick.value);
					tick.label = GetAxisLabel(label);
					ticks.Add(tick);
					iMajor++;
				}
				else
					ticks.Add(NewTick(minors[iMinor++], false));
			}
			return ticks;
		}

		private Tick NewTick(double linear, bool major)
		{
			Tick tick;
			tick.linear = linear;
			tick.value = FromLinear(linear);
			tick.pixel = PixelOf(linear);
			tick.major = major;
			tick.label = null;
			return tick;
		}

		// the pixel of a value of the linear space
		private int PixelOf(double linear)
		{
			double span = wh - wg;
			if (span == 0 || pixelLength == 0)
				return pixelStart;
			return (int)Math.Round(pixelStart + (linear - wg) * pixelLength / span);
		}

		// every other band between the major ticks (the slots of the labelled categories), across the plot
		private void PaintInterlace(ViewSettings gr, Rectangle plot, List<Tick> ticks, bool horz, int a0, int a1)
		{
			List<double> majors = new List<double>();
			foreach (Tick tick in ticks)
			{
				if (tick.major)
					majors.Add(tick.linear);
			}
			bool categories = FS() && !display.HasValueData;
			int every = Math.Max(1, (int)Math.Round(Math.Abs(vq)));
			Brush brush = new SolidBrush(display.GetElementColor(ElementColor.AxisAlternateColor, alternateColor));
			for (int k = 1; k < majors.Count + (categories ? 0 : -1); k += 2)
			{
				double from = categories ? majors[k] - 0.5 : majors[k];
				double to = categories ? from + every : majors[k + 1];
				int p0 = Math.Max(a0, Math.Min(PixelOf(from), PixelOf(to)));
				int p1 = Math.Min(a1, Math.Max(PixelOf(from), PixelOf(to)));
				if (p1 <= p0)
					continue;
				if (horz)
					gr.FillWall(brush, new Rectangle(p0, plot.Top, p1 - p0, plot.Height));
				else
					gr.FillWall(brush, new Rectangle(plot.Left, p0, plot.Width, p1 - p0));
			}
			brush.Dispose();
		}

		// a pen for a line setting, in the element's colour when the line has none of its own
		private Pen CreateLinePen(Line line, ElementColor elem)
		{
			Color color = display.GetElementColor(elem, line != null ? line.lineInfo.Color : Color.Empty);
			return line != null ? line.lineInfo.CreatePen(color) : new Pen(color);
		}

		// a line across the axis at pixel, from `from` to `to` (in the turned view at the front of the plot's box)
		private static void DrawTick(ViewSettings gr, Pen pen, bool horz, int pixel, int from, int to)
		{
			Point a = horz ? gr.Front(pixel, from) : gr.Front(from, pixel), b = horz ? gr.Front(pixel, to) : gr.Front(to, pixel);
			gr.m_gx.DrawLine(pen, a.X, a.Y, b.X, b.Y);
		}

		// a label beside the tick at pixel, starting at `at` across the axis (away from the plot), turned by LabelAngle
		private void DrawLabel(IGraphicsEx gx, string text, Font font, Color color, int side, int pixel, int at)
		{
			SizeF size = gx.MeasureString(text, font);
			float w = size.Width, h = size.Height;
			bool turned = vy != 0;
			RectangleF r;
			switch ((AxisPosition)side)
			{
				case AxisPosition.LEFT:
					r = new RectangleF(at - w, pixel - h / 2, w, h);
					break;
				case AxisPosition.RIGHT:
					r = new RectangleF(at, pixel - h / 2, w, h);
					break;
				case AxisPosition.TOP:
					r = turned ? new RectangleF(pixel, at - h / 2, w, h) : new RectangleF(pixel - w / 2, at - h, w, h);
					break;
				default:
					r = turned ? new RectangleF(pixel - w, at - h / 2, w, h) : new RectangleF(pixel - w / 2, at, w, h);
					break;
			}
			StringFormat format = new StringFormat(StringFormatFlags.NoWrap | StringFormatFlags.NoClip);
			Brush brush = new SolidBrush(color);
			bool horz = side == (int)AxisPosition.TOP || side == (int)AxisPosition.BOTTOM;
			if (turned)
				gx.DrawStringAngle(text, font, brush, r, format, -vy, horz ? new PointF(pixel, at) : new PointF(at, pixel));
			else
				gx.DrawString(text, font, brush, r, format);
			brush.Dispose();
			format.Dispose();
		}

		// the band of a side between the control and the plot
		private static Rectangle SideBand(Rectangle plot, Rectangle control, int side)
		{
			switch ((AxisPosition)side)
			{
				case AxisPosition.LEFT:
					return Rectangle.FromLTRB(control.Left, plot.Top, plot.Left, plot.Bottom);
				case AxisPosition.TOP:
					return Rectangle.FromLTRB(plot.Left, control.Top, plot.Right, plot.Top);
				case AxisPosition.RIGHT:
					return Rectangle.FromLTRB(plot.Right, plot.Top, control.Right, plot.Bottom);
				default:
					return Rectangle.FromLTRB(plot.Left, plot.Bottom, plot.Right, control.Bottom);
			}
		}

		// the line of the band next to the plot (the plot's right and bottom edges are outside it)
		private static int InnerEdge(Rectangle band, int side)
		{
			switch ((AxisPosition)side)
			{
				case AxisPosition.LEFT:
					return band.Right - 1;
				case AxisPosition.TOP:
					return band.Bottom - 1;
				case AxisPosition.RIGHT:
					return band.Left;
				default:
					return band.Top;
			}
		}

		// what is left of the band once the axis took its thickness next to the plot
		private static Rectangle ShrinkBand(Rectangle band, int side, int thickness)
		{
			switch ((AxisPosition)side)
			{
				case AxisPosition.LEFT:
					band.Width = Math.Max(0, band.Width - thickness);
					break;
				case AxisPosition.TOP:
					band.Height = Math.Max(0, band.Height - thickness);
					break;
				case AxisPosition.RIGHT:
					thickness = Math.Min(thickness, band.Width);
					band.X += thickness;
					band.Width -= thickness;
					break;
				default:
					thickness = Math.Min(thickness, band.Height);
					band.Y += thickness;
					band.Height -= thickness;
					break;
			}
			return band;
		}

		// the strip the axis covers: its thickness out from the line, along its pixels
		private static Rectangle AxisStrip(int side, int lineAt, int thickness, int a0, int a1)
		{
			switch ((AxisPosition)side)
			{
				case AxisPosition.LEFT:
					return Rectangle.FromLTRB(lineAt - thickness + 1, a0, lineAt + 1, a1 + 1);
				case AxisPosition.TOP:
					return Rectangle.FromLTRB(a0, lineAt - thickness + 1, a1 + 1, lineAt + 1);
				case AxisPosition.RIGHT:
					return Rectangle.FromLTRB(lineAt, a0, lineAt + thickness, a1 + 1);
				default:
					return Rectangle.FromLTRB(a0, lineAt, a1 + 1, lineAt + thickness);
			}
		}

		#endregion
	}
}
