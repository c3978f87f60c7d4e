using System;
using System.Drawing;

namespace SysaVo.ChartFX.Base
{
	/// <summary>
	/// A bar docked on a side of the chart's frame that hosts a client (the data editor): it keeps the docking state,
	/// tells the frame how much room it takes and has the client paint itself in its rectangle.
	/// </summary>
	public class DockableBar : IBar, IBarImpl, IBarClient, IRequiresDisplayInfo, IPersistable
	{
		// BaseFrame's bar events: the room the bar takes on its side, and where it goes in the frame's list
		const BarEvent EventGetSize = (BarEvent)5;
		const BarEvent EventGetOrder = (BarEvent)14;
		// the frame created the bar itself (BaseFrame.Serialize writes its ID)
		const BarFlags FlagKnown = (BarFlags)8;
		const PaintBar PaintDrawBars = (PaintBar)2;
		const PaintBar PaintDocked = (PaintBar)32;

		IBarClient client;
		IFrame frame;
		int id;
		bool visible = true;
		Docked docked = Docked.Top;
		int width = 100, height = 100;
		bool autoSize;
		bool compact;
		int externalGap;
		BarFlags flags;
		ToolBorder toolBorder;
		IAdornment borderObject;
		// where the last layout put the bar
		Rectangle bounds;

		// the state right after the client configured the bar: what Serialize leaves out of a file
		Docked defaultDocked;
		int defaultWidth, defaultHeight, defaultExternalGap;
		bool defaultAutoSize;
		ToolBorder defaultToolBorder;

		/// <summary>
		/// An empty bar; loading a chart fills it.
		/// </summary>
		public DockableBar()
		{
			KeepDefaults();
		}

		/// <summary>
		/// A bar hosting client: the client gets the bar (BarEvent.Create) and sets it up.
		/// </summary>
		public DockableBar(IBarClient client)
		{
			this.client = client;
			if (client != null)
				client.BarEvent(SysaVo.ChartFX.Base.BarEvent.Create, this);
			KeepDefaults();
		}

		void KeepDefaults()
		{
			defaultDocked = docked;
			defaultWidth = width;
			defaultHeight = height;
			defaultExternalGap = externalGap;
			defaultAutoSize = autoSize;
			defaultToolBorder = toolBorder;
		}

		/// <summary>
		/// What the bar hosts.
		/// </summary>
		public IBarClient Client
		{
			get { return client; }
		}

		/// <summary>
		/// The bar's number in the frame; the frame finds its own bars by it when a chart is loaded.
		/// </summary>
		public int ID
		{
			get { return id; }
			set { id = value; }
		}

		public bool Visible
		{
			get { return visible; }
			set
			{
				if (visible == value)
					return;
				visible = value;
				RecalcFrameLayout(true);
			}
		}

		public Docked Docked
		{
			get { return docked; }
			set
			{
				if (docked == value)
					return;
				docked = value;
				if (client != null)
					client.BarEvent(SysaVo.ChartFX.Base.BarEvent.PositionChange, 0);
				RecalcFrameLayout(true);
			}
		}

		public int Width
		{
			get { return width; }
			set
			{
				if (width == value)
					return;
				width = value;
				RecalcFrameLayout(true);
			}
		}

		public int Height
		{
			get { return height; }
			set
			{
				if (height == value)
					return;
				height = value;
				RecalcFrameLayout(true);
			}
		}

		public bool AutoSize
		{
			get { return autoSize; }
			set
			{
				if (autoSize == value)
					return;
				autoSize = value;
				RecalcFrameLayout(true);
			}
		}

		public bool Compact
		{
			get { return compact; }
			set
			{
				if (compact == value)
					return;
				compact = value;
				RecalcFrameLayout(true);
			}
		}

		public int ExternalGap
		{
			get { return externalGap; }
			set
			{
				if (externalGap == value)
					return;
				externalGap = value;
				RecalcFrameLayout(true);
			}
		}

