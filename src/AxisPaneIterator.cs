/*
 * Walks axes pane by pane. Without panes it exposes the whole axis array as one group; otherwise
 * it yields the axes of pane 0 first, then those of each later pane that has assigned axes.
 */
namespace SysaVo.ChartFX.Internet.Server {
  using SysaVo.ChartFX.Base;

  internal class AxisPaneIterator {
    private PaneCollection panes;
    private int numPanes;
    private int curPane;
    internal int count;
    internal Axis[] items;

    internal AxisPaneIterator(AxisCollection axisCollection) {
      panes = axisCollection.ScaleData.OwnerChart.ExistingPanes;
      numPanes = panes == null ? 0 : panes.Count;

      if (numPanes == 0) {
        items = axisCollection.Axes;
        count = axisCollection.Axes.Length;
      } else {
        items = panes[0].axes;
        count = panes[0].axisCount;
      }
      curPane = 0;
    }

    internal bool MoveNextPane(out Pane pane) {
      pane = null;
      if (curPane < numPanes) {
        pane = panes[curPane];
        ++curPane;
        // Panes with no assigned axes are skipped. The out pane is always the one just finished,
        // not the next.
        while (curPane < numPanes) {
          Pane p2 = panes[curPane];
          if (p2.assignedAxes != 0) {
            items = p2.axes;
            count = p2.axisCount;
            return true;
          }
          ++curPane;
        }
      }
      return false;
    }

    internal bool IsLastPane() {
      // Also true when there are no panes.
      return (curPane >= numPanes - 1);
    }

  }


}
