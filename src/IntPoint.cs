/*
 * Holds an integer X,Y pair; ToString writes it as "X,Y" using the current culture.
 */
using System.Globalization;

namespace SysaVo.ChartFX.Internet.Server
{
	internal struct IntPoint
	{
		public int X;
		public int Y;

		public IntPoint( int xValue, int yValue )
		{
			X = xValue;
			Y = yValue;
		}

		public override string ToString()
		{
			return string.Format( CultureInfo.CurrentCulture, "{0},{1}", X, Y );
		}
	}
}
