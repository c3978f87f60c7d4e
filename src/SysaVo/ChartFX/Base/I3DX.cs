/*
 * Contract for a 3D view renderer. It carries the view angles, the 3D switch and the shadow,
 * projects Point3D coordinates to screen Points and tests whether a point or plane faces the
 * viewer. It draws lines, polygons, cubes, cylinders, spheres and pie slices through a given
 * IGraphicsEx. BeginPaint and EndPaint bracket that drawing on the same IGraphicsEx.
 */
using System.Drawing;

namespace SysaVo.ChartFX.Base
{
	public interface I3DX
	{
		bool Show3DView { get; set; }
		int AngleX { get; set; }
		int AngleY { get; set; }
		Shadow Shadow { get; set; }
		void BeginPaint(IGraphicsEx gx);
		void EndPaint(IGraphicsEx gx);
		/// <summary>
		/// Takes the point by ref, so an implementation can change the caller's Point3D.
		/// </summary>
		Point Proyect(ref Point3D p3D);
		bool IsVisible(int x, int y, int z, out Point3D p3DNormal);
		/// <summary>
		/// The plane array is passed by ref, so an implementation may replace the caller's array.
		/// </summary>
		bool IsPlaneVisible(ref Point3D[] pPlane, out Point3D p3DNormal);
		void SelectColor(IGraphicsEx gx, Brush brush, Color clr, BorderEffect borderEffect);
		void SelectMarker(IGraphicsEx gx, object obj);
		void SelectMarker(IGraphicsEx gx, int n1, int n2);
		void MoveTo3D(IGraphicsEx gx, int x1, int y1, int z1);
		void LineTo3D(IGraphicsEx gx, Pen pen, int x2, int y2, int z2);
		void Polygon3D(IGraphicsEx gx, Point3D[] p3D, int nPoints, Brush brush, Pen pen);
		/// <summary>
		/// wFace is a Face mask picking the sides to draw; cyLeftBottom and cyRightTop are separate
		/// heights for the two ends.
		/// </summary>
		void Cube(IGraphicsEx gx, Point3D p3D1, Point3D p3D2, Brush brush, Pen pen, Brush brushClip, Face wFace, Flag3D flag3D, int cyLeftBottom, int cyRightTop);
		void Cylinder(IGraphicsEx gx, Point3D p3D1, Point3D p3D2, Brush brush, Pen pen, Brush brushClip, int nFaces, Face wFace, Flag3D flag3D, int nVirtualHeight, int cyVirtualOffset);
		void Sphere(IGraphicsEx gx, Point3D p3DCenter, int nRadius, Brush brush, Pen pen);
		void PieSlice(IGraphicsEx gx, ref Rectangle r, double dStartAngle, double dSweepAngle, Brush brush, Pen pen, Flag3D flag3D, int nThick, ref Rectangle rHole, bool bSides, bool b2DShadows);
	}
}
