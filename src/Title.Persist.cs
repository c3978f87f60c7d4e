/*
 * Sets up a title's starting values and saves or loads them through IPersistBase; the default
 * given to each Serialize call is the value the constructor sets, and the link is serialized after
 * the postback flag it is given.
 */
using System.Drawing;

using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Internet.Server
{
	public partial class Title
	{
		/// <summary>
		/// Creates a title with no text, docked at the top of the chart, centred, inside the drawing area.
		/// </summary>
		public Title()
		{
			TextValue = string.Empty;
			TextColorValue = Color.Empty;
			BackColorValue = Color.Transparent;
			AlignmentValue = StringAlignment.Center;
			Dock = DockSide = DockArea.Top;
			// DockSide and DefaultLineAlignment keep these starting values, which Serialize is
			// later given as the defaults for DockArea and LineAlignment.
			LineAlignmentValue = DefaultLineAlignment = StringAlignment.Far;
			FlagsValue = TitleFlag.IncludeMargin;
			Spacing = new Size(0, 2);
			m_titleNumber = -1;
		}

		void IPersistable.Serialize(bool saving, IPersistBase persist)
		{
			persist.Serialize("Text", ref TextValue, string.Empty);
			persist.Serialize("TextColor", ref TextColorValue, Color.Empty);
			persist.Serialize("BackColor", ref BackColorValue, Color.Transparent);
			AlignmentValue = (StringAlignment)persist.Serialize("Alignment", AlignmentValue, StringAlignment.Center);
			LineAlignmentValue = (StringAlignment)persist.Serialize("LineAlignment", LineAlignmentValue, DefaultLineAlignment);
			Dock = (DockArea)persist.Serialize("DockArea", Dock, DockSide);
			FontValue = (Font)persist.SerializeAsFont("Font", FontValue, ObjFlags.None);
			FlagsValue = (TitleFlag)persist.Serialize("Flags", FlagsValue, TitleFlag.IncludeMargin);

			// Spacing is a property, so its width (Gap) and height (LineGap) go through locals
			// that can be passed by ref, then are written back.
			int gap = Spacing.Width;
			int lineGap = Spacing.Height;
			persist.Serialize("Gap", ref gap, 0);
			persist.Serialize("LineGap", ref lineGap, 2);
			Spacing = new Size(gap, lineGap);

			bool postback = RenderHelpers.SerializePostbackFlag(saving, persist);
			linkValue = RenderHelpers.SerializeLink(saving, persist, linkValue, postback, 9);

			// Only when loading yields a link is it attached to this title.
			if (!saving && linkValue != null)
				linkValue.Attach(this, DisplayInfo);
		}
	}
}
