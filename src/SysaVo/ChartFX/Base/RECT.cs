/*
 * Edge-based rectangle (left, top, right, bottom) that converts both ways with
 * System.Drawing.Rectangle.
 */
using System.Drawing;

namespace SysaVo.ChartFX.Base
{
	public struct RECT
	{
		public int left;
		public int top;
		public int right;
		public int bottom;

		public RECT(int left, int top, int right, int bottom)
		{
			this.left = left;
			this.top = top;
			this.right = right;
			this.bottom = bottom;
		}

		/// <summary>
		/// Right minus left, so the result is negative when the edges are reversed; nothing
		/// normalises them.
		/// </summary>
		public int Width
		{
			get { return right - left; }
		}

		public int Height
		{
			get { return bottom - top; }
		}

		/// <summary>
		/// FromLTRB keeps the edges, so RECT(10, 20, 50, 80) becomes X=10, Y=20, Width=40,
		/// Height=60.
		/// </summary>
		public static implicit operator Rectangle(RECT r)
		{
			return Rectangle.FromLTRB(r.left, r.top, r.right, r.bottom);
		}

		public static implicit operator RECT(Rectangle r)
		{
			return new RECT(r.Left, r.Top, r.Right, r.Bottom);
		}
	}
}
