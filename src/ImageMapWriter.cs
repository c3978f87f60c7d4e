namespace SysaVo.ChartFX.Internet.Server
{
	using System;
	using System.Collections;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.IO;
	using System.Globalization;
	using System.Reflection;
	using System.Text;
	using System.Web;
	using SysaVo.ChartFX.Base;

	internal sealed class BrowserProbe
	{
		public BrowserProbe()
		{
		}

		/// <summary>
		/// Get the RuntimeType for a specified UserAgent.
		/// </summary>
		/// <param name="request">HttpRequest object.</param>
		/// <returns>The runtime type specified or null if it is invalid.</returns>
		public string GetRuntimeTag(HttpRequest request)
		{
			if(request==null)
				return null;

			// Only a browser that reports ActiveX controls and a CLR version with a non-zero major
			// part gets ".net"; any other browser gets null.
			HttpBrowserCapabilities bc = request.Browser;
			if(bc.ActiveXControls)
			{
				Version v = bc.ClrVersion;
				if(v.Major != 0)
					return ".net";
			}

			return null;
		}


		/// <summary>
		/// Get the image format.
		/// </summary>
		/// <param name="request">HttpRequest object.</param>
		/// <returns>The image format specified or null if it is invalid.</returns>
		/// <remarks>
		/// Currently PNG files are always used as the image type.
		/// </remarks>
		public string GetImageFormat(HttpRequest request)
		{
			// The request is not read; every browser gets PNG.
			return "png";
		}
	}

	internal sealed class AssemblyTypeFinder
	{
		private string m_SubType; // NULL if not found; otherwise, full folder
		private string m_FileMask;

		public AssemblyTypeFinder(string sSubFolder, string sFileMask)
		{
			m_SubType = RenderHelpers.GetAppBinaryPath();	// start with the application's binary folder; add fixed sub-path
			// A null or empty sub-folder leaves the binary folder itself.
			if( (m_SubType != null) && (sSubFolder != null) && (sSubFolder.Length != 0) )
				m_SubType = Path.Combine(m_SubType, sSubFolder);

			m_FileMask = sFileMask;
		}

		/// <summary>
		/// Finds the desired type.
		/// </summary>
		/// <returns>NULL if not found.</returns>
		public Type FindTypeWithAttribute(string name, string sClassName, Type aType)
		{
			// The catch clauses later are used to trap exceptions. Thus if the physical
			// folder really does not exist, isn't accessible, or whatever else goes
			// wrong, things are still okay.

			if( (m_SubType == null) || (Directory.Exists(m_SubType) == false) )
        		return null;

			// Check each matching file for the requested object.
			string[] arFiles;

			arFiles = Directory.GetFiles(m_SubType, m_FileMask);
			foreach(string sFilePath in arFiles)
			{
				try
				{
					// When the following method executes to call Assembly.LoadFrom(),
					// the host may throw exceptions such as:
					// System.IO.FileNotFoundException
					// System.BadImageFormatException
					// System.Security.Policy.PolicyException
					Assembly aa = Assembly.LoadFrom(sFilePath);

					Type[] at = aa.GetExportedTypes();
					foreach(Type ty in at)
					{
						// Only types that implement an interface of this name are examined
						// further.
						Type tyIface = ty.GetInterface(name);
						if(tyIface != null)
						{
							// Check for the requested attribute type.
							object[] ao = Attribute.GetCustomAttributes(ty);
							foreach(Attribute ai in ao)
							{
								// Only the first attribute of exactly aType is compared, and
								// derived types do not match. If its lower-cased text differs, the
								// type is skipped, so sClassName must already be in lower case to
								// match.
								if(ai.GetType() == aType)
								{
									if(ai.ToString().ToLower(CultureInfo.CurrentCulture) == sClassName)
										return ty;
									else
										break;
								}
					
							}	// foreach Attribute ai in ao

						}	// if GetInterface(...) is non-NULL

					}	// foreach Type in Assembly

				}	// try
				// Files that cannot be loaded are skipped.
				catch(IOException) {}	// File not found, or unable to read.
				catch(System.UnauthorizedAccessException) {}	// Can't access this folder or file.
				catch(System.Security.SecurityException) {}		// Same as above.
				catch(System.Security.Policy.PolicyException) {}	// Refused by the security policy.
				catch(BadImageFormatException) {}	// Not a DLL but otherwise readable.

			}	// foreach path in string[] of found filenames

			return null;
		}

	}

	#region BuildMapState, MapGraphics

	// One image map area collected before the map is written.
	internal sealed class ImageMapArea
	{
		/// <summary>
		/// kind selects the shape: TopLeft is a rectangle, TopRight a polygon, BottomLeft a circle
		/// with right as radius, and BottomRight the two ends of a line.
		/// </summary>
		public Corner kind;
		public int left, top, right, bottom;

		public Point[] polygonPoints = null;
		public PointF[] polygonPointsF = null;
		
		public object source;
		public IPaintDCHost paintHost;

		/// <summary>
		/// The writer's origin when the area was added; it is added to every coordinate written.
		/// </summary>
		public Point offset;

		public ImageMapArea() {}
	}

	internal class ImageMapWriter
	{
		// Object whose link attributes apply to the areas being added.
		internal object uiSource;

		internal IPaintDCHost paintHost;

		private OutputText m_sfout;
		private string m_sLinkPre, m_sLinkPost;
		private Stack m_stack;	// stack of passed map info desc state pointers for AddArea*
		// Resettable state information. Initial null settings are required at construction.
		private object m_last_dt = null;
		private IPaintDCHost m_last_dh = null;
		private string m_last_url = null;	// non-NULL if we have a Link
		private string m_last_d = null;	// non-NULL if we have alt text
		private string m_last_target = null;
		private ImgMap m_url_flags;	// saved link handling setting

		/// <summary>
		/// Flatness for AddPath. A smaller value gives more polygon points that follow curves more
		/// closely.
		/// </summary>
		private float m_lse;

		protected Point origin;	// Absolute origin of the graphics chunk in question.

		private StringBuilder m_sbuf;

		// Opens the map named sName: the areas follow, and WriteMap closes it.
		internal ImageMapWriter(OutputText outputText, ImgMap imgMap, string sName)
		{
			m_sfout = outputText;
			m_url_flags = imgMap;
			m_stack = new Stack();
			m_sbuf = new StringBuilder();
			// Alt text is written as ALT="..." after any HREF.
			m_sLinkPre = " ALT=\"";
			m_sLinkPost = "\"";
			m_lse = 0.25f;
			if (m_sfout != null)
				m_sfout.WriteLine("<MAP NAME=\"{0}\">", sName);
		}

		// First series of methods which put area descriptors on the stack.
		internal ImageMapArea AddArea(Corner kind)
		{
			ImageMapArea t = new ImageMapArea();

			// Areas are kept on a Stack, and WriteMap enumerates it newest first. In an image map
			// the first matching area wins, so what was drawn last is found first.
			m_stack.Push( t );
			
			t.kind = kind;
			// Source, host and origin are captured now, because they change as drawing moves on.
			t.source = uiSource;
			t.paintHost = paintHost;
			t.offset = origin;
			
			return t;
		}

		internal void AddRectArea(int l, int t, int w, int h)
		{
			ImageMapArea b = AddArea(Corner.TopLeft);
			// Compute bottom-right point as it is copied.
			b.left = l;	b.top = t;
			// Stored as corners. For example, l 10 and w 5 give right 15.
			b.right = l+w;
			b.bottom = t+h;
		}
		internal void AddRectAreaF(float l, float t, float w, float h)
		{
			ImageMapArea b = AddArea(Corner.TopLeft);
			// Compute bottom-right point as it is copied.
			b.left = (int)l; b.top = (int)t;
			b.right = (int)(l+w);
			b.bottom = (int)(t+h);
		}
		
		internal void AddRectAreaCorners(int l, int t, int r, int b)
		{
			// Here the corners are the two ends of a line, not a rectangle; WriteLineArea turns
			// them into a band.
			ImageMapArea x = AddArea(Corner.BottomRight);
			x.left = l;	x.top = t;
			x.right = r;
			x.bottom = b;
		}
		internal void AddRectAreaCornersF(float l, float t, float r, float b)
		{
			ImageMapArea x = AddArea(Corner.BottomRight);
			x.left = (int)l; x.top = (int)t;
			// The cast truncates toward zero: 3.9 gives 3 and -0.5 gives 0.
			x.right = (int)r;
			x.bottom = (int)b;
		}

		// NOTE: Currently only supports rectangle regions.
		internal void AddRectangles( System.Drawing.Brush br, Rectangle[] ar )
		{
			foreach( Rectangle r in ar )
				AddRectArea(r.X, r.Y, r.Width, r.Height);
		}

		internal void AddPolygon(Point[] ar)
		{
			// Polygons without a link or alt text are not collected at all. Rectangles and circles
			// are collected and dropped later in WriteArea.
			if(!HasLink()) return;
			ImageMapArea b = AddArea(Corner.TopRight);
			// The points are copied, so later changes to the caller's array do not reach the map.
			b.polygonPoints = new Point[ar.Length];
			ar.CopyTo(b.polygonPoints, 0);
		}

		internal void AddPolygonF(PointF[] ar)
		{
			if(!HasLink()) return;
			ImageMapArea b = AddArea(Corner.TopRight);
			b.polygonPointsF = new PointF[ar.Length];
			ar.CopyTo(b.polygonPointsF, 0);
		}

		internal void AddPath(GraphicsPath gp)
		{
			// Check for degenerate path. The path is copied because
			// GraphicsPath.Flatten() method is destructive.
			if(gp.PointCount == 0)
				return;
			

			using(GraphicsPath gpTemp = new GraphicsPath(gp.PathPoints, gp.PathTypes))
			using(Matrix matrix = new Matrix())
			{
				// Flatten replaces the curves with line segments within m_lse, and those become
				// the polygon points.
				gpTemp.Flatten(matrix, m_lse);
				AddPolygonF(gpTemp.PathPoints);
			}
		}

		internal void AddCircle(int x, int y, int w, int h)
		{
			// Only circles are collected; an ellipse with w different from h gets no area.
			if(w == h)
			{
				ImageMapArea b = AddArea(Corner.BottomLeft);
				// Add half the width to move from the corner to the center.
				int r = w/2;

				// For example, x 10 and w 8 give centre 14 and radius 4.
				b.left = x+r; b.top = y+r;
				b.right = r;
			}
		}

		internal void AddCircleF(float x, float y, float w, float h)
		{
			if(w == h)
			{
				ImageMapArea b = AddArea(Corner.BottomLeft);
				// Add half the width to move from the corner to the center.
				float r = w/2;

				b.left = (int)(x+r); b.top = (int)(y+r);
				b.right = (int)r;
			}
		}

		// Here starts the second iteration loop which emits the actual per-descriptor data.
		public void WriteMap()
		{
			// Clear out the passed pointers; not necessary but does avoid vague GC references.
			m_last_dt = null;		m_last_dh = null;

			StringBuilder sb;	// temporary string buffer for POLY output

			int i, len;	// used within for loops
			foreach( ImageMapArea t in m_stack )
			{
				String FC;
				object[] arFC;
				switch( t.kind )
				{
				case Corner.TopLeft: {
					FC = "<AREA SHAPE=\"RECT\" COORDS=\"{0},{1},{2},{3}\"";
					arFC = new object[] {t.left+t.offset.X, t.top+t.offset.Y, t.right+t.offset.X, t.bottom+t.offset.Y};
					WriteArea(t, FC, arFC);
					break; }

				case Corner.TopRight: {
					sb = m_sbuf;
					// m_sbuf is shared by every polygon, so its length is reset before each one.
					sb.Length = 0;
					sb.Append("<AREA SHAPE=\"POLY\" COORDS=\"");
					if(t.polygonPoints!=null)
					{
						// Every point but the last ends with a comma, and the last point closes
						// the COORDS attribute.
						len = t.polygonPoints.Length-1;
						for(i=0; i<len; ++i)
							sb.Append(String.Format("{0},{1},",
								t.polygonPoints[i].X+t.offset.X, t.polygonPoints[i].Y+t.offset.Y));
						sb.Append(String.Format("{0},{1}\" ",
							t.polygonPoints[len].X+t.offset.X, t.polygonPoints[len].Y+t.offset.Y));
					}
					else
					{
						// Float points are truncated to whole pixels before the offset is added.
						len = t.polygonPointsF.Length-1;
						for(i=0; i<len; ++i)
							sb.Append(String.Format("{0},{1},",
								(int)t.polygonPointsF[i].X+t.offset.X, (int)t.polygonPointsF[i].Y+t.offset.Y));
						sb.Append(String.Format("{0},{1}\" ",
                            (int)t.polygonPointsF[len].X+t.offset.X, (int)t.polygonPointsF[len].Y+t.offset.Y));
					}
					
					WriteArea(t, sb.ToString());
					break; }

				case Corner.BottomLeft: {
					// Center is at (left, top); right holds the radius.
					FC = "<AREA SHAPE=\"CIRCLE\" COORDS=\"{0},{1},{2}\"";
					arFC = new object[] {t.left+t.offset.X, t.top+t.offset.Y, t.right};
					WriteArea(t, FC, arFC);
					break; }

				// Lines are written as thin polygons since AREA has no LINE shape.
				case Corner.BottomRight: {
					WriteLineArea(t);
					break; }

				}	// switch( t.kind )
			
			}
			
			// This closes the MAP opened in the constructor. Areas with neither link nor alt text
			// were left out by WriteArea.
			m_sfout.WriteLine("</MAP>");
		}

		private bool HasLink()
		{
			// This is the same test WriteArea applies: a link, or alt text when ImgMap asks for
			// alts.
			if(uiSource == null)
				return false;
            
			IUIObject uio = paintHost.BuildUIObject(uiSource);
			if(uio == null)
				return false;
			ILink il = uio.GetValue(UIValue.Link) as ILink;
			if(il != null)
				return true;
			if((m_url_flags & (ImgMap.SearchWithAlt|ImgMap.OutputAlts)) == 0)
				return false;
			string d = uio.GetString(UIString.AltText);
			if(d == null)
				return false;
			return true;
		}

		private void WriteArea(ImageMapArea area, string FC, params object[] arFC)
		{
			// Move to the next link
			if(m_last_dt != area.source || m_last_dh != area.paintHost)
			{
				// The UI object, link and alt text are looked up only when the source or host
				// differs from the previous area; areas of the same element reuse them.
				m_last_dt = area.source;
				m_last_dh = area.paintHost;
			
				// Get UIObject for this change.
				IUIObject uio = m_last_dh.BuildUIObject(m_last_dt);
				if(uio == null)
				{
					// With no UI object, this area and the following areas of the same source
					// write nothing.
					m_last_d = null;
					m_last_url = null;
					return;
				}

				// Check if the link is available
				ILink il = uio.GetValue(UIValue.Link) as ILink;
				if(il != null)
				{
					m_last_url = il.FinalUrl;
					m_last_target = il.Target;
				}
				else
					m_last_url = null;


				if((m_url_flags & (ImgMap.SearchWithAlt|ImgMap.OutputAlts)) == 0)
					m_last_d = null;
				else
				{
					// Get alt text
					m_last_d = uio.GetString(UIString.AltText);
				}
				
			}	// if uigen is changed

			// Check if we have no link of any type
			if(m_last_d == null && m_last_url == null)
				return;

			// Write the FC text
			if(FC != null)
				m_sfout.Write(FC, arFC);

			// Write the HREF
			if(m_last_url != null)
			{
				// An empty URL gives NOHREF: the area keeps its alt text but is not a link.
				if(m_last_url.Length != 0)
				{
					m_sfout.Write(" HREF=\"");
					// HtmlEncode keeps quotes and ampersands in the URL from ending the attribute.
					m_sfout.Write(HttpUtility.HtmlEncode(m_last_url));
					m_sfout.Write("\"");
					if(m_last_target != null)
					{
						m_sfout.Write(" TARGET=\"");
						m_sfout.Write(HttpUtility.HtmlEncode(m_last_target));
						m_sfout.Write("\"");
					}
				}
				else
					m_sfout.Write(" NOHREF=\"nohref\"");
			}

			// Write the ALT
			if(m_last_d != null)
			{
				m_sfout.Write(m_sLinkPre);
				m_sfout.Write(HttpUtility.HtmlEncode(m_last_d));
				m_sfout.Write(m_sLinkPost);
			}
			
			m_sfout.WriteLine(" />");		
		}


		private void WriteLineArea(ImageMapArea b)
		{
			// Take the line end points
			int l = b.left+b.offset.X;
			// The second end of the line is (r, w).
			int t = b.top+b.offset.Y;
			int r = b.right+b.offset.X;
			int w = b.bottom+b.offset.Y;

			// Line thickness
			int e = 1;

			int rhZ, rvZ;
			rhZ = Math.Abs(l-r); rvZ = Math.Abs(t-w);

			int rA;	// half width of the polygon around the line.
			// e/2 is 0 for a 1-pixel line, so the half width is raised to 2, which makes the
			// clickable band 4 pixels across.
			rA = e/2;
			if(rA < 2)
				rA = 2;	// don't go smaller than this in any x/y case.

			int sq0, sq1, sq2, sq3, sq4, sq5, sq6, sq7;
			// Mostly horizontal lines are widened up and down, steeper lines left and right, so
			// the band never collapses. For example, (0,0)-(10,3) gives
			// (0,-2),(0,2),(10,5),(10,1).
			if(rhZ >= rvZ)
				// widen vertically
				{sq0 = l;	sq1 = t-rA;
				sq2 = l;	sq3 = t+rA;
				sq4 = r;	sq5 = w+rA;
				sq6 = r;	sq7 = w-rA;
				}
			else
				// widen horizontally
				{sq0 = l-rA;	sq1 = t;
				sq2 = l+rA;	sq3 = t;
				sq4 = r+rA;	sq5 = w;
				sq6 = r-rA;	sq7 = w;
				}

			string FC = "<AREA SHAPE=\"POLY\" COORDS=\"{0},{1},{2},{3},{4},{5},{6},{7}\"";
			object[] arFC2 = new object[] {sq0, sq1, sq2, sq3, sq4, sq5, sq6, sq7};
			WriteArea(b, FC, arFC2);
		}


		private PointF RotatePoint( float x, float y, PointF org, double sine, double cosine )
		{
			// Place point in new coordinate system
			float x0 = x - org.X;
			// Y is flipped so the rotation is worked out with y pointing up, then flipped back for
			// screen coordinates.
			float y0 = org.Y - y;

			// rotate the point
			float xr = org.X + (float)(x0 * cosine - y0 * sine);
			float yr = org.Y - (float)(y0 * cosine + x0 * sine);

			// return calculated point
			return new PointF( xr, yr );
		}

		protected void AddRotatedRect(RectangleF r, PointF org, float deg)
		{
			// The negation makes a positive deg turn clockwise on screen. With deg 90, a point 1
			// to the right of org moves to 1 below it.
			double angle = -deg*Math.PI/180;
			double sine = Math.Sin(angle);
			double cosine = Math.Cos(angle);

			PointF[] p = new PointF[4];
			p[0] = RotatePoint(r.Left, r.Top, org, sine, cosine);
			p[1] = RotatePoint(r.Right, r.Top, org, sine, cosine);
			p[2] = RotatePoint(r.Right, r.Bottom, org, sine, cosine);
			p[3] = RotatePoint(r.Left, r.Bottom, org, sine, cosine);
			
			// The rotated rectangle goes in as a polygon, so like any polygon it needs a link or
			// alt text.
			AddPolygonF(p);
		}

		// Flatness used when converting paths to polygons.
		public float FlatnessTolerance { get { return m_lse; }	set { m_lse = value; } }

	}	// BuildMapState

	#endregion BuildMapState, MapGraphics
}
