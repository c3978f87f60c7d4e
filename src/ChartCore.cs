using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Web.UI.WebControls;

using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Internet.Server
{
	/// <summary>
	/// The chart engine: data, axes, layout, painting and persistence.
	/// </summary>
	public partial class ChartCore : WebControl, IContainerX
	{
		/// <summary>
		/// The resources that ship with the library: the strings and the images.
		/// </summary>
		internal static readonly ResourceSet Resources = new ChartResourceSet(typeof(ChartCore).Assembly);

		internal CultureInfo WF = CultureInfo.CurrentCulture;
		internal ImgMap m_ImageMapFlags;
		internal LicenseInfo WL;

		public ChartCore()
		{
			InitDisplayInfo();
			InitData();
			InitAxes();
			InitDisplay();
			InitElements();
			InitGalleries();
			InitAttributes();
			ResetToDefaults();
		}

		/// <summary>
		/// The culture the chart formats its numbers and dates with.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CultureInfo Culture
		{
			get { return WF; }
			set { WF = value != null ? value : CultureInfo.CurrentCulture; OnSetProp(SetPropFlag.AllScales | SetPropFlag.REFRESH); }
		}

		internal bool IsDesignMode
		{
			get { return Site != null && Site.DesignMode; }
		}

		/// <summary>
		/// The text of a resource string: a tooltip mask or a message.
		/// </summary>
		internal string ic(string key)
		{
			return Resources.GetString(key, true);
		}

		/// <summary>
		/// Records a change: the layout is computed again before the next picture, and the margins of the
		/// sides the change names are measured again.
		/// </summary>
		internal void OnSetProp(SetPropFlag flags)
		{
			// Changes made before WP exists, as during construction, are dropped, since nothing
			// can be pending yet.
			if (WP == null)
				return;
			// A Margin change that names no side marks every side; otherwise only the named sides
			// are added to the pending set.
			if ((flags & (SetPropFlag.AllMargins | SetPropFlag.Margin)) != 0)
				WP.PendingSetProps |= ((flags & SetPropFlag.AllMargins) != 0) ? (flags & SetPropFlag.AllMargins) : SetPropFlag.AllMargins;
			// A change made only of Repaint or VolatileProp leaves the layout valid; any other
			// flag forces it to be computed again.
			if ((flags & ~(SetPropFlag.Repaint | SetPropFlag.VolatileProp)) != 0)
				WP.m_dwFlags |= ScaleFlags.LogInvalid;
		}

		/// <summary>
		/// The kind of notification is not looked at: every notification counts as a data change on
		/// all scales.
		/// </summary>
		internal void OnSetProp(NOTIFY notify)
		{
			OnSetProp(SetPropFlag.DATA | SetPropFlag.AllScales);
		}

		/// <summary>
		/// Paints the whole chart, frame and client, into gx over a picture of the given size.
		/// </summary>
		internal void Paint(IGraphicsEx gx, System.Drawing.Size size)
		{
			// a DevStudio edition (its licence's settings name the product) shows the promo in the chart's place
			if (WL != null && WL.aoz != null && WL.aoz.IndexOf("DSN=") != -1 && !WL.Exporting && !(XH.BackAdornmentObject is DevStudioLogo))
				new DevStudioLogo(this).Attach();
			System.Drawing.Rectangle rc = new System.Drawing.Rectangle(0, 0, size.Width, size.Height);
			XH.ClientBounds = rc;
			// the background and the docked bars, then the border and the client
			XH.RenderFrame(gx, ref rc, (PaintBar)36);
		}

		/// <summary>
		/// The chart painted into an image at ExportSize, for a preview inside the page.
		/// </summary>
		internal System.Drawing.Image ExportImage(object reference)
		{
			// The 32-bit ARGB format keeps the chart's transparency.
			return ExportPicture(System.Drawing.Imaging.PixelFormat.Format32bppArgb);
		}

		/// <summary>
		/// The same picture without transparency, when the first one fails.
		/// </summary>
		internal System.Drawing.Image ExportOpaqueImage(object reference)
		{
			return ExportPicture(System.Drawing.Imaging.PixelFormat.Format24bppRgb);
		}

		// paints at ExportSize, then lays the frame out again at its own size: the export may run inside a paint
		private System.Drawing.Image ExportPicture(System.Drawing.Imaging.PixelFormat format)
		{
			// Paint overwrites ClientBounds with the export size, so the on-screen bounds are
			// saved here and put back after painting.
			System.Drawing.Rectangle bounds = XH.ClientBounds;
			System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(ExportSize.Width, ExportSize.Height, format);
			try
			{
				using (IGraphicsEx gx = new GraphicsEx(System.Drawing.Graphics.FromImage(bitmap)))
				{
					Paint(gx, ExportSize);
					XH.ClientBounds = bounds;
					// The layout is computed again at the saved bounds so that the next on-screen
					// paint does not use the export size.
					XH.RecalcLayout(gx, (LayoutFlag)3);
				}
			}
			catch
			{
				// The bitmap is disposed only on failure; on success it goes to the caller.
				bitmap.Dispose();
				throw;
			}
			return bitmap;
		}

		/// <summary>
		/// All .png images and every entry of each .resources file go into one table; a later entry
		/// with an equal key replaces an earlier one.
		/// </summary>
		sealed class ChartResourceSet : ResourceSet
		{
			internal ChartResourceSet(Assembly assembly)
			{
				foreach (string name in assembly.GetManifestResourceNames())
				{
					if (name.EndsWith(".png", StringComparison.OrdinalIgnoreCase))
						Table[name] = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream(name));
					else if (name.EndsWith(".resources", StringComparison.OrdinalIgnoreCase))
					{
						using (ResourceReader reader = new ResourceReader(assembly.GetManifestResourceStream(name)))
						{
							foreach (System.Collections.DictionaryEntry entry in reader)
								Table[entry.Key] = entry.Value;
						}
					}
				}
			}
		}
	}
}
