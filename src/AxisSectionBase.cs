/*
 * Keeps the visual settings of one axis section (text and alternate colours, major and minor grid
 * lines, tick marks, a link), reads and writes them through an IPersistBase, and answers the
 * chart's UI object queries and commands. Attach binds the section to a ChartDisplayInfo and
 * passes it on to the grid lines and the link. Every setter and both colour getters go through
 * display, so they need Attach to have run first. Grid, MinorGrid and Link are built lazily from
 * whatever display is current when they are first read.
 */
namespace SysaVo.ChartFX.Internet.Server
{
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Web.UI;
	using System.Data;
	using System.Resources;
	using SysaVo.ChartFX.Base;
	using SysaVo.ChartFX.Internet.Server.Design;

	/// <summary>
	/// <para>This object stores visual attributes for an particular axis.</para>
	/// </summary>
	/// <example>
	/// <para>For example, the following sample <b>C#</b> code modifies the axis and sets grid lines.</para>
	/// <code>
	/// // Use "Chart" to reference the ChartInternet object in your Web Form
	/// Chart.AxisX.Gridlines = true;
	/// Chart.AxisY.Grid.Color = Color.LightGray;
	/// Chart.AxisZ.MinorGridlines = true;
	/// Chart.AxisX.MinorGrid.DashPattern = "4,4,4,4";
	/// Chart.AxisX.MinorTickMark = (TickMark.Inside | TickMark.Outside);
	/// Chart.AxisX.TextColor = Color.LightGray;
	/// </code>
	/// </example>
	public abstract class AxisSectionBase : MarshalByRefObject, SysaVo.ChartFX.Base.IUIObject
	{
		/// <summary>
		/// Assigned only in Attach and null until then; TextColor, AlternateColor and every
		/// property setter dereference it.
		/// </summary>
		internal ChartDisplayInfo display = null;
		
		// persisted stuff
		internal Color textColor = Color.Empty;
		internal Color alternateColor = Color.Empty;
		/// <summary>
		/// Both stay null until Grid or MinorGrid is read or SerializeSettings reads a line in.
		/// </summary>
		internal Line gridLine = null, minorGridLine = null;
		internal TickMark tickMark, minorTickMark;
		internal bool gridlines = false, minorGridlines = false;
		internal Link link;

		public AxisSectionBase() {}

		internal void Attach(IDisplayInfo di)
		{
			display = (ChartDisplayInfo)di;
			// Lines read by SerializeSettings or created before Attach get the display here, and
			// any non-null line is then tagged with the AxisGridLines element colour.
			RenderHelpers.SetDisplayInfoRecursive(gridLine, display); RenderHelpers.SetDisplayInfoRecursive(minorGridLine, display);
			if (gridLine != null) gridLine.elementColor = ElementColor.AxisGridLines;
			if (minorGridLine != null) minorGridLine.elementColor = ElementColor.AxisGridLines;
			if (link != null) link.Attach(this, display);
		}
		
		/// <summary>
		/// Uses the display held at call time, so a line created before Attach is built with a null
		/// display.
		/// </summary>
		internal Line CreateLine()
			{ return new Line(display, ElementColor.AxisGridLines); }
			
		internal void SerializeSettings(bool delegateAttrs, IPersistBase persist)
		{
			#pragma warning disable 0219
			int prefix = persist.FileMask;
			// Serialize returns the object it read or wrote, and assigning it back lets a read
			// replace the fields.
			gridLine = (Line)persist.Serialize("Grid", gridLine, "Line", ObjFlags.None);
			minorGridLine = (Line)persist.Serialize("MinorGrid", minorGridLine, "Line", ObjFlags.None);
			// The defaults passed here, Outside and Inside, match the DefaultValue attributes on
			// TickMark and MinorTickMark.
			tickMark = (TickMark)persist.Serialize("TickMark", tickMark, TickMark.Outside);
			minorTickMark = (TickMark)persist.Serialize("MinorTickMark", minorTickMark, TickMark.Inside);
			persist.Serialize("Gridlines", ref gridlines, false);
			persist.Serialize("MinorGridlines", ref minorGridlines, false);
			// Text colour, alternate colour and link are handled only from file version 20; with
			// older files these fields keep their current values.
			if (persist.FileVersion >= 20) {
				persist.Serialize("TextColor", ref textColor, Color.Empty);
				persist.Serialize("AlternateColor", ref alternateColor, Color.Empty);
				link = (Link)persist.Serialize("Link", link, "Link", ObjFlags.None);
			}
		}

		[EldevexDescription("AxisSectionBase.TextColor")]
		[NotifyParentProperty(true)]
		public Color TextColor
		{
			// The stored colour is combined with the AxisText element by GetElementColor, so the
			// value read back may differ from what was set; Color.Empty is the unset state
			// ShouldSerializeTextColor checks.
			get { return display.GetElementColor(ElementColor.AxisText, textColor); }
			set { textColor = value; display.NotifySetProp(SetPropFlag.Binary); }
		}

