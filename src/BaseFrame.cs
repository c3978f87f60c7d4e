/*
 * Lays out and paints a frame of dockable bars around a client area, and saves or restores the bar
 * list and its two adornments through IPersistable. RenderFrame drives the cycle.
 * ComputeLayoutFlags runs LayoutFrame, which fits the front adornment and passes one
 * BarLayoutEventArgs to the client, to the matching bars and to the client again, ending in
 * ClientRect. PaintClientFrame then paints through PaintFrame, and a final RecalcLayout follows.
 * DrawRect, BackRect, ClientRect and the fillBack and fullBorder bits of Flags carry state between
 * these passes.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Imaging;


using SysaVo.ChartFX.Base;
using SysaVo.ChartFX.Internet;
using SysaVo.ChartFX.Internet.Server;

namespace SysaVo.ChartFX.Internet.Server
{
	internal abstract partial class BaseFrame : IPersistable, IFrame
	{
		public abstract void Add(IBar bar, bool bKnown, bool bDesignMode);

		public abstract void PostAdd(IBar bar);

		protected abstract IEnumerable Bars { get; }

		protected abstract Rectangle ClientRectangle { get; }

		/// <summary>
		/// Disposes and drops both adornments. IgnoreLayout is raised by one here and not lowered,
		/// so LayoutFrame does nothing afterwards until IgnoreLayout is set back to zero.
		/// </summary>
		internal void ResetAdornments()
		{
			IgnoreLayout++;
			bool bHasAdornment = this.FrontAdornment != null;
			if (bHasAdornment)
			{
				((IDisposable)this.FrontAdornment).Dispose();
				this.FrontAdornment = null;
			}
			bHasAdornment = this.BackAdornmentObject != null;
			if (bHasAdornment)
			{
				((IDisposable)this.BackAdornmentObject).Dispose();
				this.BackAdornmentObject = null;
			}
		}

		public IAdornment Adornment
		{
			get
			{
				return this.FrontAdornment;
			}
			// Attaches the new adornment to AdornmentHost, resyncs the fillBack bit from its flags
			// and asks the host for a full layout; assigning null clears fillBack.
			set
			{
				this.FrontAdornment = value;
				bool bHasAdornment = this.FrontAdornment != null;
				if (bHasAdornment)
				{
					this.FrontAdornment.Host = this.AdornmentHost;
				}
				this.UpdateBorderFlag(this.FrontAdornment);
				this.AdornmentHost.RecalcLayout(true);
			}
		}

		public IAdornment BackAdornment
		{
			get
			{
				return this.BackAdornmentObject;
			}
			// Unlike Adornment, this only re-fits the back adornment against the current DrawRect
			// and BackRect; no host layout is requested, and null just clears it.
			set
			{
				this.BackAdornmentObject = value;
				bool bHasBackAdornment = this.BackAdornmentObject != null;
				if (bHasBackAdornment)
				{
					this.BackAdornmentObject.RecalcLayout(ItemBack, ref this.DrawRect, ref this.BackRect, 0);
				}
			}
		}

		IFrameAmbient IFrame.Ambient
		{
			get
			{
				return this.FrameClient;
			}
		}

		bool IFrame.FullBorder
		{
			get
			{
				// True when the last LayoutFrame run set the fullBorder bit.
				return (this.Flags & BorderStyles.fullBorder) != BorderStyles.No;
			}
		}

		/// <summary>
		/// Any nonzero count makes LayoutFrame return without doing anything.
		/// </summary>
		public int IgnoreLayout
		{
			get
			{
				return this.ignoreLayout;
			}
			set
			{
				this.ignoreLayout = value;
			}
		}

		/// <summary>
		/// Fills info from the frame client and returns the front adornment, which may be null.
		/// </summary>
		public IAdornment GetAdornmentInfo(ref AdornmentInfo info)
		{
			this.FrameClient.GetAdornmentInfo(ref info);
			return this.FrontAdornment;
		}

		/// <summary>
		/// Lays out over the subclass's ClientRectangle; the result lands in ClientRect, not back
		/// in the subclass bounds.
		/// </summary>
		public void RecalcLayout(IGraphicsEx gx, LayoutFlag flags)
		{
			Rectangle rect = this.ClientRectangle;
			LayoutFrame(gx, flags, ref rect);
		}

		/// <summary>
		/// Does nothing while IgnoreLayout is nonzero or when no graphics are given. On return,
		/// place has been fitted by the front adornment, ClientRect holds what the bars and client
		/// left, and fullBorder records whether a draw rectangle was claimed.
		/// </summary>
		public void LayoutFrame(IGraphicsEx iGX, LayoutFlag flags, ref Rectangle place)
		{
			bool bIgnoreLayout = this.ignoreLayout != 0;
			if (!bIgnoreLayout)
			{
				IAdornment adornment = this.FrontAdornment;
				bool bNoGraphics = iGX == null;
				if (!bNoGraphics)
				{
					// LayoutReset re-reads the fillBack bit before it is used below.
					bool bReset = (flags & LayoutReset) != 0;
					if (bReset)
					{
						this.UpdateBorderFlag(adornment);
					}
					// Dock insets are rebuilt from the current visible bars on every layout pass.
					this.ComputeDockInsets();
					bool bFillsBack = (this.Flags & BorderStyles.fillBack) != BorderStyles.No;
					// bFullBorder starts true when the adornment fills the back, so no bar can
					// then claim DrawRect below.
					bool bFullBorder = bFillsBack;
					this.DrawRect = place;
					this.BackRect = place;
					bool bHasAdornment = adornment != null;
					if (bHasAdornment)
					{
						// The front adornment is fitted first; place and BackRect come back as it
						// leaves them, and the bar args are built from that place.
						adornment.RecalcLayout(ItemFrame, ref place, ref this.BackRect, 0);
					}
					BarLayoutEventArgs barLayoutEventArgs = new BarLayoutEventArgs(adornment, this.AdornmentHost, ref place, iGX, flags);
					barLayoutEventArgs.m_rectBack = this.BackRect;
					bool bClearFixDraw = bFillsBack;
					if (bClearFixDraw)
					{
						barLayoutEventArgs.m_bFixDraw = false;
					}
					// The client gets a first look before any bar takes space.
					this.FrameClient.LayoutClient(barLayoutEventArgs, ClientBeforeBars);
					PaintBar paintBar = 0;
					// Chooses which bars lay out. InitDraw limits them to bars passing
					// PaintTest(PaintDrawBars), and InitRect alone limits them to PaintDocked
					// bars. With neither flag, paintBar stays 0 and every visible bar is laid out.
					bool bInit = (flags & (LayoutInitDraw | LayoutInitRect)) != 0;
					if (bInit)
					{
						bool bInitDraw = (flags & LayoutInitDraw) != 0;
						if (bInitDraw)
						{
							paintBar |= PaintDrawBars;
						}
						else
						{
							paintBar |= PaintDocked;
						}
					}
					bool bWithBars = (flags & LayoutNoBars) == 0;
					if (bWithBars)
					{
						foreach (object obj in this.Bars)
						{
							IBar bar = obj as IBar;
							bool bVisible = bar != null && bar.Visible;
							if (bVisible)
							{
								bool bMatches = paintBar == 0 || bar.PaintTest(paintBar);
								if (bMatches)
								{
									bar.RecalcLayout(barLayoutEventArgs);
									// The first matching bar that leaves m_bCalcDraw false
									// supplies DrawRect; later bars cannot replace it because
									// bFullBorder is then true.
									bool bTakeDrawRect = !bFullBorder && !barLayoutEventArgs.m_bCalcDraw;
									if (bTakeDrawRect)
									{
										bFullBorder = true;
										this.DrawRect = barLayoutEventArgs.m_rectDraw;
									}
								}
							}
						}
					}
					// With InitRect set and no bar having claimed DrawRect, DrawRect becomes the
					// rectangle left after the bars, and the adornment is fitted again with mode 1
					// around it.
					bool bResetDrawRect = (flags & LayoutInitRect) != 0 && !bFillsBack && !bFullBorder;
					if (bResetDrawRect)
					{
						Rectangle rect = barLayoutEventArgs.m_rect;
						this.DrawRect = barLayoutEventArgs.m_rect;
						bool bAdornment = adornment != null;
						if (bAdornment)
						{
							adornment.RecalcLayout(ItemFrame, ref barLayoutEventArgs.m_rect, ref rect, 1);
						}
					}
					// The outcome is kept in Flags, so IFrame.FullBorder and PaintFrame see
					// whether a border should be drawn.
					bool bSetFullBorder = bFullBorder;
					if (bSetFullBorder)
					{
						this.Flags |= BorderStyles.fullBorder;
					}
					else
					{
						this.Flags &= ~BorderStyles.fullBorder;
					}
					// BackRect takes whatever the bars wrote into m_rectBack, then the back
					// adornment is fitted to the final DrawRect and BackRect.
					this.BackRect = barLayoutEventArgs.m_rectBack;
					bool bHasBackAdornment = this.BackAdornmentObject != null;
					if (bHasBackAdornment)
					{
						this.BackAdornmentObject.RecalcLayout(ItemBack, ref this.DrawRect, ref this.BackRect, 0);
					}
					this.FrameClient.LayoutClient(barLayoutEventArgs, ClientAfterBars);
					// ClientRect is what PaintClientFrame later hands to the client.
					this.ClientRect = barLayoutEventArgs.m_rect;
				}
			}
		}

		/// <summary>
		/// Written layout: for each bar a _Pos of 1, its _ID and _Contents; a _Pos of 0 ends the
		/// list, followed by _Adornment and _AdornmentBack. Reading mirrors this and appends each
		/// bar through Add, so reading into a frame that already has bars adds to them.
		/// </summary>
		void IPersistable.Serialize(bool bWrite, IPersistBase persist)
		{
			short nPos = 1;
			int nID;
			if (bWrite)
			{
				// Bars without the BarKnown flag are written with ID -1, and only when FileMask
				// has bit 2048 set; otherwise they are left out.
				bool bSaveUnknown = (persist.FileMask & 2048) != 0;
				foreach (object obj in this.Bars)
				{
					IBar bar = obj as IBar;
					bool bIsBar = bar != null;
					if (bIsBar)
					{
						bool bKnownBar = (bar.Flags & BarKnown) != 0;
						if (bKnownBar)
						{
							nID = bar.ID;
						}
						else
						{
							nID = -1;
							bool bSkip = !bSaveUnknown;
							if (bSkip)
							{
								continue;
							}
						}
						persist.Serialize("_Pos", ref nPos, 0);
						persist.Serialize("_ID", ref nID, 0);
						persist.Serialize("_Contents", bar, "DockableBar", ObjBarContents);
					}
				}
				nPos = 0;
				persist.Serialize("_Pos", ref nPos, 0);
			}
			else
			{
				nID = 0;
				// A _Pos of 0 ends the list. A persister that only returns defaults yields 0 at
				// once, so no bars are read.
				for (;;)
				{
					persist.Serialize("_Pos", ref nPos, 0);
					bool bEnd = nPos == 0;
					if (bEnd)
					{
						break;
					}
					persist.Serialize("_ID", ref nID, 0);
					// ID -1 marks an unknown bar, rebuilt as a plain DockableBar; any other ID
					// asks the frame client for the matching known bar before its contents are
					// read into it.
					bool bKnownID = nID != -1;
					IBar newBar;
					bool bKnown;
					if (bKnownID)
					{
						newBar = this.FrameClient.CreateKnownBar(nID);
						bKnown = true;
					}
					else
					{
						newBar = new DockableBar();
						bKnown = false;
					}
					newBar = (IBar)persist.Serialize("_Contents", newBar, "DockableBar", ObjBarContents);
					this.Add(newBar, bKnown, false);
				}
			}
			this.FrontAdornment = (IAdornment)persist.Serialize("_Adornment", this.FrontAdornment, null, ObjAdornment);
			this.BackAdornmentObject = (IAdornment)persist.Serialize("_AdornmentBack", this.BackAdornmentObject, null, ObjAdornment);
			// After reading, the restored front adornment needs its host set and the fillBack bit
			// resynced, as the Adornment setter would do.
			bool bRead = !bWrite;
			if (bRead)
			{
				bool bHasAdornment = this.FrontAdornment != null;
				if (bHasAdornment)
				{
					this.FrontAdornment.Host = this.AdornmentHost;
				}
				this.UpdateBorderFlag(this.FrontAdornment);
			}
		}

		/// <summary>
		/// Returns a new DefaultBorder bound to AdornmentHost; the caller owns it and must dispose
		/// it, as PaintFrame does.
		/// </summary>
		internal IAdornment CreateDefaultBorder()
		{
			IAdornment adornment = new DefaultBorder();
			adornment.Host = this.AdornmentHost;
			return adornment;
		}

		/// <summary>
		/// With bSub true, both layout-transform flags are cleared on the current title and the
		/// title is dropped. With false, only NoTextLayoutTransform is cleared and the title stays.
		/// Callers check that a title is set first.
		/// </summary>
		internal void ApplyTitleState(bool bSub)
		{
			if (bSub)
			{
				Title title = this.currentTitle;
				title.FlagsValue &= ~(TitleFlag.NoMoreLayoutTransform | TitleFlag.NoTextLayoutTransform);
				this.currentTitle = null;
			}
			else
			{
				Title title = this.currentTitle;
				title.FlagsValue &= ~TitleFlag.NoTextLayoutTransform;
			}
		}

		/// <summary>
		/// Paints every visible bar, or only those whose PaintTest accepts the flags when
		/// PaintDrawBars or PaintDocked is set; PaintSkipBars paints nothing. Bars receive
		/// pi.paintBar, not paintFlags.
		/// </summary>
		private void PaintBars(PaintBar paintFlags, ref PaintInfo pi)
		{
			bool bSkipBars = (paintFlags & PaintSkipBars) != 0;
			if (!bSkipBars)
			{
				foreach (object obj in this.Bars)
				{
					IBar bar = obj as IBar;
					bool bVisible = bar != null && bar.Visible;
					if (bVisible)
					{
						bool bMatches = (paintFlags & PaintAnyBars) == 0 || bar.PaintTest(paintFlags);
						if (bMatches)
						{
							bar.Paint(pi.paintBar, ref pi);
						}
					}
				}
			}
		}

		/// <summary>
		/// Paints the background, border and bars for one pass and returns the flags the client
		/// should paint with. Example from RenderToBitmap with Background, Docked, SecondPass and
		/// TransparentBack: SecondPass rules out the temporary border, and TransparentBack makes
		/// the external colour white. Background adds SkipBack for the bars, while the returned
		/// flags have it removed.
		/// </summary>
		public PaintBar PaintFrame(IGraphicsEx iGX, ref Rectangle place, PaintBar paintFlags)
		{
			PaintInfo paintInfo = default(PaintInfo);
			paintInfo.gx = iGX;
			paintInfo.rMain = this.ClientRect;
			bool bFillsBack = (this.Flags & BorderStyles.fillBack) != BorderStyles.No;
			IAdornment adornment = this.FrontAdornment;
			// On a first pass that involves bars, a front adornment without its own border is
			// replaced for this call by a temporary DefaultBorder. That border is treated as
			// filling the back and is disposed at the end.
			bool bDefaultBorder = (paintFlags & PaintSecondPass) == 0 && (paintFlags & PaintAnyBars) != 0 && adornment != null && (adornment.Flags & AdornmentHasBorder) == 0;
			if (bDefaultBorder)
			{
				adornment = this.CreateDefaultBorder();
				bFillsBack = true;
			}
			bool bBackground = (paintFlags & PaintBackground) != 0;
			if (bBackground)
			{
				paintFlags |= PaintSkipBack;
			}
			PaintBar result = paintFlags;
			paintInfo.adornment = adornment;
			this.FrameClient.GetAdornmentInfo(ref paintInfo.adornmentInfo);
			bool bTransparentBack = (paintFlags & PaintTransparentBack) != 0;
			if (bTransparentBack)
			{
				paintInfo.adornmentInfo.clrExternal = Color.White;
			}
			Color clrBack = paintInfo.adornmentInfo.clrBack;
			IAdornment adornmentBack = paintInfo.adornmentInfo.adornmentBack;
			bool bPaintBackground = (paintFlags & PaintBackground) != 0;
			if (bPaintBackground)
			{
				result &= ~PaintSkipBack;
				paintInfo.paintBar = (paintFlags | PaintCached);
				bool bHasTitle = this.currentTitle != null;
				if (bHasTitle)
				{
					this.ApplyTitleState(true);
				}
				// Without an adornment, the back is filled from BackRect and the back adornment.
				// With one, the back is filled only when the adornment fills it, after re-fitting
				// the adornment to place to find the back rectangle and offset, and the bars then
				// get an early paint.
				bool bNoAdornment = adornment == null;
				if (bNoAdornment)
				{
					RenderHelpers.FillRectWithAdornmentInfo(ref paintInfo, ref this.BackRect, this.BackAdornmentObject, clrBack);
				}
				else
				{
					bool bFillBack = bFillsBack;
					if (bFillBack)
					{
						paintInfo.adornmentInfo.rBack = place;
						Rectangle rBack = place;
						adornment.RecalcLayout(ItemFrame, ref rBack, ref paintInfo.adornmentInfo.rBack, 1);
						paintInfo.adornmentInfo.ptOffset = paintInfo.adornmentInfo.rBack.Location;
						paintInfo.paintBar |= (PaintBackOnly | PaintNoFill);
						RenderHelpers.FillRectWithAdornmentInfo(ref paintInfo, ref this.BackRect, this.BackAdornmentObject, clrBack);
						paintInfo.paintBar &= ~(PaintBackOnly | PaintAdornmentPass);
						this.PaintBars(paintFlags, ref paintInfo);
					}
				}
			}
			// The border is drawn when layout set fullBorder or the caller passed PaintBorder,
			// which PaintClientFrame always does; place becomes DrawRect and is what the adornment
			// draws into.
			bool bDrawBorder = (this.Flags & BorderStyles.fullBorder) != BorderStyles.No || (paintFlags & PaintBorder) != 0;
			if (bDrawBorder)
			{
				paintInfo.adornmentInfo.clrBack = clrBack;
				paintInfo.adornmentInfo.bNoBack = bFillsBack;
				bool bUseAdornmentBack = bFillsBack;
				if (bUseAdornmentBack)
				{
					paintInfo.adornmentInfo.adornmentBack = adornmentBack;
				}
				paintInfo.adornmentInfo.toolBorder = ToolBorder.None;
				place = this.DrawRect;
				bool bHasAdornment = adornment != null;
				if (bHasAdornment)
				{
					adornment.Draw(ItemFrame, paintInfo.gx, ref place, ref paintInfo.adornmentInfo, ref paintInfo);
				}
			}
			bool bTitleLeft = this.currentTitle != null;
			if (bTitleLeft)
			{
				// The title stays set, but its text-transform flag is cleared before the bars'
				// second pass.
				this.ApplyTitleState(false);
			}
			// The second bar pass always runs, marked cached and second-pass, with NoFill when the
			// back is already filled; place is reset to ClientRect for the caller afterwards.
			paintInfo.paintBar = (paintFlags | PaintCached | PaintSecondPass);
			bool bNoFill = bFillsBack;
			if (bNoFill)
			{
				paintInfo.paintBar |= PaintNoFill;
			}
			paintInfo.r = place;
			this.PaintBars(paintFlags, ref paintInfo);
			place = this.ClientRect;
			if (bDefaultBorder)
			{
				((IDisposable)adornment).Dispose();
			}
			return result;
		}

		/// <summary>
		/// Rebuilds DockInsets as the largest EventGetSize answer per side among visible,
		/// non-floating bars. Example: two Left bars of 30 and 45 give left 45. A Docked value
		/// other than exactly one side adds nothing.
		/// </summary>
		protected void ComputeDockInsets()
		{
			this.DockInsets.left = this.DockInsets.top = (this.DockInsets.right = (this.DockInsets.bottom = 0));
			foreach (object obj in this.Bars)
			{
				IBar bar = obj as IBar;
				bool bVisible = bar != null && bar.Visible;
				if (bVisible)
				{
					Docked docked = bar.Docked;
					bool bNotFloating = (docked & Docked.Floating) == 0;
					if (bNotFloating)
					{
						int nSize = bar.BarEvent(EventGetSize, null);
						switch (docked)
						{
						case Docked.Left:
							this.DockInsets.left = Math.Max(this.DockInsets.left, nSize);
							break;
						case Docked.Top:
							this.DockInsets.top = Math.Max(this.DockInsets.top, nSize);
							break;
						case Docked.Right:
							this.DockInsets.right = Math.Max(this.DockInsets.right, nSize);
							break;
						case Docked.Bottom:
							this.DockInsets.bottom = Math.Max(this.DockInsets.bottom, nSize);
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Mirrors the adornment's AdornmentFillsBack flag into the fillBack bit; null clears it.
		/// </summary>
		protected void UpdateBorderFlag(IAdornment ar)
		{
			bool bFillsBack = ar != null && (ar.Flags & AdornmentFillsBack) != 0;
			if (bFillsBack)
			{
				this.Flags |= BorderStyles.fillBack;
			}
			else
			{
				this.Flags &= ~BorderStyles.fillBack;
			}
		}

		/// <summary>
		/// Returns where a bar belongs by its EventGetOrder value, or -1 for order 0, meaning
		/// append. Example: with existing orders 1, 3, 5, a new 4 gives index 2, and a new 3 also
		/// gives 2, so equal orders keep arrival order. A non-IBar entry stops the scan at its own
		/// index.
		/// </summary>
		protected int FindInsertIndex(IBar bar)
		{
			int nOrder = bar.BarEvent(EventGetOrder, null);
			bool bNoOrder = nOrder == 0;
			if (bNoOrder)
			{
				return -1;
			}
			int index = 0;
			foreach (object obj in this.Bars)
			{
				IBar otherBar = obj as IBar;
				bool bNoBar = otherBar == null;
				if (bNoBar)
				{
					break;
				}
				bool bOrderedAfter = otherBar.BarEvent(EventGetOrder, null) > nOrder;
				if (bOrderedAfter)
				{
					return index;
				}
				index++;
			}
			return index;
		}

		/// <summary>
		/// Builds both flag sets and runs the first layout. layoutFlags always has Rect, InitRect
		/// and FrameOnly; recalcFlags always has Rect. Example: PaintDrawBars alone gives
		/// layoutFlags 30 and, being a first bar pass, recalcFlags 3 (Rect plus Reset).
		/// DefaultBorder is added when the front adornment lacks the border flag.
		/// </summary>
		public void ComputeLayoutFlags(IGraphicsEx iGX, ref Rectangle place, PaintBar paintFlags, out LayoutFlag layoutFlags, out LayoutFlag recalcFlags)
		{
			layoutFlags = (LayoutRect | LayoutInitRect | LayoutFrameOnly);
			recalcFlags = LayoutRect;
			bool bDrawBars = (paintFlags & PaintDrawBars) != 0;
			if (bDrawBars)
			{
				layoutFlags |= LayoutInitDraw;
			}
			bool bNoRecalc = (paintFlags & PaintNoRecalc) != 0;
			if (bNoRecalc)
			{
				layoutFlags |= LayoutNoRecalc;
				recalcFlags |= LayoutNoRecalc;
			}
			bool bFirstBarPass = (paintFlags & PaintSecondPass) == 0 && (paintFlags & PaintAnyBars) != 0;
			if (bFirstBarPass)
			{
				bool bDefaultBorder = this.FrontAdornment != null && (this.FrontAdornment.Flags & AdornmentHasBorder) == 0;
				if (bDefaultBorder)
				{
					layoutFlags |= LayoutDefaultBorder;
				}
				recalcFlags |= LayoutReset;
			}
			Rectangle rect = place;
			this.LayoutFrame(iGX, layoutFlags, ref rect);
			// The client gets a ClientAfterFrame call with args built on the ClientRect that
			// layout just set.
			BarLayoutEventArgs barLayoutEventArgs = new BarLayoutEventArgs(this.FrontAdornment, this.AdornmentHost, ref this.ClientRect, iGX, layoutFlags);
			this.FrameClient.LayoutClient(barLayoutEventArgs, ClientAfterFrame);
		}

		public void PaintClientFrame(IGraphicsEx iGX, ref Rectangle place, PaintBar paintFlags, LayoutFlag layoutFlags)
		{
			// PaintAdornmentPass and PaintBorder are forced, so the border is drawn on every call;
			// the flags PaintFrame returns are what the client paints with.
			PaintBar clientPaintFlags = this.PaintFrame(iGX, ref place, paintFlags | PaintAdornmentPass | PaintBorder);
			this.FrameClient.PaintClient(clientPaintFlags, iGX, ref this.ClientRect);
		}

		public void RecalcFrameLayout(IGraphicsEx iGX, LayoutFlag recalcFlags)
		{
			this.RecalcLayout(iGX, recalcFlags);
		}

		/// <summary>
		/// Order matters: layout must set ClientRect, DrawRect and BackRect before painting reads
		/// them, and the final recalc runs with the reset flags from ComputeLayoutFlags.
		/// </summary>
		public void RenderFrame(IGraphicsEx iGX, ref Rectangle place, PaintBar paintFlags)
		{
			LayoutFlag flags;
			LayoutFlag recalcFlags;
			this.ComputeLayoutFlags(iGX, ref place, paintFlags, out flags, out recalcFlags);
			this.PaintClientFrame(iGX, ref place, paintFlags, flags);
			this.RecalcFrameLayout(iGX, recalcFlags);
		}

		/// <summary>
		/// Renders into an offscreen surface of the given size and returns its bitmap; the graphics
		/// wrapper and the surface are both disposed before returning.
		/// </summary>
		public Bitmap RenderToBitmap(Size size)
		{
			IOffscreenSurface optimizeBitmap = new OffscreenSurface();
			Rectangle place = new Rectangle(0, 0, size.Width, size.Height);
			Graphics g = optimizeBitmap.CreateGraphics(null, size.Width, size.Height);
			GraphicsEx graphicsEx = new GraphicsEx(g);
			this.RenderFrame(graphicsEx, ref place, PaintBackground | PaintDocked | PaintSecondPass | PaintTransparentBack);
			Bitmap result = optimizeBitmap.GetBitmap(true);
			graphicsEx.Dispose();
			optimizeBitmap.Dispose();
			return result;
		}

		public Metafile RenderToMetafile(Metafile mf, Size size)
		{
			Graphics iGX = Graphics.FromImage(mf);
			GraphicsEx graphicsEx = new GraphicsEx(iGX);
			Rectangle place = new Rectangle(0, 0, size.Width, size.Height);
			// Clears one pixel past the requested size to transparent before rendering; the
			// metafile passed in is drawn into and returned, and only the wrapper is disposed
			// here.
			graphicsEx.FillRectangle(Brushes.Transparent, 0, 0, size.Width + 1, size.Height + 1);
			this.RenderFrame(graphicsEx, ref place, PaintBackground | PaintDocked | PaintSecondPass | PaintTransparentBack | PaintMetafile);
			graphicsEx.Dispose();
			return mf;
		}

		/// <summary>
		/// The title set here is used by PaintFrame's background pass and cleared by
		/// ApplyTitleState(true).
		/// </summary>
		public void SetTitle(Title title)
		{
			this.currentTitle = title;
		}

		private const PaintBar PaintAdornmentPass = (PaintBar)1;

		private const PaintBar PaintDrawBars = (PaintBar)2;

		private const PaintBar PaintBackground = (PaintBar)4;

		private const PaintBar PaintBorder = (PaintBar)8;

		protected const PaintBar PaintDocked = (PaintBar)32;

		/// <summary>
		/// Either bar group flag; it marks a bar pass and filters bars through PaintTest.
		/// </summary>
		private const PaintBar PaintAnyBars = PaintDrawBars | PaintDocked;

		private const PaintBar PaintSkipBack = (PaintBar)64;

		private const PaintBar PaintSecondPass = (PaintBar)128;

		private const PaintBar PaintCached = (PaintBar)256;

		private const PaintBar PaintTransparentBack = (PaintBar)512;

		private const PaintBar PaintNoFill = (PaintBar)1024;

		private const PaintBar PaintMetafile = (PaintBar)2048;

		private const PaintBar PaintBackOnly = (PaintBar)4096;

		private const PaintBar PaintSkipBars = (PaintBar)8192;

		private const PaintBar PaintNoRecalc = (PaintBar)16384;

		private const LayoutFlag LayoutReset = (LayoutFlag)1;

		private const LayoutFlag LayoutRect = (LayoutFlag)2;

		private const LayoutFlag LayoutInitDraw = (LayoutFlag)4;

		private const LayoutFlag LayoutInitRect = (LayoutFlag)8;

		private const LayoutFlag LayoutFrameOnly = (LayoutFlag)16;

		private const LayoutFlag LayoutDefaultBorder = (LayoutFlag)32;

		private const LayoutFlag LayoutNoBars = (LayoutFlag)64;

		private const LayoutFlag LayoutNoRecalc = (LayoutFlag)128;

		private const AdornmentItem ItemFrame = AdornmentItem.Frame;

		private const AdornmentItem ItemBack = AdornmentItem.BackFrame;

		private const LayoutClientState ClientBeforeBars = (LayoutClientState)0;

		private const LayoutClientState ClientAfterBars = (LayoutClientState)1;

		private const LayoutClientState ClientAfterFrame = (LayoutClientState)2;

		private const BarEvent EventGetSize = (BarEvent)5;

		private const BarEvent EventGetOrder = (BarEvent)14;

		private const BarFlags BarKnown = (BarFlags)8;

		private const AdornmentFlag AdornmentFillsBack = (AdornmentFlag)4;

		private const AdornmentFlag AdornmentHasBorder = (AdornmentFlag)32;

		private const ObjFlags ObjBarContents = ObjFlags.AsNew;

		private const ObjFlags ObjAdornment = ObjFlags.AssemblyInfo | ObjFlags.AsNew;

		/// <summary>
		/// Largest docked bar size per side, refreshed on each layout.
		/// </summary>
		internal RECT DockInsets;

		internal IFrameClient FrameClient;

		internal IAdornmentHost AdornmentHost;

		internal IAdornment FrontAdornment;

		internal IAdornment BackAdornmentObject;

		/// <summary>
		/// Rectangle the border is drawn in; set by layout and read by PaintFrame.
		/// </summary>
		internal Rectangle DrawRect;

		/// <summary>
		/// Rectangle the back fill covers.
		/// </summary>
		internal Rectangle BackRect;

		internal Point AnchorPoint;

		internal BorderStyles Flags;

		/// <summary>
		/// Area left for the client after the frame and bars.
		/// </summary>
		internal Rectangle ClientRect;

		private int ignoreLayout;

		private Title currentTitle;
	}
}
