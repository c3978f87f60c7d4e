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
		internal int collectionIndex;
		internal bool isMainAxis;
		internal AxisPosition position;
		internal int inUse;
		internal bool isValueAxis;
		internal AxisStyle styleFlags;

		// min and max as set or as collected from the data (minValue == double.MaxValue while collecting), and the scale in use
		internal double minValue, maxValue;
		internal double scaleMin, scaleMax;
		// the visible part of the scale (after ToLinear), pixels per unit (0 = the view fills the axis), scroll size and position in pixels
		internal double viewMin, viewMax;
		internal double pixPerUnit;
		internal int scrollSize, scrollPosition;
		// view set by code, resize hit by the mouse
		internal bool viewSet, resizeHit;
		private bool zoomed;

		// step and minor step (positive = set by code, negative = computed, 0 = none yet), log base, scale unit, label value
		internal double axisStep, axisMinorStep, logBase, scaleUnit, labelValue;
		internal short labelAngle;
		internal int firstLabel, separation;

		internal Line axisLine;
		internal LabelList labels, keyLabels;
		internal ValueFormat dataFormat, m_ValuesFormat;
		internal double[] customSteps;
		internal IValueCalculator valueCalculator;
		internal AxisSectionCollection axisSections;
		internal IUIObject customLabels;
		internal Font axisFont;

		// pane index and the pane's offsets from the near and the far edge of the plot
		internal int paneIndex, paneNearOffset, paneFarOffset;

		// the pixel of the view's first value and the signed pixel length to its last value (negative upwards)
		private int pixelStart, pixelLength;
		// the thickness measured by GrowMargins since the last StartMeasure
		private int measuredThickness;

		private static Font fallbackFont;

		internal AxisBase() : this(true)
		{
			// an extra axis: a value axis, unused until a series or the code puts it to use
			inUse = 0;
		}

		/// <summary>
		/// A value axis starts on the left with 0..100; an X axis starts at the bottom with 0..0
		/// and whole-number labels.
		/// </summary>
		internal AxisBase(bool bYData)
		{
			isValueAxis = bYData;
			inUse = 1;
			position = bYData ? AxisPosition.LEFT : AxisPosition.BOTTOM;
			styleFlags = AxisStyle.AUTOSCALE;
			tickMark = TickMark.Outside;
			minorTickMark = TickMark.Inside;
			minValue = 0;
			maxValue = bYData ? 100 : 0;
			scaleMin = minValue;
			scaleMax = maxValue;
			viewMin = scaleMin;
			viewMax = scaleMax;
			scaleUnit = 1;
			labelValue = 1;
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
			RenderHelpers.SetDisplayInfoRecursive(axisLine, display);
			if (labels != null)
				labels.Attach(display);
			if (keyLabels != null)
				keyLabels.Attach(display);
			RenderHelpers.SetDisplayInfoRecursive(axisSections, display);
			// Dropped so that Calculator chooses again for the new display.
			valueCalculator = null;
		}

		void IPersistable.Serialize(bool saving, IPersistBase persist)
		{
			SerializeSettings(saving, persist);
			styleFlags = (AxisStyle)persist.Serialize("Style", styleFlags, AxisStyle.AUTOSCALE);
			// Min and Max are saved only for a fixed scale, but they are always read on load.
			if (!saving || (styleFlags & AxisStyle.AUTOSCALE) == 0)
			{
				persist.Serialize("Min", ref minValue, 0d);
				persist.Serialize("Max", ref maxValue, isValueAxis ? 100d : 0d);
			}
			// Only steps set by code (positive) are saved; computed ones are written as 0, so they
			// are computed again after loading.
			double step = axisStep > 0 ? axisStep : 0, minorStep = axisMinorStep > 0 ? axisMinorStep : 0;
			persist.Serialize("Step", ref step, 0d);
			persist.Serialize("MinorStep", ref minorStep, 0d);
			persist.Serialize("LogBase", ref logBase, 0d);
			persist.Serialize("ScaleUnit", ref scaleUnit, 1d);
			persist.Serialize("LabelValue", ref labelValue, 1d);
			persist.Serialize("LabelAngle", ref labelAngle, 0);
			persist.Serialize("FirstLabel", ref firstLabel, 0);
			persist.Serialize("Separation", ref separation, 0);
			persist.Serialize("PixPerUnit", ref pixPerUnit, 0d);
			persist.Serialize("Pane", ref paneIndex, 0);
			position = (AxisPosition)persist.Serialize("Position", position, isValueAxis ? AxisPosition.LEFT : AxisPosition.BOTTOM);
			axisFont = (Font)persist.SerializeAsFont("Font", axisFont, ObjFlags.None);
			axisLine = (Line)persist.Serialize("Line", axisLine, "Line", ObjFlags.None);
			m_ValuesFormat = (ValueFormat)persist.Serialize("LabelsFormat", m_ValuesFormat, "ValueFormat", ObjFlags.None);
			dataFormat = (ValueFormat)persist.Serialize("DataFormat", dataFormat, "ValueFormat", ObjFlags.None);
			// The labels are data and are skipped when the file mask leaves data out.
			if ((persist.FileMask & ChartCore.NoData) == 0)
			{
				if (labels == null)
					labels = new LabelList(display, IsXAxis());
				labels.Serialize(saving, persist, "Labels");
			}
			if (!saving)
			{
				axisStep = step;
				axisMinorStep = minorStep;
				if (m_ValuesFormat == null)
					m_ValuesFormat = new ValueFormat(this);
				m_ValuesFormat.owningAxis = this;
				if (dataFormat != null)
					dataFormat.owningAxis = this;
				if (display != null)
					RenderHelpers.SetDisplayInfoRecursive(axisLine, display);
				valueCalculator = null;
				// The scale is applied again unless it is automatic and nothing was collected
				// (minValue still double.MaxValue).
				if ((styleFlags & AxisStyle.AUTOSCALE) == 0 || minValue != double.MaxValue)
					SetScale(minValue, maxValue);
			}
		}

		void IDisposable.Dispose()
		{
			RenderHelpers.DisposeIfPossible(axisFont);
			axisFont = null;
		}

		double IAxisBase.StepBase { get { return axisStep; } }
		/// <summary>
		/// Unlike StepBase, a computed (negative) minor step reads as 0 here.
		/// </summary>
		double IAxisBase.MinorStep { get { return axisMinorStep > 0 ? axisMinorStep : 0; } }
		double IAxisBase.LabelValue { get { return labelValue; } }
		int IAxisBase.FirstLabel { get { return firstLabel; } }
		AxisStyle IAxisBase.Style { get { return styleFlags; } }
		bool IAxisBase.Visible { get { return inUse != 0; } }
		LineInfo IAxisBase.GridInfo { get { return Grid.lineInfo; } }
		Font IAxisBase.MyFont { get { return ResolvedFont; } }
		double[] IAxisBase.CustomStepsArray { get { return customSteps; } }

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
			// An empty list comes back instead of null, with count 0.
			if (labels == null || labels.Count == 0)
			{
				count = 0;
				return LabelList.CreateEmpty();
			}
			count = labels.Count;
			return labels;
		}

		void IAxisBase.GetMinMax(out double min, out double max, bool bView)
		{
			GetMinMax(out min, out max, bView);
		}

		IValueFormat IAxisBase.GetValueFormat(bool bData)
		{
			return GetValueFormat(bData);
		}

		#endregion

		#region Properties

		/// <summary>
		/// The lowest value of the scale. Setting it turns the automatic scale off.
		/// </summary>
		public double Min
		{
			// An inverted scale keeps its ends swapped, so Min and Max still read the low and the
			// high end.
			get { return IsReversed ? maxValue : minValue; }
			set
			{
				if (IsReversed)
					maxValue = value;
				else
					minValue = value;
				SetUserScale();
			}
		}

		/// <summary>
		/// The highest value of the scale. Setting it turns the automatic scale off.
		/// </summary>
		public double Max
		{
			get { return IsReversed ? minValue : maxValue; }
			set
			{
				if (IsReversed)
					minValue = value;
				else
					maxValue = value;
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
		internal Font ResolvedFont
		{
			get
			{
				if (axisFont != null)
					return axisFont;
				if (display != null)
					return ((IDisplayInfo)display).Font;
				// One font, shared by every axis that has neither its own font nor a display.
				if (fallbackFont == null)
					fallbackFont = new Font(FontFamily.GenericSansSerif, 8f);
				return fallbackFont;
			}
		}

		/// <summary>
		/// The margin side the axis takes, as a SetPropFlag/ScaleFlags side bit.
		/// </summary>
		internal int SideFlag
		{
			// Side 0..3 gives the bits 1, 2, 4 and 8.
			get { return 1 << Side; }
		}

		/// <summary>
		/// Zoomed by Axis.Zoom; clearing it (Axis.ZoomOff) shows the whole scale again, or the window PixPerUnit and ScrollPosition give.
		/// </summary>
		internal bool IsZoomed
		{
			get { return zoomed; }
			set
			{
				zoomed = value;
				if (!value)
				{
					viewSet = false;
					UpdateView();
				}
			}
		}

		// the side in the chart: in a horizontal chart the left and bottom, the top and right sides trade places
		private int Side
		{
			get
			{
				int side = (int)position;
				if (display != null && display.m_bHorizontal)
					side = 3 - side;
				return side;
			}
		}

		// the scale runs from its high value to its low one
		private bool IsReversed
		{
			// While collecting (minValue == double.MaxValue) the scale is never reversed.
			get { return minValue != double.MaxValue && (styleFlags & AxisStyle.INVERTED) != 0; }
		}

		#endregion

		#region Style, kind and orientation

		internal bool HasStyle(AxisStyle style)
		{
			return (styleFlags & style) != 0;
		}

		internal void SetStyle(AxisStyle style, bool on, bool notify)
		{
			if (on)
				styleFlags |= style;
			else
				styleFlags &= ~style;
			if (notify && display != null)
				display.NotifySetProp((SetPropFlag)SideFlag | SetPropFlag.SCALE | SetPropFlag.REFRESH);
		}

		/// <summary>
		/// True for the chart's X axis: the category axis, or the axis of the X values.
		/// </summary>
		internal bool IsXAxis()
		{
			return !isValueAxis;
		}

		/// <summary>
		/// True when the axis runs horizontally (at the top or the bottom of the plot).
		/// </summary>
		internal bool IsHorizontal()
		{
			int side = Side;
			return side == (int)AxisPosition.TOP || side == (int)AxisPosition.BOTTOM;
		}

		internal bool IsHorz()
		{
			return IsHorizontal();
		}

		internal bool IsVertical()
		{
			return !IsHorizontal();
		}

		/// <summary>
		/// True when the values of the axis are the indexes of the categories, each centred in its slot.
		/// </summary>
		internal bool HasCategoryValues(ViewSettings gr)
		{
			return IsXAxis() && display != null && !display.HasValueData;
		}

		/// <summary>
		/// The value in the space the axis is linear in: the logarithm when the axis has a log base.
		/// </summary>
		internal double ToLinear(double value)
		{
			if (logBase == 0)
				return value;
			// A value of 0 or below is clamped to double.Epsilon, so the log is a large finite
			// negative number rather than NaN or infinity (base 10: about -323.3).
			return Math.Log(Math.Max(value, double.Epsilon), logBase);
		}

		// the inverse of ToLinear
		private double FromLinear(double value)
		{
			if (logBase == 0)
				return value;
			return Math.Pow(logBase, value);
		}

		/// <summary>
		/// n is 0 when a date axis steps through time (TimeScaler), 1 when its values are category indexes.
		/// </summary>
		internal void GetDateMode(out int n)
		{
			n = (IsXAxis() && display != null && !display.OwnerChart.m_VisualData.xArray.HasData) ? 1 : 0;
		}

		#endregion

		#region Scale

		/// <summary>
		/// Forgets the collected min and max before the data is scanned again.
		/// </summary>
		internal void ResetScale()
		{
			minValue = double.MaxValue;
			maxValue = double.MinValue;
		}

		/// <summary>
		/// Widens the collected min and max of an automatic scale to take in a value.
		/// </summary>
		internal void IncludeValue(double value)
		{
			// Only an automatic scale collects, and NaN, infinite and hidden values are ignored.
			if ((styleFlags & AxisStyle.AUTOSCALE) == 0 || double.IsNaN(value) || double.IsInfinity(value) || ChartData.IsHiddenValue(value))
				return;
			// The first value sets both ends while IsReversed is still false. After that an
			// inverted scale keeps the high end in minValue, which only grows, and the low end in
			// maxValue.
			if (IsReversed)
			{
				if (value > minValue)
					minValue = value;
				if (value < maxValue)
					maxValue = value;
			}
			else
			{
				if (value < minValue)
					minValue = value;
				if (value > maxValue)
					maxValue = value;
			}
		}

		/// <summary>
		/// Swaps the ends of the scale (Inverted changed).
		/// </summary>
		internal void SwapScaleEnds()
		{
			double d = minValue; minValue = maxValue; maxValue = d;
			d = scaleMin; scaleMin = scaleMax; scaleMax = d;
			d = viewMin; viewMin = viewMax; viewMax = d;
		}

		/// <summary>
		/// The automatic scale: nice min, max and steps around the collected data.
		/// </summary>
		internal void ComputeAutoScale()
		{
			double lo = minValue, hi = maxValue;
			if (lo == double.MaxValue || hi == double.MinValue)
			{
				// nothing collected: the categories start at 0 (ChartDisplayInfo.ComputeAxisBounds spans the points)
				if (!isValueAxis)
				{
					// Only the primary X axis spans the points; any other X axis gets 0..0.
					if (display == null || display.OwnerChart.m_Axes == null || display.OwnerChart.PrimaryXAxis != this)
					{
						SetScale(0, 0);
						return;
					}
					// the view set on the categories stays
					minValue = maxValue = 0;
					display.ComputeAxisBounds();
					if (!viewSet)
						UpdateView();
					else
						ClampView();
					return;
				}
				lo = 0;
				hi = 100;
			}
			else if (lo > hi)
			{
				// An inverted scale is collected as high, low. It is sorted here and turned again
				// by the SetScale below.
				double d = lo; lo = hi; hi = d;
			}

			IValueCalculator calc = Calculator();
			double step;
			if (logBase != 0)
			{
				// With no positive data the scale is 1..base. A non-positive low end becomes one
				// power below hi's: base 10, hi 500 gives lo 10.
				if (hi <= 0)
				{
					lo = 1;
					hi = logBase;
				}
				else if (lo <= 0)
					lo = Math.Pow(logBase, Math.Floor(ToLinear(hi)) - 1);
				// Both ends widen to whole powers; the 1e-9 keeps an exact power such as 100 from
				// moving up a decade through rounding. 3..500 in base 10 gives 1..1000 with a step
				// of one decade.
				double l = Math.Floor(ToLinear(lo) + 1e-9), h = Math.Ceiling(ToLinear(hi) - 1e-9);
				// A single power still spans one decade: 100..100 becomes 100..1000.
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
			// Computed steps are stored negative, so steps set by code (positive) stay as they
			// are.
			if (axisStep <= 0)
				axisStep = -step;
			if (axisMinorStep <= 0)
				axisMinorStep = -MinorStepOf(Math.Abs(axisStep));

			if ((styleFlags & AxisStyle.INVERTED) != 0)
				SetScale(hi, lo);
			else
				SetScale(lo, hi);
		}

		// makes [min, max] the scale in use and keeps the view inside it
		private void SetScale(double min, double max)
		{
			minValue = min;
			maxValue = max;
			scaleMin = min;
			scaleMax = max;
			// A view set by code is kept, but clamped into the new scale.
			if (!viewSet)
				UpdateView();
			else
				ClampView();
		}

		// Min or Max set by code
		private void SetUserScale()
		{
			styleFlags &= ~AxisStyle.AUTOSCALE;
			// Nothing has been collected yet: automatic scaling is off, and the scale is applied
			// once both ends are known.
			if (minValue == double.MaxValue || maxValue == double.MinValue)
				return;
			// Log axes step in whole powers, so they get no nice step here.
			if (axisStep <= 0 && logBase == 0)
			{
				axisStep = -LinearScaler.NiceStep(maxValue - minValue, 10);
				if (axisMinorStep <= 0)
					axisMinorStep = -MinorStepOf(Math.Abs(axisStep));
			}
			SetScale(minValue, maxValue);
			if (display != null)
				display.NotifySetProp((SetPropFlag)SideFlag | SetPropFlag.SCALE | SetPropFlag.REFRESH);
		}

		private void ClampView()
		{
			double lo = ToLinear(scaleMin), hi = ToLinear(scaleMax);
			double min = Math.Min(lo, hi), max = Math.Max(lo, hi);
			viewMin = Math.Max(min, Math.Min(max, viewMin));
			viewMax = Math.Max(min, Math.Min(max, viewMax));
			// A view squeezed to a single point goes back to the whole scale.
			if (viewMin == viewMax)
			{
				viewMin = lo;
				viewMax = hi;
				viewSet = false;
			}
		}

		/// <summary>
		/// The view from the scroll position: a window of the axis length at PixPerUnit, or the whole scale.
		/// </summary>
		internal void UpdateView()
		{
			double lo = ToLinear(scaleMin), hi = ToLinear(scaleMax);
			int len = Math.Abs(pixelLength);
			double total = Math.Abs(hi - lo);
			// The whole scale is shown when there is no PixPerUnit, no pixels yet, or the scale
			// fits: 400 px at 2 px per unit shows 200 units, so a 150-unit scale fits.
			if (pixPerUnit <= 0 || len == 0 || len / pixPerUnit >= total)
			{
				viewMin = lo;
				viewMax = hi;
				if (pixPerUnit > 0 && len != 0)
					scrollSize = scrollPosition = 0;
				return;
			}
			// On a reversed scale the window moves down from lo.
			double dir = hi >= lo ? 1 : -1;
			// Scale 0..1000 at 2 px per unit on 400 px: scrollSize is 2000 and the position is
			// clamped to 0..1600; position 600 shows 300..500.
			scrollSize = (int)Math.Round(total * pixPerUnit);
			scrollPosition = Math.Max(0, Math.Min(scrollPosition, scrollSize - len));
			viewMin = lo + dir * scrollPosition / pixPerUnit;
			viewMax = viewMin + dir * len / pixPerUnit;
		}

		/// <summary>
		/// The range of the axis, low value first: the visible part with bView, else the whole scale.
		/// </summary>
		internal void GetMinMax(out double min, out double max, bool bView)
		{
			double a, b;
			if (bView)
			{
				a = FromLinear(viewMin);
				b = FromLinear(viewMax);
			}
			else
			{
				a = scaleMin;
				b = scaleMax;
			}
			// The low value always comes first, even on an inverted scale.
			min = Math.Min(a, b);
			max = Math.Max(a, b);
		}

		/// <summary>
		/// The calculator of the steps (ScaleFactory's choice, made again when the axis or its format changed).
		/// </summary>
		internal IValueCalculator Calculator()
		{
			// Custom steps keep one CustomStepScale. With a display, ScaleFactory builds a new
			// calculator on every call; without one, a LinearScaler is kept.
			if (customSteps != null)
			{
				if (!(valueCalculator is CustomStepScale))
					valueCalculator = new CustomStepScale(this);
			}
			else if (display != null)
				valueCalculator = ScaleFactory.Create(this);
			else if (valueCalculator == null || valueCalculator is CustomStepScale)
				valueCalculator = new LinearScaler(this, null, null);
			return valueCalculator;
		}

		// the minor step of a major step: a quarter of a 2, a fifth of a 1 or a 5
		private static double MinorStepOf(double step)
		{
			if (step <= 0)
				return 0;
			// Mantissa 2 gives a quarter, anything else a fifth: 20 gives 5, 50 gives 10, 0.2
			// gives 0.05. The 1e-9 keeps an exact power of ten from landing one decade low.
			double mantissa = step / Math.Pow(10, Math.Floor(Math.Log10(step) + 1e-9));
			return Math.Abs(mantissa - 2) < 1e-6 ? step / 4 : step / 5;
		}

		// the automatic step for a span of the linear space shown on `pixels` pixels, labels `spacing` pixels apart at least
		private double AutoStep(IValueCalculator calc, double span, int pixels, int spacing)
		{
			span = Math.Abs(span);
			// For example, 300 px with labels 60 px apart allows at most 5 steps.
			int maxSteps = Math.Max(1, pixels / Math.Max(1, spacing));
			if (logBase != 0)
				return Math.Max(1, Math.Ceiling(span / maxSteps));
			if (IsXAxis() && display != null && !display.HasValueData && !calc.DataDriven)
			{
				// categories: every one, or every n-th
				return Math.Max(1, Math.Ceiling(span / maxSteps - 1e-9));
			}
			TimeScaler time = calc as TimeScaler;
			if (time != null)
				return time.NiceStep(span, Math.Min(maxSteps, 10));
			// The coarser of the step for 10 divisions and the step the pixels allow.
			return Math.Max(LinearScaler.NiceStep(span, 10), LinearScaler.NiceStep(span, maxSteps));
		}

		/// <summary>
		/// The step for an axis drawn on `pixels` pixels (a gallery that draws its own axis, as the radar).
		/// </summary>
		internal void CalculateStep(PaintMarkBase paint, int pixels)
		{
			// A step set by code is never replaced.
			if (axisStep > 0)
				return;
			double min, max;
			GetMinMax(out min, out max, true);
			axisStep = -AutoStep(Calculator(), ToLinear(max) - ToLinear(min), pixels, ResolvedFont.Height * 2);
			if (axisMinorStep <= 0)
				axisMinorStep = -MinorStepOf(Math.Abs(axisStep));
		}

		void IAxisBase.CalculateStep(PaintMarkBase paint, int pixels)
		{
			CalculateStep(paint, pixels);
		}

		/// <summary>
		/// Steps, view, scroll size and pixels per unit for the layout; axisLength in pixels, 0 for the plot's.
		/// </summary>
		internal void PrepareLayout(ViewSettings gr, int axisLength)
		{
			Place(axisLength);
			int len = Math.Abs(pixelLength);
			// With no axis length there is nothing to lay out.
			if (len == 0)
				return;

			double lo = ToLinear(scaleMin), hi = ToLinear(scaleMax);
			if (pixPerUnit > 0)
				UpdateView();
			else
			{
				if (!viewSet)
				{
					viewMin = lo;
					viewMax = hi;
				}
				else
					ClampView();
				double total = Math.Abs(hi - lo), view = Math.Abs(viewMax - viewMin);
				if (view > 0 && view < total)
				{
					// A view of 25 out of 100 units on 400 px gives scrollSize 1600; a view
					// starting 50 units above lo gives position 800.
					scrollSize = (int)Math.Round(total * len / view);
					scrollPosition = (int)Math.Round(Math.Abs(viewMin - lo) * len / view);
				}
				else
					scrollSize = scrollPosition = 0;
			}

			// Steps come from the view, so a zoomed view gets finer steps.
			if (axisStep <= 0 || axisMinorStep <= 0)
			{
				IValueCalculator calc = Calculator();
				int spacing = LabelSpacing(gr);
				if (axisStep <= 0)
					axisStep = -AutoStep(calc, viewMax - viewMin, len, spacing);
				if (axisMinorStep <= 0)
					axisMinorStep = -(IsXAxis() && !display.HasValueData ? 1 : MinorStepOf(Math.Abs(axisStep)));
			}
		}

		// the pixels a label needs along the axis
		private int LabelSpacing(ViewSettings gr)
		{
			Font font = ResolvedFont;
			int height = font.Height;
			// Vertical or upright labels are spaced two font heights apart; otherwise the widest
			// end label plus one font height.
			if (!IsHorizontal() || labelAngle == 90 || labelAngle == 270)
				return height * 2;
			string a = FormatLabel(FromLinear(viewMin)), b = FormatLabel(FromLinear(viewMax));
			float width;
			IGraphicsEx gx = gr != null ? gr.m_gx : null;
			if (gx != null)
			{
				width = Math.Max(gx.MeasureString(a, font).Width, gx.MeasureString(b, font).Width);
				if (labels != null && labels.Count != 0)
				{
					bool any;
					width = Math.Max(width, labels.GetTextExtent(gx, font, false, out any).Width);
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
			if (IsHorizontal())
			{
				// Pane offsets apply only to value axes; an X axis spans the whole plot.
				int inset = isValueAxis ? paneNearOffset : 0;
				pixelStart = rc.left + inset;
				pixelLength = axisLength > 0 ? axisLength : Math.Max(0, rc.right - rc.left - inset - (isValueAxis ? paneFarOffset : 0));
			}
			else
			{
				int inset = isValueAxis ? paneNearOffset : 0;
				pixelStart = rc.bottom - inset;
				// Vertical axes start at the bottom and run upwards, so their length is negative.
				pixelLength = -(axisLength > 0 ? axisLength : Math.Max(0, rc.bottom - rc.top - inset - (isValueAxis ? paneFarOffset : 0)));
			}
		}

		/// <summary>
		/// Places the axis on the plot (axisLength in pixels, 0 for the plot's).
		/// </summary>
		internal void PlaceAxis(int axisLength)
		{
			Place(axisLength);
		}

		/// <summary>
		/// Settles the mapping between values and pixels once the view is known.
		/// </summary>
		internal void FinishPlacement(int axisLength)
		{
			Place(axisLength);
			// No view yet: the whole scale.
			if (viewMin == viewMax)
			{
				viewMin = ToLinear(scaleMin);
				viewMax = ToLinear(scaleMax);
			}
		}

		/// <summary>
		/// The pixel where a value of the axis is drawn.
		/// </summary>
		public int ValueToPixel(double value)
		{
			double span = viewMax - viewMin;
			if (span == 0 || pixelLength == 0)
				return pixelStart;
			double px = pixelStart + (ToLinear(value) - viewMin) * pixelLength / span;
			// The result is kept within half the int range, so a value far outside the view still
			// leaves room for callers to add offsets.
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
				return FromLinear(viewMin);
			// The inverse of ValueToPixel, not rounded.
			return FromLinear(viewMin + (pixel - pixelStart) * (viewMax - viewMin) / pixelLength);
		}

		#endregion

		#region Labels and formats

		/// <summary>
		/// The format of the values: the data format (when set and bData) or the labels format.
		/// </summary>
		internal ValueFormat GetValueFormat(bool bData)
		{
			return (bData && dataFormat != null) ? dataFormat : m_ValuesFormat;
		}

		internal ValueFormat GetLabelConverter(bool bData)
		{
			return GetValueFormat(bData);
		}

		/// <summary>
		/// A format of the axis changed: the calculator may change kind (dates, numbers), the labels and margins change.
		/// </summary>
		internal void AxisPropertiesChanged(bool recalc, bool formatSymbolChanged)
		{
			if (display == null)
				return;
			// Dropped so the next Calculator call can choose a different kind for the new format.
			valueCalculator = null;
			if (recalc)
			{
				SetPropFlag flags = SetPropFlag.SCALE | SetPropFlag.LABELS | SetPropFlag.REFRESH | (SetPropFlag)SideFlag;
				display.NotifySetProp(flags);
			}
		}

		// the label text of a value: divided by the scale unit, in the labels format
		internal string FormatLabel(double value)
		{
			// 0 and 1 both mean no unit: with a unit of 1000, 25000 is labelled as 25.
			if (scaleUnit != 0 && scaleUnit != 1)
				value /= scaleUnit;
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
		internal Size MeasureValueSize(IGraphicsEx gx, Font font, bool bData)
		{
			ValueFormat format = GetValueFormat(bData);
			double unit = (scaleUnit != 0) ? scaleUnit : 1;
			Size size = Size.Empty;
			// The empty-collection markers double.MaxValue and double.MinValue are skipped.
			foreach (double v in new double[] { scaleMin, scaleMax, minValue, maxValue })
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
		internal void UpdateCustomLabels()
		{
			RenderHelpers.SetDisplayInfoRecursive(customLabels, display);
		}

		#endregion

		#region Layout and painting

		/// <summary>
		/// Starts a new margin measurement.
		/// </summary>
		internal void StartMeasure(bool bForce)
		{
			measuredThickness = 0;
		}

		/// <summary>
		/// Grows the margin of the axis's side (rcMargins: X left, Y top, Width right, Height bottom) to hold its ticks and labels.
		/// </summary>
		internal void GrowMargins(IGraphicsEx gx, ref Rectangle rcMargins, ref SetPropFlag changed)
		{
			if (inUse == 0)
				return;
			int thickness = MeasureThickness(gx);
			// Within one measurement the thickness only grows, and the margin only grows with it.
			if (thickness <= measuredThickness)
				return;
			measuredThickness = thickness;
			switch ((AxisPosition)Side)
			{
				case AxisPosition.LEFT:
					if (thickness > rcMargins.X) { rcMargins.X = thickness; changed |= (SetPropFlag)SideFlag; }
					break;
				case AxisPosition.TOP:
					if (thickness > rcMargins.Y) { rcMargins.Y = thickness; changed |= (SetPropFlag)SideFlag; }
					break;
				case AxisPosition.RIGHT:
					if (thickness > rcMargins.Width) { rcMargins.Width = thickness; changed |= (SetPropFlag)SideFlag; }
					break;
				default:
					if (thickness > rcMargins.Height) { rcMargins.Height = thickness; changed |= (SetPropFlag)SideFlag; }
					break;
			}
		}

		// ticks, labels and gaps across the axis
		private int MeasureThickness(IGraphicsEx gx)
		{
			Font font = ResolvedFont;
			// An outward tick is 4 screen pixels and each gap 2, scaled for the printer.
			int tick = (tickMark & TickMark.Outside) != 0 ? 4 : 0;
			if (display != null)
				tick = display.XScrToPrn(tick);
			int gap = display != null ? display.XScrToPrn(2) : 2;

			Size text = Size.Empty;
			if (labels != null && labels.Count != 0)
			{
				bool any;
				text = labels.GetTextExtent(gx, font, false, out any);
			}
			else
			{
				double min, max;
				GetMinMax(out min, out max, false);
				// With no label list, the min, max and middle values stand in for the widest
				// label.
				foreach (double v in new double[] { min, max, (min + max) / 2 })
				{
					Size sz = gx.MeasureString(FormatLabel(v), font).ToSize();
					text.Width = Math.Max(text.Width, sz.Width);
					text.Height = Math.Max(text.Height, sz.Height);
				}
			}

			// The rotated label box measured across the axis: a 40x12 label on a horizontal axis
			// takes 12 at 0 degrees and 40 at 90 degrees.
			double angle = labelAngle * Math.PI / 180;
			double cos = Math.Abs(Math.Cos(angle)), sin = Math.Abs(Math.Sin(angle));
			int across;
			if (IsHorizontal())
				across = (int)Math.Ceiling(text.Width * sin + text.Height * cos);
			else
				across = (int)Math.Ceiling(text.Width * cos + text.Height * sin);
			if ((styleFlags & AxisStyle.STAGGERED) != 0 && IsHorizontal())
				across *= 2;
			return tick + gap + across + gap;
		}

		/// <summary>
		/// Paints the axis (line, ticks, labels, gridlines, interlaced bands, sections) or, with LegendOptions.ALLAXIS, tells the part hit.
		/// </summary>
		internal LegendOptions DrawAxis(ViewSettings gr, Rectangle[] rcPane, ref SetPropFlag flags, LegendOptions element, out AxisSection section)
		{
			section = null;
			if (inUse == 0 || display == null || gr == null || gr.m_gx == null)
				return 0;
			IGraphicsEx gx = gr.m_gx;
			int side = Side;
			Rectangle plot = display.m_rcChart;
			// The pane's band for this side when one is given; otherwise the strip between the
			// plot and the control's edge.
			bool hasBand = rcPane != null && rcPane.Length > side;
			Rectangle band = hasBand ? rcPane[side] : SideBand(plot, display.m_rcControl, side);
			int thickness = MeasureThickness(gx);
			flags |= (SetPropFlag)SideFlag;

			// the axis line lies on the edge of the side's band next to the plot; the axis takes its thickness of the band
			int lineAt = InnerEdge(band, side);
			int a0 = Math.Min(pixelStart, pixelStart + pixelLength), a1 = Math.Max(pixelStart, pixelStart + pixelLength);
			// rcPane keeps what is left of the band beyond this axis.
			if (hasBand)
				rcPane[side] = ShrinkBand(band, side, thickness);

			// Hit test only: the strip is filled on the detection bitmap and the pixel is checked;
			// a hit returns SCROLLBAR and nothing is painted.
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
			// dir points away from the plot; left and top sides move towards smaller coordinates.
			int dir = (side == (int)AxisPosition.LEFT || side == (int)AxisPosition.TOP) ? -1 : 1;
			List<Tick> ticks = ComputeTicks();

			// only the axis line and the labels are parts of the image map
			object savedObject = gx.CurrentObject;
			gx.CurrentObject = null;
			if ((styleFlags & AxisStyle.INTERLACE) != 0)
				PaintInterlace(gr, plot, ticks, horz, a0, a1);

			Font font0 = ResolvedFont;
			DrawText dt0 = new DrawText(display.GetElementColor(ElementColor.AxisText, textColor), StringAlignment.Center, StringAlignment.Center);
			Color alternate0 = display.GetElementColor(ElementColor.AxisAlternateColor, alternateColor);
			Pen linePen = CreateLinePen(axisLine, ElementColor.AxisGridLines);
			Pen gridPen = CreateLinePen(gridLine, ElementColor.Grid);
			Pen minorPen = CreateLinePen(minorGridLine, ElementColor.Grid);
			int tickLen = display.XScrToPrn(4), minorLen = display.XScrToPrn(2), gap = display.XScrToPrn(2);
			int labelAt = lineAt + dir * (((tickMark & TickMark.Outside) != 0 ? tickLen : 0) + gap);
			bool staggered = (styleFlags & AxisStyle.STAGGERED) != 0 && horz;
			bool sections = axisSections != null && axisSections.Count != 0 && ctx != null;
			if (sections)
				axisSections.Initialize(this, false);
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
					// A section can change this tick's font, text, grid, pen, tick mark and
					// colour. The last section found is returned.
					inSection = axisSections.FindSection(ctx, tick.major, tick.value, ref font, ref dt, ref grid, ref pen, ref tm, ref alternate);
					if (inSection != null)
						section = inSection;
					// Whatever FindSection left in CurrentObject is cleared.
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
					// Every other drawn label goes one font height further out.
					int offset = staggered && (row & 1) != 0 ? font.Height : 0;
					// in the turned view the label goes where the view shows the axis' front edge
					Point at = horz ? gr.Front(p, labelAt + dir * offset) : gr.Front(labelAt + dir * offset, p);
					DrawLabel(gx, tick.label, font, dt.Color, side, horz ? at.X : at.Y, horz ? at.Y : at.X);
					gx.CurrentObject = null;
					row++;
				}
			}
			if (sections)
				axisSections.Release();

			// The axis line is drawn last, as the axis's own image-map object, and then the
			// caller's object is restored.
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
			double lo = Math.Min(viewMin, viewMax), hi = Math.Max(viewMin, viewMax);
			if (double.IsNaN(lo) || double.IsNaN(hi) || double.IsInfinity(hi - lo))
				return ticks;

			if (IsXAxis() && !display.HasValueData)
			{
				int points = display.OwnerChart.m_VisualData.pointCount;
				// Category i is centred at the scale's low end + 0.5 + i: on 0..10 the centres are
				// 0.5, 1.5, and so on.
				double first = Math.Min(scaleMin, scaleMax) + 0.5;
				int every = Math.Max(1, (int)Math.Round(Math.Abs(axisStep)));
				// Only categories with a centre inside the view and an index below pointCount.
				int start = Math.Max(0, (int)Math.Ceiling(lo - first - 1e-9));
				int end = Math.Min(points - 1, (int)Math.Floor(hi - first + 1e-9));
				for (int i = start; i <= end; i++)
				{
					int k = i - firstLabel;
					// Labelled every `every` from FirstLabel, and unlabelled before it: FirstLabel
					// 2 with every 3 labels 2, 5, 8.
					Tick tick = NewTick(first + i, k >= 0 && k % every == 0);
					if (tick.major)
					{
						string label = labels != null ? labels[i] : null;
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
			double step = Math.Abs(axisStep);
			if (step == 0 || double.IsNaN(step))
				step = LinearScaler.NiceStep(hi - lo, 10);
			double origin = Math.Min(ToLinear(scaleMin), ToLinear(scaleMax));
			double eps = (hi - lo) * 1e-9;
			bool changed = false;
			// The first major comes from the calculator, counted from the scale's low end, so the
			// steps line up with the scale rather than with the view.
			double v = lo + calc.ComputeStep(true, lo, origin, step, ref changed);
			double limit = hi - v, offset = 0, result = v;
			List<double> majors = new List<double>();
			// At most 1000 majors.
			for (int guard = 0; guard < 1000 && v <= hi + eps; guard++)
			{
				majors.Add(v);
				bool bLabel, bInside;
				double inc = calc.ComputeRange(offset, limit, out bLabel, out bInside, ref result);
				if (!bInside || !(inc > 0))
					break;
				offset += inc;
				// Linear steps are snapped to the step rather than added up.
				double next = calc.DataDriven ? result : LinearScaler.Snap(v + inc, inc);
				// A step that does not move forward ends the loop.
				if (!(next > v))
					break;
				v = next;
				result = v;
			}

			List<double> minors = new List<double>();
			double minor = Math.Abs(axisMinorStep);
			bool wantMinors = minorTickMark != TickMark.NONE || minorGridlines || (axisSections != null && axisSections.Count != 0);
			// Minors only when something shows them, on linear axes, when they are finer than the
			// step, and when there are fewer than 2000.
			if (wantMinors && logBase == 0 && minor > 0 && minor < step && (hi - lo) / minor < 2000)
			{
				for (double m = origin + RenderHelpers.CeilingWithTolerance((lo - origin) / minor) * minor; m <= hi + eps; m += minor)
				{
					double value = LinearScaler.Snap(m, minor);
					bool onMajor = false;
					foreach (double major in majors)
					{
						// A minor that falls on a major is dropped.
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

			// The two ascending lists are merged, and a major goes first on a tie.
			int iMajor = 0, iMinor = 0;
			while (iMajor < majors.Count || iMinor < minors.Count)
			{
				if (iMinor >= minors.Count || (iMajor < majors.Count && majors[iMajor] <= minors[iMinor]))
				{
					Tick tick = NewTick(majors[iMajor], true);
					// Labels are taken by the major's position, not by its value.
					string label = labels != null ? labels[iMajor] : null;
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
			double span = viewMax - viewMin;
			if (span == 0 || pixelLength == 0)
				return pixelStart;
			return (int)Math.Round(pixelStart + (linear - viewMin) * pixelLength / span);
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
			bool categories = IsXAxis() && !display.HasValueData;
			int every = Math.Max(1, (int)Math.Round(Math.Abs(axisStep)));
			Brush brush = new SolidBrush(display.GetElementColor(ElementColor.AxisAlternateColor, alternateColor));
			// Categories: a band runs from half a slot before each odd labelled centre and is
			// `every` slots long. Scales: a band runs from odd major k to major k+1, so k+1 must
			// exist.
			for (int k = 1; k < majors.Count + (categories ? 0 : -1); k += 2)
			{
				double from = categories ? majors[k] - 0.5 : majors[k];
				double to = categories ? from + every : majors[k + 1];
				// The band is kept within the axis's pixels; min and max handle axes that run
				// upwards.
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
			bool turned = labelAngle != 0;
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
					// Turned labels start at the tick on the top side and end at it on the bottom
					// side.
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
				gx.DrawStringAngle(text, font, brush, r, format, -labelAngle, horz ? new PointF(pixel, at) : new PointF(at, pixel));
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
					// On the right and bottom sides the band's origin moves outwards; the
					// thickness is capped so the width never goes negative.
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
					// The strip includes the line pixel; the +1 is there because FromLTRB excludes
					// the right and bottom edges.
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
