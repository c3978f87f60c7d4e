using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Text;

using SysaVo.ChartFX.Base;
using SysaVo.ChartFX.Internet.Server.Design;

namespace SysaVo.ChartFX.Internet.Server
{
	/// <summary>
	/// Defines a text that can be inserted in the chart.
	/// </summary>
	[Serializable]
	[DefaultProperty("Text")]
	public partial class Title : MarshalByRefObject, IRequiresDisplayInfo, IPersistable, IUIObject, IPositionable, IDisposable
	{
        internal string TextValue;
		internal Color TextColorValue;
		internal Color BackColorValue;
		internal StringAlignment AlignmentValue;
		internal StringAlignment LineAlignmentValue;
		internal StringAlignment DefaultLineAlignment;
		internal DockArea Dock;
		internal DockArea DockSide;
		internal Font FontValue;
		internal TitleFlag FlagsValue;
		/// <summary>
		/// Width holds Gap and Height holds LineGap.
		/// </summary>
		internal Size Spacing;
		internal Link linkValue;

		Rectangle m_rect;
	    int m_titleNumber;
	    internal IDisplayInfo DisplayInfo;

        void IDisposable.Dispose()
        {
            // Only a font assigned to this title is released; display and default fonts are not.
            RenderHelpers.DisposeFont(ref FontValue, false);
        }

        void IRequiresDisplayInfo.SetDisplayInfo(IDisplayInfo p_displayInfo)
		{
			DisplayInfo = p_displayInfo;

			if(linkValue != null)
				linkValue.Attach(this, p_displayInfo as ChartDisplayInfo);
			// The title's size feeds the dock margin, so the margin is recomputed once a display
			// exists.
			UpdateMargin();
		}

		int IPositionable.Position
		{
			set { m_titleNumber = value; }
		}

		string IUIObject.GetString(UIString p_String)
		{
			switch(p_String)
			{
				case UIString.Semantic: 
					return TextValue;

				case UIString.ElementName:
					// A number of -1 means the title has no element name.
					if(m_titleNumber == -1)
						return null;
					return string.Format(((ChartDisplayInfo) DisplayInfo).OwnerChart.Culture, "Title{0}", m_titleNumber);
				default:
					return null;
			}
		}

		object IUIObject.GetValue(UIValue p_value)
		{
			switch(p_value)
			{
				case UIValue.Link:
					return linkValue;
				case UIValue.Color: case UIValue.FontColor:
					return TextColor;
			}
			return null;
		}


		void IUIObject.OnCommandEvent(object pSender, CommandsEventArgs ce)
		{
		}

		int IUIObject.GetCommandMenu(object pSender, int nArea, int nSection)
		{
			return 39;
		}

		HitType IUIObject.HitType
		{
			get { return HitType.Title; }
		}

		bool IUIObject.MouseTrack(int p_x, int p_y)
		{
			return false;
		}

		/// <summary>
		/// The fallback default font is created anew on every call and not stored.
		/// </summary>
		internal Font ResolvedFont
		{
			get
			{
				if(FontValue != null)
					return FontValue;

				if(DisplayInfo != null)
					return DisplayInfo.Font;

				return RenderHelpers.CreateDefaultFont();
			}
		}

