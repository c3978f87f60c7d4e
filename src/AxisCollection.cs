/*
 * Holds a chart's axes in a fixed-slot array and runs per-axis work across them: auto-scaling,
 * layout, scale flags, measurement, drawing and hit testing. When the chart has panes,
 * AssignAxesToPanes gives each axis to the pane at its index modulo the pane count, and
 * AxisPaneIterator then walks pane by pane. Without panes, the whole array is walked once. Null
 * slots are allowed and skipped throughout. Indexing past the end grows the array and creates the
 * axis on demand.
 */
namespace SysaVo.ChartFX.Internet.Server {
  using System;
  using System.Collections;
  using System.Drawing;
  using System.Web.UI;
  using SysaVo.ChartFX.Base;

  public class AxisCollection : MarshalByRefObject, ICollection, IPersistable, IDisposable {

    /// <summary>
    /// Slot order matters: slot 0 is the main Y axis, slot 2 the main X axis, and the other slots
    /// hold extra axes or null.
    /// </summary>
    internal Axis[] Axes;
    internal ChartDisplayInfo ScaleData;

    internal AxisCollection() : base() {
      Axes = new Axis[0];
    }

    internal AxisCollection(ChartDisplayInfo scaleInfo, Axis axisX, Axis axisY) : base() {
      ScaleData = scaleInfo;
      Axes = new Axis[4];
      Axes[0] = axisY;
      axisY.collectionIndex = 0;
      axisY.isMainAxis = true;
      RenderHelpers.SetDisplayInfoRecursive(axisY, ScaleData);
      Axes[2] = axisX;
      axisX.collectionIndex = 2;
      axisX.isMainAxis = true;
      RenderHelpers.SetDisplayInfoRecursive(axisX, ScaleData);
      // Slots 1 and 3 start empty and are filled on demand by GetOrCreateAxis.
      Axes[1] = Axes[3] = null; // extra Y axes are null
    }

    void IDisposable.Dispose() {
      foreach (IDisposable i in Axes)
        if (i != null)
          i.Dispose();
    }

    void IPersistable.Serialize(bool saving, IPersistBase obj) {
      ObjFlags flags = ObjFlags.COLLECTION;
      // Files without the DISPLAY mask bit are serialized with the CUSTOM flag added.
      if ((obj.FileMask & MaskFlags.DISPLAY) == 0)
        flags |= ObjFlags.CUSTOM;
      Axes = (Axis[]) obj.Serialize("Axis", Axes, "Axis", flags);
      if (!saving) {
        // update axis values:
        int i = 0;
        // After loading, each axis gets its slot index back. The counter also advances on null
        // slots, so indexes match array positions.
        foreach (Axis axis in Axes) {
          if (axis != null)
            axis.collectionIndex = i;
          ++i;
        }
      }
    }

    void ICollection.CopyTo(System.Array array, int index) {
      Axes.CopyTo(array, index);
    }
    public void CopyTo(Axis[] items, int index) {
      Axes.CopyTo(items, index);
    }
    object ICollection.SyncRoot {
      get { return Axes.SyncRoot; }
    }
    bool ICollection.IsSynchronized {
      get { return Axes.IsSynchronized; }
    }

    internal void ResetAutoScales() {
      for (int i = 0; i < Axes.Length; ++i) {
        Axis axis = Axes[i];
        // Only axes that are in use and have AUTOSCALE are reset; ApplyAutoScales uses the same
        // filter.
        if (axis != null && axis.inUse != 0 && ((axis.styleFlags & AxisStyle.AUTOSCALE) != 0)) {
          axis.ResetScale();
        }
      }
    }

    internal void ApplyAutoScales(bool bChanged) {
      SetPropFlag flagChanged = 0;
      for (int i = 0; i < Axes.Length; ++i) {
        Axis axis = Axes[i];
        if (axis != null && axis.inUse != 0 && ((axis.styleFlags & AxisStyle.AUTOSCALE) != 0)) {
          axis.ComputeAutoScale();
          flagChanged |= (SetPropFlag)axis.SideFlag;
        }
      }
      // Changed sides are queued as pending only when the caller reports a change and at least one
      // axis was recomputed.
      if (bChanged && flagChanged != 0)
        ScaleData.PendingSetProps |= flagChanged;
    }

