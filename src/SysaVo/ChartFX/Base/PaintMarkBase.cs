using System;
using System.Drawing;
using System.Globalization;

using SysaVo.ChartFX.Internet.Server;

namespace SysaVo.ChartFX.Base
{
	/// <summary>
	/// The paint context that the chart hands to each gallery's Paint, point by point: where the current point is,
	/// its value, which series and point it is, and the objects to draw it with.
	/// </summary>
	/// <remarks>
	/// The paint loop calls IGalleryType.Paint once for each point and advances by the two numbers the gallery gives
	/// back: the first one moves to the next series at the same point, the second one to the next point of the same
	/// series; it reads m_nCurSer and m_nCurVal again after each call, since a gallery may move them. A gallery that
	/// draws all the points of its series in one call sets m_nCurVal to m_nLastVal and takes from m_nValues, which
	/// counts the calls still to come, the points it drew beyond the one of the call.
	/// </remarks>
	public class PaintMarkBase
	{
		// the colour a detection pixel has until something is drawn on it
		static readonly int DetectClear = Color.Transparent.ToArgb();

		// the chart being painted
		internal ChartCore m_chart;
		// the point's own attributes, when it has some (SelectPoint)
		internal PointAttributes m_pointAttributes;
		// hit testing: the pixel under the tested position; m_gx draws into it while m_bDetecting
		internal Bitmap m_bmpDetect;
		// the pen of the series' line (Lines, Curve), in the colour of the selected point
		internal Pen m_penLine;
		// each point has a colour of its own (pies, pyramids, multiple colours) rather than its series'
		internal bool m_bPointColors;
		// the lowest value of the category axis: category n is centred at m_dXLow + n + 0.5
		internal double m_dXLow;
		// the colour the drawing objects were made in (SelectObjects)
		private Color selectedColor = Color.Empty;

		#region geometry (pixels)

		/// <summary>Where the current point's marker goes.</summary>
		public Point3D m_p3DMarker;
		/// <summary>The start of the current category's slot along the category axis.</summary>
		public int m_xyIndex;
		/// <summary>The pixels between two categories.</summary>
		public int m_xyDist;
		/// <summary>The width of a category's cluster of bars.</summary>
		public int m_xyWidth;
		/// <summary>The pixel of the current value along the value axis.</summary>
		public int m_xyValue;
		/// <summary>The pixel of the baseline, or of the bottom of the stack.</summary>
		public int m_xyZero;
		/// <summary>The top of the stack below the current value.</summary>
		public int m_xyLastValue;
		/// <summary>The value axis' pixel at its minimum (bottom) and maximum (top).</summary>
		public int m_xyMin, m_xyMax;
		/// <summary>The category axis' pixel limits.</summary>
		public int m_xyXMin, m_xyXMax;
		/// <summary>+1 when the points are drawn first to last, -1 the other way.</summary>
		public int m_xyIncre = 1;
		/// <summary>The depth of a series and the depth of a row of series.</summary>
		public int m_zWidth, m_zDist;
		/// <summary>The height of a point label.</summary>
		public int m_cyLabel;
		/// <summary>The series drawn side by side in a category, and the place of the current one among them.</summary>
		public int m_nSideBySide = 1, m_nSide;
		/// <summary>The plot area.</summary>
		public Rectangle m_rcChart;
		/// <summary>The layout of the plot area.</summary>
		public ScaleInfoBase m_scaleInfo;

		#endregion

		#region values

		/// <summary>The current value.</summary>
		public double m_dValue;
		/// <summary>The value the marker stands at: the top of the stack for stacked series; the size of the slice for percentage galleries.</summary>
		public double m_dMarkerValue;
		/// <summary>The sign of the stack the value goes into.</summary>
		public double m_dFactor = 1;
		/// <summary>The range of the current value axis.</summary>
		public double m_dMin, m_dMax;
		/// <summary>The value of the baseline.</summary>
		public double m_fZero;
		/// <summary>The sum of the sizes of the series' values.</summary>
		public double m_dTotalSeries;
		/// <summary>The running sum of the sizes of the values loaded so far (BeginLoop).</summary>
		public double m_dAcumMax;

