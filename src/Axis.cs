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

    private double zoomPixPerUnit;

    internal Axis(bool bYData) : base(bYData) {
    }

    public Axis() {
    }


    // CALCULATIONS - COMPUTE SCALES

    internal void SnapScrollRangeToSteps() {
      double interval = Math.Abs(vr);
      if (interval == 0)
        return;

      if (vv != 0) {
        // logarithmic axes:
        wg = Math.Max(FL(vo), Math.Floor(wg));
        wh = Math.Min(FL(vp), Math.Ceiling(wh));
        return;
      }

      // linear axes:
      if (vo < vp) {
        wg = Math.Max(vo + RenderHelpers.FloorWithTolerance((wg - vo) / interval) * interval, vo);
        wh = Math.Min(vo + RenderHelpers.CeilingWithTolerance((wh - vo) / interval) * interval, vp);
      }
      else {
        wg = Math.Min(vo + RenderHelpers.CeilingWithTolerance((wg - vo) / interval) * interval, vo);
        wh = Math.Max(vo + RenderHelpers.FloorWithTolerance((wh - vo) / interval) * interval, vp);
      }
    }

    // NEW FEATURE - SET/GET SCROLL VIEW

    public void SetScrollView(double min, double max) {
      if (FS())
        display.ComputeAxisBounds();

      if (!vk && !display.HasValueData) {
        min -= 0.5;
        max += 0.5;
      }

      // validate new limits:
      if (vo > vp) {
        min = Math.Min(min, vo);
        max = Math.Max(max, vp);
        if (min <= max)
          return;
      } else {
        min = Math.Max(min, vo);
        max = Math.Min(max, vp);
        if (min >= max)
          return;
      }

      // set new limits:
      wg = FL(min);
      wh = FL(max);

      vs = 0;
      we = true;

      // recalculate scales and refresh:
      SetPropFlag flag = SetPropFlag.SCALE | SetPropFlag.REFRESH;
      if (FS())
        flag |= SetPropFlag.LABELS | SetPropFlag.DATA;
      display.NotifySetProp(flag);
    }

    public void GetScrollView(out double pdMin, out double pdMax) {
      pdMin = wg;
      pdMax = wh;

      if (!vk && !display.HasValueData) {
        pdMin += 0.5;
        pdMax -= 0.5;
      }
    }

    // NEW FEATURE - ZOOMING

    public void Zoom(double min, double max) {
      if (!ww) {
        ww = true;
        zoomPixPerUnit = vs;
      }

      SetScrollView(min, max);

      // nicer view:
      SnapScrollRangeToSteps();
    }


    public void ZoomOff() {
      if (!ww)
        return;
      vs = zoomPixPerUnit;
      ww = false;

      // recalculate scales and refresh:
      SetPropFlag flag = SetPropFlag.SCALE | SetPropFlag.REFRESH | SetPropFlag.DATA | SetPropFlag.GRID |
        SetPropFlag.LABELS | SetPropFlag.SCROLL | SetPropFlag.ZOOM;
      if (FS())
        flag |= SetPropFlag.VALUES;
      display.NotifySetProp(flag);
    }

    protected override string GetAxisLabelX(string label) {
      if ((wj & AxisStyle.NOTIFY) != 0) {
        AxisLabelEventArgs e = new AxisLabelEventArgs(this, label);
        display.OwnerChart.OnGetAxisLabel(e);
        if (e.labelModified)
          return e.labelText;
      }
      return label;
    }

    protected override string GetPointLabelX(string label, int series, int point) {
      if ((wj & AxisStyle.NOTIFY) != 0) {
        PointLabelEventArgs e = new PointLabelEventArgs(label, series, point, this);
        display.OwnerChart.OnGetPointLabel(e);
        if (e.labelModified)
          label = e.labelText;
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
        if (wn == null)
          wn = new ValueFormat(this);
        return wn;
      }
    }

    [EldevexDescription("Axis.ScaleUnit"), DefaultValue(1d), NotifyParentProperty(true)]
    public double ScaleUnit {
      get { return vw; }
      set {
        vw = value;
        display.NotifySetProp((SetPropFlag)wf | SetPropFlag.SCALE | SetPropFlag.REFRESH);
      }
    }

    [EldevexDescription("Axis.Step"), DefaultValue(0d), NotifyParentProperty(true)]
    public double Step {
      get {
        if (!(vq > 0) && display.OwnerChart.IsDesignMode)
          return 0;
        return vq;
      }
      set {
        vq = value;
        display.NotifySetProp(SetPropFlag.SCALE | SetPropFlag.REFRESH);
      }
    }

    [EldevexDescription("Axis.MinorStep"), DefaultValue(0d), NotifyParentProperty(true)]
    public double MinorStep {
      get {
        return (vr > 0) ? vr : 0;
      }
      set {
        vr = value;
        display.NotifySetProp(SetPropFlag.SCALE | SetPropFlag.REFRESH);
      }
    }

    [EldevexDescription("Axis.LogBase"), DefaultValue(0d), NotifyParentProperty(true)]
    public double LogBase {
      get { return vv; }
      set {
        vv = value;
        display.NotifySetProp((SetPropFlag)wf | SetPropFlag.SCALE | SetPropFlag.REFRESH |
          SetPropFlag.DATA);
      }
    }


    [EldevexDescription("Axis.Font")]
    public System.Drawing.Font Font {
      get { return ass; }
      set {
        RenderHelpers.DisposeIfPossible(this.wr);
        this.wr = value;
        display.NotifySetProp((SetPropFlag)wf | SetPropFlag.REFRESH);
      }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public AxisStyle Style {
      get {
        return (wj);
      }
      set {
        wj = value;
        display.NotifySetProp((SetPropFlag)wf | SetPropFlag.SCALE | SetPropFlag.REFRESH |
          SetPropFlag.POINTS | SetPropFlag.ELEMENTS);
      }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public double PixPerUnit {
      get { return vs; }
      set {
        vs = value;
        display.NotifySetProp(SetPropFlag.SCALE | SetPropFlag.REFRESH);
      }
    }

    [EldevexDescription("Axis.LabelValue"), DefaultValue(1d), NotifyParentProperty(true)]
    public double LabelValue {
      get { return vx; }
      set {
        vx = value;
        display.NotifySetProp(SetPropFlag.REFRESH);
      }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public LabelList Label {
      get {
        if (wl == null)
          wl = new LabelList(display, FS());
        return wl;
      }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public LabelList KeyLabel {
      get {
        if (ws == null)
          ws = new LabelList(display, FS());
        return ws;
      }
    }

    [EldevexDescription("Axis.LabelAngle"), DefaultValue((short)0), NotifyParentProperty(true)]
    public short LabelAngle {
      get { return vy; }
      set {
        vy = value;
        while (vy < 0)
          vy += 360;
        display.NotifySetProp((SetPropFlag)wf | SetPropFlag.REFRESH | SetPropFlag.POINTS |
          SetPropFlag.ELEMENTS);
      }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool AutoScale {
      get { return ET(AxisStyle.AUTOSCALE); }
      set { EU(AxisStyle.AUTOSCALE, value, false); }
    }

    [EldevexDescription("Axis.Notify"), DefaultValue(false), NotifyParentProperty(true)]
    public bool Notify {
      get { return ET(AxisStyle.NOTIFY); }
      set { EU(AxisStyle.NOTIFY, value, true); }
    }

    [EldevexDescription("Axis.FirstLabel"), DefaultValue(0), NotifyParentProperty(true)]
    public int FirstLabel {
      get { return vz; }
      set {
        vz = value;
        display.NotifySetProp(SetPropFlag.REFRESH);
      }
    }

    [EldevexDescription("Axis.Staggered"), DefaultValue(false), NotifyParentProperty(true)]
    public bool Staggered {
      get { return ET(AxisStyle.STAGGERED); }
      set {
        EU(AxisStyle.STAGGERED, value, true);
        display.NotifySetProp((SetPropFlag)wf | SetPropFlag.SCALE | SetPropFlag.REFRESH |
          SetPropFlag.POINTS | SetPropFlag.ELEMENTS);
      }
    }

    [EldevexDescription("Axis.Interlaced"), DefaultValue(false), NotifyParentProperty(true)]
    public bool Interlaced {
      get { return ET(AxisStyle.INTERLACE); }
      set {
        EU(AxisStyle.INTERLACE, value, false);
        display.NotifySetProp(SetPropFlag.ELEMENTS | SetPropFlag.REFRESH | SetPropFlag.POINTS);
      }
    }

    [EldevexDescription("Axis.Inverted"), DefaultValue(false), NotifyParentProperty(true)]
    public bool Inverted {
      get { return ET(AxisStyle.INVERTED); }
      set {
        if (vm != double.MaxValue) {
          if ((value && vm < vn) || (!value && vm > vn))
            EX();
        }

        EU(AxisStyle.INVERTED, value, true);
        display.OwnerChart.OnSetProp(SetPropFlag.ALLAXES);

        if (display.OwnerChart.IsDesignMode)
          display.OwnerChart.m_VisualData.RequestRefresh(ItemStates.PANE);
      }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int Separation {
      get { return wc; }
      set {
        wc = value;
        display.NotifySetProp((SetPropFlag)wf | SetPropFlag.REFRESH);
      }
    }

    [PersistenceMode(PersistenceMode.InnerProperty), EldevexDescription("Axis.Line"),
    NotifyParentProperty(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public Line Line {
      get {
        if (wa == null)
          wa = CreateLine();
        return wa;
      }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int ScrollPosition {
      get { return vu; }
      set {
        vu = value;
        FQ();
        display.NotifySetProp(SetPropFlag.REFRESH);
      }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int ScrollSize {
      get { return vt; }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
    public bool Horizontal { get { return FI(); } }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public ICollection CustomSteps {
      get { return wt; }
      set {
        if (value == null) {
          wt = null;
        } else {
          wt = new double[value.Count];
          value.CopyTo(wt, 0);
          wz = ScaleFactory.Create(this);
        }
        display.NotifySetProp(SetPropFlag.SCALE | SetPropFlag.REFRESH);
      }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int Pane {
      get { return wo; }
      set {
        wo = value;
        PaneCollection col = display.OwnerChart.Panes;
        Pane dummy = col[wo];
        display.NotifySetProp((SetPropFlag)wf | SetPropFlag.SCALE | SetPropFlag.REFRESH);
      }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public AxisSectionCollection Sections {
      get {
        if (xa == null) {
          xa = new AxisSectionCollection();
          RenderHelpers.SetDisplayInfoRecursive(xa, display);
        }
        return xa;
      }
    }

    #endregion

    #region Designer support

    [EditorBrowsable(EditorBrowsableState.Never)]
    public bool ShouldSerializeFont() {
      return (this.wr != null);
    }

    #endregion


  }
}
