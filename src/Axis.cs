/*
 * Represents one chart axis. It holds the scale's view range, zoom state and designer-facing
 * settings, and reports every property change to the shared display object as SetPropFlag bits
 * that say what must be recomputed. Zoom saves the pixel density, narrows the view through
 * SetScrollView, then widens it to whole minor steps; ZoomOff restores the saved density. Category
 * axes without value data keep their view shifted by half a unit, which SetScrollView adds and
 * GetScrollView removes. When the NOTIFY style is on, chart event handlers can replace label text.
 */
namespace SysaVo.ChartFX.Internet.Server {
  using System;
  using System.Drawing;
  using System.ComponentModel;
  using System.Drawing.Drawing2D;
  using System.Collections;
  using System.Web.UI;
  using SysaVo.ChartFX.Base;
  using SysaVo.ChartFX.Internet.Server.Design;

  public sealed class Axis : AxisBase, IPersistable {

    /// <summary>
    /// Pixel density saved by the first Zoom call and put back by ZoomOff.
    /// </summary>
    private double zoomPixPerUnit;

    internal Axis(bool bYData) : base(bYData) {
    }

    public Axis() {
    }


    // CALCULATIONS - COMPUTE SCALES

    internal void SnapScrollRangeToSteps() {
      // Snapping uses the magnitude of the minor step, so a negative step still snaps. A zero step
      // leaves the view untouched.
      double interval = Math.Abs(axisMinorStep);
      if (interval == 0)
        return;

      // Logarithmic views are rounded outward to whole numbers and kept inside the scale ends
      // after ToLinear conversion.
      if (logBase != 0) {
        // logarithmic axes:
        viewMin = Math.Max(ToLinear(scaleMin), Math.Floor(viewMin));
        viewMax = Math.Min(ToLinear(scaleMax), Math.Ceiling(viewMax));
        return;
      }

      // linear axes:
      if (scaleMin < scaleMax) {
        // Rounds outward to the minor-step grid anchored at scaleMin and clamps to the scale.
        // Example: scale 0..100, step 10, view 23..67: floor(2.3)=2 gives 20 and ceiling(6.7)=7
        // gives 70.
        viewMin = Math.Max(scaleMin + RenderHelpers.FloorWithTolerance((viewMin - scaleMin) / interval) * interval, scaleMin);
        viewMax = Math.Min(scaleMin + RenderHelpers.CeilingWithTolerance((viewMax - scaleMin) / interval) * interval, scaleMax);
      }
      else {
        // Reversed scales round the other way so the view still widens. Example: scale 100..0,
        // step 10, view 77..33: (77-100)/10=-2.3 ceils to -2, giving 80; (33-100)/10=-6.7 floors
        // to -7, giving 30.
        viewMin = Math.Min(scaleMin + RenderHelpers.CeilingWithTolerance((viewMin - scaleMin) / interval) * interval, scaleMin);
        viewMax = Math.Max(scaleMin + RenderHelpers.FloorWithTolerance((viewMax - scaleMin) / interval) * interval, scaleMax);
      }
    }

    // NEW FEATURE - SET/GET SCROLL VIEW

    public void SetScrollView(double min, double max) {
      // X axes refresh their bounds first, so the clamping below uses current scale ends.
      if (IsXAxis())
        display.ComputeAxisBounds();

      // Category axes without value data widen the request by half a unit on each side, so
      // SetScrollView(2,5) stores 1.5..5.5. GetScrollView takes the half units back off.
      if (!isValueAxis && !display.HasValueData) {
        min -= 0.5;
        max += 0.5;
      }

      // validate new limits:
      if (scaleMin > scaleMax) {
        // Requests are clamped into the scale, and an empty or reversed result leaves the view
        // unchanged. Example: scale 0..10, request 12..15 clamps to 12..10 and returns.
        min = Math.Min(min, scaleMin);
        max = Math.Max(max, scaleMax);
        if (min <= max)
          return;
      } else {
        min = Math.Max(min, scaleMin);
        max = Math.Min(max, scaleMax);
        if (min >= max)
          return;
      }

      // set new limits:
      viewMin = ToLinear(min);
      viewMax = ToLinear(max);

      // pixPerUnit is cleared and viewSet raised only after validation, so a rejected request
      // changes nothing.
      pixPerUnit = 0;
      viewSet = true;

      // recalculate scales and refresh:
      SetPropFlag flag = SetPropFlag.SCALE | SetPropFlag.REFRESH;
      // Changing the X view also invalidates labels and data.
      if (IsXAxis())
        flag |= SetPropFlag.LABELS | SetPropFlag.DATA;
      display.NotifySetProp(flag);
    }