		internal void DrawTitle(ViewSettings gr, Rectangle[] p_rcItem, ref Rectangle p_rcPosition, bool p_doObjects)
		{
			Rectangle rcItem;
			Rectangle rc;

			// Painting and object passes are suppressed by different flags.
			TitleFlag flagToCheck = p_doObjects ? TitleFlag.NoObjects : TitleFlag.NoPaint;

			if((FlagsValue & flagToCheck) != 0)
				return;

			gr.m_gx.CurrentObject = this;

			// Dock is used as an index into p_rcItem, which must cover every dock value and index
			// 4.
			int dirIndex = (int) Dock;
			bool isVertical = Dock == DockArea.Right || Dock == DockArea.Left;

			if(p_rcPosition.IsEmpty)
			{
				rc = new Rectangle(p_rcItem[dirIndex].X, p_rcItem[dirIndex].Y, p_rcItem[dirIndex].Width, p_rcItem[dirIndex].Height);

				// Without IncludeMargin, the span along the dock is limited to p_rcItem[4].
				if((FlagsValue & TitleFlag.IncludeMargin) == 0)
				{
					if(isVertical)
					{
						rc.Y = p_rcItem[4].Top;
						rc.Height = p_rcItem[4].Height;
					}
					else
					{
						rc.X = p_rcItem[4].Left;
						rc.Width = p_rcItem[4].Width;
					}
				}
			}
			else
				rc = p_rcPosition;

			Size size = MeasureTitle(gr.m_gx, true);
			int rotateAngle = Dock == DockArea.Left ? 900 : (Dock == DockArea.Right ? 2700 : 0);
			// For Left and Right docks the two alignments swap axes because the text runs
			// vertically.
			rcItem = RenderHelpers.AlignRect(ref rc, ref size, (Dock == DockArea.Left || Dock == DockArea.Right) ? LineAlignmentValue : AlignmentValue, 
					(Dock == DockArea.Left || Dock == DockArea.Right) ? AlignmentValue : LineAlignmentValue,
					Dock == DockArea.Top || Dock == DockArea.Left, false);

			// Gap is taken off both ends of the run: width 200 with gap 5 becomes X+5, width 190.
			if(isVertical)
			{
				rc.Width = rcItem.Width;
				rc.X = rcItem.X;
				rc.Y += Spacing.Width;
				rc.Height -= 2 * Spacing.Width;
			}
			else
			{
				rc.Height = rcItem.Height;
				rc.Y = rcItem.Y;
				rc.X += Spacing.Width;
				rc.Width -= 2 * Spacing.Width;
			}

			// While detecting, only the measured rectangle is filled, with the detection brush.
			if(gr.m_bDetecting)
				gr.m_gx.FillRectangle(gr.m_brushFill, rcItem);
			else
			{
				Color textC = TextColor;
				Color backC = BackColor;

				// 3D charts force black on an opaque back with white text, or black text on a
				// transparent one.
				if (gr.IsTypeEx(ChartTypeEx.Threed))
				{
					if (backC != Color.Transparent) 
					{
						backC = Color.Black;
						textC = Color.White;
					}
					else
						textC = Color.Black;
				}


				if (backC != Color.Transparent)
				{
					Brush b = new SolidBrush(backC);
					gr.m_gx.FillRectangle(b, rc);
					b.Dispose();
				}

				// Stored before rotation, so m_rect is in unrotated coordinates.
				m_rect = rc;

				if(isVertical)
					RenderHelpers.RotateRectNinety(ref rc);
				
				DrawText dt = new DrawText(textC, AlignmentValue, StringAlignment.Near, DrawTextFlags.End, rotateAngle, rotateAngle, true);
				dt.DrawString(gr.m_gx, ResolvedFont, TextValue, ref rc);
				dt.Dispose();
			}
			// The used size is taken out of the dock slot so the next title stacks beside this
			// one. For a Top title with Far alignment and height 30, Y grows by 30 and Height
			// shrinks by 30. Center alignment consumes nothing.
			if(p_rcItem != null)
			{
				if(LineAlignmentValue == StringAlignment.Far)
				{
					switch(Dock)
					{
						case DockArea.Left:
							p_rcItem[dirIndex].X += size.Width;
							p_rcItem[dirIndex].Width -= size.Width;
							break;
						case DockArea.Top:
							p_rcItem[dirIndex].Y += size.Height;
							p_rcItem[dirIndex].Height -= size.Height;
							break;
						case DockArea.Right:
							p_rcItem[dirIndex].Width -= size.Width;
							break;
						case DockArea.Bottom:
							p_rcItem[dirIndex].Height -= size.Height;
							break;
					}
				}
				else if(LineAlignmentValue == StringAlignment.Near)
				{
					switch(Dock)
					{
						case DockArea.Left:
							p_rcItem[dirIndex].Width -= size.Width;
							break;
						case DockArea.Top:
							p_rcItem[dirIndex].Height -= size.Height;
							break;
						case DockArea.Right:
							p_rcItem[dirIndex].X += size.Width;
							p_rcItem[dirIndex].Width -= size.Width;
							break;
						case DockArea.Bottom:
							p_rcItem[dirIndex].Y += size.Height;
							p_rcItem[dirIndex].Height -= size.Height;
							break;
					}
				}
			}
			// Reset to null, not restored.
			gr.m_gx.CurrentObject = null;
		}

		internal Size MeasureTitle(IGraphicsEx p_gs, bool p_swapSize)
		{
			// With an attached display, both spacings are added after XScrToPrn conversion. Left
			// and Right swap the result, so 84x14 becomes 14x84.
			Size size = p_gs.MeasureString(TextValue, ResolvedFont).ToSize();

			if(DisplayInfo != null)
			{
				size.Width += DisplayInfo.XScrToPrn(Spacing.Width);
				size.Height += DisplayInfo.XScrToPrn(Spacing.Height);
			}
			
			if(p_swapSize)
			{
				if(Dock == DockArea.Left || Dock == DockArea.Right)
					RenderHelpers.SwapSizeDimensions(ref size);
			}
			return size;
		}

		internal int MeasureHeight(IGraphicsEx p_gx)
		{
			return MeasureTitle(p_gx, false).Height;
		}

		/// <summary>
		/// Properties that change the measured size call UpdateMargin; the others only repaint.
		/// </summary>
		protected void UpdateMargin()
		{
			if(DisplayInfo != null)
				DisplayInfo.UpdateMargin(RenderHelpers.DockAreaToFlag(Dock));
		}
		protected void UpdateDisplay()
		{
			if(DisplayInfo != null)
				DisplayInfo.Repaint();
		}

		/// <summary>
		/// Gets or sets the color of the text inside the text area.
		/// </summary>
		/// <value>A <see cref="Color" /> value indicating the desired text color.</value>
		[EldevexDescription("Title.TextColor")]
		[NotifyParentProperty(true)]
		public Color TextColor
		{
			get
			{
                // After attach the color goes through the FontColor element-color mapping.
                return DisplayInfo == null ? TextColorValue : DisplayInfo.GetElementColor(ElementColor.FontColor, TextColorValue);
			}
			set
			{
				TextColorValue = value;
				UpdateDisplay();
			}
		}