		#endregion

		#region series and points

		/// <summary>The current series, the first and last one drawn (First greater than Last: drawn backwards), and the number of series.</summary>
		public int m_nCurSer, m_nFirstSer, m_nLastSer, m_nSerie;
		/// <summary>The current point, the first and last one drawn, and the number of points.</summary>
		public int m_nCurVal, m_nFirstVal, m_nLastVal, m_nPoint;
		/// <summary>The calls of the paint loop still to come.</summary>
		public int m_nValues;
		/// <summary>The index of the current value in the data, for the tooltips and the links.</summary>
		public int m_nIndex;
		/// <summary>0 for a shown point, 1 for a hidden value, another number for a point outside the view.</summary>
		public int m_nHidden;
		/// <summary>The series the gallery draws as one group.</summary>
		public int m_nThisCluster = 1;
		/// <summary>The point whose attributes were selected last; -1 selects again.</summary>
		public int m_nOldSer = -1, m_nOldVal = -1;

		#endregion

		#region state

		public bool m_bPaint = true;
		/// <summary>True in the hit-testing pass: drawing goes to the detection pixel.</summary>
		public bool m_bDetecting;
		/// <summary>True for the first call of a series.</summary>
		public bool m_bFirst;
		public bool m_bBorders;
		public bool m_bHitMarker;
		/// <summary>Where the current point lies out of the value axis' range.</summary>
		public Outside m_nClipped;
		public PaintMarkFlags m_flags;
		public HighlightModes m_modeHighlight;

		#endregion

		#region drawing objects

		public IGraphicsEx m_gx;
		public I3DX m_px3D;
		public Brush m_brushFill;
		public Pen m_penBorder;
		/// <summary>The brush of the part of a marker that is out of the axis' range.</summary>
		public Brush m_brushClipped;
		/// <summary>The plot area's clip, and the clip to put back after it.</summary>
		public Region m_regionClip, m_regionFull;
		public Font m_fontLabels;
		public CultureInfo m_cultureInfo;
		/// <summary>The colour of the plot area.</summary>
		public Color AreaColor;
		public IData m_data;
		/// <summary>The value axis of the current series, and the category axis.</summary>
		public IAxisBase m_axis, m_axisX;
		/// <summary>The attributes of the current series.</summary>
		public SeriesAttributes m_attributesThis;

		#endregion

		/// <summary>
		/// Without a chart, the members that read m_chart cannot be used.
		/// </summary>
		internal PaintMarkBase()
		{
		}

		internal PaintMarkBase(ChartCore chart)
		{
			m_chart = chart;
			// Point labels and percentage labels are formatted in this culture.
			m_cultureInfo = chart.WF;
		}

		#region chart settings

		/// <summary>
		/// True when the chart has the type flag.
		/// </summary>
		public bool IsType(ChartType type)
		{
			return m_chart.m_GlobalAttributes.IsType(type);
		}

		/// <summary>
		/// True when the chart's gallery properties or drawing modes have the flag.
		/// </summary>
		public bool IsTypeEx(ChartTypeEx type)
		{
			return m_chart.HasTypeFlag(type);
		}

		/// <summary>
		/// True when some series sets the setting itself (its own exploding, its own high-low grouping ...).
		/// </summary>
		public bool IsMulti(MultiFlag flag)
		{
			return m_chart.AnySeriesHasOwn(this, flag);
		}

		/// <summary>
		/// The number of series that the gallery of the series draws as one point.
		/// </summary>
		public int GetReqSeries(int series)
		{
			return m_chart.GetSeriesAttributes(this, series, MultiFlag.UseDefaults).SeriesPerGroup();
		}

		/// <summary>
		/// The value axis of a series.
		/// </summary>
		public IAxisBase MultiAxis(PaintMarkBase pm, int series)
		{
			return m_chart.GetValueAxis(pm, series);
		}

