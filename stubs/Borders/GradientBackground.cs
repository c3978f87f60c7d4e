// Stand-in for SysaVo.ChartFX.Borders.GradientBackground from another product of the same maker (the borders
// library); not part of ChartFX.Internet. Written from its callers here: a background object that the page's
// <Extensions> markup can name (Design/ExtensionsBuilder.cs) and that the chart paints its background with
// (IAdornment, drawn as AdornmentItem.BackFrame).
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Borders
{
	/// <summary>
	/// A background that fades from Color at the top to Color2 at the bottom.
	/// </summary>
	public class GradientBackground : IAdornment, IBackAdornment, IDisposable
	{
		IAdornmentHost host;
		Color color = Color.White;
		Color color2 = Color.LightSteelBlue;

		public GradientBackground()
		{
		}

		/// <summary>
		/// The colour at the top.
		/// </summary>
		public Color Color
		{
			get { return color; }
			set { color = value; Changed(); }
		}

		/// <summary>
		/// The colour at the bottom.
		/// </summary>
		public Color Color2
		{
			get { return color2; }
			set { color2 = value; Changed(); }
		}

		IAdornmentHost IAdornment.Host
		{
			get { return host; }
			set { host = value; }
		}

		AdornmentFlags IAdornment.Flags
		{
			get { return (AdornmentFlags)0; }
		}

		// a background takes no room
		void IAdornment.RecalcLayout(AdornmentItem dataType, ref Rectangle ptBounds, ref Rectangle rc, int iData)
		{
		}

		void IAdornment.GetInternalOffset(IAdornment target, InternalBorder dataType, out int x, out int y)
		{
			x = 0;
			y = 0;
		}

		// Fills the background; the result says it is painted (AdornmentFlag.Default), so the frame does not fill it.
		AdornmentFlags IAdornment.Draw(AdornmentItem dataType, IGraphicsEx graphicsex, ref Rectangle rc, ref AdornmentInfo adornmentInfo, ref PaintInfo paint)
		{
			if (dataType != AdornmentItem.BackFrame || rc.Width <= 0 || rc.Height <= 0)
				return (AdornmentFlags)0;
			using (Brush brush = CreateBrush(rc))
				graphicsex.FillRectangle(brush, rc);
			return AdornmentFlag.Default;
		}

		void IAdornment.Draw(Graphics g, Rectangle rc, Color backColor)
		{
			if (rc.Width <= 0 || rc.Height <= 0)
				return;
			using (Brush brush = CreateBrush(rc))
				g.FillRectangle(brush, rc);
		}

		public void Dispose()
		{
		}

		Brush CreateBrush(Rectangle rc)
		{
			// one pixel taller, so that the last row has Color2 and not the start colour again
			Rectangle r = new Rectangle(rc.X, rc.Y - 1, rc.Width, rc.Height + 2);
			return new LinearGradientBrush(r, color, color2, LinearGradientMode.Vertical);
		}

		void Changed()
		{
			if (host != null)
				host.RecalcLayout(true);
		}
	}
}