		/// <summary>
		/// Gets or sets the desired text.
		/// </summary>
		/// <value>A <see cref="string" /> representing the text just like it will appear on screen.</value>
		[DefaultValue("")]
		[EldevexDescription("Title.Text")]
		[NotifyParentProperty(true)]
		public string Text
		{
			get{return TextValue;}
			set
			{
				TextValue = value;
				UpdateMargin();
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeTextColor(){return !TextColorValue.IsEmpty;}

		/// <summary>
		/// Indicates the background color of the text area. Can be any valid color.
		/// </summary>
		[EldevexDescription("Title.BackColor")]
		[NotifyParentProperty(true)]
		public Color BackColor
		{
			get{return BackColorValue;}
			set
			{
				BackColorValue = value;
				UpdateDisplay();
			}
		}

		/// <summary>
		/// Gets or sets the alignement of the text within the text area.
		/// </summary>
		[EldevexDescription("Title.Alignment")]
		[DefaultValue(StringAlignment.Center)]
		[NotifyParentProperty(true)]
		public StringAlignment Alignment
		{
			get{return AlignmentValue;}
			set
			{
				AlignmentValue = value;
				UpdateDisplay();
			}
		}

		/// <summary>
		/// Gets or sets the font used to draw the text.
		/// </summary>
		/// <value>The default value is <see langword="null" />, which means the font of the
		/// chart display is used to render the text.</value>
		[EldevexDescription("Title.Font")]
		[NotifyParentProperty(true)]
		public Font Font
		{
			get
			{
				return ResolvedFont;
			}
			set
			{
				// The previous font goes through DisposeFont before the new one is stored. A font
				// assigned here is later released by Dispose or by the next assignment.
				RenderHelpers.DisposeFont(ref FontValue, false);
				FontValue = value;
				UpdateMargin();
			}
		}

		/// <summary>
		/// Obsolete - Use Link.Url.
		/// </summary>
		[Obsolete("Use Link.Url")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string URL
		{
			get
			{
				return Link.Url;
			}
			set
			{
				Link.Url = value;
			}
		}

		/// <summary>
		/// Used to get and set the link associated with the current Title object.
		/// </summary>
		/// <value>Reference to the Link object being used.</value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Link Link
		{
			get
			{
				if(linkValue == null)
					linkValue = new Link(this, DisplayInfo as ChartDisplayInfo, false);
				return linkValue;
			}
		}

		/// <summary>
		/// Specifies various text rendering/text use miscellaneous characteristics when the chart is rendered.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TitleFlag Flags 
		{
			get{return FlagsValue;}
			set
			{
				FlagsValue = value;
				UpdateDisplay();
			}
		}

		/// <summary>
		/// Whether the text will be located in the reserved margin
		/// area/drawing area. The default value is true.
		/// </summary>
		[EldevexDescription("Title.DrawingArea")]
		[DefaultValue(true)]
		[NotifyParentProperty(true)]
		public bool DrawingArea
		{
			// When this is clear, DrawTitle limits the title's span to the p_rcItem[4] rectangle.
			get{return (FlagsValue & TitleFlag.IncludeMargin) != 0;}
			set
			{
				if(value)
					FlagsValue = FlagsValue | TitleFlag.IncludeMargin;
				else
					FlagsValue =  FlagsValue & ~TitleFlag.IncludeMargin;
				UpdateDisplay();
			}
		}

		/// <summary>
		/// Gets or sets the gap between adjacent lines of text when the non-empty <see cref="Text" /> string represents more than one line.
		/// </summary>
		[EldevexDescription("Title.LineGap")]
		[DefaultValue(2)]
		[NotifyParentProperty(true)]
		public int LineGap
		{
			get{return Spacing.Height;}
			set
			{
				Spacing.Height = value;
				UpdateMargin();
			}
		}

		/// <summary>
		/// Gets or sets the amount of empty space between the edge of the text area and the drawing of the text.
		/// </summary>
		[EldevexDescription("Title.Gap")]
		[DefaultValue(0)]
		[NotifyParentProperty(true)]
		public int Gap
		{
			get{return Spacing.Width;}
			set
			{
				Spacing.Width = value;
				UpdateDisplay();
			}
		}

		/// <summary>
		/// Obsolete - Use Link.HandlePostbackEvent.
		/// </summary>
		[Obsolete("Use Link.HandlePostbackEvent")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool HandlePostbackEvent
		{
			get
			{
				return Link.HandlePostbackEvent;
			}
			set
			{
				Link.HandlePostbackEvent = value;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeBackColor(){return BackColorValue.A != 0;}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeFont(){return FontValue != null;}

		/// <summary>
		/// Reports the text of the element.
		/// </summary>
		/// <returns>Gets the text of the element.</returns>
		public override string ToString()
		{
			// Can return null when no text is set.
			return TextValue;
		}
	}
}