		/// <summary>
		/// Screen pixels in the pixels of the picture being made (a printer's or an export's).
		/// </summary>
		public int XScrToPrn(int n)
		{
			return m_chart.WP.XScrToPrn(n);
		}

		#endregion

		#region the loop

		/// <summary>
		/// Makes a series the current one: its attributes, its value axis and its range, and the sum of its values;
		/// the running sum starts again.
		/// </summary>
		public void SelectSeries(int series)
		{
			m_nCurSer = series;
			m_attributesThis = m_chart.GetSeriesAttributes(this, series, MultiFlag.UseDefaults);
			IAxisBase axis = m_chart.GetValueAxis(this, series);
			if (axis != null)
			{
				m_axis = axis;
				// A series with no value axis keeps the previous axis and range.
				axis.GetMinMax(out m_dMin, out m_dMax, true);
			}
			m_dTotalSeries = 0;
			IData data = Data;
			if (data != null)
			{
				// Sums sizes, not signed values: 3 and -2 give 5.
				for (int point = 0, points = data.Points; point < points; point++)
					m_dTotalSeries += Math.Abs(data.NoHiddenValue(data.GetDataIndex(series, point)));
			}
			m_dAcumMax = 0;
			// The next SelectPoint reselects, even at the same point index as before.
			m_nOldSer = m_nOldVal = -1;
			m_pointAttributes = null;
		}

		/// <summary>
		/// Loads the current point (m_nCurSer, m_nCurVal): its index in the data, its value, the value its marker
		/// stands at, and adds its size to the running sum. A hidden value loads as ChartData.HiddenValue.
		/// </summary>
		public void BeginLoop()
		{
			// Loads the series' attributes only when nothing has set them yet.
			if (m_attributesThis == null)
				m_attributesThis = m_chart.GetSeriesAttributes(this, m_nCurSer, MultiFlag.UseDefaults);
			IData data = Data;
			m_nIndex = data.GetDataIndex(m_nCurSer, m_nCurVal);
			// The raw stored value is kept; only the size and the running sum go through
			// NoHiddenValue.
			m_dValue = data.Values[m_nIndex];
			double size = Math.Abs(data.NoHiddenValue(m_nIndex));
			// Expression galleries put the marker at the value's size: -4 stands at 4.
			if ((m_attributesThis.GalleryProperties & GalleryProp.Expression) != 0)
				m_dMarkerValue = size;
			else
				m_dMarkerValue = m_dValue;
			// After values 3 and -2, m_dAcumMax is 5.
			m_dAcumMax += size;
		}

		/// <summary>
		/// Ends the current point and moves on: incSer series (in drawing order) and incVal points (in the
		/// direction of m_xyIncre). It does not wrap around; the paint loop does.
		/// </summary>
		public void EndLoop(int incSer, int incVal)
		{
			// When the series run backwards (First greater than Last), incSer 1 goes from series 3
			// to 2.
			m_nCurSer += m_nFirstSer > m_nLastSer ? -incSer : incSer;
			// With m_xyIncre -1, incVal 1 steps from point 5 to point 4.
			m_nCurVal += incVal * m_xyIncre;
		}

		/// <summary>
		/// Selects the attributes of a point; true when the drawing objects must be selected again (the point has
		/// attributes of its own, the one before had, each point has its own colour, or force).
		/// </summary>
		public bool SelectPoint(int series, int point, bool force)
		{
			if (!force && series == m_nOldSer && point == m_nOldVal)
				return false;
			// Read before it is overwritten: after a point with attributes of its own, the next
			// point must reselect to drop them.
			bool hadOwn = m_pointAttributes != null;
			m_nOldSer = series;
			m_nOldVal = point;
			// Attributes set for this series and point come first; otherwise, the ones stored
			// under series -1 for the point.
			m_pointAttributes = m_chart.m_PointAttributes != null ? m_chart.m_PointAttributes.FindPointAttributes(series, point) ?? m_chart.m_PointAttributes.FindPointAttributes(-1, point) : null;
			// Multicolour charts reselect at every new point, since the colour follows the point.
			return force || hadOwn || m_pointAttributes != null || m_chart.m_GlobalAttributes.IsMultiColor();
		}

