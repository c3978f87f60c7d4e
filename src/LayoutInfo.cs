/*
 * A mutable value type that holds an item's box, depth, order, size, gap and state flags; because
 * it is a struct, each copy is independent.
 */
using System.Drawing;
using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Internet.Server
{
	internal struct LayoutInfo
	{
		
		public int Left;
		
		public int Top;
		
		public int Width;
		
		public int Height;
		
		public int Depth;
		
		public bool IsVisible;
		
		public int Order;
		
		public Size Size;
		
		public int Gap;
		
		public bool IsEnabled;
		
		public bool IsSelected;
		
		public bool IsLocked;
	}
}
