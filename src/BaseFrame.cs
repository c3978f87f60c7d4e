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

		internal void ResetAdornments()
		{
			IgnoreLayout++;
			bool flag = this.FrontAdornment != null;
			if (flag)
			{
				((IDisposable)this.FrontAdornment).Dispose();
				this.FrontAdornment = null;
			}
			flag = this.BackAdornmentObject != null;
			if (flag)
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
			set
			{
				this.FrontAdornment = value;
				bool flag = this.FrontAdornment != null;
				if (flag)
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
			set
			{
				this.BackAdornmentObject = value;
				bool flag = this.BackAdornmentObject != null;
				if (flag)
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
				return (this.Flags & BorderStyles.fullBorder) != BorderStyles.No;
			}
		}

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

		public IAdornment GetAdornmentInfo(ref AdornmentInfo info)
		{
			this.FrameClient.GetAdornmentInfo(ref info);
			return this.FrontAdornment;
		}

		public void RecalcLayout(IGraphicsEx gx, LayoutFlag flags)
		{
			Rectangle rect = this.ClientRectangle;
			LayoutFrame(gx, flags, ref rect);
		}

		public void LayoutFrame(IGraphicsEx iGX, LayoutFlag flags, ref Rectangle place)
		{
			bool flag = this.ignoreLayout != 0;
			if (!flag)
			{
				IAdornment adornment = this.FrontAdornment;
				bool flag2 = iGX == null;
				if (!flag2)
				{
					bool flag3 = (flags & LayoutReset) != 0;
					if (flag3)
					{
						this.UpdateBorderFlag(adornment);
					}
					this.ComputeDockInsets();
					bool flag4 = (this.Flags & BorderStyles.fillBack) != BorderStyles.No;
					bool flag5 = flag4;
					this.DrawRect = place;
					this.BackRect = place;
					bool flag6 = adornment != null;
					if (flag6)
					{
						adornment.RecalcLayout(ItemFrame, ref place, ref this.BackRect, 0);
					}
					BarLayoutEventArgs barLayoutEventArgs = new BarLayoutEventArgs(adornment, this.AdornmentHost, ref place, iGX, flags);
					barLayoutEventArgs.m_rectBack = this.BackRect;
					bool flag7 = flag4;
					if (flag7)
					{
						barLayoutEventArgs.m_bFixDraw = false;
					}
					this.FrameClient.LayoutClient(barLayoutEventArgs, ClientBeforeBars);
					PaintBar paintBar = 0;
					bool flag8 = (flags & (LayoutInitDraw | LayoutInitRect)) != 0;
					if (flag8)
					{
						bool flag9 = (flags & LayoutInitDraw) != 0;
						if (flag9)
						{
							paintBar |= PaintDrawBars;
						}
						else
						{
							paintBar |= PaintDocked;
						}
					}
					bool flag10 = (flags & LayoutNoBars) == 0;
					if (flag10)
					{
						foreach (object obj in this.Bars)
						{
							IBar bar = obj as IBar;
							bool flag11 = bar != null && bar.Visible;
							if (flag11)
							{
								bool flag12 = paintBar == 0 || bar.PaintTest(paintBar);
								if (flag12)
								{
									bar.RecalcLayout(barLayoutEventArgs);
									bool flag13 = !flag5 && !barLayoutEventArgs.m_bCalcDraw;
									if (flag13)
									{
										flag5 = true;
										this.DrawRect = barLayoutEventArgs.m_rectDraw;
									}
								}
							}
						}
					}
					bool flag14 = (flags & LayoutInitRect) != 0 && !flag4 && !flag5;
					if (flag14)
					{
						Rectangle rect = barLayoutEventArgs.m_rect;
						this.DrawRect = barLayoutEventArgs.m_rect;
						bool flag15 = adornment != null;
						if (flag15)
						{
							adornment.RecalcLayout(ItemFrame, ref barLayoutEventArgs.m_rect, ref rect, 1);
						}
					}
					bool flag16 = flag5;
					if (flag16)
					{
						this.Flags |= BorderStyles.fullBorder;
					}
					else
					{
						this.Flags &= ~BorderStyles.fullBorder;
					}
					this.BackRect = barLayoutEventArgs.m_rectBack;
					bool flag17 = this.BackAdornmentObject != null;
					if (flag17)
					{
						this.BackAdornmentObject.RecalcLayout(ItemBack, ref this.DrawRect, ref this.BackRect, 0);
					}
					this.FrameClient.LayoutClient(barLayoutEventArgs, ClientAfterBars);
					this.ClientRect = barLayoutEventArgs.m_rect;
				}
			}
		}

		void IPersistable.Serialize(bool bWrite, IPersistBase persist)
		{
			short num = 1;
			int num2;
			if (bWrite)
			{
				bool flag = (persist.FileMask & 2048) != 0;
				foreach (object obj in this.Bars)
				{
					IBar bar = obj as IBar;
					bool flag2 = bar != null;
					if (flag2)
					{
						bool flag3 = (bar.Flags & BarKnown) != 0;
						if (flag3)
						{
							num2 = bar.ID;
						}
						else
						{
							num2 = -1;
							bool flag4 = !flag;
							if (flag4)
							{
								continue;
							}
						}
						persist.Serialize("_Pos", ref num, 0);
						persist.Serialize("_ID", ref num2, 0);
						persist.Serialize("_Contents", bar, "DockableBar", ObjBarContents);
					}
				}
				num = 0;
				persist.Serialize("_Pos", ref num, 0);
			}
			else
			{
				num2 = 0;
				for (;;)
				{
					persist.Serialize("_Pos", ref num, 0);
					bool flag5 = num == 0;
					if (flag5)
					{
						break;
					}
					persist.Serialize("_ID", ref num2, 0);
					bool flag6 = num2 != -1;
					IBar bar2;
					bool flag7;
					if (flag6)
					{
						bar2 = this.FrameClient.CreateKnownBar(num2);
						flag7 = true;
					}
					else
					{
						bar2 = new DockableBar();
						flag7 = false;
					}
					bar2 = (IBar)persist.Serialize("_Contents", bar2, "DockableBar", ObjBarContents);
					this.Add(bar2, flag7, false);
				}
			}
			this.FrontAdornment = (IAdornment)persist.Serialize("_Adornment", this.FrontAdornment, null, ObjAdornment);
			this.BackAdornmentObject = (IAdornment)persist.Serialize("_AdornmentBack", this.BackAdornmentObject, null, ObjAdornment);
			bool flag8 = !bWrite;
			if (flag8)
			{
				bool flag9 = this.FrontAdornment != null;
				if (flag9)
				{
					this.FrontAdornment.Host = this.AdornmentHost;
				}
				this.UpdateBorderFlag(this.FrontAdornment);
			}
		}

		internal IAdornment CreateDefaultBorder()
		{
			IAdornment adornment = new DefaultBorder();
			adornment.Host = this.AdornmentHost;
			return adornment;
		}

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
				Title title2 = this.currentTitle;
				title2.FlagsValue &= ~TitleFlag.NoTextLayoutTransform;
			}
		}

		private void PaintBars(PaintBar paintFlags, ref PaintInfo pi)
		{
			bool flag = (paintFlags & PaintSkipBars) != 0;
			if (!flag)
			{
				foreach (object obj in this.Bars)
				{
					IBar bar = obj as IBar;
					bool flag2 = bar != null && bar.Visible;
					if (flag2)
					{
						bool flag3 = (paintFlags & PaintAnyBars) == 0 || bar.PaintTest(paintFlags);
						if (flag3)
						{
							bar.Paint(pi.paintBar, ref pi);
						}
					}
				}
			}
		}

		public PaintBar PaintFrame(IGraphicsEx iGX, ref Rectangle place, PaintBar paintFlags)
		{
			PaintInfo paintInfo = default(PaintInfo);
			paintInfo.gx = iGX;
			paintInfo.rMain = this.ClientRect;
			bool flag = (this.Flags & BorderStyles.fillBack) != BorderStyles.No;
			IAdornment adornment = this.FrontAdornment;
			bool flag2 = (paintFlags & PaintSecondPass) == 0 && (paintFlags & PaintAnyBars) != 0 && adornment != null && (adornment.Flags & AdornmentHasBorder) == 0;
			if (flag2)
			{
				adornment = this.CreateDefaultBorder();
				flag = true;
			}
			bool flag3 = (paintFlags & PaintBackground) != 0;
			if (flag3)
			{
				paintFlags |= PaintSkipBack;
			}
			PaintBar result = paintFlags;
			paintInfo.adornment = adornment;
			this.FrameClient.GetAdornmentInfo(ref paintInfo.adornmentInfo);
			bool flag4 = (paintFlags & PaintTransparentBack) != 0;
			if (flag4)
			{
				paintInfo.adornmentInfo.clrExternal = Color.White;
			}
			Color clrBack = paintInfo.adornmentInfo.clrBack;
			IAdornment adornmentBack = paintInfo.adornmentInfo.adornmentBack;
			bool flag5 = (paintFlags & PaintBackground) != 0;
			if (flag5)
			{
				result &= ~PaintSkipBack;
				paintInfo.paintBar = (paintFlags | PaintCached);
				bool flag6 = this.currentTitle != null;
				if (flag6)
				{
					this.ApplyTitleState(true);
				}
				bool flag7 = adornment == null;
				if (flag7)
				{
					RenderHelpers.FillRectWithAdornmentInfo(ref paintInfo, ref this.BackRect, this.BackAdornmentObject, clrBack);
				}
				else
				{
					bool flag8 = flag;
					if (flag8)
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
			bool flag9 = (this.Flags & BorderStyles.fullBorder) != BorderStyles.No || (paintFlags & PaintBorder) != 0;
			if (flag9)
			{
				paintInfo.adornmentInfo.clrBack = clrBack;
				paintInfo.adornmentInfo.bNoBack = flag;
				bool flag10 = flag;
				if (flag10)
				{
					paintInfo.adornmentInfo.adornmentBack = adornmentBack;
				}
				paintInfo.adornmentInfo.toolBorder = ToolBorder.None;
				place = this.DrawRect;
				bool flag11 = adornment != null;
				if (flag11)
				{
					adornment.Draw(ItemFrame, paintInfo.gx, ref place, ref paintInfo.adornmentInfo, ref paintInfo);
				}
			}
			bool flag12 = this.currentTitle != null;
			if (flag12)
			{
				this.ApplyTitleState(false);
			}
			paintInfo.paintBar = (paintFlags | PaintCached | PaintSecondPass);
			bool flag13 = flag;
			if (flag13)
			{
				paintInfo.paintBar |= PaintNoFill;
			}
			paintInfo.r = place;
			this.PaintBars(paintFlags, ref paintInfo);
			place = this.ClientRect;
			if (flag2)
			{
				((IDisposable)adornment).Dispose();
			}
			return result;
		}

		protected void ComputeDockInsets()
		{
			this.DockInsets.left = this.DockInsets.top = (this.DockInsets.right = (this.DockInsets.bottom = 0));
			foreach (object obj in this.Bars)
			{
				IBar bar = obj as IBar;
				bool flag = bar != null && bar.Visible;
				if (flag)
				{
					Docked docked = bar.Docked;
					bool flag2 = (docked & Docked.Floating) == 0;
					if (flag2)
					{
						int num = bar.BarEvent(EventGetSize, null);
						switch (docked)
						{
						case Docked.Left:
							this.DockInsets.left = Math.Max(this.DockInsets.left, num);
							break;
						case Docked.Top:
							this.DockInsets.top = Math.Max(this.DockInsets.top, num);
							break;
						case Docked.Right:
							this.DockInsets.right = Math.Max(this.DockInsets.right, num);
							break;
						case Docked.Bottom:
							this.DockInsets.bottom = Math.Max(this.DockInsets.bottom, num);
							break;
						}
					}
				}
			}
		}

		protected void UpdateBorderFlag(IAdornment ar)
		{
			bool flag = ar != null && (ar.Flags & AdornmentFillsBack) != 0;
			if (flag)
			{
				this.Flags |= BorderStyles.fillBack;
			}
			else
			{
				this.Flags &= ~BorderStyles.fillBack;
			}
		}

		protected int FindInsertIndex(IBar bar)
		{
			int num = bar.BarEvent(EventGetOrder, null);
			bool flag = num == 0;
			if (flag)
			{
				return -1;
			}
			int num2 = 0;
			foreach (object obj in this.Bars)
			{
				IBar bar2 = obj as IBar;
				bool flag2 = bar2 == null;
				if (flag2)
				{
					break;
				}
				bool flag3 = bar2.BarEvent(EventGetOrder, null) > num;
				if (flag3)
				{
					return num2;
				}
				num2++;
			}
			return num2;
		}

		public void ComputeLayoutFlags(IGraphicsEx iGX, ref Rectangle place, PaintBar paintFlags, out LayoutFlag flags1, out LayoutFlag flag2)
		{
			flags1 = (LayoutRect | LayoutInitRect | LayoutFrameOnly);
			flag2 = LayoutRect;
			bool flag = (paintFlags & PaintDrawBars) != 0;
			if (flag)
			{
				flags1 |= LayoutInitDraw;
			}
			bool flag3 = (paintFlags & PaintNoRecalc) != 0;
			if (flag3)
			{
				flags1 |= LayoutNoRecalc;
				flag2 |= LayoutNoRecalc;
			}
			bool flag4 = (paintFlags & PaintSecondPass) == 0 && (paintFlags & PaintAnyBars) != 0;
			if (flag4)
			{
				bool flag5 = this.FrontAdornment != null && (this.FrontAdornment.Flags & AdornmentHasBorder) == 0;
				if (flag5)
				{
					flags1 |= LayoutDefaultBorder;
				}
				flag2 |= LayoutReset;
			}
			Rectangle rect = place;
			this.LayoutFrame(iGX, flags1, ref rect);
			BarLayoutEventArgs barLayoutEventArgs = new BarLayoutEventArgs(this.FrontAdornment, this.AdornmentHost, ref this.ClientRect, iGX, flags1);
			this.FrameClient.LayoutClient(barLayoutEventArgs, ClientAfterFrame);
		}

		public void PaintClientFrame(IGraphicsEx iGX, ref Rectangle place, PaintBar paintFlags, LayoutFlag f2)
		{
			PaintBar paintFlags2 = this.PaintFrame(iGX, ref place, paintFlags | PaintAdornmentPass | PaintBorder);
			this.FrameClient.PaintClient(paintFlags2, iGX, ref this.ClientRect);
		}

		public void RecalcFrameLayout(IGraphicsEx iGX, LayoutFlag flags2)
		{
			this.RecalcLayout(iGX, flags2);
		}

		public void RenderFrame(IGraphicsEx iGX, ref Rectangle place, PaintBar paintFlags)
		{
			LayoutFlag flags;
			LayoutFlag flags2;
			this.ComputeLayoutFlags(iGX, ref place, paintFlags, out flags, out flags2);
			this.PaintClientFrame(iGX, ref place, paintFlags, flags);
			this.RecalcFrameLayout(iGX, flags2);
		}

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
			graphicsEx.FillRectangle(Brushes.Transparent, 0, 0, size.Width + 1, size.Height + 1);
			this.RenderFrame(graphicsEx, ref place, PaintBackground | PaintDocked | PaintSecondPass | PaintTransparentBack | PaintMetafile);
			graphicsEx.Dispose();
			return mf;
		}

		public void SetTitle(Title title)
		{
			this.currentTitle = title;
		}

		private const PaintBar PaintAdornmentPass = (PaintBar)1;

		private const PaintBar PaintDrawBars = (PaintBar)2;

		private const PaintBar PaintBackground = (PaintBar)4;

		private const PaintBar PaintBorder = (PaintBar)8;

		protected const PaintBar PaintDocked = (PaintBar)32;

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

		internal RECT DockInsets;

		internal IFrameClient FrameClient;

		internal IAdornmentHost AdornmentHost;

		internal IAdornment FrontAdornment;

		internal IAdornment BackAdornmentObject;

		internal Rectangle DrawRect;

		internal Rectangle BackRect;

		internal Point AnchorPoint;

		internal BorderStyles Flags;

		internal Rectangle ClientRect;

		private int ignoreLayout;

		private Title currentTitle;
	}
}