		/// <summary>
		/// Puts the marker at the category position (m_xyIndex) and the value position (m_xyValue); the depth stays.
		/// </summary>
		public void GetPointPos()
		{
			// In a horizontal chart the categories run along y and the values along x, so the two
			// positions swap.
			if (m_scaleInfo != null && m_scaleInfo.m_bHorizontal)
			{
				m_p3DMarker.x = m_xyValue;
				m_p3DMarker.y = m_xyIndex;
			}
			else
			{
				m_p3DMarker.x = m_xyIndex;
				m_p3DMarker.y = m_xyValue;
			}
		}

		/// <summary>
		/// The pixel of a point along the category axis: at its X value when the chart has X values, otherwise in the
		/// middle of its category's slot. xValue is the X value, or the point's index.
		/// </summary>
		public int GetMarkerPos(int dataIndex, int series, int point, out double xValue)
		{
			IData data = Data;
			IDataArrayEx xValues = data != null ? data.XValues : null;
			// X values are used only when they hold data, there is a category axis and the chart
			// has value data; otherwise the index is the X.
			if (xValues != null && xValues.HasData && m_axisX != null && m_chart.WP.HasValueData)
			{
				xValue = xValues[dataIndex];
				return m_axisX.ValueToPixel(xValue);
			}
			xValue = point;
			return CategoryPixel(point, 0.5);
		}

		/// <summary>
		/// The pixel along the category axis at offset (0 the start of the slot, 0.5 its middle, 1 its end) in the
		/// slot of a category.
		/// </summary>
		internal int CategoryPixel(int point, double offset)
		{
			if (m_axisX != null)
				return m_axisX.ValueToPixel(m_dXLow + point + offset);
			// Without an axis: with m_xyXMin 100, m_xyDist 20 and sig 1, point 2 at offset 0.5
			// gives 100 + 50 = 150. With sig -1 it counts back from m_xyXMax.
			int sig = m_scaleInfo != null ? m_scaleInfo.m_iXsig : 1;
			int start = sig > 0 ? m_xyXMin : m_xyXMax;
			return start + sig * (int)Math.Round((point + offset) * m_xyDist);
		}

		IData Data
		{
			get
			{
				// Fetched from the chart once, then reused; setting m_data to null fetches it
				// again.
				if (m_data == null)
					m_data = m_chart.VisualDataValues;
				return m_data;
			}
		}

		#endregion

		#region hit testing

		/// <summary>
		/// True when something has been drawn on the detection pixel since ResetDetect: the tested position hits
		/// what was drawn.
		/// </summary>
		public bool DetectCheck()
		{
			if (m_bmpDetect == null)
				return false;
			// Any colour other than the cleared one, alpha included, counts as a hit.
			return m_bmpDetect.GetPixel(0, 0).ToArgb() != DetectClear;
		}

		/// <summary>
		/// Clears the detection pixel.
		/// </summary>
		public void ResetDetect()
		{
			if (m_bmpDetect != null)
				m_bmpDetect.SetPixel(0, 0, Color.FromArgb(DetectClear));
		}

		#endregion

		#region labels

		/// <summary>
		/// Gets ready for the percentage labels of the series: how many there are and the size of the widest.
		/// </summary>
		public void InitPercentageLabel(out PercLabelInfo info)
		{
			info = new PercLabelInfo();
			// Without the PercentageLabel type, the info stays empty: count 0 and no size.
			if (!IsType(ChartType.PercentageLabel))
				return;
			IData data = Data;
			info.m_nLabelCount = data != null ? data.Points : 0;
			if (m_gx != null && m_fontLabels != null)
				info.m_szSizeLabel = m_gx.MeasureString(GetPercentageLabel(info, 1.0), m_fontLabels).ToSize();
		}

