/*
 * Draws chart shapes through IGraphicsEx: flat and slanted planes, boxes, many-sided cylinders and
 * cones, spheres and pie slices. It maps 3D integer points to the screen in one of two ways. The
 * oblique mode shifts x and y by z. The rotated view, used when Use3DView is set, applies
 * rotation, perspective, scale and offset fitted to the scene. SelectView must run before drawing
 * in the rotated view, because it sets the centre, depth range, scale and offset that Transform
 * and ApplyPerspective read. A paint pass calls BeginPaint, then SelectColor to build the shaded
 * pens and brushes the shape methods pick from, then EndPaint or Dispose to release them. Face
 * visibility comes from the sign of a transformed normal.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Internet.Server {
	/// <summary>
	/// Holds both the persisted view settings and per-pass drawing state. The pens and brushes in
	/// its fields are created here and released by DisposePens.
	/// </summary>
	internal sealed class Renderer3D : SysaVo.ChartFX.Base.I3DX, IPersistable, IDisposable {
		/// <summary>
		/// Chooses the rotated view (true) over the oblique z shift (false) inside Transform and
		/// IsVisible.
		/// </summary>
		internal bool Use3DView = false;
		/// <summary>
		/// When false, Proyect returns a point's x and y unchanged and ignores z.
		/// </summary>
		internal bool Use3DFaces = false;
		internal int CenterX;
		internal int CenterY;
		/// <summary>
		/// Angles are stored as indices into SinTable and CosTable in AngleStep (5 degree) steps,
		/// so the default 6 means 30 degrees.
		/// </summary>
		internal int AngleXIndex = 6;
		internal int AngleYIndex = 6;
		/// <summary>
		/// ApplyPerspective divides this by 200, so 100 shrinks the deepest point to half size.
		/// </summary>
		internal int PerspectiveAmount = 0;
		internal double ScaleX = 1.0;
		internal double ScaleY = 1.0;
		internal int OffsetX;
		internal int OffsetY;
		internal const int MaxFaces = 32;
		public const int AngleStep = 5;

		/// <summary>
		/// The low 16 bits of a Face value carry a BorderEffect, and the higher bits below select
		/// faces and edges of a box.
		/// </summary>
		const int BorderMask = 0xFFFF;
		const int FaceFront = 0x10000;
		const int FaceBack = 0x20000;
		const int FaceRight = 0x40000;
		const int FaceLeft = 0x80000;
		const int FaceBottom = 0x100000;
		const int FaceTop = 0x200000;
		const int FaceBorder = 0x1000000;
		const int FaceLeftEdge = 0x2000000;
		const int FaceRightEdge = 0x4000000;
		const int Flag3DOutline = 1;
		const int Flag3DHole = 4;
		const int Flag3DHorizontal = 8;
		const int Flag3DInset = 16;
		/// <summary>
		/// CapsDrawLines is tested against gx.Caps and SmoothEdges against gx.Smooth.
		/// </summary>
		const int CapsDrawLines = 4;
		const int SmoothEdges = 1;

		/// <summary>
		/// Setting both angles to 0 makes both indices 0, so Rotate3D leaves points unrotated.
		/// </summary>
		internal static Renderer3D CreateDefault() {
			Renderer3D c = new Renderer3D();
			c.AngleX = 0;
			c.AngleY = 0; 
			return c;
		}

		/// <summary>
		/// Depth range of the scene box after transformation, written by SelectView and read by
		/// ApplyPerspective.
		/// </summary>
		internal int MaxDepth;
		internal int MinDepth;
		
		/// <summary>
		/// Colour last passed to SelectColor. Cylinder, Sphere and PieSlice derive their own shades
		/// from it.
		/// </summary>
		internal Color BaseColor;
		/// <summary>
		/// Each of these stays null unless the SelectColor branch that was taken creates it. A null
		/// SideBrush is what Plane, Cylinder and Sphere test to fall back to flat drawing.
		/// </summary>
		internal Brush TopBrush;
		internal Brush SideBrush;
		internal Brush FrontBrush;
		internal Pen LeftEdgePen;
		internal Pen RightEdgePen;
		internal Pen FacePen;
		internal Pen SidePen;
		internal Pen FrontPen;
		internal Pen TopPen;
		internal Shadow ShadowMode = Shadow.Simple;
		/// <summary>
		/// Screen point left by MoveTo3D or LineTo3D, used as the start of the next LineTo3D.
		/// </summary>
		internal Point LastPoint = new Point();
		/// <summary>
		/// Created on the first gradient cylinder and then reused by every later one on this
		/// instance.
		/// </summary>
		internal Blend GradientBlend;
		/// <summary>
		/// Set by BeginPaint. When true, Polygon draws outlines segment by segment instead of with
		/// DrawPolygon.
		/// </summary>
		bool DrawPolygonAsLines;

		#region " Trigonometric "
		internal const int DefaultSegments = 30;
		/// <summary>
		/// Shared by all instances: 73 entries covering 0 to 360 degrees in 5 degree steps, indexed
		/// by the angle indices.
		/// </summary>
		static double[] SinTable = null;
		static double[] CosTable = null;
		#endregion

		#region Constructor/Destructor
		internal Renderer3D() {
			AngleYIndex = AngleXIndex = 6;
			ScaleX = ScaleY = 1.0f;

			// Only the first construction fills the tables, and later instances reuse them.
			if (SinTable == null) {
				SinTable = new double[24*3+1];
				CosTable = new double[24*3+1];
				for (int a=0; a<=24*3; a++) {
					SinTable[a] = Math.Sin(RenderHelpers.DegToRad(a*5));
					CosTable[a] = Math.Cos(RenderHelpers.DegToRad(a*5));
				}
			}
		}

		/// <summary>
		/// Releases only the pens and brushes made by SelectColor.
		/// </summary>
		void IDisposable.Dispose() {
			DisposePens();
		}
		#endregion

		#region Serialization
		/// <summary>
		/// The same calls serve loading and storing. The angles are persisted as indices, not
		/// degrees, with 6 (30 degrees) as the default.
		/// </summary>
		void IPersistable.Serialize(bool fStoring, IPersistBase ipp) {
			ipp.Serialize("Show3DView", ref Use3DView, false);
			ipp.Serialize("AngleX", ref AngleXIndex, 6);
			ipp.Serialize("AngleY", ref AngleYIndex, 6);
			ipp.Serialize("Perspective", ref PerspectiveAmount, 0);
			ShadowMode = (Shadow)ipp.Serialize("Shadow", ShadowMode, Shadow.Simple);
		}
		#endregion

		#region I3DX  Members

		/// <summary>
		/// Show3D maps to Use3DFaces (projection at all), while Show3DView maps to Use3DView
		/// (rotation).
		/// </summary>
		public bool Show3D {
			get {
				return Use3DFaces;
			}
			set {
				Use3DFaces = value;
			}
		}

		public bool Show3DView {
			get {
				return Use3DView;
			}
			set {
				Use3DView = value;
			}
		}

		public int AngleX {
			get {
				return AngleXIndex * AngleStep;
			}
			set {
				// Brings negative angles into 0..359, for example -30 becomes 330.
				while (value < 0)
					value += 360;
				value %= 360;
				// Only 0..90 and 270..359 are kept. 120 clamps to 90 (index 18) and 200 clamps to
				// 270 (index 54). Integer division truncates to the 5 degree step below.
				AngleXIndex = ((value <= 180)? Math.Min(5 * 18, value) : Math.Max(360 - 90, value)) / AngleStep;
			}
		}

		public int AngleY {
			get {
				return AngleYIndex * AngleStep;
			}
			set {
				while (value < 0)
					value += 360;
				value %= 360;
				// Any angle is accepted. 7 degrees gives index 1, so the getter then returns 5.
				AngleYIndex = value / AngleStep;
			}
		}

		public int Perspective {
			get {
				return PerspectiveAmount;
			}
			set {
				PerspectiveAmount = value;
			}
		}

		public Shadow Shadow {
			get {
				return ShadowMode;
			}
			set {
				ShadowMode = value;
			}
		}

		/// <summary>
		/// Works on a copy, so the caller's point is left unchanged even though it is passed by
		/// ref.
		/// </summary>
		public Point Proyect(ref Point3D p3D) {
			if (!Use3DFaces)
				return new Point(p3D.x, p3D.y);
			
			Point3D p3DTemp = p3D;
			Transform(ref p3DTemp);
			return new Point(p3DTemp.x, p3DTemp.y);
		}

		public void Transform(ref Point3D p3D) {
			if (Use3DView) {
				// Moves the origin to the scene centre and makes y grow upward, so rotation and
				// perspective act about the centre.
				p3D.x -= CenterX;
				p3D.y = CenterY - p3D.y;
				Rotate3D(ref p3D, AngleXIndex, AngleYIndex, 0);
				ApplyPerspective(ref p3D);
				p3D.x += CenterX;
				p3D.y = CenterY - p3D.y;
				// Scale and offset come last, so SelectView can zero them while measuring and then
				// fit the result into the scene.
				ApplyScale(ref p3D);
				p3D.x += OffsetX;
				p3D.y += OffsetY;
			}
			else {
				// Oblique mode pushes depth up and to the right. z = 100 adds (int)(100*0.7071) =
				// 70 to x and subtracts 70 from y.
				int z = p3D.z;
				p3D.z += - (int)(p3D.x * 0.7071) + (int)(p3D.x*0.7071);
				p3D.x += (int)(z * 0.7071);
				p3D.y -= (int)(z * 0.7071);
			}
		}

		public void Resize(ref RECT r, int z, int zf, int nViews) {
		}
		
		/// <summary>
		/// Fits the rotated scene box into rScene. It transforms the box's eight corners between
		/// depths z and zf, records their screen bounds and depth range, then derives a scale (at
		/// most 1) and offset that centre the result.
		/// </summary>
		public void SelectView(ref RECT rWorld, ref RECT rScene, int z, int zf) {
			Point3D[] p3D = new Point3D[2*4];
			int nX1, nX2, nY1, nY2;
			double fx = 0;
			double fy = 0;

			// Resetting scale and offset first makes the Transform calls below measure the
			// unscaled, unshifted projection.
			ScaleX = ScaleY = 1;
			OffsetX = OffsetY = 0;
			
			CenterX = (rScene.right + rScene.left) / 2;
			CenterY = (rScene.top + rScene.bottom) / 2;

			// Corners 0 to 3 lie on the top edge at depths z, zf, zf, z. Corners 4 to 7 repeat
			// them on the bottom edge.
			p3D[0].x = p3D[1].x = rScene.left;
			p3D[0].y = p3D[1].y =
				p3D[2].y = p3D[3].y = rScene.top;
			p3D[0].z = p3D[3].z = z;
			p3D[1].z = p3D[2].z = zf;
			p3D[2].x = p3D[3].x = rScene.right;
			for (int i=4; i<8; i++) {
				p3D[i].x = p3D[i - 4].x;
				p3D[i].z = p3D[i - 4].z;
				p3D[i].y = rScene.bottom;
			}
			
			// Perspective is off while measuring, since MaxDepth and MinDepth are being computed
			// here. The saved value is restored after the loop.
			int pf = PerspectiveAmount;
			PerspectiveAmount = 0;
			Transform(ref p3D[0]);
			MinDepth = MaxDepth = p3D[0].z;
			nX1 = nX2 = p3D[0].x;
			nY1 = nY2 = p3D[0].y;
			for (int i=1; i<8; i++) {
				Transform(ref p3D[i]);
				if (p3D[i].x > nX2)
					nX2 = p3D[i].x;
				else if (p3D[i].x < nX1)
					nX1 = p3D[i].x;
				if (p3D[i].y > nY2)
					nY2 = p3D[i].y;
				else if (p3D[i].y < nY1)
					nY1 = p3D[i].y;
				if (p3D[i].z > MaxDepth)
					MaxDepth = p3D[i].z;
				if (p3D[i].z < MinDepth)
					MinDepth = p3D[i].z;
			}
			PerspectiveAmount = pf;

			// If the projected extent is zero on an axis, that factor stays 0. The 2 pixels
			// subtracted leave a margin inside the scene.
			if (nX1 != nX2)
				fx = (double)(rScene.Width - 2) / (nX2 - nX1);
			if (nY1 != nY2)
				fy = (double)(rScene.Height - 2) / (nY2 - nY1);

			// Capping at 1 means the view is only ever shrunk to fit, never enlarged.
			fx = Math.Min(fx, 1);
			fy = Math.Min(fy, 1);
			nX1 =  (int)(fx * nX1);
			nX2 =  (int)(fx * nX2);
			nY1 =  (int)(fy * nY1);
			nY2 =  (int)(fy * nY2);

			// Centres the scaled bounds in the scene. With left 0, right 200 and bounds -20..180,
			// OffsetX = (0+20+200-180)/2 = 20, which moves the bounds to 0..200.
			OffsetX = (rScene.left - nX1 + rScene.right - nX2) / 2;
			OffsetY = (rScene.bottom - nY2 + rScene.top - nY1) / 2;

			ScaleX = fx;
			ScaleY = fy;
		}

		/// <summary>
		/// Transforms a direction vector without translation and reports it as facing the viewer
		/// when its z is negative. The transformed vector is returned for callers that also use its
		/// x or magnitude.
		/// </summary>
		public bool IsVisible(int x, int y, int z, out Point3D p3DNormal) {
			if (Use3DView) {
				p3DNormal.x = x;
				p3DNormal.y = y;
				p3DNormal.z = z;

				Rotate3D(ref p3DNormal, AngleXIndex, AngleYIndex, 0);
				ApplyPerspective(ref p3DNormal);
			}
			else {
				// Oblique approximation. For (50,0,0), z = -25, so the vector counts as visible.
				p3DNormal.x = (int)(x * 0.7071);
				p3DNormal.y = (int)(y * 0.7071);
				p3DNormal.z = - x / 2 + z - y * 3 / 4;
			}
			return (p3DNormal.z < 0);
		}

		/// <summary>
		/// Transforms the first three points of pPlane, so at least three are required. It then
		/// takes the cross product of the screen-space triangle. The sign of z depends on vertex
		/// order, so callers list vertices in a consistent winding.
		/// </summary>
		public bool IsPlaneVisible(ref Point3D[] pPlane, out Point3D p3DNormal) {
			int a;
			Point3D[] pTemp = new Point3D[3];
			for (a=0; a<3; a++) {
				pTemp[a] = pPlane[a];
				Transform(ref pTemp[a]);
			}
			p3DNormal.x = pTemp[0].y * (pTemp[1].z - pTemp[2].z) + pTemp[1].y * (pTemp[2].z - pTemp[0].z) + pTemp[2].y * (pTemp[0].z - pTemp[1].z);
			p3DNormal.y = pTemp[0].z * (pTemp[1].x - pTemp[2].x) + pTemp[1].z * (pTemp[2].x - pTemp[0].x) + pTemp[2].z * (pTemp[0].x - pTemp[1].x);
			p3DNormal.z = pTemp[0].x * (pTemp[2].y - pTemp[1].y) + pTemp[1].x * (pTemp[0].y - pTemp[2].y) + pTemp[2].x * (pTemp[1].y - pTemp[0].y);
			return p3DNormal.z < 0;
		}

		#region " Drawing Functions "
		/// <summary>
		/// Must run before drawing polygons, because Polygon reads the flag it sets.
		/// </summary>
		public void BeginPaint(IGraphicsEx gx) {
			DrawPolygonAsLines = ((int)gx.Caps & CapsDrawLines) != 0;
		}

		/// <summary>
		/// Releases the per-colour pens and brushes, so SelectColor must be called again before the
		/// next shape.
		/// </summary>
		public void EndPaint(IGraphicsEx gx) {
			DisposePens();
		}

		/// <summary>
		/// Replaces all shading pens and brushes for a new colour after disposing the previous
		/// ones. FacePen is always made. The other pens and brushes depend on shadow mode, 3D faces
		/// and the rotated view, and any left unmade stay null.
		/// </summary>
		public void SelectColor(IGraphicsEx gx, Brush brush, Color clr, BorderEffect borderEffect) {
			BaseColor = clr;
			DisposePens();
			if (brush != null) {
				FacePen = RenderHelpers.CreatePenFromBrush(brush);
			}
			else {
				FacePen = new Pen(clr);
			}
			// With no shadow, only a flat front brush and pen are made, so SideBrush stays null
			// and shapes draw flat.
			if (ShadowMode == Shadow.None) {
				FrontBrush = new SolidBrush(clr);
				FrontPen = RenderHelpers.CreatePenFromBrush(FrontBrush);
			}
			else if (!Use3DFaces) {
				if (borderEffect == BorderEffect.NonAmbientHighlight) {
					Color clr1, clr2, clr3, clr4;
					RenderHelpers.GetBorderShades(clr, out clr1, out clr2, out clr3, out clr4);
					LeftEdgePen = new Pen(clr1);
					RightEdgePen = new Pen(clr3);
				}
			}
			else {
				// Two fixed shades serve for front and side, and TopBrush stays null.
				if (ShadowMode == Shadow.Simple || !Use3DView) {
					Color clr1, clr2;
					RenderHelpers.GetShadeColors(clr, out clr1, out clr2);
					FrontBrush = new SolidBrush(clr2);
					SideBrush = new SolidBrush(clr1);
				}
				else {
					// Lit shading keeps alpha and multiplies red, green and blue by al/100. al is
					// 50 plus the absolute z of a 50-long axis vector after rotation, so it runs
					// from about 50 to 100. A normal z of -30 gives al = 80, which keeps 80% of
					// each channel.
					Point3D p3DNormal;
					int al;
					int a = clr.R;
					int R = clr.G;
					int G = clr.B;
					int B = clr.A;

					// Front faces take their light from the rotated x axis, side faces from y, and
					// top faces from z.
					IsVisible(50, 0, 0, out p3DNormal);
					p3DNormal.z = Math.Abs(p3DNormal.z);
					al = p3DNormal.z + 50;
					FrontBrush = new SolidBrush (RenderHelpers.MakeColorArgb(B, a*al/100, R*al/100, G*al/100));

					IsVisible(0, -50, 0, out p3DNormal);
					al = Math.Abs(p3DNormal.z) + 50;
					SideBrush = new SolidBrush (RenderHelpers.MakeColorArgb(B, a*al/100, R*al/100, G*al/100));

					IsVisible(0, 0, -50, out p3DNormal);
					al = Math.Abs(p3DNormal.z) + 50;
					TopBrush = new SolidBrush (RenderHelpers.MakeColorArgb(B, a*al/100, R*al/100, G*al/100));
					TopPen = RenderHelpers.CreatePenFromBrush(TopBrush);
				}
				FrontPen = RenderHelpers.CreatePenFromBrush(FrontBrush);
				SidePen = RenderHelpers.CreatePenFromBrush(SideBrush);
			}
		}
		
		/// <summary>
		/// Picks shading from the plane's normal: front brush when z &gt; 0, side brush when x
		/// &gt;= 0, otherwise top brush. When that shade is missing it falls back to the given
		/// brush with FacePen. The pen argument is used only as the outline.
		/// </summary>
		public void Plane(IGraphicsEx gx, Point3D[] p3D, int nPoints, Brush brush, Pen pen) {
			Brush brushFill;
			Pen penDraw;
			if (SideBrush != null) {
				Point3D p3DNormal;
				IsPlaneVisible(ref p3D, out p3DNormal);
				if (p3DNormal.z>0) {
					brushFill = FrontBrush;
					penDraw = FrontPen;
				}
				else if (p3DNormal.x>=0) {
					brushFill = SideBrush;
					penDraw = SidePen;
				}
				else {
					brushFill = TopBrush;
					penDraw = TopPen;
				}
				if (brushFill == null) {
					brushFill = brush;
					penDraw = FacePen;
				}
			}
			else {
				brushFill = brush;
				penDraw = FacePen;
			}
			DrawFace(gx, p3D, nPoints, brushFill, penDraw, pen, 0);
		}
		
		/// <summary>
		/// Projects each point, fills when a brush is given and outlines when a pen is given. p3D
		/// must hold at least nPoints entries.
		/// </summary>
		public void Polygon3D(IGraphicsEx gx,Point3D[] p3D,int nPoints,Brush brush,Pen pen) {
			Point[] pt = new Point[nPoints];
			for (int a=0; a<nPoints; a++)
				pt[a] = Proyect(ref p3D[a]);
			if (brush != null)
				gx.FillPolygon(brush, pt);
			if (pen != null)
				Polygon(gx, pt, nPoints, pen);
		}

		/// <summary>
		/// Both paths close the outline. The line path draws the last-to-first segment explicitly,
		/// and needs nPoints of at least 1.
		/// </summary>
		void Polygon(IGraphicsEx gx, Point[] pt, int nPoints, Pen pen) {
			if (DrawPolygonAsLines) {
				for (int a=1; a<nPoints; a++)
					gx.DrawLine(pen, pt[a-1].X, pt[a-1].Y, pt[a].X, pt[a].Y);
				gx.DrawLine(pen, pt[nPoints-1].X, pt[nPoints-1].Y, pt[0].X, pt[0].Y);
			}
			else {
				gx.DrawPolygon(pen, pt);
			}
		}
		
		/// <summary>
		/// Projects and fills a face. It strokes the face in its own pen only when the graphics has
		/// smoothing on. Then, by the border bits of wFaceMask, it either offsets a highlight on
		/// the first edge or outlines the whole face with penMin.
		/// </summary>
		public void DrawFace(IGraphicsEx gx, Point3D[] p3D, int nPoints, Brush brush, Pen pen, Pen penMin, Face wFaceMask) {
			int a;
			Point[] pt = new Point[nPoints];
			BorderEffect border = (BorderEffect)((int)wFaceMask & BorderMask);
			for (a=0; a<nPoints; a++)
				pt[a] = Proyect(ref p3D[a]);
			if (brush != null) {
				gx.FillPolygon(brush, pt);
				// Stroking in the fill's own pen makes the edge follow the fill colour when
				// smoothing is active.
				if (pen != null && ((int)gx.Smooth & SmoothEdges) != 0)
					Polygon(gx, pt, nPoints, pen);
			}
			switch (border) {
			case BorderEffect.NonAmbientHighlight:
				if (RightEdgePen != null) {
					Point[] pt1 = new Point[2];
					pt1[0] = pt[0];
					pt1[1] = pt[1];
					// The highlight is drawn only when the first edge does not run downward on
					// screen. It is shifted by one pixel right and down.
					if (pt[0].Y < pt[1].Y)
						return;
					pt1[0].Offset(1, 1);
					pt1[1].Offset(1, 1);
					Polygon(gx, pt1, 2, RightEdgePen);
				}
				break;
			default:
				if (penMin != null)
					Polygon(gx, pt, nPoints, penMin);
				break;
			}
		}

		/// <summary>
		/// Projects both ends separately and draws one screen line.
		/// </summary>
		public void DrawLine(IGraphicsEx gx, Pen pen, int x1, int y1, int z1, int x2, int y2, int z2) {
			Point3D p3D1, p3D2;
			Point pt1, pt2;
			p3D1.x = x1;
			p3D1.y = y1;
			p3D1.z = z1;
			pt1=Proyect(ref p3D1);
			p3D2.x= x2;
			p3D2.y = y2;
			p3D2.z = z2;
			pt2=Proyect(ref p3D2);
			gx.DrawLine(pen, pt1.X, pt1.Y, pt2.X, pt2.Y);
		}
		
		/// <summary>
		/// Starts a polyline for LineTo3D, which reads the shared LastPoint.
		/// </summary>
		public void MoveTo3D(IGraphicsEx gx, int x1, int y1, int z1) {
			Point3D p3D1;
			p3D1.x = x1;
			p3D1.y = y1;
			p3D1.z = z1;
			LastPoint = Proyect(ref p3D1);
		}

		/// <summary>
		/// Advances LastPoint, so a chain of calls draws a connected path.
		/// </summary>
		public void LineTo3D(IGraphicsEx gx, Pen pen, int x2, int y2, int z2) {
			Point3D p3D2;
			p3D2.x= x2;
			p3D2.y = y2;
			p3D2.z = z2;
			Point pt2=Proyect(ref p3D2);
			gx.DrawLine(pen, LastPoint.X, LastPoint.Y, pt2.X, pt2.Y);
			LastPoint = pt2;
		}
		
		/// <summary>
		/// Draws a box as a screen-aligned rectangle when no depth or slant is needed. The two
		/// corners may come in any order and are sorted into left/top and width/height.
		/// </summary>
		void Plane(IGraphicsEx gx, ref Point3D p3D1, ref Point3D p3D2, Brush brush, Pen pen, Face wFaceMask, Flag3D flag3D, BorderEffect border) {
			int l, r;
			int t0 = p3D1.y;
			int t1 = p3D2.y;
			if (p3D2.y < p3D1.y)
				RenderHelpers.SwapInts(ref t0, ref t1);
			l = p3D1.x;
			r = p3D2.x;
			if (p3D2.x < p3D1.x)
				RenderHelpers.SwapInts(ref l, ref r);
			int w = r - l;
			int h = t1 - t0;
			
			if (brush != null) {
				gx.FillRectangle(brush, l, t0, w, h);
			}

			if (border == BorderEffect.Solid) {
				DrawSolidShadow(gx, l, t0, w, h, ((int)flag3D & Flag3DHorizontal) != 0);
			}

			// The outline steps below are skipped for a transparent pen. The fill and solid shadow
			// are already drawn.
			if (pen.Color == Color.Transparent)
				return;
			
			switch (border) {
			case BorderEffect.NonAmbientHighlight:
				// Highlight border: the top and, for left-facing boxes, the left edge are drawn
				// one pixel inside with RightEdgePen. The right and bottom edges use LeftEdgePen.
				// Zero-width or zero-height boxes get none of these.
				if (w != 0 && h != 0 && RightEdgePen != null && p3D1.x != p3D2.x) {
					if (((int)wFaceMask & FaceLeft) != 0) {
						gx.DrawLine(RightEdgePen, l + 1, t0 + 1, l + 1, t1);
					}
					gx.DrawLine(RightEdgePen, l + 1, t0 + 1, r, t0 + 1);
				}
				if (w != 0 && h != 0 && LeftEdgePen != null) {
					gx.DrawLine(LeftEdgePen, r, t0 + 1, r, t1);
					gx.DrawLine(LeftEdgePen, l, t1, r, t1);
				}
				break;
			default:
				// Inset shrinks the rectangle by one pixel along the bar's length axis. A
				// zero-size side collapses the outline to a single line.
				if (((int)flag3D & Flag3DHorizontal) != 0) {
					if (((int)flag3D & Flag3DInset) != 0 && h != 0)
						h--;
				}
				else {
					if (((int)flag3D & Flag3DInset) != 0 && w != 0)
						w--;
				}
				if (pen != null) {
					if (h == 0)
						gx.DrawLine(pen, l, t0, l + w, t0);
					else if (w == 0)
						gx.DrawLine(pen, l, t0, l, t0 + h);
					else
						gx.DrawRectangle(pen, l, t0, w, h);
				}
				break;
			}
		}
		
		/// <summary>
		/// Draws a box between two corners whose top and bottom may slant by cyLeftBottom and
		/// cyRightTop. Front or back, top or bottom, and right or left faces are each drawn only if
		/// their bit is in wFace and the face points toward the viewer. Border lines go last.
		/// </summary>
		public void Cube(IGraphicsEx gx, Point3D p3D1, Point3D p3D2, Brush brush, Pen pen, Brush brushClip, Face wFace, Flag3D flag3D, int cyLeftBottom, int cyRightTop) {
			BorderEffect border = (BorderEffect)((int)wFace & BorderMask);
			bool fDrawBottom = false;
			if (p3D1.x > p3D2.x)
				RenderHelpers.SwapInts(ref p3D1.x, ref p3D2.x);
			if (p3D1.z > p3D2.z)
				RenderHelpers.SwapInts(ref p3D1.z, ref p3D2.z);
			int nYOffs;
			// Normalises an inverted box by swapping y and negating and exchanging the slants.
			// With y 100 and 40 and slants 5 and 10, y becomes 45 and 110 and the slants become
			// -10 and -5.
			if (p3D1.y > p3D2.y + cyLeftBottom || p3D1.y + cyRightTop > p3D2.y) {
				nYOffs = p3D1.y;
				p3D1.y = p3D2.y + cyLeftBottom;
				p3D2.y = nYOffs + cyRightTop;
				nYOffs = cyLeftBottom;
				cyLeftBottom = -cyRightTop;
				cyRightTop = -nYOffs;
			}
			// A flat, unslanted box with no border request goes to the rectangle Plane.
			if (!Use3DFaces && cyLeftBottom == 0 && cyRightTop == 0 && ((int)wFace & FaceBorder) == 0) {
				Plane(gx, ref p3D1, ref p3D2, brush, pen, wFace, flag3D, border);
				return;
			}
			// The front outline is a quadrilateral: (x1, y1), (x2, nRightBottom), (x2, y2), (x1,
			// nLeftTop).
			int nLeftTop = p3D2.y + cyLeftBottom;
			int nRightBottom = p3D1.y + cyRightTop;
			Pen penNear = pen, penSide = pen;
			if (!Use3DFaces) {
				// Without 3D faces only the front face can show, so the other face bits are
				// cleared.
				wFace = (Face)((int)wFace & ~(FaceBack | FaceRight | FaceLeft | FaceBottom | FaceTop));
				switch (border) {
				case BorderEffect.NonAmbientHighlight:
					penNear = RightEdgePen;
					penSide = LeftEdgePen;
					break;
				}
			}
			bool fClosedTop = false;
			bool fClosedBottom = false;
			Brush brushA = FrontBrush;
			Pen penA = FrontPen;
			Brush brushB = SideBrush;
			Pen penB2 = SidePen;
			Pen penClip;
			// A clip brush replaces the front shade for horizontal bars or the side shade
			// otherwise. Its pen is created here and disposed at the end.
			if (brushClip != null) {
				penClip = RenderHelpers.CreatePenFromBrush(brushClip);
				if (((int)flag3D & Flag3DHorizontal) != 0) {
					brushA = brushClip;
					penA = penClip;
				}
				else {
					brushB = brushClip;
					penB2 = penClip;
				}
			}
			else
				penClip = null;
			Pen penFaceLeft;
			// When a border is requested, faces are drawn without outline and the border lines
			// below supply the edges.
			if (((int)wFace & FaceBorder) != 0)
				penFaceLeft = Pens.Transparent;
			else
				penFaceLeft = penSide;
			int z1 = p3D1.z;
			int z2 = p3D2.z;

			if (p3D1.x != p3D2.x) {
				Pen penFaceTop;
				Brush brushTop;
				if (TopBrush != null) {
					brushTop = TopBrush;
					penFaceTop = TopPen;
				}
				else {
					brushTop = brush;
					penFaceTop = FacePen;
				}
				Point3D p3DNormal;
				Point3D[] pt = new Point3D[4];
				pt[0].x = pt[3].x = p3D1.x;
				pt[1].x = pt[2].x = p3D2.x;
				pt[0].y = p3D1.y;
				pt[1].y = nRightBottom;
				pt[2].y = p3D2.y;
				pt[3].y = nLeftTop;
				if (((int)wFace & FaceFront) != 0) {
					int a;
					for (a=0; a<4; a++)
						pt[a].z = p3D1.z;
					IsPlaneVisible(ref pt, out p3DNormal);
					if (p3DNormal.z <= 0)
						DrawFace(gx, pt, 4, brushTop, penFaceTop, penFaceLeft, wFace);
				}
				if (((int)wFace & FaceBack) != 0) {
					int a;
					for (a=0; a<4; a++)
						pt[a].z = p3D2.z;
					IsPlaneVisible(ref pt, out p3DNormal);
					// When the back face is the visible one, z1 and z2 swap, so the later border
					// lines fall on the visible depth.
					if (p3DNormal.z > 0) {
						DrawFace(gx, pt, 4, brushTop, penFaceTop, penFaceLeft, wFace);
						z1 = p3D2.z;
						z2 = p3D1.z;
					}
				}
			}
			// Top and bottom faces need real depth and a face that is not degenerate. fClosedTop
			// and fClosedBottom record whether they were drawn, so border lines can go round them.
			if (Use3DFaces && p3D1.z != p3D2.z) {
				if (p3D1.x != p3D2.x || p3D1.y != nRightBottom || p3D2.y != nLeftTop) {
					Brush brushSide;
					Pen penTop;
					if (brushB != null) {
						brushSide = brushB;
						penTop = penB2;
					}
					else {
						brushSide = brush;
						penTop = FacePen;
					}
					Point3D p3DNormal;
					Point3D[] pt = new Point3D[4];
					pt[0].x = pt[1].x = p3D1.x;
					pt[2].x = pt[3].x = p3D2.x;
					if (((int)wFace & FaceBottom) != 0) {
						pt[0].z = pt[3].z = p3D1.z;
						pt[1].z = pt[2].z = p3D2.z;
						pt[0].y = pt[1].y = p3D1.y;
						pt[2].y = pt[3].y = nRightBottom;
						if (IsPlaneVisible(ref pt, out p3DNormal)) {
							fClosedBottom = true;
							DrawFace(gx, pt, 4, brushSide, penTop, penFaceLeft, wFace);
						}
					}
					if (((int)wFace & FaceTop) != 0) {
						pt[0].z = pt[3].z = p3D2.z;
						pt[1].z = pt[2].z = p3D1.z;
						pt[0].y = pt[1].y = nLeftTop;
						pt[2].y = pt[3].y = p3D2.y;
						if (IsPlaneVisible(ref pt, out p3DNormal)) {
							fClosedTop = true;
							DrawFace(gx, pt, 4, brushSide, penTop, penFaceLeft, wFace);
						}
					}
				}
			}
			penFaceLeft = penSide;
			if (Use3DFaces && p3D1.z != p3D2.z) {
				Brush brushFront;
				Pen penTop;
				if (brushA != null) {
					brushFront = brushA;
					penTop = penA;
				}
				else {
					brushFront = brush;
					penTop = FacePen;
				}
				Point3D[] pt = new Point3D[4];
				pt[0].z = pt[3].z = p3D1.z;
				pt[1].z = pt[2].z = p3D2.z;
				if (((int)wFace & FaceRight) != 0) {
					int a;
					for (a=0; a<4; a++)
						pt[a].x = p3D2.x;
					pt[0].y = pt[1].y = nRightBottom;
					pt[2].y = pt[3].y = p3D2.y;
					Point3D p3DNormal;
					if (IsPlaneVisible(ref pt, out p3DNormal)) {
						DrawFace(gx, pt, 4, brushFront, penTop, penFaceLeft, wFace);
						// Drawing a side face clears its edge bit, so the border pass does not
						// draw that edge again.
						wFace = (Face)((int)wFace & ~FaceRightEdge);
					}
				}
				if (((int)wFace & FaceLeft) != 0) {
					int a;
					for (a=0; a<4; a++)
						pt[a].x = p3D1.x;
					pt[0].y = pt[1].y = p3D1.y;
					pt[2].y = pt[3].y = nLeftTop;
					Point3D p3DNormal;
					IsPlaneVisible(ref pt, out p3DNormal);
					if (p3DNormal.z>0) {
						DrawFace(gx, pt, 4, brushFront, penTop, penFaceLeft, wFace);
						wFace = (Face)((int)wFace & ~FaceLeftEdge);
					}
				}
			}
			// Flat highlighted boxes always take the border pass and the bottom pixel offsets
			// below.
			if (!Use3DFaces && border == BorderEffect.NonAmbientHighlight) {
				wFace = (Face)((int)wFace | FaceBorder);
				fDrawBottom = true;
			}


			if (((int)wFace & FaceBorder) != 0) {
				if (penSide != null) {
					if (fClosedBottom) {
						MoveTo3D(gx, p3D2.x, nRightBottom, z2);
						LineTo3D(gx, penSide, p3D1.x, p3D1.y, z2);
					}
					MoveTo3D(gx, p3D2.x, nRightBottom, z1);
					LineTo3D(gx, penSide, p3D1.x, p3D1.y, z1);
					if (fClosedTop) {
						MoveTo3D(gx, p3D2.x, p3D2.y, z2);
						LineTo3D(gx, penSide, p3D1.x, nLeftTop, z2);
					}
					MoveTo3D(gx, p3D2.x, p3D2.y, z1);
					LineTo3D(gx, penSide, p3D1.x, nLeftTop, z1);
				}
				if (((int)wFace & FaceLeftEdge) != 0 && penNear != null) {
					int y;
					int dx;
					int dy1, dy2;
					// Offsets keep the highlight one pixel inside the slanted outline. With no
					// slant both slopes are 0, so dy1 = dy2 = -1 and the line runs from nLeftTop-1
					// to y1+1 at x1+1.
					if (fDrawBottom && p3D2.x != p3D1.x) {
						dx = 1;
						y = (p3D1.y - nRightBottom) / (p3D2.x - p3D1.x);
						if (y < 0)
							dy2 = -3 + y;
						else
							dy2 = y - 1;
						y = (p3D2.y - nLeftTop) / (p3D2.x - p3D1.x);
						if (y < 0)
							dy1 = y / 2;
						else if (y > 0)
							dy1 = y - 1;
						else
							dy1 = -1;
					}
					else
						dy2 = dy1 = dx = 0;
					if (fClosedTop) {
						MoveTo3D(gx, p3D1.x, nLeftTop, z2);
						LineTo3D(gx, penNear, p3D1.x, nLeftTop, z1);
					}
					else
						MoveTo3D(gx, p3D1.x + dx, nLeftTop + dy1, z1);
					LineTo3D(gx, penNear, p3D1.x + dx, p3D1.y - dy2, z1);
					if (fClosedBottom)
						LineTo3D(gx, penNear, p3D1.x, p3D1.y - dy2, z2);
				}
				// Right edge in penSide. It is extended along depth at both ends when the top or
				// bottom face was closed.
				if (((int)wFace & FaceRightEdge) != 0 && penSide != null) {
					if (fClosedTop) {
						MoveTo3D(gx, p3D2.x, p3D2.y, z2);
						LineTo3D(gx, penSide, p3D2.x, p3D2.y, z1);
					}
					else
						MoveTo3D(gx, p3D2.x, p3D2.y, z1);
					LineTo3D(gx, penSide, p3D2.x, nRightBottom, z1);
					if (fClosedBottom)
						LineTo3D(gx, penSide, p3D2.x, nRightBottom, z2);
				}
			}
			if (brushClip != null)
				penClip.Dispose();
		}

		public IUIObject HitTest(int x, int y) {
			return null;
		}

		/// <summary>
		/// Shallow copy: the clone shares the same Pen, Brush and Blend instances, so DisposePens
		/// on one also disposes what the other holds.
		/// </summary>
		public I3DX Clone() {
			return (Renderer3D)MemberwiseClone();
		}
		
		#endregion

		/// <summary>
		/// Swaps only the two array references held by the caller.
		/// </summary>
		void SwapPoints(ref Point3D[] p3D1, ref Point3D[] p3D2) {
			Point3D[] p3DTemp = p3D1;
			p3D1 = p3D2;
			p3D2 = p3DTemp;
		}

		/// <summary>
		/// Fills p3D with nSides points (clamped to 2..32) around a centre at height yCenter. Point
		/// i has x = xCenter - round(nDiameterX*sin(i*step)) and z = zCenter +
		/// round(nDiameterZ*cos(i*step)), so p3D needs nSides slots. For 4 sides and radius 10
		/// about 0: (0,10), (-10,0), (0,-10), (10,0) in x,z.
		/// </summary>
		int BuildRing(int nSides, int xCenter, int yCenter, int zCenter, int nDiameterX, int nDiameterZ, Point3D[] p3D, out double pfAngle, int nFixLeftPoint) {
			nSides = Math.Max(Math.Abs(nSides), 2);
			nSides = Math.Min(nSides, 32);
			double f = Math.PI * 2 / nSides;
			double fSin = Math.Sin(f);
			double fCos = Math.Cos(f);
			double fX1 = 1;
			double fY = 0;
			int i;
			for (i=0; i<nSides; i++) {
				p3D[i].y = yCenter;
				p3D[i].x = (int)Math.Floor(nDiameterX * fY + 0.5) + xCenter;
				p3D[i].z = (int)Math.Floor(nDiameterZ * fX1 + 0.5) + zCenter;
				
				// Rotates the unit vector by one step each pass instead of calling Sin and Cos per
				// point.
				double fTemp = fX1*fCos + fY*fSin;
				fY = fY*fCos - fX1*fSin;
				fX1 = fTemp;
			}
			pfAngle = f;
			// When a value other than -1 is given, every point tied for the largest x is moved to
			// that x. In the 4-side example, (10,0) gets the fixed x.
			if (nFixLeftPoint != -1) {
				int nMaxVal = int.MinValue;
				int nMaxPt = -1;
				for (i=0; i<nSides; i++) {
					if (p3D[i].x > nMaxVal) {
						nMaxPt = i;
						nMaxVal = p3D[i].x;
					}
				}
				if (nMaxPt != -1) {
					for (i=0; i<nSides; i++) {
						if (p3D[i].x == nMaxVal) {
							p3D[i].x = nFixLeftPoint;
						}
					}
				}
			}
			return nSides;
		}

		/// <summary>
		/// Fills p3D with one side facet of a cylinder between rings p32_1 (at pBottom.y) and p32_2
		/// (at pTop.y), spanning ring indices a and b. When fRight is true (Cylinder passes
		/// fSimple) it makes a triangle to an apex midway between pTop and pBottom at pTop.y,
		/// leaving p3D[3] untouched.
		/// </summary>
		void Cylinder_1(bool fRight, Point3D[] p3D, ref Point3D pTop, ref Point3D pBottom, Point3D[] p32_1, Point3D[] p32_2, int a, int b) {
			if (fRight) {
				p3D[0].y = pTop.y;
				p3D[0].x = (pTop.x + pBottom.x) / 2;
				p3D[0].z = (pTop.z + pBottom.z) / 2;
				p3D[1].y = p3D[2].y = pBottom.y;
				p3D[1].x = p32_1[b].x;
				p3D[1].z = p32_1[b].z;
				p3D[2].x = p32_1[a].x;
				p3D[2].z = p32_1[a].z;
			}
			else {
				p3D[0].y = pTop.y;
				p3D[1].y = pBottom.y;
				p3D[2].y = pBottom.y;
				p3D[3].y = pTop.y;
				p3D[0].x = p32_2[b].x;
				p3D[1].x = p32_1[b].x;
				p3D[2].x = p32_1[a].x;
				p3D[3].x = p32_2[a].x;
				p3D[0].z = p32_2[b].z;
				p3D[1].z = p32_1[b].z;
				p3D[2].z = p32_1[a].z;
				p3D[3].z = p32_2[a].z;
			}
		}

		/// <summary>
		/// Darkens the base colour by the facet's distance from the ends of the sequence. With nId
		/// 12, nCenter 6 and nDiv 24, i = 3 keeps half of each channel, i = 0 keeps all, and i = 6
		/// gives black. Alpha is kept.
		/// </summary>
		Color Cylinder_2(int i, int clrA, int clrR, int clrG, int clrB, int nId, int nCenter, int nDiv) {
			int factor = (i>=nCenter ? nId - i : i);
			return RenderHelpers.MakeColorArgb(
					clrA,
					clrR - factor*clrR*4/nDiv,
					clrG - factor*clrG*4/nDiv,
					clrB - factor*clrB*4/nDiv
				);
		}

		public void EraseBkgnd(IGraphicsEx gx, Color clr) {
		}

		#region Trigonometric Functions
		/// <summary>
		/// Rotates about y, then x, then z, by table indices. A zero index skips that axis. Each
		/// step truncates to int, and indices must stay within 0..72.
		/// </summary>
		internal void Rotate3D(ref Point3D p3D, int nAngleX, int nAngleY, int nAngleZ)
		{int z, y, x;
			x = p3D.x;y = p3D.y;z = p3D.z;
			if (nAngleY != 0)
			{p3D.z = (int)(z * CosTable[nAngleY] - x * SinTable[nAngleY]);
				p3D.x = (int)(x * CosTable[nAngleY] + z * SinTable[nAngleY]);
				x = p3D.x;z = p3D.z;
			}
			if (nAngleX != 0)
			{p3D.y = (int)(y * CosTable[nAngleX] + z * SinTable[nAngleX]);
				p3D.z = (int)(z * CosTable[nAngleX] - y * SinTable[nAngleX]);
				y = p3D.y;z = p3D.z;
			}
			if (nAngleZ != 0)
			{p3D.x = (int)(x * CosTable[nAngleZ] + y * SinTable[nAngleZ]);
			 p3D.y = (int)(y * CosTable[nAngleZ] - x * SinTable[nAngleZ]);
			}
		}

		/// <summary>
		/// Turns the point a quarter turn about (x, y), offsets (dx, dy) becoming (-dy, dx). About
		/// (0,0), (10,0) moves to (0,10). Cylinder uses it to lay horizontal cylinders on their
		/// side.
		/// </summary>
		void MirrorPoint3D(ref Point3D pt3, int x, int y) {
			int nX = pt3.x;
			int nY = pt3.y;
			pt3.x = x + (y - nY);
			pt3.y = y - (x - nX);
		}

		void MirrorPoint3D(ref Point pt, int x, int y) {
			int nX = pt.X;
			int nY = pt.Y;
			pt.X = x + (y - nY);
			pt.Y = y - (x - nX);
		}

		/// <summary>
		/// Shrinks x and y toward the origin in proportion to depth: factor = 1 - (z - MinDepth) *
		/// Perspective/200 / depth range. With Perspective 100 the deepest point gets 0.5 and the
		/// nearest 1. Nothing changes until SelectView has set a non-zero depth range.
		/// </summary>
		internal void ApplyPerspective(ref Point3D p3D) {
			if (PerspectiveAmount != 0 && MaxDepth - MinDepth != 0) {
				double fCurAngle;
				double fPerspectivePerc = PerspectiveAmount / 200.0;
				fCurAngle = (1.0 - (p3D.z - MinDepth) * fPerspectivePerc / (MaxDepth - MinDepth));
				p3D.x = (int)(p3D.x *fCurAngle);
				p3D.y = (int)(p3D.y *fCurAngle);
			}
		}

		internal void ApplyScale(ref Point3D p3D)
		{
			p3D.x = (int)(p3D.x*ScaleX);
			p3D.y = (int)(p3D.y*ScaleY);
		}
		#endregion
		#endregion		
		
		#region Private Methods

		/// <summary>
		/// Each field is set to null after disposal, so repeated calls are harmless and later null
		/// tests show it is gone.
		/// </summary>
		internal void DisposePens()
		{
			if (FacePen!=null)
			{FacePen.Dispose();FacePen=null;}
			if (FrontPen != null)
			{FrontPen.Dispose();FrontPen = null;}
			if (SidePen != null)
			{SidePen.Dispose();SidePen = null;}
			if (TopPen != null)
			{TopPen.Dispose();TopPen = null;}
			if (LeftEdgePen != null)
			{LeftEdgePen.Dispose();LeftEdgePen = null;}
			if (RightEdgePen != null)
			{RightEdgePen.Dispose();RightEdgePen = null;}
			if (SideBrush != null)
			{SideBrush.Dispose();SideBrush = null;}
			if (TopBrush != null)
			{TopBrush.Dispose();TopBrush = null;}
			if (FrontBrush != null)
			{FrontBrush.Dispose();FrontBrush = null;}
		}

		#endregion

		/// <summary>
		/// Clips polygon p0 (n points) to the band up &lt;= y &lt;= dw, writes the result to p1 and
		/// returns its count, which is 0 when all points lie on one side. p1 may need up to 2n
		/// slots. For triangle (0,0), (10,20), (20,0) with band 0..10, the result is (0,0), (5,10),
		/// (15,10), (20,0).
		/// </summary>
		internal static int ClipPolygonToBand(Point3D[] p0, Point3D[] p1, int up, int dw, int n) {
			int i, j;
			bool isUp, isDw;
			isUp = isDw = true;
			for (i = j = 0; i < n; i++, j++) {
				if (p0[i].y >= up) isUp = false;
				if (p0[i].y <= dw) isDw = false;
			}
			if (isUp || isDw) return 0;
			for (i = j = 0; i < n; i++) {
				if ((p0[i].y <= dw) && (p0[i].y >= up)) {
					p1[j].x = p0[i].x;
					p1[j].y = p0[i].y;
					p1[j].z = p0[i].z;
					j++;
				} else {
					// An outside point is replaced by the crossings of its edges to the previous
					// and next points with the nearer boundary. Each crossing is kept only if it
					// lies within that edge's x and z range.
					int y = (p0[i].y > dw) ? dw : up, k, l;
					k = i - 1; if (k < 0) k = n - 1;
					l = (i + 1) % n;
					if ((p0[i].y - p0[k].y) != 0) {
						p1[j].x = (y - p0[k].y) * (p0[i].x - p0[k].x) / (p0[i].y - p0[k].y) + p0[k].x;
						p1[j].y = y;
						p1[j].z = (y - p0[k].y) * (p0[i].z - p0[k].z) / (p0[i].y - p0[k].y) + p0[k].z;
						if (((p1[j].x >= p0[k].x) && (p1[j].x <= p0[i].x) ||
							(p1[j].x >= p0[i].x) && (p1[j].x <= p0[k].x)) &&
							((p1[j].z >= p0[k].z) && (p1[j].z <= p0[i].z) ||
							(p1[j].z >= p0[i].z) && (p1[j].z <= p0[k].z))) j++;
					}
					if ((p0[i].y - p0[l].y) != 0) {
						p1[j].x = (y - p0[l].y) * (p0[i].x - p0[l].x) / (p0[i].y - p0[l].y) + p0[l].x;
						p1[j].y = y;
						p1[j].z = (y - p0[l].y) * (p0[i].z - p0[l].z) / (p0[i].y - p0[l].y) + p0[l].z;
						if (((p1[j].x >= p0[l].x) && (p1[j].x <= p0[i].x) ||
							(p1[j].x >= p0[i].x) && (p1[j].x <= p0[l].x)) &&
							((p1[j].z >= p0[l].z) && (p1[j].z <= p0[i].z) ||
							(p1[j].z >= p0[i].z) && (p1[j].z <= p0[l].z))) j++;
					}
				}
			}
			return j;
		}

		/// <summary>
		/// Tags what is drawn next with the given object through gx.CurrentObject.
		/// </summary>
		public void SelectMarker(IGraphicsEx gx, object obj) {
			gx.CurrentObject = obj;
		}
		
		public void SelectMarker(IGraphicsEx gx, int n1, int n2) {
			gx.CurrentObject = new Point(n1, n2);
		}

		/// <summary>
		/// Adds a 3-pixel, half-transparent hatched strip under the rectangle (fRight) or to its
		/// right.
		/// </summary>
		void DrawSolidShadow(IGraphicsEx gx, int left, int top, int width, int height, bool fRight) {
			HatchBrush brushA = new HatchBrush(HatchStyle.Percent50, Color.FromArgb(64, 0, 0, 0), Color.FromArgb(128, 0, 0, 0));

			if (fRight)
				gx.FillRectangle(brushA, left, top + height, width - 3, 3);
			else
				gx.FillRectangle(brushA, left + width, top + 3, 3, height - 3);

			brushA.Dispose();
		}
		
		/// <summary>
		/// Draws a cylinder or cone between two corners. It builds a ring of up to 32 points at
		/// each end, then draws side facets shaded by position. For flat drawing it may draw an
		/// outline, and with 3D faces it draws one end cap. nFaces above 32 switches flat drawing
		/// to a single gradient fill, and a negative nFaces asks for a cone. nVirtualHeight and
		/// cyVirtualOffset taper the radii.
		/// </summary>
		public void Cylinder(IGraphicsEx gx, Point3D p3D1, Point3D p3D2, Brush brush, Pen pen, Brush brushClip, int nFaces, Face wFace, Flag3D flag3D, int nVirtualHeight, int cyVirtualOffset) {
			BorderEffect border = (BorderEffect)((int)wFace & BorderMask);
			if (Use3DFaces) {
				if (nFaces > 32)
					nFaces = 32;
				else if (-nFaces > 32)
					nFaces = -32;
			}
			int i, j, ii, k;
			Point3D p3DNormal;
			Point3D p3D1bis = p3D1;
			Point3D p3D2bis = p3D2;
			Pen penDraw;
			if (((int)flag3D & Flag3DOutline) != 0) 
				penDraw = pen;
			else
				penDraw = null;
			Point3D[] p32_1 = new Point3D[32];
			Point3D[] p32_2 = new Point3D[32];
			Point3D[] p3D = new Point3D[4];
			int xCenter = (p3D1.x + p3D2.x) / 2;
			int yCenter = (p3D1.y + p3D2.y) / 2;
			int zCenter = (p3D1.z + p3D2.z) / 2;

			bool fRight = ((int)flag3D & Flag3DHorizontal) != 0;
			bool fOddWidth = (p3D1.x + p3D2.x & 1) != 0;
			// Horizontal cylinders are computed as vertical ones about the quarter-turned corners.
			// Each facet, outline and cap is turned back before drawing.
			if (fRight && nFaces <= 32) {
				MirrorPoint3D(ref p3D1, xCenter, yCenter);
				MirrorPoint3D(ref p3D2, xCenter, yCenter);
				if (p3D1.x > p3D2.x)
					RenderHelpers.SwapInts(ref p3D1.x, ref p3D2.x);
				if (fOddWidth)
					p3D2.y -= 1;
			}

			// fShiftDir records a bottom-above-top input so the rings and facet order can be
			// swapped.
			bool fShiftDir = p3D1.y > p3D2.y;
			int dy = Math.Abs(p3D2.y - p3D1.y);
			int dw = p3D2.x - p3D1.x;
			int dh = p3D2.z - p3D1.z;
			// These two hold the ring radii: half the width and half the depth.
			int nMaxAngleX = dw / 2;
			int nMaxAngleY = dh / 2;
			// A cone results from a negative face count or a zero radius. It is recomputed below
			// when tapering shrinks the far ring to nothing.
			bool fSimple = nFaces < 0 || (nMaxAngleX == 0 && nMaxAngleY == 0);
			nFaces = Math.Abs(nFaces);
			Point3D[] p3D1_1 = p32_1;
			Point3D[] p3D1_2 = p32_2;
			int f;
			// Gradient mode only needs a 4-point ring for its outline.
			if (nFaces > 32)
				f = 4;
			else
				f = nFaces;
			int nFaces2;
			double fAngle;
			// With a virtual height, each ring's radii are reduced by MulDiv of its virtual offset
			// against the full radius and height. The ring at p3D1.y is skipped once the
			// reductions reach both radii.
			if (nVirtualHeight != 0) {
				int o = RenderHelpers.MulDiv(cyVirtualOffset, nMaxAngleX, nVirtualHeight);
				int w = RenderHelpers.MulDiv(cyVirtualOffset, nMaxAngleY, nVirtualHeight);
				nFaces2 = BuildRing(f, xCenter, p3D2.y, zCenter, nMaxAngleX - o, nMaxAngleY - w, p3D1_1, out fAngle, -1);
				o = RenderHelpers.MulDiv(cyVirtualOffset + dy, nMaxAngleX, nVirtualHeight);
				w = RenderHelpers.MulDiv(cyVirtualOffset + dy, nMaxAngleY, nVirtualHeight);
				fSimple = nMaxAngleX <= o && nMaxAngleY <= w;
				if (!fSimple)
					BuildRing(f, xCenter, p3D1.y, zCenter, nMaxAngleX - o, nMaxAngleY - w, p3D1_2, out fAngle, -1);
			}
			else {
				// Without tapering both rings are the same circle, one at each y, with the
				// rightmost points pinned to p3D2.x.
				nFaces2 = BuildRing(f, xCenter, p3D2.y, zCenter, nMaxAngleX, nMaxAngleY, p3D1_1, out fAngle, p3D2.x);
				for (i=0; i<f; i++) {
					p3D1_2[i] = p3D1_1[i];
				}
				for (i=0; i<f; i++) {
					p3D1_2[i].y = p3D1.y;
				}
			}

			if (fShiftDir && nVirtualHeight == 0)
				SwapPoints(ref p3D1_1, ref p3D1_2);
			int nCenter = (nFaces2 - 1) / 2;
			if (Use3DView) {
				// In the rotated view, the first facet advances with the Y angle. For 12 sides (30
				// degree steps) at 45 degrees: 5 + floor(1.5 + 0.5) = 7.
				nCenter += (int)Math.Floor(RenderHelpers.DegToRad(AngleYIndex * AngleStep) / fAngle + 0.5);
				nCenter %= nFaces2;
			}
			int iShift = nCenter;
			// When shaded, the divisor for Cylinder_2 is 3 or 2 times the ring size. Otherwise
			// facets use the plain brush.
			bool fShow = SideBrush != null || (!Use3DFaces && ShadowMode != Shadow.None);
			Color clr = BaseColor;
			int clrR, clrG, clrB, clrA;
			if (fShow) {
				clrR = clr.R; clrG = clr.G; clrB = clr.B; clrA = clr.A;
				nMaxAngleX = nFaces2 * (fSimple || nVirtualHeight != 0 ? 3 : 2);
			}
			else {
				clrA = clrB = clrG = clrR = 0; clrA = 0xff;
				nMaxAngleX = 1;
			}

			int nDiv2 = nFaces2 / 2;
			int nPtPolygonStart = fSimple ? 3 : 4;

			Point[] pt = null;
			// Flat drawing of a tapered or cone shape builds a 2D outline from ring points 1 and 3
			// at each end: a triangle for a cone, a quadrilateral otherwise.
			if (!Use3DFaces && (nVirtualHeight != 0 || fSimple)) {
				pt = new Point[nPtPolygonStart];
				pt[0].X = p3D1_1[1].x; pt[0].Y = p3D2.y;
				pt[1].X = p3D1_1[3].x; pt[1].Y = p3D2.y;
				pt[2].Y = p3D1.y;
				if (fSimple)
					pt[2].X = (p3D1.x + p3D2.x) / 2;
				else {
					pt[2].X = p3D1_2[3].x; pt[3].X = p3D1_2[1].x;
					pt[3].Y = p3D1.y;
				}
				if (fRight)
					for (i=0; i<nPtPolygonStart; i++)
						MirrorPoint3D(ref pt[i], xCenter, yCenter);
			}
			if (nFaces > 32) {
				Color clr1, clr2, clr3, clr4;
				RenderHelpers.GetBorderShades(clr, out clr1, out clr2, out clr3, out clr4);
				Point pt1, pt2;
				if (fRight) {
					pt1 = new Point(p3D1.x, p3D1.y);
					pt2 = new Point(p3D1.x, p3D2.y);
				}
				else {
					pt1 = new Point(p3D1.x, p3D1.y);
					pt2 = new Point(p3D2.x, p3D1.y);
				}
				// The gradient runs across the width (along y when horizontal). The 0, 1, 0 blend
				// puts BaseColor in the middle and clr2 at both edges.
				LinearGradientBrush brushGradient = new LinearGradientBrush(pt1, pt2, clr2, clr);
				if (GradientBlend == null) {
					GradientBlend = new Blend(3);
					GradientBlend.Factors[0] = 0;
					GradientBlend.Factors[1] = 1;
					GradientBlend.Factors[2] = 0;
					GradientBlend.Positions[0] = 0;
					GradientBlend.Positions[1] = 0.5f;
					GradientBlend.Positions[2] = 1;
				}
				brushGradient.Blend = GradientBlend;
				if (pt != null)
					gx.FillPolygon(brushGradient, pt);
				else
					gx.FillRectangle(brushGradient,
						Math.Min(p3D1.x, p3D2.x),
						Math.Min(p3D1.y, p3D2.y),
						Math.Abs(p3D2.x - p3D1.x), 
						Math.Abs(p3D2.y - p3D1.y)
						);
				brushGradient.Dispose();
				}
			else
			if (p3D2.y != p3D1.y) // Drawing of connector segments
			for (i=iShift, j=0; j<nFaces2; j++)
			{
				// Walks the facets once round the ring from iShift. When fShiftDir is set, the
				// swap already moves i forward, so i is not reassigned at the end of the loop.
				ii = (i + 1) % nFaces2;
				if (fShiftDir)
					RenderHelpers.SwapInts(ref i, ref ii);
				Cylinder_1(fSimple, p3D, ref p3D1, ref p3D2, p3D1_1, p3D1_2, i, ii);
				if (fRight)
					for (k=0; k<nPtPolygonStart; k++)
						MirrorPoint3D(ref p3D[k], xCenter, yCenter);
				if (IsPlaneVisible(ref p3D, out p3DNormal)) {
					if (fShow) {
						// Shading uses the loop count j rather than the ring index. The facet
						// drawn first gets the full colour and those halfway round the darkest.
						clr = Cylinder_2(j, clrA, clrR, clrG, clrB, nFaces2, nDiv2, nMaxAngleX);
						Brush brushFill = new SolidBrush(clr);
						Pen penDraw2 = new Pen(clr);
						DrawFace(gx, p3D, nPtPolygonStart, brushFill, penDraw2, penDraw, 0);
						penDraw2.Dispose();
						brushFill.Dispose();
					}
					else {
						Pen penPolygon = (penDraw == null ? new Pen(brush) : penDraw);
						Polygon3D(gx, p3D, nPtPolygonStart, brush, penPolygon);
						if (penDraw == null)
							penPolygon.Dispose();
					}
				}
				if (!fShiftDir)
					i = ii;
			}

			// Flat outline when no per-facet outline was requested. The outline is the 2D shape's
			// sides plus optional bottom and top edges, or a rectangle when no shape was built.
			// The highlight pen is created for this pass and disposed.
			if (!Use3DFaces && ((int)flag3D & Flag3DOutline) == 0 && (border != 0 || pen.Color != Color.Transparent)) {
				if (pt != null) {
					Pen penTemp;
					if (border == BorderEffect.NonAmbientHighlight) {
						clr = Cylinder_2(nFaces2/4, clrA, clrR, clrG, clrB, nFaces2, nDiv2, nMaxAngleX);
						penTemp = RenderHelpers.CreateBorderPen(pen, clr, border);
					}
					else
						penTemp = pen;
					gx.DrawLine(pen, pt[0].X, pt[0].Y, pt[nPtPolygonStart-1].X, pt[nPtPolygonStart-1].Y);
					if (((int)wFace & FaceBottom) != 0 && !fSimple)
						gx.DrawLine(pen, pt[2].X, pt[2].Y, pt[3].X, pt[3].Y);
					gx.DrawLine(penTemp, pt[1].X, pt[1].Y, pt[2].X, pt[2].Y);
					if (((int)wFace & FaceTop) != 0)
						gx.DrawLine(penTemp, pt[0].X, pt[0].Y, pt[1].X, pt[1].Y);
					if (border == BorderEffect.NonAmbientHighlight)
						penTemp.Dispose();
				}
				else
					Plane(gx, ref p3D1bis, ref p3D2bis, null, pen, wFace, flag3D, border);
			}

			if (!Use3DFaces)
				return;

			Brush brushUsed;
			if (fShow)
				brushUsed = brushClip != null ? brushClip : SideBrush;
			else
				brushUsed = brush;

			// Undoes the earlier ring swap, so the cap rings are back at their own ends.
			if (fShiftDir && nVirtualHeight == 0)
				SwapPoints(ref p3D1_1, ref p3D1_2);

			int wFaceLeft = fShiftDir ? FaceTop : FaceBottom;
			int wFaceRight = fShiftDir ? FaceBottom : FaceTop;

			bool visResult;
			// The visible end is chosen from the sign of the axis along the cylinder. For
			// horizontal shapes that cap's ring is turned back first. A cone has no cap at its
			// tip, so only the base cap is drawn there.
			if (fRight) {
				visResult = IsVisible(fShiftDir ? -100 : 100, 0, 0, out p3DNormal);
				Point3D[] pTemp = visResult ? p3D1_2 : p3D1_1;
				for (i=0; i<nFaces2; i++)
					MirrorPoint3D(ref pTemp[i], xCenter, yCenter);
			}
			else {
				visResult = IsVisible(0, fShiftDir ? -100 : 100, 0, out p3DNormal);
			}

			if (visResult) {
				if (((int)wFace & wFaceLeft) != 0 && !fSimple)
					Polygon3D(gx, p3D1_2, nFaces2, brushUsed, penDraw);
			}
			else {
				if (((int)wFace & wFaceRight) != 0)
					Polygon3D(gx, p3D1_1, nFaces2, brushUsed, penDraw);
			}
		}

		/// <summary>
		/// Draws nothing for radius 0. Without SideBrush it draws a flat disc. Otherwise a path
		/// gradient puts the light shade a third of the radius up and left, so radius 30 at
		/// (100,100) centres it at (90,90).
		/// </summary>
		public void Sphere(IGraphicsEx gx, Point3D p3DCenter, int nRadius, Brush brush, Pen pen) {
			if (nRadius == 0)
				return;
			
			bool bStandard;
			
			Point pt = Proyect(ref p3DCenter);
			bStandard = (SideBrush == null);
			if (bStandard) {
				gx.FillEllipse(brush, pt.X - nRadius, pt.Y - nRadius, nRadius*2, nRadius*2);
				gx.DrawEllipse(pen, pt.X - nRadius, pt.Y - nRadius, nRadius*2, nRadius*2);
			}
			else {
				GraphicsPath gp = new GraphicsPath();
				gp.AddEllipse(pt.X - nRadius, pt.Y - nRadius, nRadius*2, nRadius*2);
				PathGradientBrush brushSphere = new PathGradientBrush(gp);
				gp.Dispose();
				Color clr1, clr2, clr3, clr4;
				RenderHelpers.GetBorderShades(BaseColor, out clr1, out clr2, out clr3, out clr4);
				brushSphere.CenterColor=clr4;
				brushSphere.CenterPoint=new Point(pt.X - nRadius/3, pt.Y - nRadius/3);
				brushSphere.SurroundColors=new Color[]{clr2};
				gx.FillEllipse(brushSphere, pt.X - nRadius, pt.Y - nRadius, nRadius*2, nRadius*2);
				gx.DrawEllipse(pen, pt.X - nRadius, pt.Y - nRadius, nRadius*2, nRadius*2);
				brushSphere.Dispose();
			}
		}

		/// <summary>
		/// Builds and fills the slice top, a ring sector when Flag3DHole is set or a pie otherwise.
		/// It outlines the whole path or only the arcs, and returns the path for the caller to read
		/// and dispose. An OutOfMemoryException from the outline calls is ignored, so the fill
		/// stands.
		/// </summary>
		GraphicsPath DrawPieFace(IGraphicsEx gx, ref Rectangle r, double dStartAngle, double dSweepAngle, Pen penBorder, Brush brushFill, Flag3D flag3D, ref Rectangle rHole) {
			GraphicsPath gpRet = new GraphicsPath();
			if (((int)flag3D & Flag3DHole) != 0) {
				gpRet.AddArc(r, (float)dStartAngle, (float)dSweepAngle);
				gpRet.AddArc(rHole, (float)(dStartAngle + dSweepAngle), (float)(-dSweepAngle));
				gpRet.CloseFigure();
				gx.FillPath(brushFill, gpRet);
				try {
					if (((int)flag3D & Flag3DOutline) != 0)
						gx.DrawPath(penBorder, gpRet);
					else {
						gx.DrawArc(penBorder, r.Left, r.Top, r.Width, r.Height, dStartAngle, dSweepAngle);
						gx.DrawArc(penBorder, rHole.Left, rHole.Top, rHole.Width, rHole.Height, dStartAngle + dSweepAngle, -dSweepAngle);
					}
				} catch (System.OutOfMemoryException) { }
			}
			else {
				gpRet.AddPie(r, (float)dStartAngle, (float)dSweepAngle);
				gx.FillPath(brushFill, gpRet);
				try {
					if (((int)flag3D & Flag3DOutline) != 0)
						gx.DrawPath(penBorder, gpRet);
					else
						gx.DrawArc(penBorder, r.Left, r.Top, r.Width, r.Height, dStartAngle, dSweepAngle);
				} catch (System.OutOfMemoryException) { }
			}
			return gpRet;
		}

		/// <summary>
		/// Sets the caller's pen to inset alignment, which stays set after return. Flat slices draw
		/// only the top, optionally with a radial shadow. 3D slices draw the hole's inner wall,
		/// then the outer wall, then the top, then optionally the two cut sides, each nThick pixels
		/// deep.
		/// </summary>
		public void PieSlice(IGraphicsEx gx, ref Rectangle r, double dStartAngle, double dSweepAngle, Brush brush, Pen pen, Flag3D flag3D, int nThick, ref Rectangle rHole, bool bSides, bool b2DShadows) {
			GraphicsPath gp;
			Color clr1, clr2, clr3, clr4;
			RenderHelpers.GetBorderShades(BaseColor, out clr1, out clr2, out clr3, out clr4);
			pen.Alignment = PenAlignment.Inset;

			if (!Use3DFaces) {
				if (b2DShadows) {
					gp = new GraphicsPath();
					gp.AddEllipse(r);
					PathGradientBrush brushShadow = new PathGradientBrush(gp);
					gp.Dispose();
					Blend blend;
					if (((int)flag3D & Flag3DHole) != 0) {
						blend = new Blend(5);
						// For the ring variant the shading band sits in the ring's width. With
						// width 200 and hole 100, h = 0.5 and the positions are 0, 0.2, about 0.3,
						// 0.5 and 1.
						float h = (float)(r.Width - rHole.Width) / r.Width;
						blend.Factors[0] = 1;
						blend.Factors[1] = 0;
						blend.Factors[2] = 0;
						blend.Factors[3] = 1;
						blend.Factors[4] = 1;
						blend.Positions[0] = 0;
						blend.Positions[1] = h/2.5f;
						blend.Positions[2] = h/1.66f;
						blend.Positions[3] = h;
						blend.Positions[4] = 1;
					}
					else {
						blend = new Blend(3);
						blend.Factors[0] = 1;
						blend.Factors[1] = 0;
						blend.Factors[2] = 0;
						blend.Positions[0] = 0;
						blend.Positions[1] = 0.2f;
						blend.Positions[2] = 1;
					}
					brushShadow.Blend = blend;
					brushShadow.CenterColor = clr2;
					brushShadow.SurroundColors = new Color[] { BaseColor };
					gp = DrawPieFace(gx, ref r, dStartAngle, dSweepAngle, pen, brushShadow, flag3D, ref rHole);
					brushShadow.Dispose();
					gp.Dispose();
				}
				else {
					gp = DrawPieFace(gx, ref r, dStartAngle, dSweepAngle, pen, brush, flag3D, ref rHole);
					gp.Dispose();
				}
				return;
			}	

			double startAngleN = dStartAngle;
			double sweepAngleN = dStartAngle + dSweepAngle;
			RenderHelpers.NormalizeAngle(ref startAngleN);
			RenderHelpers.NormalizeAngle(ref sweepAngleN);
			LinearGradientBrush LGBrushUsed = null;
			Brush brushUsed;
			if (ShadowMode != Shadow.None) {
				LGBrushUsed = new LinearGradientBrush(r, clr2, BaseColor, LinearGradientMode.Horizontal);
				brushUsed = LGBrushUsed;
			}
			else
				brushUsed = FrontBrush;
			// The inner wall of a hole shows on the far half of the ellipse, where the slice
			// reaches past 180 degrees in GDI+'s clockwise angles.
			if (((int)flag3D & Flag3DHole) != 0) {
				if (startAngleN > 180 || sweepAngleN > 180 || Math.Abs(dSweepAngle) > 180) {
					if (LGBrushUsed != null) {
						Blend blend = new Blend(3);
						blend.Factors[0] = 1;
						blend.Factors[1] = 0;
						blend.Factors[2] = 1;
						blend.Positions[0] = 0;
						blend.Positions[1] = 0.5f;
						blend.Positions[2] = 1;
						LGBrushUsed.Blend = blend;
					}
					Rectangle r2 = new Rectangle(new Point(rHole.Left, rHole.Top + nThick), rHole.Size);
					gp = new GraphicsPath();
					gp.AddArc(rHole.Left - 1, rHole.Top - 1, rHole.Width + 2, rHole.Height + 2, (float)dStartAngle, (float)dSweepAngle);
					gp.AddArc(r2.Left - 1, r2.Top - 1, r2.Width + 2, r2.Height + 2, (float)(dStartAngle + dSweepAngle), (float)(-dSweepAngle));
					gp.CloseFigure();
					gx.FillPath(brushUsed, gp);
					if (((int)flag3D & Flag3DOutline) != 0)
						gx.DrawPath(pen, gp);
					else {
						gx.DrawArc(pen, r.Left, r.Top, r.Width, r.Height, dStartAngle, dSweepAngle);
						gx.DrawArc(pen, rHole.Left, rHole.Top, rHole.Width, rHole.Height,
							dStartAngle + dSweepAngle, -dSweepAngle);
					}
					gp.Dispose();
				}
			}
			// The outer wall shows on the near half (0 to 180 degrees). Its ends are clamped to 0
			// or 180. A slice sweeping more than 180 degrees with both ends in the near half is
			// drawn in two passes, one ending at 0 and one starting at 180.
			if (startAngleN < 180 || sweepAngleN < 180 || Math.Abs(dSweepAngle) > 180) {
				if (LGBrushUsed != null) {
					Blend blend = new Blend(3);
					blend.Factors[0] = 0;
					blend.Factors[1] = 1;
					blend.Factors[2] = 0;
					blend.Positions[0] = 0;
					blend.Positions[1] = 0.5f;
					blend.Positions[2] = 1;
					LGBrushUsed.Blend = blend;
				}
				Rectangle r2 = new Rectangle(new Point(r.Left, r.Top + nThick), r.Size);
				int size = 1;
				bool extraLoop = false;
				if (Math.Abs(dSweepAngle) > 180 && startAngleN < 180 && sweepAngleN < 180) {
					size = 2;
					extraLoop = true;
				}
				while (size-- > 0) {
					float sa = (float)startAngleN;
					float ea = (float)sweepAngleN;
					if (extraLoop) {
						if ((size == 1 && dSweepAngle > 0) || (size == 0 && dSweepAngle < 0))
							ea = 0;
						else
							sa = 180;
					}
					if (sa > 180) sa = (dSweepAngle < 0 ? 180 : 0);
					if (ea > 180) ea = (dSweepAngle < 0 ? 0 : 180);
					gp = new GraphicsPath();
					gp.AddArc(r.Left, r.Top, r.Width, r.Height, sa, ea - sa);
					gp.AddArc(r2.Left, r2.Top, r2.Width, r2.Height, ea, sa - ea);
					gp.CloseFigure();
					gp.FillMode = FillMode.Winding;
					gx.FillPath(brushUsed, gp);
					if (((int)flag3D & Flag3DOutline) != 0)
						gx.DrawPath(pen, gp);
					else {
						gx.DrawArc(pen, r.Left, r.Top, r.Width, r.Height, sa, ea - sa);
						gx.DrawArc(pen, r2.Left, r2.Top, r.Width, r.Height, ea, sa - ea);
						// Where a wall piece ends at 0 or 180 degrees, a vertical line closes it
						// at the ellipse's right or left extreme.
						int y = (r.Y + r.Bottom) / 2;
						if (ea == 0 || sa == 0) {
							gx.DrawLine(pen, r.Right, y, r.Right, y + nThick + 1);
						}
						if (ea == 180 || sa == 180) {
							gx.DrawLine(pen, r.X, y, r.X, y + nThick + 1);
						}
					}
					gp.Dispose();
				}
			}
			if (LGBrushUsed != null)
				LGBrushUsed.Dispose();
			gp = DrawPieFace(gx, ref r, dStartAngle, dSweepAngle, pen, brush, flag3D, ref rHole);
			if (bSides) {
				int i=0;
				int j=0;
				Point[] pt = new Point[4];
				// Collects path points by GDI+ point type: start points, both ends of each line,
				// and the point that closes the subpath. The walls then run from pt[0] to pt[3]
				// and from pt[1] to pt[2].
				foreach (PointF p in gp.PathPoints) {
					byte pointType = gp.PathTypes[i];
					if (pointType == 0) {
						pt[j].X = (int)p.X;
						pt[j++].Y = (int)p.Y;
					}
					else if (pointType == 1) {
						pt[j].X = (int)gp.PathPoints[i-1].X;
						pt[j++].Y = (int)gp.PathPoints[i-1].Y;
						pt[j].X = (int)p.X;
						pt[j++].Y = (int)p.Y;
					}
					else if ((pointType & 128) != 0) {
						pt[j].X = (int)p.X;
						pt[j++].Y = (int)p.Y;
					}
					i++;
				}
				Point[] pt2 = new Point[4];
				// A cut side is drawn only when its edge spans more than one pixel horizontally in
				// the sweep's direction. It is extruded down by nThick with the front brush.
				if  (	dSweepAngle > 0 && pt[0].X + 1 < pt[3].X || 
						dSweepAngle < 0 && pt[0].X > pt[3].X + 1) {
					pt2[0] = pt[0];
					pt2[1] = pt[3];
					pt2[2] = pt[3]; pt2[2].Y += nThick;
					pt2[3] = pt[0]; pt2[3].Y += nThick;
					gx.FillPolygon(FrontBrush, pt2);
					gx.DrawPolygon(pen, pt2);
				}
				if  (	dSweepAngle > 0 && pt[2].X + 1 < pt[1].X || 
						dSweepAngle < 0 && pt[2].X > pt[1].X + 1) {
					pt2[0] = pt[1];
					pt2[1] = pt[2];
					pt2[2] = pt[2]; pt2[2].Y += nThick;
					pt2[3] = pt[1]; pt2[3].Y += nThick;
					gx.FillPolygon(FrontBrush, pt2);
					gx.DrawPolygon(pen, pt2);
				}
			}
			gp.Dispose();
		}
	}
}