    internal void LayoutAxes(int iAdr) {
      for (int i = 0; i < Axes.Length; ++i) {
        if (Axes[i] != null)
          Axes[i].PlaceAxis(iAdr);
      }
    }

    internal void CalculateAxisLayout(ViewSettings gr, int iAdr, int iAdrPanes) {
      int adr;

      PaneCollection panes = ScaleData.OwnerChart.ExistingPanes;
      int nPanes = panes == null ? 0 : panes.Count;

      for (int i = 0; i < Axes.Length; ++i) {
        Axis axis = Axes[i];
        if (axis == null)
          continue;

        // Value axes are laid out against the pane address, other axes against the chart address.
        adr = axis.isValueAxis ? iAdrPanes : iAdr;

        if (axis.isValueAxis && nPanes > 0) {
          // adjust Pane Offset:
          Pane pane = panes[axis.paneIndex % nPanes];
          axis.paneNearOffset = pane.nearOffset;
          axis.paneFarOffset = pane.farOffset;
        } else {
          axis.paneNearOffset = axis.paneFarOffset = 0;
        }

        // Logarithmic-style axes skip PrepareLayout and PlaceAxis and show their whole scale.
        // FinishPlacement runs for both kinds.
        if ((axis.styleFlags & AxisStyle.LOGSTYLE) == 0) {
          axis.PrepareLayout(gr, adr);
          axis.PlaceAxis(adr);
        } else {
          // calculate logarithmic scales:
          axis.viewMax = axis.scaleMax;
          axis.viewMin = axis.scaleMin;
        }
        axis.FinishPlacement(adr);
      }
    }

    internal void UpdateScaleFlags() {
      // The mask clears the lowest four bits, which are then rebuilt from the side flags of
      // non-logarithmic axes.
      ScaleData.m_dwFlags &= unchecked((ScaleFlags)0xFFFFFFF0);

      ScaleFlags f = 0;
      for (int i = 0; i < Axes.Length; ++i) {
        Axis axis = Axes[i];
        if (axis != null && (axis.styleFlags & AxisStyle.LOGSTYLE) == 0)
          f |= (ScaleFlags)axis.SideFlag;
      }
      ScaleData.m_dwFlags |= f;
    }

    // RE-SETUP AXES:

    internal void RefreshCustomLabels() {
      for (int i = 0; i < Axes.Length; ++i) {
        Axis axis = Axes[i];
        if (axis != null && axis.customLabels != null)
          axis.UpdateCustomLabels();
      }
    }

    // Delegate this call down to the panes:

    internal void AssignAxesToPanes() {
      PaneCollection panes = ScaleData.OwnerChart.ExistingPanes;
      int nPanes = 0;
      if (panes != null) {
        // Panes are reset for the current slot count before axes are added again.
        panes.Reset(Axes.Length);
        nPanes = panes.Count;
      }
      if (nPanes == 0)
        return;

      for (int i = 0; i < Axes.Length; ++i) {
        Axis axis = Axes[i];
        if (axis != null) {
          // find the panes in this axis:
          Pane pane = panes[axis.paneIndex % nPanes];
          pane.AddAxis(axis);
        }
      }
    }

    // Delegate this call down to the panes:

    internal void MeasureAxesBounds(SetPropFlag scaleFlag, ref Rectangle rcInvalidate, IGraphicsEx gEx) {
      Rectangle rc = rcInvalidate;

      AxisPaneIterator e = new AxisPaneIterator(this);
      Pane pane;

      // The do/while body runs at least once, so with no panes all axes are measured in a single
      // pass.
      do {
        // Each pane starts from the incoming rectangle. rc keeps the component-wise maximum of X,
        // Y, Width and Height over all passes, not a union.
        Rectangle rcNew = rcInvalidate;
        SetPropFlag flagChanged = 0;

        for (int i = 0; i < e.count; ++i) {
          Axis axis = e.items[i];
          if (axis == null)
            continue;
          // StartMeasure runs for every axis, including those whose side scaleFlag excludes.
          axis.StartMeasure(false);

          if (((SetPropFlag)axis.SideFlag & scaleFlag) == 0)
            continue;

          axis.GrowMargins(gEx, ref rcNew, ref flagChanged);
          rc.X = Math.Max(rc.X, rcNew.X);
          rc.Y = Math.Max(rc.Y, rcNew.Y);
          rc.Width = Math.Max(rc.Width, rcNew.Width);
          rc.Height = Math.Max(rc.Height, rcNew.Height);
        }
      } while (e.MoveNextPane(out pane));

      RenderHelpers.CopyRect(out rcInvalidate, ref rc);
    }