		/// <summary>
		/// The percentage label of a share (0 to 1) of the series' total.
		/// </summary>
		public string GetPercentageLabel(PercLabelInfo info, double share)
		{
			// N0 rounds to a whole number: a share of 0.256 prints 26%.
			return string.Format(m_cultureInfo != null ? m_cultureInfo : CultureInfo.CurrentCulture, "{0:N0}%", share * 100);
		}

		#endregion

		#region drawing

		/// <summary>
		/// A pen for a line with its line settings; a line without a colour of its own takes the element's.
		/// </summary>
		public Pen CreatePen(ref LineInfo lineInfo, ElementColor element)
		{
			return lineInfo.CreatePen(m_chart.WP.GetElementColor(element, lineInfo.Color));
		}

		/// <summary>
		/// A pen for the border of a shape filled with the colour; dispose says whether the caller disposes it.
		/// </summary>
		public Pen CreateBorderPen(Color color, BorderEffect effect, out bool dispose)
		{
			// With no effect, the shared border pen is returned; SelectObjects disposes it, so the
			// caller must not.
			if (effect == BorderEffect.None && m_penBorder != null)
			{
				dispose = false;
				return m_penBorder;
			}
			Color border = RenderHelpers.GetBorderColor(effect, color);
			// A transparent border falls back to two thirds of the fill: RGB 90,120,150 gives
			// 60,80,100, with alpha kept.
			if (border.A == 0)
				border = Color.FromArgb(color.A, color.R * 2 / 3, color.G * 2 / 3, color.B * 2 / 3);
			dispose = true;
			return new Pen(border);
		}

		/// <summary>
		/// Makes the brush and the pens of the selected point (SelectPoint; the current point of the current series
		/// when none is selected): its own colour, else its series' colour, or the palette's colour of the point when
		/// each point has a colour of its own. Without force, the objects are kept when the colour is the same.
		/// </summary>
		public void SelectObjects(bool force)
		{
			// Uses the point chosen by SelectPoint when it belongs to the current series;
			// otherwise the current point.
			int point = m_nOldSer == m_nCurSer && m_nOldVal >= 0 ? m_nOldVal : m_nCurVal;
			Color color = PointColor(m_nCurSer, point);
			// Keeps the objects when the colour is unchanged, so no new GDI+ objects are made for
			// each point.
			if (!force && m_brushFill != null && color == selectedColor)
				return;
			ReleaseObjects();
			selectedColor = color;

			// Only the low 16 bits of m_nBorderEffect hold the effect.
			BorderEffect effect = m_attributesThis != null ? (BorderEffect)((int)m_attributesThis.m_nBorderEffect & 0xFFFF) : BorderEffect.None;
			Color border = RenderHelpers.GetBorderColor(effect, color);
			if (border.A == 0)
				border = Color.FromArgb(color.A, color.R * 2 / 3, color.G * 2 / 3, color.B * 2 / 3);
			Color tint, clipped;
			RenderHelpers.GetTintColors(color, out tint, out clipped);

			m_brushFill = new SolidBrush(color);
			m_brushClipped = new SolidBrush(clipped);
			m_penBorder = new Pen(border);
			// The line width follows the output's scale, at least 1 pixel.
			m_penLine = new Pen(color, Math.Max(1, XScrToPrn(1)));
			if (m_px3D != null && m_gx != null)
				m_px3D.SelectColor(m_gx, m_brushFill, color, effect);
		}

		// the colour a point is drawn in
		Color PointColor(int series, int point)
		{
			PointAttributes own = m_pointAttributes;
			// Order: the point's own colour, then the palette by point when points are coloured,
			// then the series' colour, then the palette by series.
			if (own != null && own.GetAttribute(AttributeCode.Color) != null)
				return own.Color;
			ScaleInfoBase display = m_chart.WP;
			if (m_bPointColors)
				return display.GetSeriesColor(point);
			Color color = m_attributesThis != null ? m_attributesThis.Color : Color.Empty;
			return color.IsEmpty ? display.GetSeriesColor(series) : color;
		}

