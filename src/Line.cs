namespace SysaVo.ChartFX.Internet.Server
{	using System;
#region SourceName="Internet/Server/Line"
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using SysaVo.ChartFX.Base;
    using SysaVo.ChartFX.Internet.Server.Design;

    /// <summary>
    /// Represents a line such as one used for the axis line.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class Line : MarshalByRefObject, IPersistable, IRequiresDisplayInfo
    {
        /// <summary>
        /// Null until attached. Color resolution and the repaint in every setter depend on it.
        /// </summary>
        internal IDisplayInfo  displayInfo;
        internal ElementColor  elementColor;
        internal LineInfo      lineInfo;

        /// <summary>
        /// Creates a new instance of the <see cref="Line"/>.
        /// </summary>
        public Line()
        {
            lineInfo = new LineInfo();
            // Width 1 matches DefaultValue(1), so a fresh line is not written out for its width.
            lineInfo.Width = 1;
        }
        /// <summary>
        /// Creates a new instance of the <see cref="Line"/>.
        /// </summary>
        /// <param name="displayInfo">
        /// The display information object being used by the container.
        /// </param>
        /// <param name="clr">
        /// The element color used to retrieve the derived color.
        /// </param>
        public Line(IDisplayInfo displayInfo, ElementColor clr)
        {
            lineInfo = new LineInfo();
            this.displayInfo = displayInfo;
            elementColor = clr;
            lineInfo.Width = 1;
        }
#region IRequiresDisplayInfo

        void IRequiresDisplayInfo.SetDisplayInfo(IDisplayInfo displayInfo)
        {
            this.displayInfo = displayInfo;
        }
        /// <summary>
        /// Set the display info to use for the line.
        /// </summary>
        protected void SetDisplayInfo(IDisplayInfo displayInfo)
        {
            // Same effect as the interface method. Derived classes that reimplement
            // IRequiresDisplayInfo call this to reach the base state.
            this.displayInfo = displayInfo;
        }
#endregion
#region public properties
        /// <summary>
        /// The color of the line.
        /// </summary>
        /// <remarks>
        /// If you do not assign this property, the ChartFX will derive
        /// the color from the current skin.  If you assign this property,
        /// you will override the skin.
        /// </remarks>
        [
        NotifyParentProperty(true),
        EldevexDescription("Line.Color")
        ]
        public Color Color
        {
            get
            {
                // Detached lines return the stored color, which may be Empty. Attached lines
                // derive it from elementColor, with the stored color as an override.
                if (displayInfo == null)
                    return lineInfo.Color;

                return displayInfo.GetElementColor(
                    elementColor,
                    lineInfo.Color);
            }
            set
            {
                lineInfo.Color    = value;
                // The value is always stored, but a repaint happens only when attached.
                if (displayInfo != null)
                    displayInfo.Repaint();
            }
        }
        /// <summary>
        /// The width of line in pixels.
        /// </summary>
        [
        NotifyParentProperty(true),
        EldevexDescription("Line.Width"),
        DefaultValue(1)
        ]
        public int Width
        {
            get
            {
                return lineInfo.Width;
            }
            set
            {
                lineInfo.Width   = value;
                if (displayInfo != null)
                    displayInfo.Repaint();
            }
        }
        /// <summary>
        /// The dash style of the line.
        /// </summary>
        [
        NotifyParentProperty(true),
        EldevexDescription("Line.Style"),
        DefaultValue(System.Drawing.Drawing2D.DashStyle.Solid)
        ]
        public DashStyle Style
        {
            get
            {
                return lineInfo.DashStyle;
            }
            set
            {
                lineInfo.DashStyle    = value;
                if (displayInfo != null)
                    displayInfo.Repaint();
            }
        }
        /// <summary>
        /// The shape of the starting end of the line.
        /// </summary>
        [
        NotifyParentProperty(true),
        EldevexDescription("Line.StartCap"),
        DefaultValue(LineCap.Flat)
        ]
        public LineCap StartCap
        {
            get
            {
                return lineInfo.StartCap;
            }
            set
            {
                lineInfo.StartCap = value;
                if (displayInfo != null)
                    displayInfo.Repaint();
            }
        }

        /// <summary>
        /// The shape of the ending end of the line.
        /// </summary>
        [
        NotifyParentProperty(true),
        EldevexDescription("Line.EndCap"),
        DefaultValue(LineCap.Flat)
        ]
        public LineCap EndCap
        {
            get
            {
                return lineInfo.EndCap;
            }
            set
            {
                lineInfo.EndCap   = value;
                if (displayInfo != null)
                    displayInfo.Repaint();
            }
        }
        /// <summary>
        /// Return true if the color has been set, otherwise false.
        /// </summary>
        [ EditorBrowsable(EditorBrowsableState.Advanced) ]
        public bool ShouldSerializeColor()
        {
            // Only an explicitly assigned color is persisted, not the skin-derived one.
            return !lineInfo.Color.IsEmpty;
        }
#endregion
#region IPersist
        void IPersistable.Serialize(bool fSaving, IPersistBase p)
        {
            Serialize(fSaving, p);
        }
        /// <summary>
        /// Serialize the line properties.
        /// </summary>
        protected void Serialize(bool saving, IPersistBase pers)
        {
            // Derived classes call this at the end of their own Serialize.
            lineInfo.Serialize(saving, pers);
        }
#endregion
#region public methods
        /// <summary>
        /// Creates a <see cref="Pen"/> that represents the line.
        /// </summary>
        /// <param name="clr">
        /// Override the current <see cref="Color"/> with the specified color.
        /// </param>
        [ EditorBrowsable(EditorBrowsableState.Advanced) ]
        public Pen CreatePen(Color clr)
        {
            // An Empty clr falls back to the resolved Color. The caller owns the returned Pen and
            // disposes it.
            return lineInfo.CreatePen(clr.IsEmpty ? Color : clr);
        }
        /// <summary>
        /// Create a copy of the line as a separate instance.
        /// </summary>
        [ EditorBrowsable(EditorBrowsableState.Advanced) ]
        public Line Clone()
        {
            // Shallow copy: displayInfo and other reference fields are shared with the original.
            return (Line) MemberwiseClone();
        }
#endregion
    }
#endregion public classes

}
