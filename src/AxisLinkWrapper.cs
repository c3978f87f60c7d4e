/*
 * Wraps an axis so that a hit on one of its labels carries a link for that label. The URL is the
 * axis link plus Label and Value query parameters; every other IUIObject and ILink member is
 * passed through to the axis. LabelValuePair holds the label text and the numeric value being
 * linked.
 */
namespace SysaVo.ChartFX.Internet.Server {
  using SysaVo.ChartFX.Base;
  using System.Globalization;

  internal class LabelValuePair {
    public string name;
    public double value;

    public LabelValuePair(string label, double value) {
      this.name = label;
      this.value = value;
    }
  }

  internal class AxisLinkWrapper : IUIObject, ILink {
    private IUIObject parentObject;
    private ILink parentLink;
    private LabelValuePair element;

    public AxisLinkWrapper(AxisBase axis, LabelValuePair axisElement) {
      this.parentObject = axis;
      this.parentLink = axis.Link;
      this.element = axisElement;
    }

    // IUIObject

    HitType IUIObject.HitType {
      get {
        return parentObject.HitType;
      }
    }

    object IUIObject.GetValue(UIValue valueId) {
      // Returning the wrapper for OBJECT_LINK makes callers use the label-specific FinalUrl below.
      if (valueId == UIValue.OBJECT_LINK) {
        return this; // We implement this interface
      }

      // Only OBJECT_LINK is implemented here.
      // So just invoke parent to retrieve anything else.
      return parentObject.GetValue(valueId);
    }

    bool IUIObject.MouseTrack(int nX, int nY) {
      // Mouse tracking is not passed to the axis; the wrapper never tracks.
      return false;
    }

    int IUIObject.GetCommandMenu(object pTag, int iAdrCmd, int iAdrView) {
      return parentObject.GetCommandMenu(pTag, iAdrCmd, iAdrView);
    }

    void IUIObject.OnCommandEvent(object pTag, CommandsEventArgs e) {
      parentObject.OnCommandEvent(pTag, e);
    }

    string IUIObject.GetString(UIString valueId) {
      // everything in IUIObject just passes through to the axis
      return parentObject.GetString(valueId);
    }

    // ILink

    string ILink.FinalUrl {
      get {
        string href = parentLink.FinalUrl;
        // A null parent URL stays null. Otherwise the name and the invariant-culture value are
        // encoded with label and parameter tag substitution and appended.
        if (href != null) {
          // Add custom parameters
          string newExtra = string.Format("Label={0}&Value={1}",
                                          RenderHelpers.EncodeInfoString(CultureInfo.InvariantCulture, element.name, GetInfoStringFlag.SUBSTITUTE_LABEL_TAGS | GetInfoStringFlag.SUBSTITUTE_PARAMETER_TAGS),
                                          RenderHelpers.EncodeInfoString(CultureInfo.InvariantCulture, element.value.ToString(CultureInfo.InvariantCulture), GetInfoStringFlag.SUBSTITUTE_LABEL_TAGS | GetInfoStringFlag.SUBSTITUTE_PARAMETER_TAGS));
          href = RenderHelpers.AppendQueryString(href, newExtra);
        }
        return href;
      }
    }

    string ILink.Target {
      get { return parentLink.Target; }
      // The target is written to the axis link, so it is shared by the axis and every wrapper
      // around it.
      set { parentLink.Target = value; }
    }

    bool ILink.Reload {
      // We just get this one from parent.
      get { return parentLink.Reload; }
    }

  }

}