		/// <summary>
		/// Disposes the brushes and pens that SelectObjects made.
		/// </summary>
		internal void ReleaseObjects()
		{
			if (m_brushFill != null)
				m_brushFill.Dispose();
			if (m_brushClipped != null)
				m_brushClipped.Dispose();
			if (m_penBorder != null)
				m_penBorder.Dispose();
			if (m_penLine != null)
				m_penLine.Dispose();
			m_brushFill = m_brushClipped = null;
			m_penBorder = m_penLine = null;
			// An empty selectedColor makes the next SelectObjects build the objects again.
			selectedColor = Color.Empty;
		}

		/// <summary>
		/// Draws the marker of the current point at the position (raising the chart's PaintMarker event), in the
		/// series' marker size.
		/// </summary>
		public void DrawMarker(int x, int y, int z)
		{
			// Size 4 when no series attributes are loaded.
			DrawMarker(x, y, z, m_attributesThis != null ? m_attributesThis.m_nMarkerSize : 4);
		}

		/// <summary>
		/// Draws the marker of the current point at the position, in the size given: the marker's shape reaches
		/// size pixels from its centre. The chart's PaintMarker event may draw it instead.
		/// </summary>
		public void DrawMarker(int x, int y, int z, int size)
		{
			MarkerShape shape = m_attributesThis != null ? m_attributesThis.m_nMarkerShape : MarkerShape.Rect;
			if (shape == MarkerShape.None || m_gx == null)
				return;
			Point3D p3D;
			p3D.x = x;
			p3D.y = y;
			p3D.z = z;
			// Without a 3D transform the position is used as it is, and z is ignored.
			Point pt = m_px3D != null ? m_px3D.Proyect(ref p3D) : new Point(x, y);
			// When the event reports the marker as drawn, the default shape is skipped.
			if (m_chart.RaisePaintValueMarker(m_gx, m_nCurSer, m_nCurVal, pt))
				return;
			// Objects are made only when a marker is actually drawn.
			if (m_brushFill == null)
				SelectObjects(true);

			// Negative sizes count by their magnitude, with a minimum of 1. If XScrToPrn doubles,
			// size 4 gives s 8 and a 16-pixel box.
			int s = Math.Max(1, XScrToPrn(Math.Abs(size)));
			int d = 2 * s;
			switch (shape)
			{
				case MarkerShape.Circle:
					m_gx.FillEllipse(m_brushFill, pt.X - s, pt.Y - s, d, d);
					m_gx.DrawEllipse(m_penBorder, pt.X - s, pt.Y - s, d, d);
					break;
				case MarkerShape.Triangle:
					DrawPolygonMarker(new Point[] { new Point(pt.X, pt.Y - s), new Point(pt.X + s, pt.Y + s), new Point(pt.X - s, pt.Y + s) });
					break;
				case MarkerShape.Diamond:
					DrawPolygonMarker(new Point[] { new Point(pt.X, pt.Y - s), new Point(pt.X + s, pt.Y), new Point(pt.X, pt.Y + s), new Point(pt.X - s, pt.Y) });
					break;
				case MarkerShape.Cross:
					// Two bars 3 pixels thick and d + 1 long, so with s 4 each covers 9 pixels,
					// both ends included.
					m_gx.FillRectangle(m_brushFill, pt.X - s, pt.Y - 1, d + 1, 3);
					m_gx.FillRectangle(m_brushFill, pt.X - 1, pt.Y - s, 3, d + 1);
					break;
				case MarkerShape.X:
					// The X is stroked with a 3-pixel pen made from the fill brush and disposed
					// right after.
					using (Pen pen = new Pen(m_brushFill, 3))
					{
						m_gx.DrawLine(pen, pt.X - s, pt.Y - s, pt.X + s, pt.Y + s);
						m_gx.DrawLine(pen, pt.X - s, pt.Y + s, pt.X + s, pt.Y - s);
					}
					break;
				default:
					// Rect, and any shape not listed, draws a square.
					m_gx.FillRectangle(m_brushFill, pt.X - s, pt.Y - s, d, d);
					m_gx.DrawRectangle(m_penBorder, pt.X - s, pt.Y - s, d, d);
					break;
			}
		}