    public void GetScrollView(out double pdMin, out double pdMax) {
      pdMin = viewMin;
      pdMax = viewMax;

      if (!isValueAxis && !display.HasValueData) {
        pdMin += 0.5;
        pdMax -= 0.5;
      }
    }

    // NEW FEATURE - ZOOMING

    public void Zoom(double min, double max) {
      // Of several nested zooms, only the first saves pixPerUnit, so ZoomOff returns to the
      // density from before any zoom.
      if (!IsZoomed) {
        IsZoomed = true;
        zoomPixPerUnit = pixPerUnit;
      }

      // SnapScrollRangeToSteps runs even if SetScrollView rejected the range; it then acts on the
      // existing view.
      SetScrollView(min, max);

      // nicer view:
      SnapScrollRangeToSteps();
    }


    public void ZoomOff() {
      // Without an active zoom there is no saved density to restore.
      if (!IsZoomed)
        return;
      pixPerUnit = zoomPixPerUnit;
      IsZoomed = false;

      // recalculate scales and refresh:
      SetPropFlag flag = SetPropFlag.SCALE | SetPropFlag.REFRESH | SetPropFlag.DATA | SetPropFlag.GRID |
        SetPropFlag.LABELS | SetPropFlag.SCROLL | SetPropFlag.ZOOM;
      // On zoom-off, X axes also refresh values.
      if (IsXAxis())
        flag |= SetPropFlag.VALUES;
      display.NotifySetProp(flag);
    }

    protected override string GetAxisLabelX(string label) {
      // The handler is raised only with the NOTIFY style, and its text is used only when it marks
      // the label as modified.
      if ((styleFlags & AxisStyle.NOTIFY) != 0) {
        AxisLabelEventArgs e = new AxisLabelEventArgs(this, label);
        display.OwnerChart.OnGetAxisLabel(e);
        if (e.labelModified)
          return e.labelText;
      }
      return label;
    }

    protected override string GetPointLabelX(string label, int series, int point) {
      if ((styleFlags & AxisStyle.NOTIFY) != 0) {
        PointLabelEventArgs e = new PointLabelEventArgs(label, series, point, this);
        display.OwnerChart.OnGetPointLabel(e);
        if (e.labelModified)
          label = e.labelText;
        // isHandled wins over a modified label: the result is null even if labelText was set.
        if (e.isHandled)
          label = null;
      }
      return label;
    }

    #region Designer Properties

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
    Browsable(false), PersistenceMode(PersistenceMode.InnerProperty)]
    public ValueFormat DataFormat {
      get {
        // Created on first access and kept afterwards.
        if (dataFormat == null)
          dataFormat = new ValueFormat(this);
        return dataFormat;
      }
    }

    [EldevexDescription("Axis.ScaleUnit"), DefaultValue(1d), NotifyParentProperty(true)]
    public double ScaleUnit {
      get { return scaleUnit; }
      set {
        scaleUnit = value;
        // SideFlag is cast into SetPropFlag so that the chart side where this axis sits is
        // recomputed too.
        display.NotifySetProp((SetPropFlag)SideFlag | SetPropFlag.SCALE | SetPropFlag.REFRESH);
      }
    }

    [EldevexDescription("Axis.Step"), DefaultValue(0d), NotifyParentProperty(true)]
    public double Step {
      get {
        // In design mode, a non-positive or NaN step reads as 0; the negated comparison is what
        // catches NaN.
        if (!(axisStep > 0) && display.OwnerChart.IsDesignMode)
          return 0;
        return axisStep;
      }
      set {
        axisStep = value;
        display.NotifySetProp(SetPropFlag.SCALE | SetPropFlag.REFRESH);
      }
    }