		/// <summary>
		/// Renders a ticks on axis labels.
		/// </summary>
		[EldevexDescription("AxisSectionBase.TickMark")]
		[DefaultValue(TickMark.Outside)]
		[NotifyParentProperty(true)]
		public TickMark TickMark
		{
			get { return tickMark; }
			set { tickMark = value; display.NotifySetProp(SetPropFlag.Binary); }
		}

		/// <summary>
		/// Indicates whether to show or hide gridlines.
		/// </summary>
		[EldevexDescription("AxisSectionBase.Gridlines")]
		[DefaultValue(false)]
		[NotifyParentProperty(true)]
		public bool Gridlines
		{
			get { return gridlines; }
			// Unlike the other setters here, this one notifies with SetPropFlag.Binary2.
			set { gridlines = value; display.NotifySetProp(SetPropFlag.Binary2); }
		}

		[EldevexDescription("AxisSectionBase.Grid")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		public Line Grid
		{
			// Created on first read, so reading Grid in a designer also makes it non-null for
			// Attach and persistence.
			get { if (gridLine == null) gridLine = CreateLine(); return gridLine; }
		}
		
		/// <summary>
		/// Renders a ticks on axis labels.
		/// </summary>
		[EldevexDescription("Axis.MinorTickMark")]
		[DefaultValue(TickMark.Inside)]
		[NotifyParentProperty(true)]
		public TickMark MinorTickMark
		{
			get { return minorTickMark; }
			set { minorTickMark = value; display.NotifySetProp(SetPropFlag.Binary); }
		}

		[EldevexDescription("AxisSectionBase.MinorGrid")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		public Line MinorGrid
		{
			get { if (minorGridLine == null) minorGridLine = CreateLine(); return minorGridLine; }
		}
		
		/// <summary>
		/// Indicates whether to show or hide minor gridlines.
		/// </summary>
		[EldevexDescription("AxisSectionBase.MinorGridlines")]
		[DefaultValue(false)]
		[NotifyParentProperty(true)]
		public bool MinorGridlines
		{
			get { return minorGridlines; }
			set { minorGridlines = value; display.NotifySetProp(SetPropFlag.Binary); }
		}

		/// <exclude />
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeTextColor() { return !textColor.IsEmpty; }

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Link Link
		{
			// Lazily created with this section as owner and the display current at that moment.
			get
				{ if (link == null) link = new Link(this, display, false); return link; }
		}
		
		[EldevexDescription("AxisBase.AlternateColor")]
		[NotifyParentProperty(true)]
		public Color AlternateColor
		{
			get { return display.GetElementColor(ElementColor.AxisAlternateColor, alternateColor); }
			set { alternateColor = value; display.NotifySetProp(SetPropFlag.Binary); }
		}

		/// <exclude />
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeAlternateColor() { return !alternateColor.IsEmpty; }

		string SysaVo.ChartFX.Base.IUIObject.GetString(UIString nType) { return null; }
		object SysaVo.ChartFX.Base.IUIObject.GetValue(UIValue nType)
		{
			switch (nType) {
				case UIValue.OwnerObject:
					// Returns the raw field, which is null if Link was never read or loaded, since
					// the lazy property is bypassed.
					return link;
				case UIValue.TextColor:
					return TextColor;
			}
			return null;
		}

		/// <exclude />
		protected virtual void OnCmdEvent(object objSender, CommandsEventArgs command)
		{
			switch ((CommandID)command.nID) {
				case CommandID.ColorPicker:
					// nID2 indexes the palette's series colours; the current TextColor alpha is
					// passed along, so a half-transparent text colour given a picked palette
					// colour is built with the same alpha of 128.
					TextColor = RenderHelpers.MakeColorWithAlpha(TextColor.A, display.OwnerChart.m_Palette.seriesColors[command.nID2]);
					break;
				case CommandID.AxisGridLines:
					// Goes through both properties, so the toggle also notifies the display.
					Gridlines = !Gridlines;
					break;
				default:
					// Any other command sets bContinue, marking it as not handled by this section.
					command.bContinue = true;
					break;
			}
		}

		void SysaVo.ChartFX.Base.IUIObject.OnCommandEvent(object objSender, CommandsEventArgs e)
			{ OnCmdEvent(objSender, e); }
    
		/// <exclude />
		protected internal virtual int GetCmdMenu()
				{ return (int)DefaultContextMenu.None; }
		int SysaVo.ChartFX.Base.IUIObject.GetCommandMenu(object sender, int nPos, int id)
			{ return GetCmdMenu(); }

		/// <summary>
		/// Hit tests on this object report HitType.Axis, and MouseTrack always declines tracking.
		/// </summary>
		HitType SysaVo.ChartFX.Base.IUIObject.HitType { get { return HitType.Axis; } }
		bool SysaVo.ChartFX.Base.IUIObject.MouseTrack(int x, int y) { return false; }
	}
}