		void DrawPolygonMarker(Point[] points)
		{
			m_gx.FillPolygon(m_brushFill, points);
			m_gx.DrawPolygon(m_penBorder, points);
		}

		/// <summary>
		/// True when the selected point shows its value as a label: its own setting, else its series', else the chart's.
		/// </summary>
		internal bool HasPointLabel()
		{
			object own = m_pointAttributes != null ? m_pointAttributes.GetAttribute(AttributeCode.Labels) : null;
			if (own == null && m_attributesThis != null)
				own = m_attributesThis.GetAttribute(AttributeCode.Labels);
			if (own != null)
				return (bool)own;
			return m_chart.PointLabels;
		}

		/// <summary>
		/// Draws the point label of the current point at the position, when the point shows labels: its value in the
		/// value axis' data format, as the chart's GetPointLabel event leaves it. With outside the label stands clear
		/// of the marker, above the point (beside it in a horizontal chart; below it or to its left for a value
		/// under the baseline); else it is centred on the position.
		/// </summary>
		public void ShowPointLabel(ref Point position, bool outside)
		{
			// Values equal to double.MaxValue and hidden values get no label.
			if (m_gx == null || m_dValue == double.MaxValue || ChartData.IsHiddenValue(m_dValue) || !HasPointLabel())
				return;
			// The series' own axis comes before the current value axis.
			IAxisBase axis = m_attributesThis != null && m_attributesThis.m_axis != null ? m_attributesThis.m_axis : m_axis;
			if (axis == null)
				return;
			IValueFormat format = axis.GetValueFormat(true);
			string label = format != null ? format.FormatNumber(m_dValue) : m_dValue.ToString(m_cultureInfo);
			// The GetPointLabel event may change the text; null or empty shows no label.
			label = axis.GetPointLabel(label, m_nCurSer, m_nCurVal);
			if (label == null || label.Length == 0)
				return;

			bool horizontal = m_scaleInfo != null && m_scaleInfo.m_bHorizontal;
			// Compared with the baseline value, not with zero: with a baseline of 10, a value of 5
			// counts as below.
			bool below = m_dValue < m_fZero;
			StringAlignment across = StringAlignment.Center, down = StringAlignment.Center;
			Point pt = position;
			if (outside)
			{
				// 2 pixels plus the marker size when a marker shows, so the label clears it:
				// marker size 4 gives 6 screen pixels.
				int gap = XScrToPrn(2) + (m_attributesThis != null && m_attributesThis.m_nMarkerShape != MarkerShape.None ? XScrToPrn(m_attributesThis.m_nMarkerSize) : 0);
				if (horizontal)
				{
					// Values below the baseline put the label on the other side, aligned Far.
					across = below ? StringAlignment.Far : StringAlignment.Near;
					pt.X += below ? -gap : gap;
				}
				else
				{
					down = below ? StringAlignment.Near : StringAlignment.Far;
					pt.Y += below ? gap : -gap;
				}
			}
			Color color = m_attributesThis != null ? m_attributesThis.m_clrLabel : Color.Black;
			// The chart's XA font is used when no label font is set.
			Font font = m_fontLabels != null ? m_fontLabels : m_chart.XA;
			// the label is no hot spot of its own: the point's marker or bar is
			object current = m_gx.CurrentObject;
			m_gx.CurrentObject = null;
			using (DrawText text = new DrawText(color, across, down))
				text.DrawString(m_gx, font, label, pt);
			// Puts back the hot-spot object, so later drawing of the point still maps to it.
			m_gx.CurrentObject = current;
		}

		#endregion
	}
}