    internal LegendOptions DrawAxes(ViewSettings gr, Rectangle[] rcBorders, LegendOptions element) {
      LegendOptions result = 0;

      Rectangle[] rcPane = new Rectangle[rcBorders.Length];
      Rectangle[] rcBordersPreAxes = new Rectangle[rcBorders.Length];

      AxisPaneIterator e = new AxisPaneIterator(this);
      Pane pane;
      bool more;

      // A snapshot of the borders lets each pane start from the pre-axis borders, while rcBorders
      // grows to the largest sizes found.
      rcBorders.CopyTo(rcBordersPreAxes, 0);
      do {
        SetPropFlag flags = 0;
        rcBordersPreAxes.CopyTo(rcPane, 0);
        for (int i = 0; i < e.count; ++i) {
          Axis axis = e.items[i];
          if (axis != null) {
            AxisSection axisSection;
            result |= axis.DrawAxis(gr, rcPane, ref flags, element, out axisSection);
          }
        }
        // MoveNextPane hands back the pane just drawn, which is painted after its axes. With no
        // panes it is null and nothing is painted.
        more = e.MoveNextPane(out pane);
        if (pane != null)
          pane.Paint(gr);
        RenderHelpers.MaxRectSizes(rcBorders, rcPane);
      } while (more);
      return result;
    }

    internal IUIObject HitTestAxes(ViewSettings gr, Rectangle[] rcBorders, int iMouseX, int iMouseY, ref object oResult) {
      Rectangle[] rcPane = new Rectangle[rcBorders.Length];
      AxisPaneIterator e = new AxisPaneIterator(this);
      Pane pane;
      do {
        SetPropFlag flags = 0;
        rcBorders.CopyTo(rcPane, 0);
        for (int i = 0; i < e.count; ++i) {
          Axis axis = e.items[i];
          if (axis != null) {
            AxisSection axisSection;
            // Each axis is run through DrawAxis with ALLAXIS, and the first axis reporting a
            // scrollbar, axis or resize part ends the search.
            LegendOptions part = axis.DrawAxis(gr, rcPane, ref flags, LegendOptions.ALLAXIS, out axisSection);
            if ((part & LegendOptions.SCROLLBAR) != 0) {
              double v = axis.PixelToValue(axis.Horizontal ? iMouseX : iMouseY);
              // Category axes subtract half a unit, matching the offset SetScrollView adds.
              if (axis.HasCategoryValues(gr))
                v -= 0.5;
              oResult = v;
              // A hit inside a section returns the section; otherwise it returns the axis itself.
              return (axisSection != null ? (IUIObject)axisSection : axis);
            } else if ((part & LegendOptions.AXIS) != 0) {
              return axis.customLabels;
            } else if ((part & LegendOptions.AXISRESIZE) != 0) {
              axis.resizeHit = true;
              return axis;
            }
          }
        }
      } while (e.MoveNextPane(out pane));
      return null;
    }

    System.Collections.IEnumerator IEnumerable.GetEnumerator() {
      return Axes.GetEnumerator();
    }

    internal Axis GetOrCreateAxis(int index) {
      // Indexes past the end return null here; the indexer grows the array first.
      if (index >= Axes.Length)
        return null;
      if (Axes[index] == null) {
        Axis axis = new Axis();
        axis.collectionIndex = index;
        // New axes default to the LEFT position and receive the collection's display info.
        axis.position = AxisPosition.LEFT;
        RenderHelpers.SetDisplayInfoRecursive(axis, ScaleData);
        Axes[index] = axis;
      }
      return Axes[index];
    }

    public int Count {
      get { return Axes.Length; }
      // Resizing keeps the first min(value, old length) axes, and any added slots are null.
      set {
        Axis[] nx = new Axis[value];
        if (Axes != null) {
          Array.Copy(Axes, 0, nx, 0, Math.Min(value, Axes.Length));
        }
        Axes = nx;
      }
    }

    public Axis this[int n] {
      get {
        // Reading past the end grows the collection, e.g. n=5 with 4 slots sets Count to 6 and
        // creates axis 5.
        if (n >= Axes.Length)
          this.Count = n + 1;
        return GetOrCreateAxis(n);
      }
    }

  }
}