    [EldevexDescription("Axis.MinorStep"), DefaultValue(0d), NotifyParentProperty(true)]
    public double MinorStep {
      get {
        // Non-positive stored values read back as 0 but are kept as set.
        return (axisMinorStep > 0) ? axisMinorStep : 0;
      }
      set {
        axisMinorStep = value;
        display.NotifySetProp(SetPropFlag.SCALE | SetPropFlag.REFRESH);
      }
    }

    [EldevexDescription("Axis.LogBase"), DefaultValue(0d), NotifyParentProperty(true)]
    public double LogBase {
      get { return logBase; }
      set {
        logBase = value;
        // Changing the log base also invalidates data, not just the scale.
        display.NotifySetProp((SetPropFlag)SideFlag | SetPropFlag.SCALE | SetPropFlag.REFRESH |
          SetPropFlag.DATA);
      }
    }


    [EldevexDescription("Axis.Font")]
    public System.Drawing.Font Font {
      get { return ResolvedFont; }
      set {
        // The previous font is disposed before replacement. The getter returns ResolvedFont rather
        // than the stored field.
        RenderHelpers.DisposeIfPossible(this.axisFont);
        this.axisFont = value;
        display.NotifySetProp((SetPropFlag)SideFlag | SetPropFlag.REFRESH);
      }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public AxisStyle Style {
      get {
        return (styleFlags);
      }
      set {
        styleFlags = value;
        display.NotifySetProp((SetPropFlag)SideFlag | SetPropFlag.SCALE | SetPropFlag.REFRESH |
          SetPropFlag.POINTS | SetPropFlag.ELEMENTS);
      }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public double PixPerUnit {
      get { return pixPerUnit; }
      set {
        pixPerUnit = value;
        display.NotifySetProp(SetPropFlag.SCALE | SetPropFlag.REFRESH);
      }
    }

    [EldevexDescription("Axis.LabelValue"), DefaultValue(1d), NotifyParentProperty(true)]
    public double LabelValue {
      get { return labelValue; }
      set {
        labelValue = value;
        display.NotifySetProp(SetPropFlag.REFRESH);
      }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public LabelList Label {
      get {
        if (labels == null)
          labels = new LabelList(display, IsXAxis());
        return labels;
      }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public LabelList KeyLabel {
      get {
        if (keyLabels == null)
          keyLabels = new LabelList(display, IsXAxis());
        return keyLabels;
      }
    }

    [EldevexDescription("Axis.LabelAngle"), DefaultValue((short)0), NotifyParentProperty(true)]
    public short LabelAngle {
      get { return labelAngle; }
      set {
        labelAngle = value;
        // Negative angles are brought into range by whole turns, e.g. -90 becomes 270. Values of
        // 360 or more are left as given.
        while (labelAngle < 0)
          labelAngle += 360;
        display.NotifySetProp((SetPropFlag)SideFlag | SetPropFlag.REFRESH | SetPropFlag.POINTS |
          SetPropFlag.ELEMENTS);
      }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool AutoScale {
      get { return HasStyle(AxisStyle.AUTOSCALE); }
      set { SetStyle(AxisStyle.AUTOSCALE, value, false); }
    }

    [EldevexDescription("Axis.Notify"), DefaultValue(false), NotifyParentProperty(true)]
    public bool Notify {
      get { return HasStyle(AxisStyle.NOTIFY); }
      set { SetStyle(AxisStyle.NOTIFY, value, true); }
    }

    [EldevexDescription("Axis.FirstLabel"), DefaultValue(0), NotifyParentProperty(true)]
    public int FirstLabel {
      get { return firstLabel; }
      set {
        firstLabel = value;
        display.NotifySetProp(SetPropFlag.REFRESH);
      }
    }

    [EldevexDescription("Axis.Staggered"), DefaultValue(false), NotifyParentProperty(true)]
    public bool Staggered {
      get { return HasStyle(AxisStyle.STAGGERED); }
      set {
        SetStyle(AxisStyle.STAGGERED, value, true);
        display.NotifySetProp((SetPropFlag)SideFlag | SetPropFlag.SCALE | SetPropFlag.REFRESH |
          SetPropFlag.POINTS | SetPropFlag.ELEMENTS);
      }
    }

    [EldevexDescription("Axis.Interlaced"), DefaultValue(false), NotifyParentProperty(true)]
    public bool Interlaced {
      get { return HasStyle(AxisStyle.INTERLACE); }
      set {
        SetStyle(AxisStyle.INTERLACE, value, false);
        display.NotifySetProp(SetPropFlag.ELEMENTS | SetPropFlag.REFRESH | SetPropFlag.POINTS);
      }
    }

    [EldevexDescription("Axis.Inverted"), DefaultValue(false), NotifyParentProperty(true)]
    public bool Inverted {
      get { return HasStyle(AxisStyle.INVERTED); }
      set {
        // minValue equal to double.MaxValue means no limits are stored. Otherwise the ends are
        // swapped so that minValue > maxValue exactly when the axis is inverted.
        if (minValue != double.MaxValue) {
          if ((value && minValue < maxValue) || (!value && minValue > maxValue))
            SwapScaleEnds();
        }

        SetStyle(AxisStyle.INVERTED, value, true);
        // Inversion concerns all axes, so the owning chart is notified with ALLAXES rather than
        // only this axis's display.
        display.OwnerChart.OnSetProp(SetPropFlag.ALLAXES);

        // In design mode the pane is also marked for a visual refresh.
        if (display.OwnerChart.IsDesignMode)
          display.OwnerChart.m_VisualData.RequestRefresh(ItemStates.PANE);
      }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int Separation {
      get { return separation; }
      set {
        separation = value;
        display.NotifySetProp((SetPropFlag)SideFlag | SetPropFlag.REFRESH);
      }
    }

    [PersistenceMode(PersistenceMode.InnerProperty), EldevexDescription("Axis.Line"),
    NotifyParentProperty(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public Line Line {
      get {
        if (axisLine == null)
          axisLine = CreateLine();
        return axisLine;
      }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int ScrollPosition {
      get { return scrollPosition; }
      set {
        scrollPosition = value;
        // The view is updated from the new position before the repaint is requested.
        UpdateView();
        display.NotifySetProp(SetPropFlag.REFRESH);
      }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int ScrollSize {
      get { return scrollSize; }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
    public bool Horizontal { get { return IsHorizontal(); } }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public ICollection CustomSteps {
      get { return customSteps; }
      set {
        if (value == null) {
          customSteps = null;
        } else {
          // The collection is copied into a new double array, so later changes to the caller's
          // collection are not seen, and the scale calculator is rebuilt for the new steps. Null
          // clears the steps without rebuilding it.
          customSteps = new double[value.Count];
          value.CopyTo(customSteps, 0);
          valueCalculator = ScaleFactory.Create(this);
        }
        display.NotifySetProp(SetPropFlag.SCALE | SetPropFlag.REFRESH);
      }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int Pane {
      get { return paneIndex; }
      set {
        // AxisCollection later maps axes to panes by paneIndex modulo the pane count.
        paneIndex = value;
        PaneCollection col = display.OwnerChart.Panes;
        Pane dummy = col[paneIndex];
        display.NotifySetProp((SetPropFlag)SideFlag | SetPropFlag.SCALE | SetPropFlag.REFRESH);
      }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public AxisSectionCollection Sections {
      get {
        if (axisSections == null) {
          axisSections = new AxisSectionCollection();
          // New sections receive the axis's display info so their changes can trigger a refresh.
          RenderHelpers.SetDisplayInfoRecursive(axisSections, display);
        }
        return axisSections;
      }
    }

    #endregion

    #region Designer support

    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool ShouldSerializeFont() {
      // True only when a font was assigned through the setter, not when ResolvedFont supplies one.
      return (this.axisFont != null);
    }

    #endregion


  }
}
