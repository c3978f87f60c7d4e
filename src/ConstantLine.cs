/*
 * Draws a marker line at a fixed value on one chart axis, with an optional text label, and gives
 * the chart the margin that label needs when it sits outside the plot area. SetDisplayInfo must
 * run before Render or ComputeSetPropFlags, because it resolves m_chart and m_axis from the stored
 * axis index. Property setters update fields and flag bits, then notify the chart.
 * UpdateAreaContent adds axis-margin flags from ComputeSetPropFlags, while Recalculate requests
 * only a repaint of appearance. ConstantLineCollection renders every line for a given pass and,
 * through MeasureBounds, grows an area rectangle so outside labels fit.
 */
using System;
using System.ComponentModel;

namespace SysaVo.ChartFX.Internet.Server
{   
#region SourceName="Internet/Server/ConstantLine"

    using System.Drawing;
    using SysaVo.ChartFX.Base;
    using SysaVo.ChartFX.Internet.Server.Design;

    /// <summary>
    /// Defines an value on an axis that is constant
    /// regardless of the data values displayed.
    /// </summary>
    [
    TypeConverter("SysaVo.ChartFX.Designer.InstanceDescriptorConverter,ChartFX.Designer, Version=6.2.1342.0"),
    DefaultProperty("Value"),
    ]
    public class ConstantLine : Line,
        IRequiresDisplayInfo, IPersistable,
        IUIObject,
        IPositionable, IDisposable
    {
        /// <summary>
        /// This is resolved from m_iAxis in SetDisplayInfo or the Axis setter and is null before
        /// that. Render dereferences it without a check, as does ComputeSetPropFlags when
        /// OutsideText applies.
        /// </summary>
        private Axis    m_axis;
        private int     m_iAxis;

        private double  m_dbValue;
        /// <summary>
        /// This holds every toggle; ShowText, ShowLine and OutsideText are views onto single bits
        /// of it.
        /// </summary>
        private ConstantFlag   m_flags;
        private string  m_strText;
        /// <summary>
        /// An empty color lets TextColor fall back to the chart's derived ConstLineText color.
        /// </summary>
        private System.Drawing.Color m_color;
        /// <summary>
        /// This font is owned by the line: it is disposed when replaced or when the line is
        /// disposed. Null means ResolvedFont supplies a fallback.
        /// </summary>
        private System.Drawing.Font  m_font;

        private Link    m_link;

        private System.Drawing.StringAlignment m_alignment;
        private System.Drawing.StringAlignment m_lineAlignment;

        /// <summary>
        /// This is assigned through IPositionable and only appears in the UIString.Object name.
        /// </summary>
        private int     m_iPosition;
        /// <summary>
        /// Series and point both start at -3 and are passed as-is to TempValueMarker and
        /// SetupForeColor.
        /// </summary>
        private int     m_series;
        private int     m_point;

        private ChartDisplayInfo m_chart;
#region construction

        /// <summary>
        /// Creates a new instance of the <see cref="ConstantLine"/> object.
        /// </summary>
        public ConstantLine()
        {
            m_dbValue   = 0;
            m_flags     = ConstantFlag.None;
            m_strText   = String.Empty;
            // This selects the skin color the base Line.Color getter uses when no explicit color
            // is set.
            elementColor = ElementColor.ConstLine;
            m_series    = -3;
            m_point     = -3;
        }
#endregion construction
#region IDisposable support
        void IDisposable.Dispose()
        {
            // Only the owned font is released.
            RenderHelpers.DisposeFont(ref m_font, false);
        }
#endregion
#region IRequiresDisplayInfo
        void IRequiresDisplayInfo.SetDisplayInfo(IDisplayInfo chartInfo)
        {
            ChartDisplayInfo C    =(ChartDisplayInfo) chartInfo;
            m_chart = C;

            // A link created before attachment has no chart, so it is attached here.
            if (m_link  != null)
                m_link.Attach(this, m_chart);

            // Uses the persisted axis index directly; the Axis setter instead uses
            // GetOrCreateAxis.
            m_axis = C.OwnerChart.Axes[m_iAxis];

            SetDisplayInfo(chartInfo);

            // This is set again after the base SetDisplayInfo so the line keeps its ConstLine
            // color slot.
            elementColor = ElementColor.ConstLine;
        }
#endregion
#region IPersist
        void IPersistable.Serialize(bool fSaving, IPersistBase p)
        {
            p.Serialize("Axis", ref m_iAxis, 0);

            p.Serialize("Value", ref m_dbValue, 0);

            m_flags = (ConstantFlag) p.Serialize("Flags",
                m_flags,
                ConstantFlag.None);

			// When writing a create path from file version 28 on, the three boolean properties are
			// also persisted as separate entries and folded back into m_flags.
			if (((int) p.Flags & (int) PersistFlags.CreatePath) != 0
			    && p.FileVersion >= 28)
			{   // convert them to flag property
				uint f = (uint) m_flags;
				f = RenderHelpers.SerializeFlagBit(p, "ShowText",     f,
					(uint) ConstantFlag.DisableText, true,  false);
				f = RenderHelpers.SerializeFlagBit(p, "ShowLine",     f,
					(uint) ConstantFlag.ShowLine, true,  false);
				f = RenderHelpers.SerializeFlagBit(p, "OutsideText",  f,
					(uint) ConstantFlag.OutsideText, false, true);
				m_flags = (ConstantFlag) f;
			}

            p.Serialize("Text", ref m_strText, String.Empty);
            m_font = (Font) p.SerializeAsFont("Font",
                m_font, ObjFlags.None);
            p.Serialize("TextColor", ref m_color, Color.Empty);
            m_alignment         = (StringAlignment) p.Serialize("Alignment",
                m_alignment,
                StringAlignment.Near);
            m_lineAlignment     = (StringAlignment) p.Serialize("LineAlignment",
                m_lineAlignment,
                StringAlignment.Near);

            // The postback flag is computed first because SerializeLink needs it.
            bool bExport    = RenderHelpers.SerializePostbackFlag(fSaving, p);
            m_link          = RenderHelpers.SerializeLink(fSaving, p,
                m_link, bExport, 9);

            // Series is persisted only from file version 24 on, and Point is not persisted here.
            if (p.FileVersion >= 24)
            {
                p.Serialize("Series", ref m_series, -3);
            }

            // The base Line persists width, color, dash style and caps last.
            Serialize(fSaving, p);
        }
#endregion
#region IUIObject
        #region GetString

        /// <summary>
        /// The tooltip is the built label, and the object name uses the chart culture. For example,
        /// position 2 gives "ConstantLine2". Other requests return null.
        /// </summary>
        string IUIObject.GetString(UIString value)
        {
            switch (value)
            {
            case UIString.Tooltip:
                return BuildLabel();
            case UIString.Object:
                return String.Format(m_chart.OwnerChart.Culture, "ConstantLine{0}", m_iPosition);
            }
            return null;
        }
        #endregion
        #region GetValue
        /// <summary>
        /// The link is reported as the event owner. Line and text colors are returned already
        /// resolved through the skin.
        /// </summary>
        object IUIObject.GetValue(UIValue value)
        {
            switch (value)
            {
            case UIValue.EventOwner:
                return m_link;
            case UIValue.Color:
                return Color;
            case UIValue.TextColor:
                return TextColor;
            }
            return null;
        }
        #endregion
        #region OnCommandEvent
        /// <summary>
        /// Commands are ignored here.
        /// </summary>
        void IUIObject.OnCommandEvent(object sender,
            CommandsEventArgs cea)
        {
        }
        #endregion
        #region GetCommandMenu
        int IUIObject.GetCommandMenu(object sender,
            int x, int y)
        {
            ICommandBar bar = m_chart.OwnerChart.Commands;
            // Syncs the checked state of the command found by GetCommandFromPos(108) with ShowText
            // before returning the fixed value.
            bar.GetCommandFromPos(108).Checked
                = ShowText;
            return 42;
        }
        #endregion GetCommandMenu
        #region InfoAtPosition
        HitType IUIObject.HitType
        {
            get    { return HitType.ConstLine; }
        }
        #endregion InfoAtPosition
        #region MouseTrack
        bool IUIObject.MouseTrack(int x, int y)
        {
            // The line never takes part in mouse tracking.
            return false;
        }
#endregion
#endregion

        int IPositionable.Position
        {
            set     { m_iPosition    = value; }
        }

        /// <summary>
        /// Without the DoubleValue flag, this returns Text unchanged. With it, and once an axis is
        /// attached, the axis-formatted value is appended: Text "Target" with Value 50 gives
        /// "Target=" followed by the formatted 50, and an empty Text gives just the formatted
        /// number.
        /// </summary>
        internal string BuildLabel()
        {
            if ((m_flags & ConstantFlag.DoubleValue) != 0)
            {
                System.Text.StringBuilder b
                    = new System.Text.StringBuilder(m_strText);
                if (m_axis != null)
                {
                    if (b.Length != 0)
                        b.Append("=");
                    b.Append(m_axis.GetLabelConverter(true).FormatNumber(
                        m_dbValue));
                }
                return b.ToString();
            }
            return m_strText;
        }

        internal void Render(ViewSettings gr, bool bReverse)
        {
            IGraphicsEx gx = gr.m_gx;

            // Hidden lines draw neither line nor text in any pass.
            if ((m_flags & ConstantFlag.Hidden) != 0)
                return;

            // With TestView, the line is skipped when its value falls outside the axis scroll
            // view. For example, a view of 10 to 20 with value 25 draws nothing.
            if ((m_flags & ConstantFlag.TestView) != 0)
            {
                double dbLow,   dbHigh;
                m_axis.GetScrollView(out dbLow, out dbHigh);

                if (m_dbValue < dbLow || m_dbValue > dbHigh)
                    return;
            }

            // Drawing output is attributed to this line until it is reset at the end; the early
            // returns happen before this assignment.
            gx.CurrentObject = this;

            bool bHorz  = m_axis.IsHorz();

            // This stays -1 when no marker is drawn in this pass, which also suppresses the text
            // below.
            int iTmpValue = -1;

            // draw the constant lines
            if ((!bReverse
                && (m_flags & ConstantFlag.DisableLine) == 0)
                || (bReverse &&
                (((m_flags & ConstantFlag.DisableLine) != 0)
                || gr.IsType(ChartType.Pareto))))
            {
                // The marker is drawn in the normal pass unless DisableLine is set; in the reverse
                // pass it is drawn when DisableLine is set or the chart is a Pareto. The returned
                // coordinate anchors the label.
                iTmpValue   = gr.TempValueMarker(bReverse, m_dbValue, m_axis,
                    bHorz, this,
                    ElementColor.ConstLine, (m_flags & ConstantFlag.ShowLine) == 0,
                    m_series, m_point);
            }

            // Text is drawn only in 2D views, only when not disabled, and only in the pass that
            // produced a marker coordinate.
            if (!gr.m_b3DViewVal
                && (m_flags & ConstantFlag.DisableText) == 0
                && iTmpValue != -1)
            {
                Font font           = ResolvedFont;
                // Horizontal axes get a rotation of 900; the rectangle is turned to match by
                // RotateRectNinety before drawing.
                int  rotationAngle  = (bHorz ? 900 : 0);

                Color color;

                // The White chart type forces black text. Otherwise UseLineColor picks the line's
                // stored color over TextColor.
                if (gr.IsTypeEx(ChartTypeEx.White))
                    color   = Color.Black;
                else
                    color   = ((m_flags & ConstantFlag.UseLineColor) != 0)
                        ? lineInfo.Color
                        : TextColor;

                // In any highlight mode other than Normal, the color is passed through
                // SetupForeColor for this series and point.
                if (gr.m_modeHighlight != HighlightModes.Normal)
                    color   = gr.SetupForeColor(color,
                        m_series, m_point, false);

                StringAlignment h   = m_alignment;

                Rectangle      rect;
                // Outside text with Near or Far alignment is placed in one of the control
                // rectangles, with the alignment flipped: Near becomes Far and Far becomes Near.
                // The side picked must agree with the axis flag ComputeSetPropFlags reports, or
                // the label lands in a margin that was not reserved.
                if ((m_flags & ConstantFlag.OutsideText) !=
                    ConstantFlag.None && m_alignment != StringAlignment.Center)
                {
                    Rectangle[] rectAxisPositions = m_chart.GetControlRects();

                    if (m_alignment == StringAlignment.Near)
                    {
                        h   = StringAlignment.Far;
                        if (bHorz)
                            rect = rectAxisPositions[3];
                        else
                            rect = rectAxisPositions[0];
                    }
                    else
                    {
                        h = StringAlignment.Near;
                        if (bHorz)
                            rect = rectAxisPositions[1];
                        else
                            rect = rectAxisPositions[2];
                    }
                }
                else
                {
                    // Center alignment, or text that is not outside, uses the whole chart
                    // rectangle.
                    rect = (Rectangle) m_chart.m_rcChart;
                }

                DrawText text = new DrawText(color, h, m_lineAlignment,
                    DrawTextFlags.NoClip, rotationAngle, rotationAngle, true);

                string T        = BuildLabel();
                Size   sizeText = gx.MeasureString(T, font).ToSize();

                // Two screen pixels converted to printer units; the text band is inset by this
                // amount along the line.
                int ScaleFactor =  m_chart.XScrToPrn(2);
                if (bHorz)
                {
                    // The band is centered on the marker coordinate and is twice the text height
                    // wide. For example, a coordinate of 200 with text height 14 gives X = 186 and
                    // Width = 28.
                    rect.X      = iTmpValue - sizeText.Height;
                    rect.Width  = sizeText.Height * 2;

                    rect.Inflate(0, -ScaleFactor);
                }
                else
                {
                    rect.Y      = iTmpValue - sizeText.Height;
                    rect.Height = sizeText.Height * 2;

                    rect.Inflate(-ScaleFactor, 0);
                }

                // In a detection pass, the aligned text bounds are filled with the detection brush
                // instead of drawing the text. For horizontal axes the size is swapped first,
                // because the text is rotated.
                if (gr.m_bDetecting)
                {
                    if (bHorz)
                        RenderHelpers.SwapSizeDimensions(ref sizeText);
                    Rectangle rectText = RenderHelpers.AlignRect(ref rect, ref sizeText,
                        bHorz ? m_lineAlignment : h,
                        bHorz ? h : m_lineAlignment, bHorz, false);

                    gx.FillRectangle(gr.m_brushFill, rectText);
                }
                else
                {
                    if (bHorz)
                        RenderHelpers.RotateRectNinety(ref rect);

                    text.DrawString(gx, font, T, ref rect);
                }
                // The DrawText helper is disposed on both the detection path and the drawing path.
                text.Dispose();
            }
            gx.CurrentObject = null;
        }
        /// <summary>
        /// Used by setters that cannot change axis margins, such as TextColor, LineAlignment and
        /// ShowLine.
        /// </summary>
        void Recalculate()
        {
            if (m_chart != null)
                m_chart.NotifySetProp(SetPropFlag.AnyAppearance);
        }
        /// <summary>
        /// Adds any axis-margin flag to the appearance notification so the chart can resize the
        /// area that holds outside text.
        /// </summary>
        void UpdateAreaContent()
        {
            // update the area around the chart
            if (m_chart != null)
            {
                m_chart.NotifySetProp(SetPropFlag.AnyAppearance
                    | ComputeSetPropFlags());
            }
        }
        /// <summary>
        /// Returns a single side flag only when OutsideText is set, the text is neither disabled
        /// nor hidden, and alignment is not Center. Near maps to AxisTop or AxisLeft and Far to
        /// AxisBottom or AxisRight, depending on whether the axis is horizontal. Otherwise it
        /// returns None.
        /// </summary>
        internal SetPropFlag ComputeSetPropFlags()
        {
            SetPropFlag flags   = SetPropFlag.None;

            if ((m_flags & ConstantFlag.OutsideText) != 0
                && (m_flags & (ConstantFlag.DisableText | ConstantFlag.Hidden)) == 0
                && m_alignment != StringAlignment.Center)
            {
                bool bHorz  = m_axis.IsHorz();

                if (m_alignment == StringAlignment.Near)
                    flags   = (bHorz ? SetPropFlag.AxisTop
                        : SetPropFlag.AxisLeft);
                else
                    flags   = (bHorz ? SetPropFlag.AxisBottom
                        : SetPropFlag.AxisRight);
            }
            return flags;
        }
        /// <summary>
        /// Prefers the owned font, then the chart's default font. A detached line gets the result
        /// of RenderHelpers.CreateDefaultFont on each read.
        /// </summary>
        internal Font ResolvedFont
        {
            get
            {
                if (m_font != null)
                    return m_font;

                if (m_chart == null)
                    return RenderHelpers.CreateDefaultFont();

                return m_chart.OwnerChart.DefaultFont;
            }
        }

#region public properties
        /// <summary>
        /// Specifies what axis the constant line should be positioned on.
        /// </summary>
        [
        DefaultValue(AxisItem.PrimaryX)
        ]
        public AxisItem Axis
        {
            get { return (AxisItem) m_iAxis; }
            set
            {
                m_iAxis    = (int) value;
                if (m_chart == null)
                    return;

                // A detached line only stores the index, which SetDisplayInfo resolves later. When
                // attached, the axis is looked up or created, and a null result leaves the
                // previous axis in place.
                Axis axis   =m_chart.OwnerChart.Axes.GetOrCreateAxis( (int) value);
                if (axis != null)
                {
                    m_axis  = axis;
                    UpdateAreaContent();
                }
            }
        }
        /// <summary>
        /// A value on the axis.
        /// </summary>
        [
        DefaultValue(0d)
        ]
        public double Value
        {
            get { return m_dbValue; }
            set
            {
                m_dbValue    = value;
                UpdateAreaContent();
            }
        }
        /// <summary>
        /// Flags for what attributes should be displayed or hidden.
        /// </summary>
        [
        Editor("SysaVo.ChartFX.Designer.ExternalEditor,ChartFX.Designer, Version=6.2.1342.0",
            typeof(System.Drawing.Design.UITypeEditor)),
        DefaultValue(ConstantFlag.None),
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public ConstantFlag Flags
        {
            get
            {
                return m_flags;
            }
            set
            {
                m_flags = value;
                UpdateAreaContent();
            }
        }

        /// <summary>
        /// The color of the constant line text.
        /// </summary>
        /// <remarks>
        /// If this property is not assigned, then the ChartFX will derive the
        /// color from the current skin.  If you assign this property, you will
        /// override the current skin.
        /// </remarks>
        public Color TextColor
        {
            get
            {
                // When attached, the stored color is passed through the chart's ConstLineText
                // element color; otherwise the raw stored value is returned.
                if (m_chart != null)
                    return m_chart.GetElementColor(
                        ElementColor.ConstLineText,
                        m_color);
                return m_color;
            }
            set
            {
                m_color    = value;
                Recalculate();
            }
        }
        /// <summary>
        /// Text for the constant line.
        /// </summary>
        [
        DefaultValue("")
        ]
        public string Text
        {
            get
            {
                return m_strText;
            }
            set
            {
                m_strText    = value;
                UpdateAreaContent();
            }
        }
        /// <summary>
        /// Controls the horizontal alignment of the constant line,
        /// relative to the axis.
        /// </summary>
        [
        DefaultValue(StringAlignment.Near)
        ]

        public StringAlignment Alignment
        {
            get
            {
                return m_alignment;
            }
            set
            {
                m_alignment    = value;
                UpdateAreaContent();
            }
        }
        /// <summary>
        /// Controls the vertical alignment of the constant line.
        /// </summary>
        [
        DefaultValue(StringAlignment.Near)
        ]
        public StringAlignment LineAlignment
        {
            get
            {
                return m_lineAlignment;
            }
            set
            {
                m_lineAlignment    = value;
                Recalculate();
            }
        }
        /// <summary>
        /// Specifies the font to use for the constant line text.
        /// </summary>
        public Font Font
        {
            get
            {
                return ResolvedFont;
            }
            set
            {
                // The previous owned font is disposed first, and the assigned font becomes owned:
                // a later replacement or Dispose will dispose it.
                RenderHelpers.DisposeFont(ref m_font, false);
                m_font    = value;
                UpdateAreaContent();
            }
        }
        /// <summary>
        /// Series the point lies
        /// </summary>
        [ DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false)]
        public int Series
        {
            get { return m_series; }
            set    { m_series = value; }
        }
        /// <summary>
        /// Point we want a custom label for
        /// </summary>
        [ Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public int Point
        {
            get { return m_point; }
            set    { m_point = value; }
        }
        /// <summary>
        /// Whether to show the text on the constant line.
        /// </summary>
        [
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        DefaultValue(true)
        ]
        public bool ShowText
        {
            get
            {
                // True when the DisableText bit is clear.
                return (m_flags & ConstantFlag.DisableText) == 0;
            }
            set
            {
                if (value)
                    m_flags =
                        (m_flags
                                        & ~ConstantFlag.DisableText);
                else
                    m_flags |= ConstantFlag.DisableText ;
                UpdateAreaContent();
            }
        }
        /// <summary>
        /// Whether to show the constant line.
        /// </summary>
        [
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        DefaultValue(true)
        ]
        public bool ShowLine
        {
            get
            {
                // The ShowLine bit works as a hide bit: the property reports true while the bit is
                // clear, and setting it to false sets the bit.
                return (m_flags & ConstantFlag.ShowLine) == 0;
            }
            set
            {
                if (value)
                    m_flags =
                        (m_flags
                                        & ~ConstantFlag.ShowLine);
                else
                    m_flags |= ConstantFlag.ShowLine ;
                Recalculate();
            }
        }
        /// <summary>
        /// Whether to align the text outside of the chart area.
        /// </summary>
        [
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        DefaultValue(false)
        ]
        public bool OutsideText
        {
            get
            {
                // True only while the OutsideText bit is set. Changing it can move the label into
                // a margin, hence UpdateAreaContent.
                return (m_flags & ConstantFlag.OutsideText) != ConstantFlag.None;
            }
            set
            {
                if (value)
                    m_flags |= ConstantFlag.OutsideText ;
                else
                    m_flags =
                        (m_flags
                                        & ~ConstantFlag.OutsideText);
                UpdateAreaContent();
            }
        }
        /// <summary>
        /// URL hyperlink to display for this element
        /// </summary>
        /// <remarks>
        /// For your convenience, several tokens
        /// are parsed and converted into runtime values.
        /// 
        /// %VALUE%     - the y value of the point
        /// %INDEX%     - the value's index
        /// %SERIESNAME%    - the series' name
        /// %LABEL%     - the point's label
        ///
        /// Thus a %SERIESNAME%.asp?INDEX=%INDEX% URL 
        /// converts to Sales.asp?INDEX=2 
        /// for a series called Sales and a value index of 2.
        /// </remarks>
        [Browsable(false),
        Obsolete("Use Link.Url"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public String URL
        {
            // Reading or writing the URL goes through Link, so it creates the link if needed.
            get { return Link.Url; }
            set { Link.Url =  value; }
        }
        /// <summary>
        /// Toggle whether a mouse click over the line causes a postback event.
        /// </summary>
        [Browsable(false),
        Obsolete("Use Link.HandlePostbackEvent"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HandlePostbackEvent
        {
            get { return Link.HandlePostbackEvent; }
            set { Link.HandlePostbackEvent = value; }
        }
        /// <summary>
        /// Control what happens when the user clicks on a marker or hair object
        /// for a constant line.
        /// </summary>
        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Link Link
        {
            get
            {
                // A link created before SetDisplayInfo gets a null chart; SetDisplayInfo attaches
                // it later.
                if (m_link == null)
                    m_link  = new Link(this, m_chart, false);
                return m_link;
            }
        }

#endregion public properties

		/// <summary>
		/// Get the current text value.
		/// </summary>
		public override String ToString()
		{
			// Without text, the value is shown, for example "Constant 5" for a value of 5.
			if (m_strText == null || m_strText.Length == 0)
				return String.Format(System.Globalization.CultureInfo.CurrentCulture,
					"Constant {0}", m_dbValue);
			return m_strText;
		}

        #region Font
        /// <summary>
        /// Indicates whether the font should be serialized at design time.
        /// </summary>
        [ EditorBrowsable(EditorBrowsableState.Advanced) ]
        public bool ShouldSerializeFont()
        {
            // Only an explicitly assigned font is persisted, never the fallback.
            return (m_font != null);
        }
        #endregion Font

        /// <summary>
        /// Indicates whether the TextColor value of this
        /// <see cref="ConstantLine"/> should be persisted.
        /// </summary>
        [ EditorBrowsable(EditorBrowsableState.Advanced) ]
        public bool ShouldSerializeTextColor()
        {
            // An empty color means the skin decides, so nothing is persisted.
            return !(m_color.IsEmpty);
        }
    }
    /// <summary>
    /// A collection of constant lines
    /// </summary>
    public sealed class ConstantLineCollection: DisplayBaseCollection
    {
        #region boilerplate code
        /// <summary>
        /// Create a new <see cref="ConstantLine"/> object.
        /// </summary>
        ///
        protected override object NewItem()
        {
            // New items start with the constructor defaults: value 0, no flags, empty text, and
            // series and point at -3.
            return new ConstantLine();
        }
        #endregion boilerplate code
        internal void RenderAll(ViewSettings gr, bool bReverse)
        {
            foreach (ConstantLine line in List)
            {
                // Lines render in list order, and each one checks for itself whether it draws in
                // this pass.
                line.Render(gr, bReverse);
            }
        }
        /// <summary>
        /// For each line whose margin flag overlaps the requested flags, the label width plus 4 of
        /// padding is used to offset an empty rectangle on that side. The area then grows
        /// component-wise to the larger values. For example, a 60-wide label pushes that edge by
        /// 64.
        /// </summary>
        internal void MeasureBounds(SetPropFlag flags, ref Rectangle area,
            IGraphicsEx gx)
        {
            foreach (ConstantLine line in List)
            {
                // Null entries in the list are skipped.
                if (line == null)
                    continue;

                // A line reporting None, such as one with Center alignment or text that is not
                // outside, never contributes margin.
                SetPropFlag            flagsTest   = line.ComputeSetPropFlags();
                if ((flagsTest & flags) != SetPropFlag.None)
                {
                    Rectangle rectText   = new Rectangle( 0, 0,0, 0);
                    Size sizeText = gx.MeasureString(line.BuildLabel(),
                        line.ResolvedFont).ToSize();
                    // add a little padding
                    RenderHelpers.OffsetRectEdge(ref rectText,
                        flagsTest,
                        sizeText.Width + 4);
                    area.X = Math.Max(area.X, rectText.X);
                    area.Y = Math.Max(area.Y, rectText.Y);
                    area.Width = Math.Max(area.Width, rectText.Width);
                    area.Height = Math.Max(area.Height, rectText.Height);
                }
            }
        }


        #region default indexer
        /// <summary>
        /// Retrieves the <see cref="ConstantLine"/> instance
        /// with the specified index number.
        /// </summary>
        public ConstantLine this[int n]
        {
            get
            {
                EnsureItemCount(n);
                return (ConstantLine) List[n];
            }
        }
        #endregion default indexer
        #region methods
        /// <summary>
        /// Add a range of <see cref="ConstantLine"/> objects to the collection.
        /// </summary>
        [ EditorBrowsable(EditorBrowsableState.Advanced) ]
        public void AddRange(ConstantLine[] items)
        {
            AddItems(items);
        }
        /// <summary>
        /// Add a <see cref="ConstantLine"/> to the collection.
        /// </summary>
        [ EditorBrowsable(EditorBrowsableState.Advanced) ]
        public void Add(ConstantLine constLine)
        {
            ConstantLine[] items = { constLine };
            AddRange( items );
        }
        /// <summary>
        /// Copy the <see cref="ConstantLine"/> objects of the collection to an array.
        /// </summary>
		public void CopyTo(ConstantLine[] items, int index)
        {
            List.CopyTo(items, index);
        }
        /// <summary>
        /// Returns the zero-based index of the first occurrence of the specified
        /// <see cref="ConstantLine"/> object in the collection.
        /// </summary>
        public int IndexOf(ConstantLine constantLine)
        {
            return base.IndexOf (constantLine);
        }
        #endregion methods
    }
#endregion public classes
}
