using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Security;
using System.Text;
using System.Web;

using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Internet.Server
{
	/// <summary>
	/// This class represents a pen with a gradient effect
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class ColorBlender
	{
		float fSR, fSG, fSB;
		float fER, fEG, fEB;
		float fStepR, fStepG, fStepB;
		int fAlpha;

		/// <summary>
		/// Creates a new ColorBlender instance
		/// </summary>
		public ColorBlender(Color fromColor, Color toColor, int steps)
		{
			// Only the start color's alpha is used; toColor's alpha never enters.
			fAlpha = fromColor.A;

			// steps counts colors from start to end inclusive, so there are steps - 1 increments.
			// From 0 to 255 in 3 steps the step is 127.5 and NextColor returns 0, 127, 255.
			steps--;

			int SR = fromColor.R;
			int SG = fromColor.G;
			int SB = fromColor.B;

			int ER = toColor.R;
			int EG = toColor.G;
			int EB = toColor.B;

			// With steps of 1 the float divisor is zero and the step is infinite or NaN, so only
			// the first NextColor result is defined.
			fStepR = (float)(ER - SR)/steps;
			fStepG = (float)(EG - SG)/steps;
			fStepB = (float)(EB - SB)/steps;
			fSR = SR;
			fSG = SG;
			fSB = SB;
			StartBlending();
		}

		/// <summary>
		/// Start using this color blender.
		/// </summary>
		public void StartBlending() 
		{
			fER = fSR;
			fEG = fSG;
			fEB = fSB;
		}

		/// <summary>
		/// Return the next color blend.
		/// </summary>
		public Color NextColor() 
		{
			// Channels are truncated, not rounded.
			Color blendColor = Color.FromArgb(fAlpha,(int)fER,(int)fEG,(int)fEB);

			fER += fStepR;
			fEG += fStepG;
			fEB += fStepB;

			return blendColor;
		}
	}

	/// <summary>
	/// This class represents static utility methods
	/// </summary>
	internal partial class RenderHelpers
	{
		internal const double HalfSqrtTwo      = 0.7071;
		internal const double HalfSqrtTwoAlt   = 0.7071;
		internal const double MaxDouble        = 1.7976931348623157E+308;
		internal const double MinDouble        = -1.79769313486231E+308;

		internal const short ShortZero		= 0;
		internal const short ShortOne		= 1;
		internal const short ShortTwo		= 2;
		internal const short ShortThree		= 3;
		internal const short ShortFour		= 4;
		internal const short ShortFive		= 5;

		internal const int FlagEight = 8;
		internal const string DefaultFontName = "Arial";

		internal static void CopyRect(out Rectangle r, ref Rectangle src)
		{
			r = src;
		}

		/// <summary>
		/// The product is formed in 64 bits, so src * dst may exceed int range as long as the
		/// quotient fits: MulDiv(100000, 30000, 1000) gives 3000000. The division truncates toward
		/// zero and throws when sum is 0.
		/// </summary>
		internal static int MulDiv(int src, int dst, int sum)
		{
			long l = src;
			l *= dst;
			return((int) (l/sum));
		}

		internal static void SwapInts(ref int l, ref int r)
		{
			int t = l;
			l = r;
			r = t;
		}

		internal static void SwapDoubles(ref double l, ref double r) 
		{
			double t = l;
			l = r;
			r = t;
		}

		internal static SetPropFlag DockAreaToFlag(DockArea da)
		{
			// Each dock area maps to the bit at its enum value, so value 2 gives flag 4.
			return (SetPropFlag) (1 << (int) da);
		}

		/// <summary>
		/// Returns the default font which the titles, legends (and all other elements) are using
		/// </summary>
		internal static Font CreateDefaultFont()
		{
			return new Font(RenderHelpers.DefaultFontName, 8f, FontStyle.Regular);
		}

		internal static void SetSmoothing(IGraphicsEx gfx, SmoothFlags flags)
		{
			// SmoothingSuppressed is always false, so flags pass through unchanged.
			if( SmoothingSuppressed )
				flags &= ~ SmoothFlags.AllowHighSpeed;

			gfx.Smooth = flags;
		}

		internal static void SetDisplayInfoRecursive(object obj, IDisplayInfo di)
		{
			if( obj == null ) return;
			IRequiresDisplayInfo rdi = obj as IRequiresDisplayInfo;
			if( rdi != null ) rdi.SetDisplayInfo(di);

			// An object can be both: it receives di first, then its items do, depth first.
			IEnumerable ie = obj as IEnumerable;
			if( ie != null ) foreach(object o in ie)
								 SetDisplayInfoRecursive(o, di);
		}

		internal static void SetPositionRecursive(object obj, int index)
		{
			IPositionable pos = obj as IPositionable;
			if( pos != null ) pos.Position = index;

			IEnumerable ie = obj as IEnumerable;
			// index++ gives each child the next index after the previous child, and the first
			// child shares the parent's index: a parent at 3 with three children gives them 3, 4
			// and 5.
			if( ie != null ) foreach(object o in ie)
								 SetPositionRecursive(o, index++);
		}

		/// <summary>
		/// saveOrLoad picks the polarity of the stored value: true stores the bit as it is, false
		/// stores its inverse under key. The returned dest has flags set exactly when val, read in
		/// that polarity, says so; all other bits pass through.
		/// </summary>
		internal static uint SerializeFlagBit(IPersistBase pb, string key, uint dest, uint flags, bool isSerializing, bool saveOrLoad)
		{
			bool val = ((dest & flags) != 0); 
			if( !saveOrLoad ) val = !val;

			pb.Serialize(key, ref val, isSerializing);

			if( !val )
				saveOrLoad = !saveOrLoad;

			return(saveOrLoad ? (dest |flags) : (dest & ~flags));
		}

		internal static double DegToRad(double degreeAngle)
		{
			return(degreeAngle * Math.PI / 180.0);
		}
		internal static double RadToDeg(double radianAngle)
		{
			return(radianAngle * 180.0 / Math.PI);
		}
		internal static int Clamp(int Source, int lwrLimit, int uprLimit)
		{
			// Max is applied last, so when lwrLimit exceeds uprLimit the result is lwrLimit.
			Source = Math.Min(Source, uprLimit);
			Source = Math.Max(Source, lwrLimit);
			return(Source);
		}

		// -----------------------------------------------------
		// Back Frame (or Floor or Background) Paint :

		/// <devdoc>
		/// Fills a rectangle with the background color unless the adornment has painted it
		/// </devdoc>
		static public void FillRectWithAdornment(IGraphicsEx gfx, ref Rectangle r, IAdornment adornment, Color color, IAdornmentHost aho)
		{
			if( adornment != null )
			{
				PaintInfo pi = new PaintInfo();
				pi.gx = gfx;
				pi.adornmentInfo.host = aho;
				pi.adornmentInfo.clrBack = color;
				// An adornment that reports the Default treatment has painted the background
				// itself, so the plain fill is skipped.
				if( (adornment.Draw(AdornmentItem.BackFrame, gfx, ref r, ref pi.adornmentInfo, ref pi) & AdornmentTreatment.Default) != 0 )
					return;
			}
			// Render Ordinary Background :
			Brush _back = new SolidBrush(color);
			gfx.FillRectangle(_back, r);
			_back.Dispose();
		}

		// -----------------------------------------------------
		// Back Frame (or Floor or Background) Paint :

		/// <devdoc>
		/// Fills a rectangle with the background color unless the adornment has painted it
		/// </devdoc>
		static internal void FillRectWithAdornmentInfo(ref PaintInfo pi, ref Rectangle r, IAdornment adornment, Color color)
		{
			if( adornment != null && (adornment.Draw(AdornmentItem.BackFrame, pi.gx, ref r, ref pi.adornmentInfo, ref pi) & AdornmentTreatment.Default) != 0 ) return;
			// Render Ordinary Background :
			Brush _back = new SolidBrush(color);
			pi.gx.FillRectangle(_back, r);
			_back.Dispose();
		}

		internal static bool IsRightToLeft(CultureInfo culture)
		{
			// Only the language is tested, never the region. TwoLetterISOLanguageName returns
			// three letters where no two-letter code exists, which is why 'syr' is compared.
			return (culture.TwoLetterISOLanguageName == "ar" ||
				culture.TwoLetterISOLanguageName == "he" ||
				culture.TwoLetterISOLanguageName == "fa" ||
				culture.TwoLetterISOLanguageName == "ur" ||
				culture.TwoLetterISOLanguageName == "syr");
		}

		internal static Color GetBorderColor(BorderEffect be, Color color)
		{
			Color c1, c2, c3, c4;
			GetBorderShades(color, out c1, out c2, out c3, out c4);
			switch( be )
			{
			// Sunken uses the lighter c3 and Raised and Etched the darker c2; Contrast darkens
			// light colors and lightens dark ones. Any other effect gives Transparent.
			case BorderEffect.Sunken:
				return c3;
			case BorderEffect.Raised:
			case BorderEffect.Etched:
				return c2;
			case BorderEffect.Contrast:
				return (RenderHelpers.GetBrightness(color) >= 0.5)? c2 : c3;
			default:
				return Color.Transparent;
			}
		}

		// Draws an image into the rectangle as the given mode prescribes
		internal static void DrawImageByMode(IGraphicsEx gfx, ref Rectangle r, Image image, ImageMode mode, Color bg, float opacity)
		{
			Size size;
			// A mode outside these five cases draws nothing.
			switch( mode )
			{
			case ImageMode.Stretch:
				gfx.DrawImage(image, (RectangleF) r);
				return;
			case ImageMode.Normal:
				gfx.DrawImage(image, r.Left, r.Top);
				return;
			case ImageMode.Tile:
				size = image.Size;
				// Tiles start at r's top left, and the last row and column are drawn whole,
				// reaching past r unless the graphics is clipped.
				for( int y = r.Top; y < r.Bottom; y += size.Height )
				{
					for( int x = r.Left; x < r.Right; x += size.Width )
						gfx.DrawImage(image, x, y);
				}
				return;
			case ImageMode.Center:
				size = image.Size;
				// An image larger than r gets negative offsets and is centered over r's edges.
				gfx.DrawImage(image, r.Left + (r.Width - size.Width)/2, r.Top + (r.Height - size.Height)/2);
				return;
			case ImageMode.Watermark:
				DrawFadedImage(gfx, image, r, bg, opacity);
				return;
			}
		}

		internal static object GetResourceObject(string name, bool ignoreCase)
		{
			return GetResourceObjectFromSet(ChartCore.Resources, name, ignoreCase);
		}

		internal static object GetResourceObjectFromSet(ResourceSet resources, string name, bool ignoreCase)
		{
			object obj = resources.GetObject(name, ignoreCase);
			if( obj == null )
				return null;
			return obj;
		}

		// Returns the given color shaded
		internal static void GetBorderShades(Color fromColor, out Color c1, out Color c2, out Color c3, out Color c4)
		{
			// c1 and c2 are darker (7/8 and 6/8), c3 and c4 lighter (9/8 and 10/8); alpha is kept.
			GetShadeColors(fromColor, out c1, out c2);
			GetTintColors(fromColor, out c3, out c4);
		}

		// Returns the given color lightened
		internal static void GetTintColors(Color fromColor, out Color c3, out Color c4)
		{
			int r = fromColor.R;
			int g = fromColor.G;
			int b = fromColor.B;
			// Tints are 9/8 and 10/8 of each channel, capped at 255, so 200 gives 225 and 250.
			// Black has no tint and stays black.
			c3 = RenderHelpers.MakeColorArgb(fromColor.A, Math.Min(255, (9 * r)/8), Math.Min(255, (9 * g)/8), Math.Min(255, (9 * b)/8));
			c4 = RenderHelpers.MakeColorArgb(fromColor.A, Math.Min(255, (10 * r)/8), Math.Min(255, (10 * g)/8), Math.Min(255, (10 * b)/8));
		}

		internal static void GetShadeColors(Color fromColor, out Color c1, out Color c2)
		{
			// Adding 1 before scaling maps white to exactly 224 and 192 while black stays 0, and
			// no channel can exceed 255.
			int r = fromColor.R + 1;
			int g = fromColor.G + 1;
			int b = fromColor.B + 1;
			c1 = RenderHelpers.MakeColorArgb(fromColor.A, (r * 7)/8, (g * 7)/8, (b * 7)/8);
			c2 = RenderHelpers.MakeColorArgb(fromColor.A, (r * 6)/8, (g * 6)/8, (b * 6)/8);
		}

		internal static Color FindContrastingColor(Color c, float tolerance)
		{
			Color c1, c2, c3, c4;
			float v = RenderHelpers.GetBrightness(c);
			for( int i = 0; i < 5; ++i)
			{
				GetBorderShades(c, out c1, out c2, out c3, out c4);
				// Each round scales the previous result while v stays the original brightness, so
				// the color moves further each time. After five rounds the last color is returned
				// even if tolerance was never exceeded; black never lightens and comes back
				// unchanged.
				c = (v >= 0.5)? c2 : c4;
				float tv = RenderHelpers.GetBrightness(c);
				if( Math.Abs(tv - v) > tolerance ) return c;
			}
			return c;
		}

		/// <summary>
		/// Moves the rectangle border given by the flag by the specified amount
		/// </summary>
		static internal void OffsetRectEdge(ref Rectangle r, SetPropFlag loc, int delta)
		{
			// MarginLeft and MarginTop shift the whole rectangle and keep its size; InnerWidth and
			// InnerHeight change only the size. Any other flag leaves r unchanged.
			switch( loc )
			{
			case SetPropFlag.MarginLeft:
				r.X += delta;
				break;
			case SetPropFlag.MarginTop:
				r.Y += delta;
				break;
			case SetPropFlag.InnerWidth:
				r.Width += delta;
				break;
			case SetPropFlag.InnerHeight:
				r.Height += delta;
				break;
			case SetPropFlag.MFlags:
				break;
			}
		}

		/// <summary>
		/// Each of the four slots takes r2's rectangle when it is narrower or lower than r's. Both
		/// arrays need at least four entries.
		/// </summary>
		internal static void MaxRectSizes(Rectangle[] r, Rectangle[] r2)
		{
			for(int i = 0; i < 4; ++i)
			{
				if(r2[i].Width < r[i].Width || r2[i].Height < r[i].Height)
					r[i] = r2[i];
			}
		}

		static internal Rectangle[] ComputeOverlapRects(ref Rectangle r, ref Rectangle r2, int prcMinSparing)
		{
			RECT r4GdiIn = new RECT();
			r4GdiIn.left			= r.X;
			r4GdiIn.top				= r.Y;
			r4GdiIn.right			= r4GdiIn.left + r.Width;
			r4GdiIn.bottom			= r4GdiIn.top  + r.Height;

			RECT r2In			= new RECT();
			r2In.left				= r2.X;
			r2In.top				= r2.Y;
			r2In.right			= r2In.left + r2.Width;
			r2In.bottom			= r2In.top  + r2.Height;

			return CreateExpansionZones(ref r4GdiIn, ref r2In, prcMinSparing);
		}

// -----------------------------------------------------------------------------
// --------- HELPER FUNCTIONS FOR RADIAL COORDINATE AND TANGENT SUPPORT --------
// -----------------------------------------------------------------------------

		/// <summary>
		/// Constrains the given angle to [0, 360]
		/// </summary>
		internal static void NormalizeAngle(ref double angle)
		{
			while(angle > 360) angle -= (360);
			while(angle < 0) angle += (360);
		}

		// -----------------------------------------------------
		// How is an angle value computed from a point ?

		static internal double GetAngleOfPoint(double a, int cx, int cy)
		{
			// The angle is taken of the point on the ellipse with radii cx, cy at a, so it is the
			// angle after the ellipse's scaling: cx 200, cy 100 and a 45 give the point (141.4,
			// 70.7) and about 26.6. A negative result is moved up by 360 only when a is positive.
			double      _ret;
			double      _ox, _oy;		// origin
			GetPolarPoint(a, cx, cy, 0, 0, out _ox, out _oy);
			
			if( _ox != 0 ) 
			{
				_ret = RadToDeg(Math.Atan(_oy/_ox));
				// Atan covers only -90 to 90; the left half plane is reached by adding 180.
				if( _ox < 0 ) _ret+=(180);
			} 
			else 
			{	_ret =((_oy < 0) ? -90 
						:  90);
			}

			// Normalize Angle :
			if( _ret < 0 && a > 0 )
				_ret += (360);
			return(_ret);
		}

		//
		// creates a vec from r,a (origin zero degrees)
		//
		static internal void GetPolarPointRounded(double a, int cx, int cy, int px, int py, out int ox, out int oy) 
		{
			double _ox, _oy;
			GetPolarPoint(a, cx, cy, px, py, out _ox, out _oy);
			// Floor(v + 0.5) rounds halves upward, so 2.5 gives 3 and -2.5 gives -2, unlike
			// Math.Round's default of rounding to even.
			oy = (int) Math.Floor(_oy+0.5);
			ox = (int) Math.Floor(_ox+0.5);
		}

		//
		// creates a vec from r,a (origin zero degrees)
		//
		static internal void GetPolarPoint(double a, int cx, int cy, int px, int py, out double ox, out double oy) 
		{
			double __sin, __cos;
			double theta = DegToRad(a);
			__sin = Math.Sin(theta);
			__cos = Math.Cos(theta);
			if(__sin == 0.0 && __cos == 0.0) 
			{
				__sin = 0.0;
				__cos = 1.0;
			}
			// The angle is in degrees. With screen y growing downward, positive angles turn
			// clockwise from the x axis.
			oy = py + (cy * __sin);
			ox = px + (cx * __cos);
		}

		// -------------------------------------------------
		// Computes how far the point (x1, y1) lies inside the ellipse centered
		// at (x2, y2) with the half sizes (w, h). A negative value means the
		// point lies outside. When the point is level with the center on either
		// axis the larger half size is returned.
		//
		static double ComputeDistance(int x1, int y1, int x2, int y2, int w, int h)
		{
			double v = 0;
			double tang = 0;
			x1 -= x2;
			y1 -= y2;
			if( x1 == 0 || y1 == 0 )
				return Math.Max(w, h);

			v = (double) y1 / x1;
			tang = Math.Atan(v);

			double sin = Math.Sin(tang);
			double cos = Math.Cos(tang);
			double pw2 = (double) w * w;
			double ph2 = (double) h * h;
			// This is the ellipse radius in the point's direction, w*h / sqrt(w²sin² + h²cos²).
			// Only squares of sin and cos enter, so the quadrant Atan loses does not matter. For w
			// 100, h 50 and offset (30, 40) marg is 58.5, bound 50, result 8.5.
			double marg = Math.Sqrt(  (pw2 * ph2)  /   (pw2 * sin * sin + ph2 * cos * cos));
			double bound = Math.Sqrt(  x1 * x1 + y1 * y1  );
			return (marg - bound);
		}

		// ------------------------------------------------
		// Move the divot object such that it my rest
		// centered on the border of the given bounding rect
		static internal bool PushRectOutOfEllipse(ref Rectangle r, ref Rectangle bounding, double angle)
		{
			// Returns false, leaving r untouched, when any corner lies outside the ellipse
			// inscribed in bounding.
			int cx = bounding.Width / 2;
			int cy = bounding.Height / 2;
			int ox = (bounding.X + bounding.Right)/ 2;
			int oy = (bounding.Y + bounding.Bottom) / 2;

			double	_ret;
			double	d;
			_ret = ComputeDistance(r.Right, r.Y, ox, oy, cx , cy);
			if(_ret < 0) return(false);
			d = _ret;

			_ret = ComputeDistance(r.Right, r.Bottom, ox, oy, cx, cy);
			if(_ret < 0) return(false);
			if(_ret < d) d = _ret;

			_ret = ComputeDistance(r.X, r.Bottom, ox, oy, cx, cy);
			if(_ret < 0) return(false);
			if(_ret < d) d = _ret;

			_ret = ComputeDistance(r.X, r.Y, ox, oy, cx, cy);
			if(_ret < 0) return(false);
			if(_ret < d) d = _ret;
			
			// angle is in radians here, unlike the degree-based helpers. r moves by half the
			// smallest corner clearance along it.
			r.X += (int) (d * Math.Cos(angle) / 2);
			r.Y += (int) (d * Math.Sin(angle) / 2);
			return(true);
		}

		internal static void SquareAndAlignRect(ref Rectangle r, bool isSquare, out int cx, out int cy, out int hx, out int hy, bool square)
		{
			if( square )
			{
				int inset;
				if(r.Width < r.Height)
				{
					inset = (r.Height - r.Width)/2;
					r.Height = r.Width;
					r.Y += inset;
				}
				else
				{
					inset = (r.Width - r.Height)/2;
					r.Width	= r.Height;
					r.X	+= inset;
				}
			}
			// Compute Width and Height (Truncated on Division of four, like the math routines)
			r.Width  -= r.Width % 4;
			r.Height -= r.Height % 4;

			// Compute Measurements From Center :
			hx = r.Width / 2;
			hy = r.Height /2;

			// Compute Center Point :
			cx = ((r.Right + r.Left)/2);
			cy = ((r.Top + r.Bottom)/2);
		}


		// -----------------------------------------------------
		// Size Swap /  Size Rotate Utilities :
		//

		/// <summary>
		/// Swaps the Width and Height fields of a Size object
		/// </summary>
		static internal void SwapSizeDimensions(ref Size s)
		{
			int _t = s.Width;
			s.Width = s.Height;
			s.Height = _t;
		}

		/// <summary>
		/// Replaces a size with the size of its bounding box after a rotation by the given angle (in degrees).
		/// </summary>
		static internal void RotateSize(ref Size s, int angle)
		{	
			double angleR = DegToRad(angle);
			double sa = Math.Sin(angleR);
			double ca = Math.Cos(angleR);

			// Bounding box of the rotated size, truncated: 100 by 20 gives 20 by 100 at 90 degrees
			// and 84 by 84 at 45.
			int t = (int) ( Math.Abs(s.Width*sa) + Math.Abs(s.Height*ca) );
			int _w = (int) ( Math.Abs(s.Width*ca) + Math.Abs(s.Height*sa) );
			s.Width = _w;
			s.Height = t;
		}

		// Helper to invert axes in Z
		static internal void RotateRectNinety(ref Rectangle r)
		{
			// Swaps width and height around the same center, within integer division: 100 by 20 at
			// (0, 0) becomes 20 by 100 at (40, -40).
			r.X += (r.Width - r.Height)/2;
			r.Y += (r.Height - r.Width)/2;
			int t = r.Width;
			r.Width = r.Height;
			r.Height = t;
		}

		// -------------------------------------------------
		// Outside alignment Support :

		/// <summary>
		/// Aligns a Rectangle of the given Size to another Rectangle
		/// </summary>
		static internal Rectangle AlignRect(ref Rectangle to, ref Size s, StringAlignment x, StringAlignment y, bool fixedy, bool fixedx)
		{
			Rectangle __rec = new Rectangle();

			__rec.Width = s.Width;
			__rec.Height = s.Height;
			// fixedx and fixedy swap the meaning of Near and Far on their axis. An alignment
			// outside the three cases leaves that coordinate at 0.
			switch(x)
			{
			case StringAlignment.Near:
				if( fixedx ) 
				{	__rec.X	= to.Right - s.Width + 1;
				}
				else 
				{	__rec.X	= to.X;
				}
				break;
			case StringAlignment.Far:
				if( fixedx )
				{	__rec.X	= to.X;
				}
				else
				{	__rec.X	= to.Right - s.Width + 1;
				}
				break;
			case StringAlignment.Center:
				__rec.X	= ((to.Left+to.Right)/2) - s.Width/2;
				break;
			}

			switch(y)
			{
			case StringAlignment.Near:
				if( fixedy ) 
				{	__rec.Y	= to.Bottom - s.Height + 1;
				}
				else 
				{	__rec.Y	= to.Y;
				}
				break;
			case StringAlignment.Far:
				if( fixedy )
				{	__rec.Y	= to.Y;
				}
				else
				{	__rec.Y	= to.Bottom - s.Height + 1;
				}
				break;
			case StringAlignment.Center:
				__rec.Y	= ((to.Top+to.Bottom)/2) - s.Height/2;
				break;
			}
			return(__rec);
		}

		//
		// -----------------------------------------------------------
		//

		internal static void SerializeCulture(IPersistBase pb, bool isSerializing, ref CultureInfo ci)
		{
			// Only the culture name is stored, and a null culture round-trips as null. The same
			// Serialize call reads or writes, so isSerializing only decides whether ci is rebuilt.
			string cultstr = ci != null? ci.Name : null;
			pb.Serialize("Culture", ref cultstr, null);
			if( !isSerializing )
			{
				// CultureInfo throws for a name the platform does not know.
				if( cultstr != null ) ci = new CultureInfo(cultstr);
				else ci = null;
			}
		}


		/// <devdoc>
		/// Number FLoor method
		/// </devdoc>
		internal static double FloorWithTolerance(double value)
		{
			// The 1e-13 nudge absorbs rounding error, so 2.9999999999999996 floors to 3. The
			// tolerance is absolute and is lost in rounding for magnitudes above 1024.
			return Math.Floor(value + 1e-13);
		}

		/// <devdoc>
		/// Number Ceiling method
		/// </devdoc>
		internal static double CeilingWithTolerance(double value)
		{
			// The same absolute tolerance on the other side: 3.0000000000000004 ceils to 3.
			return Math.Ceiling(value - 1e-13);
		}


		internal static bool SerializePostbackFlag(bool isLicensed, IPersistBase pb)
		{
			// Only unlicensed files older than version 21 carry a Postback entry, read with
			// default false; otherwise false is returned without reading.
			if( !isLicensed && pb.FileVersion < 21 )
			{
				bool post = false;
				pb.Serialize("Postback", ref post, false);
				return post;
			}
			return false;
		}

		// serializes postback from file version 21
		internal static Link SerializeLink(bool isLicensed, IPersistBase pb, object o, bool postback, int threshold)
		{
			// The version test comes first, so a threshold above 21 has no effect on newer files.
			// Older files below threshold have no link; the rest rebuild one from URL and the
			// postback flag.
			if( pb.FileVersion >= 21 )
				return (Link)pb.Serialize("Link", o, "Link", 0);

			if( pb.FileVersion < threshold )
				return null;

			string url = null;
			pb.Serialize("URL", ref url, null);
			Link link = new Link();
			link.Url = url;
			link.HandlePostbackEvent = postback;
			return link;
		}

		internal static IGraphicsEx CreateGraphics(object obj)
		{
			IGraphicsEx gfx = new GraphicsEx( ScreenGraphics() );
			return gfx;
		}

		// The screen's graphics; where there is no display (a server running on Mono) a small bitmap's.
		static Graphics ScreenGraphics()
		{
			try
			{
				// The caller owns the returned Graphics and disposes it.
				return Graphics.FromHwnd(IntPtr.Zero);
			}
			catch( Exception )
			{
				// Without a display, GetScreenDpi therefore reports this bitmap's resolution.
				return Graphics.FromImage(new Bitmap(1, 1));
			}
		}

		const string forware = "file:///";
		internal static string ConvertFileUrlToPath(string path)
		{
			int start;
			if( path.StartsWith(forware) )
				start = forware.Length;
			else
				start = 0;

			int _end = path.Length;
			StringBuilder sb = new StringBuilder(path, start, _end - start, _end);
			_end = sb.Length;
			for( start = 0; start < _end; start++ )
				if( sb[start] == '/' )
					sb[start] = Path.DirectorySeparatorChar;

			return sb.ToString();
		}

		/// <summary>
		/// Returns the binary search path for the current appdomain
		/// </summary>
		/// <returns>A path, or null when it cannot be determined</returns>
		internal static string GetAppBinaryPath()
		{
			try
			{
				AppDomain current = AppDomain.CurrentDomain;
				string _ret = null;
				string _t = current.RelativeSearchPath;
				// A null RelativeSearchPath is not rooted and concatenates as empty, leaving the
				// base directory alone. Any exception yields null.
				if(global::System.IO.Path.IsPathRooted(_t)) _ret = _t;
				else _ret = ConvertFileUrlToPath(current.BaseDirectory) + _t;		
				return _ret;
			} 
			catch(Exception) 
			{	return null;
			}
		}

		/// <devdoc>
		/// Deallocate when not null
		/// </devdoc>
		static internal void DisposeFont(ref Font font, bool TestRef)
		{
			if(  null != font )
			{
				font.Dispose();
				font = null;
			}
		}

		/// <summary>
		/// Deallocate when not null
		/// </summary>
		static internal void DisposeIfPossible(object font)
		{
			IDisposable dis = font as IDisposable;
			if( dis != null )
				dis.Dispose();
		}

		/// <summary>
		/// Gets the current dpi of the screen
		/// </summary>
		/// <param name="dpiX">DpiX</param>
		/// <param name="dpiY">DpiY</param>
		static internal void GetScreenDpi(out int dpiX, out int dpiY)
		{
			Graphics gfx = ScreenGraphics();
			if( null != gfx )
			{
				dpiX = (int) gfx.DpiX;
				dpiY = (int) gfx.DpiY;
			}
			else
			{
				dpiY = dpiX = 0;
			}
			gfx.Dispose();
		}


		// Returns whether or not a character is a delimiter.
		internal static bool IsSpecialChar(char c)
		{
			// These characters are hex-escaped under EncodeHexHtml. '%' is included, so an
			// existing %xx sequence is escaped again.
			switch( c )
			{
			case '&':
			case '+':
			case '/':
			case '\\':
			case '<':
			case '>':
			case ',':
			case ')':
			case ';':
			case '(':
			case '{':
			case '}':
			case '!':
			case '#':
			case '$':
			case '%':
			case '^':
			case '[':
			case ']':
			case '|':
			case '?':
			case '=':
				return true;
			default:
				return false;
			}
		}

		/// <summary>
		/// formats a string for the current backend
		/// </summary>
		/// <param name="src">Source string to format</param>
		/// <param name="culture">culture with which to format the string if necessary</param>
		/// <param name="flags">Flags controlling the type of formatting</param>
		/// <returns>A string representation containing the formatted text</returns>
		internal static string EncodeInfoString(CultureInfo culture, string src, GetInfoStringFlag flags)
		{
			if( (flags & (GetInfoStringFlag.SubstituteSpace | GetInfoStringFlag.EncodeHexHtml | GetInfoStringFlag.EncodeHtml | GetInfoStringFlag.NewlineFormat)) == 0)
				return src;

			int len = src.Length;
			int i = 0;
			// This scan must test the same characters as the encoding loop below, or a string
			// needing encoding is returned unchanged.
			for( ; i < len; i++ )
				{
					char c = src[i];
					if( (flags & GetInfoStringFlag.EncodeHexHtml) != 0 && IsSpecialChar(c) ||
						(flags & GetInfoStringFlag.EncodeHtml) != 0 && ( c=='>' || c=='<' || c=='\'' ) ||
						(flags & GetInfoStringFlag.SubstituteSpace) != 0 && c==' ' ||
						(flags & GetInfoStringFlag.NewlineFormat) != 0 && c=='\r' )
					{
						break;
					}
				}
			// Nothing needs encoding, so src itself is returned without allocating.
			if( i == len ) return src;

			StringBuilder ret = new StringBuilder(len);
			for( i = 0; i < len; i++ )
			{
				char c = src[i];
				// Hex encoding is tested first, so with both EncodeHexHtml and EncodeHtml set a
				// '<' becomes %3c rather than an entity.
				if( (flags & GetInfoStringFlag.EncodeHexHtml) != 0 && IsSpecialChar(c))
					ret.AppendFormat(culture, "%{0:x2}", (int) c);
				else if( (flags & GetInfoStringFlag.EncodeHtml) != 0 && (c=='<' || c=='>'))
				{
					ret.AppendFormat(culture, "&{0}t;", (c=='<')? "l" : "g" );
				}
				else if( (flags & GetInfoStringFlag.EncodeHtml) != 0 && c=='\'' )
				{
					// The quote gets a backslash, as inside a script string literal.
					ret.Append("\\'");
				}
				else if( (flags & GetInfoStringFlag.SubstituteSpace) != 0 && c==' ' )
				{
					ret.Append("+");
				}
				else if( (flags & GetInfoStringFlag.NewlineFormat) != 0 && c=='\r' )
				{
					// A \r\n pair becomes one <br> and a lone \r also becomes <br>; a lone \n is
					// copied as it is.
					ret.Append("<br>");
					i++;
					if( i < len && src[i] != '\n')
						i--;
				}
				else
				{
					ret.Append(c);
				}
			}
			return ret.ToString();

		}

		/// <summary>
		/// Catenates a new parameter with an existing url
		/// </summary>
		/// <param name="baseUrl">The url to which the parameter will be added</param>
		/// <param name="toAdd">The parameter to add</param>
		/// <returns>a string built from baseUrl and toAdd</returns>
		internal static string AppendQueryString(string baseUrl, string toAdd) 
		{
			StringBuilder sb = new StringBuilder(baseUrl);
			// javascript: URLs get toAdd with no separator. Otherwise '?' starts the query and '&'
			// joins further parameters unless baseUrl already ends in '&': 'page.aspx?a=1' plus
			// 'b=2' gives 'page.aspx?a=1&b=2'.
			if(baseUrl.ToLower().StartsWith("javascript:") == false) 
			{
				if(baseUrl.IndexOf('?') == -1)
				{
					sb.Append('?');
				} 
				else 
				{
					if(!baseUrl.EndsWith("&"))
						sb.Append('&');
				}
			}

			sb.Append(toAdd);
			return sb.ToString();
		}

		/// <summary>
		/// Create an object from a string with type name and assembly
		/// </summary>
		/// <param name="s">String with Type name and Assembly</param>
		/// <returns>An instance of the type created</returns>
		internal static object CreateInstanceFromTypeName(string s)
		{
			// Expects 'TypeName, AssemblyName'; text after a second comma, such as version or
			// culture, is ignored. The type name is matched case-insensitively and needs a public
			// parameterless constructor.
			string[] strSplit = s.Split(new Char[] { ',' });
			if(strSplit.Length < 2) return null;

			try 
			{		
				Assembly assem = System.Reflection.Assembly.LoadWithPartialName(strSplit[1].Trim());
				if(assem == null) return null;
				Type type = assem.GetType(strSplit[0].Trim(), false, true);
				if(type == null) return null;
				ConstructorInfo constInfo = type.GetConstructor(Type.EmptyTypes);
				if(constInfo == null) return null;
				// Only the load failures caught below become null; an exception thrown by the
				// constructor propagates wrapped in TargetInvocationException.
				return constInfo.Invoke(BindingFlags.Default, null, null, CultureInfo.CurrentCulture); 
			}
			catch(IOException) 
			{	return null;
			}
			catch(BadImageFormatException) 
			{	return null;
			}
			catch(SecurityException) 
			{	return null;
			}
		}

		internal static double DateToOADate(DateTime date)
		{
			return date.ToOADate();
		}
		
		internal static DateTime OADateToDate(double value)
		{
			return DateTime.FromOADate(value);
		}
		internal static Color ColorFromName(string a)
		{
			return(Color.FromName(a));
		}
		internal static Color MakeColorArgb(int a, int r, int g, int b)
		{
			return(Color.FromArgb(a, r, g, b));
		}
		internal static Color MakeColorWithAlpha(int opacity, Color c)
		{
			return(Color.FromArgb(opacity, c));
		}
		internal static Pen CreatePen(Color color, float pixelsWide)
						{	return(new Pen(color, pixelsWide));					}
		internal static Pen CreatePenFromBrush(Brush brush)
						{	return(new Pen(brush));								}
		internal static Pen ClonePen(Pen original) 
						{	return (Pen) original.Clone();						}
		internal static bool IsSolidPen(Pen o)
						{	return(o.DashStyle == DashStyle.Solid);				}

		internal static bool SmoothingSuppressed
		{
			get
			{
				return false;
			}
		}

		internal static Version GetAssemblyVersion()
		{
			Assembly asm = typeof(RenderHelpers).Assembly;

			// first try the version from the assembly file (both AssemblyVersion and AssemblyFileVersion exist)
			// Do not try to read the assembly file for limited trust/webapps, however,
			// otherwise AspNetHostingPermissionLevel.Medium trust webapps will not work
			Version ver;
			try {
				ver = GetAssemblyFileVersion(asm);
			} catch(SecurityException) {
				ver = null;
			}
			// The assembly name's version serves when the file version cannot be read or the
			// assembly has no file location.
			if(ver==null) ver = asm.GetName().Version;
			return ver;
		}

		private static Version GetAssemblyFileVersion(Assembly asm)
		{
			if(asm.Location!=null && asm.Location.Length>0) {
				FileVersionInfo fvi = FileVersionInfo.GetVersionInfo( asm.Location );
				return new Version(fvi.FileMajorPart, fvi.FileMinorPart, fvi.FileBuildPart, fvi.FilePrivatePart);
			}
			return null;
		}

		// Creates a pen in the border color of the given effect, keeping the original width and dash style
		internal static Pen CreateBorderPen(Pen original, Color with, BorderEffect be) 
		{
			with = GetBorderColor(be, with);
			// Only width and dash style carry over; caps, joins and any brush of the original are
			// not copied.
			Pen p = new Pen(with, original.Width);
			if( original.DashStyle != DashStyle.Solid )
				p.DashStyle = original.DashStyle;
			return(p);
		}

		static internal float GetBrightness(Color c)
		{
			return c.GetBrightness();
		}

		static internal void DrawFadedImage(IGraphicsEx gfx, Image image, Rectangle clip, Color bg, float opacity)
		{
			ImageAttributes ia = new ImageAttributes();
			ColorMatrix cm = new ColorMatrix();
			if( opacity == 0 )
			{
				// Matrix33 scales alpha. An opacity of 0 selects a faint default, 0.1 on light
				// backgrounds and 0.075 on dark ones.
				cm.Matrix33 = GetBrightness(bg) >= 0.5? 0.1f : 0.075f;
			}
			else
			{
				cm.Matrix33 = opacity;
			}
			ia.SetColorMatrix(cm, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);

			int imageWidth = image.Width;
			int imageHeight = image.Height;
			int clipWidth = clip.Width;
			int clipHeight = clip.Height;

			Rectangle rtDest = new Rectangle(0, 0, 0, 0);
			// Aspect ratios are compared by cross-multiplying, avoiding floating point. The
			// matched side gets 80% of clip with 10% margins and the other side is centered: a 200
			// by 100 image in a 500 by 300 clip is drawn 400 by 200 at offset (50, 50).
			if( clipWidth * imageHeight <= clipHeight * imageWidth ) // match the width
			{
				rtDest.X = clip.X + clipWidth/10;
				rtDest.Width = clipWidth - clipWidth/5;
				rtDest.Height = rtDest.Width * imageHeight / imageWidth;
				rtDest.Y = clip.Y + (clipHeight - rtDest.Height)/2;
			}
			else // match the height
			{
				rtDest.Y = clip.Y + clipHeight/10;
				rtDest.Height = clipHeight - clipHeight/5;
				rtDest.Width = rtDest.Height * imageWidth / imageHeight;
				rtDest.X = clip.X + (clipWidth - rtDest.Width)/2;
			}

			gfx.Graphics.DrawImage(image, rtDest, 0, 0, imageWidth, imageHeight, GraphicsUnit.Pixel, ia);
			ia.Dispose();
		}

		internal static double LogBase(double var, double org)
		{
			return Math.Log (var, org);
		}

		internal static int Identity(int src) 
		{
			return src;
		}
	}
}
