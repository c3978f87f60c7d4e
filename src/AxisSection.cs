/*
 * Describes a value range of an axis, from From to To, with its own font style, back color and
 * tick marks. It is persisted through IPersistable and redrawn through the attached display
 * whenever a property changes. It answers hit tests as hyperlink, drill-down text, tooltip and
 * object link, and takes its command menu from OwnerAxis.
 */
namespace SysaVo.ChartFX.Internet.Server {
  using System.Drawing;
  using System.Drawing.Design;
  using System.ComponentModel;
  using System.Web.UI;
  using SysaVo.ChartFX.Base;
  using SysaVo.ChartFX.Internet.Server.Design;

  public class AxisSection : AxisSectionBase, IPersistable, IRequiresDisplayInfo, IUIObject {

    private FontStyle fontStyle;
    private double fromValue;
    private double toValue;
    private Color backColor;

    public AxisSection() {
      this.fontStyle = FontStyle.Regular;
      // By default the section covers the whole axis and draws no tick marks.
      this.fromValue = double.NegativeInfinity;
      this.toValue = double.PositiveInfinity;
      this.tickMark = TickMark.NONE;
      this.minorTickMark = TickMark.NONE;
    }

    // IPERSIST

    void IPersistable.Serialize(bool b, IPersistBase a) {
      SerializeSettings(b, a);
      // The defaults passed here match the constructor's values.
      a.Serialize("From", ref this.fromValue, double.NegativeInfinity);
      a.Serialize("To", ref this.toValue, double.PositiveInfinity);
      this.fontStyle = (FontStyle)a.Serialize("FontStyle", this.fontStyle, FontStyle.Regular);
      a.Serialize("BackColor", ref backColor, Color.Empty);
    }

    private void NotifyChanged() {
      // Before display info is attached, changes are stored without a refresh.
      if (display != null) // refresh the control
        display.NotifySetProp(SetPropFlag.REFRESH);
    }

    // IREQUIRESDISPLAYINFO

    void IRequiresDisplayInfo.SetDisplayInfo(IDisplayInfo di) {
      Attach(di);
    }

    // IUIOBJECT
    HitType IUIObject.HitType {
      get {
        return (HitType.HYPERLINK | HitType.DRILLDOWNTEXT |
          HitType.TOOLTIP | HitType.OBJECT_LINK);
      }
    }

    #region Designer Properties

    public double From {
      get { return this.fromValue; }
      set {
        this.fromValue = value;
        NotifyChanged();
      }
    }
    public double To {
      get { return this.toValue; }
      set {
        this.toValue = value;
        NotifyChanged();
      }
    }
    public FontStyle FontStyle {
      get { return this.fontStyle; }
      set {
        this.fontStyle = value;
        NotifyChanged();
      }
    }
    public System.Drawing.Color BackColor {
      get { return this.backColor; }
      set {
        this.backColor = value;
        NotifyChanged();
      }
    }
    #endregion

    /// <summary>
    /// Must be set before GetCmdMenu is called, since that reads the owner's menu.
    /// </summary>
    internal AxisBase OwnerAxis;

    protected internal override int GetCmdMenu() {
      return OwnerAxis.GetCmdMenu();
    }
  }
}