		public BarFlags Flags
		{
			get { return flags; }
			set { flags = value; }
		}

		public ToolBorder ToolBorder
		{
			get { return toolBorder; }
			set { toolBorder = value; }
		}

		public IAdornment BorderObject
		{
			get { return borderObject; }
			set
			{
				borderObject = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Where the last layout put the bar.
		/// </summary>
		public Rectangle Bounds
		{
			get { return bounds; }
		}

		bool IsFloating
		{
			get { return (docked & Docked.Floating) != 0; }
		}

		// the room the bar takes across its side: its height on the top or bottom, its width on the left or right;
		// none when that is 0 (an auto-sized client with nothing to show)
		int DockedSize
		{
			get
			{
				int size = (docked & Docked.Horizontal) != 0 ? height : width;
				return size > 0 ? size + externalGap : 0;
			}
		}

		public void AddToFrame(IFrame frame, bool bKnown)
		{
			this.frame = frame;
			if (bKnown)
				flags |= FlagKnown;
			else
				flags &= ~FlagKnown;
		}

		/// <summary>
		/// The frame's events (room taken on the side, place in the list) are the bar's; the others go to the client.
		/// </summary>
		public int BarEvent(BarEvent nEvent, object param)
		{
			if (nEvent == EventGetSize)
			{
				if (!visible || IsFloating)
					return 0;
				// an auto-sized bar measures itself here, so that the chart's margins keep room for its new size
				if (autoSize && !FrameSize.IsEmpty)
				{
					using (IGraphicsEx gx = new GraphicsEx(CreateGraphics()))
						FitClient(gx, FrameSize);
					// measuring laid the chart out without the bar's room: it is laid out again
					RecalcFrameLayout(false);
				}
				return DockedSize;
			}
			if (nEvent == EventGetOrder)
				return 0;
			if (client != null)
				return client.BarEvent(nEvent, param);
			return 0;
		}

		// the size of the chart's frame (Empty when the frame does not tell it)
		Size FrameSize
		{
			get
			{
				SysaVo.ChartFX.Internet.Server.ListFrame listFrame = frame as SysaVo.ChartFX.Internet.Server.ListFrame;
				return listFrame != null ? listFrame.ClientBounds.Size : Size.Empty;
			}
		}

		// the client's best size for the room there is becomes the bar's size
		void FitClient(IGraphicsEx gx, Size total)
		{
			if (client == null)
				return;
			BarBestSize best = new BarBestSize();
			best.gx = gx;
			best.nDockPos = docked;
			best.sizeAvail = total;
			best.rTotal = total;
			client.BarEvent(SysaVo.ChartFX.Base.BarEvent.BestSize, best);
			width = Math.Max(0, best.size.Width);
			height = Math.Max(0, best.size.Height);
		}

		public bool PaintTest(PaintBar paintBar)
		{
			if (!visible)
				return false;
			if (IsFloating)
				return (paintBar & PaintDrawBars) != 0;
			return (paintBar & (PaintDrawBars | PaintDocked)) != 0;
		}

		/// <summary>
		/// Places the bar along its side of the frame's client rectangle. The chart keeps that room in its margins
		/// (the frame's DockInsets), so the rectangle left to the chart is not changed.
		/// </summary>
		public void RecalcLayout(BarLayoutEventArgs e)
		{
			if (!visible)
				return;
			Rectangle r = e.m_rect;
			if (autoSize && FrameSize.IsEmpty)
				FitClient(e.m_gx, r.Size);
			if (IsFloating)
			{
				bounds = new Rectangle(r.X, r.Y, width, height);
				return;
			}
			bounds = r;
			if (docked == Docked.Top)
				bounds.Height = height;
			else if (docked == Docked.Bottom)
			{
				bounds.Y = r.Bottom - height;
				bounds.Height = height;
			}
			else if (docked == Docked.Left)
				bounds.Width = width;
			else if (docked == Docked.Right)
			{
				bounds.X = r.Right - width;
				bounds.Width = width;
			}
		}

		/// <summary>
		/// Has the client paint itself in the bar: in pi.rClient when the frame gives one, else where the layout put the bar.
		/// </summary>
		public void Paint(PaintBar paintBar, ref PaintInfo pi)
		{
			if (!visible || client == null)
				return;
			Rectangle saved = pi.rClient;
			if (pi.rClient.IsEmpty)
				pi.rClient = bounds;
			try
			{
				client.PaintClient(paintBar, ref pi);
			}
			finally
			{
				pi.rClient = saved;
			}
		}

		/// <summary>
		/// A graphics to measure with, at screen resolution.
		/// </summary>
		public Graphics CreateGraphics()
		{
			if (measureBitmap == null)
				measureBitmap = new Bitmap(1, 1);
			return Graphics.FromImage(measureBitmap);
		}

		// the pixel the measuring graphics draw on
		Bitmap measureBitmap;

		/// <summary>
		/// The bar's contents changed: the chart is painted again.
		/// </summary>
		public void Invalidate()
		{
			IDisplayInfo di = DisplayInfo;
			if (di != null)
				di.Repaint();
		}

		/// <summary>
		/// The bar's size or place changed: the chart measures its margins again.
		/// </summary>
		public void RecalcFrameLayout(bool bRepaint)
		{
			IDisplayInfo di = DisplayInfo;
			if (di != null)
				di.UpdateMargin(SetPropFlag.AllMargins);
		}

		IDisplayInfo DisplayInfo
		{
			get
			{
				IFrameClient frameClient = frame != null ? frame.Ambient as IFrameClient : null;
				return frameClient != null ? frameClient.DisplayInfo : null;
			}
		}

		// IBarClient: what the frame asks of a bar's contents goes to the client

		IBarImpl IBarClient.Bar
		{
			get { return this; }
		}

		void IBarClient.GetCompactDisplay(IGraphicsEx gx, Docked DockPos, ref Rectangle rArea, ref Size sizeAvail, ref Size sizeTotal)
		{
			if (client != null)
				client.GetCompactDisplay(gx, DockPos, ref rArea, ref sizeAvail, ref sizeTotal);
		}

		bool IBarClient.GetToolTipText(Point pt, ref string text)
		{
			return client != null && client.GetToolTipText(pt, ref text);
		}

		object IBarClient.HitTest(bool bClick, int x, int y, ref object obj, ref SysaVo.ChartFX.Internet.Server.HitType hit)
		{
			return client != null ? client.HitTest(bClick, x, y, ref obj, ref hit) : null;
		}

		bool IBarClient.PaintClient(PaintBar states, ref PaintInfo info)
		{
			return client != null && client.PaintClient(states, ref info);
		}

		bool IBarClient.ShowToolTips()
		{
			return client != null && client.ShowToolTips();
		}

		void IRequiresDisplayInfo.SetDisplayInfo(IDisplayInfo info)
		{
			IRequiresDisplayInfo rdi = client as IRequiresDisplayInfo;
			if (rdi != null)
				rdi.SetDisplayInfo(info);
		}

		/// <summary>
		/// The bar's docking state, then its client's settings.
		/// </summary>
		void IPersistable.Serialize(bool bWrite, IPersistBase persist)
		{
			persist.Serialize("Visible", ref visible, true);
			docked = (Docked)persist.Serialize("Docked", docked, defaultDocked);
			persist.Serialize("Width", ref width, defaultWidth);
			persist.Serialize("Height", ref height, defaultHeight);
			persist.Serialize("AutoSize", ref autoSize, defaultAutoSize);
			persist.Serialize("ExternalGap", ref externalGap, defaultExternalGap);
			toolBorder = (ToolBorder)persist.Serialize("ToolBorder", toolBorder, defaultToolBorder);
			IPersistable contents = client as IPersistable;
			if (contents != null)
				contents.Serialize(bWrite, persist);
		}
	}
}
