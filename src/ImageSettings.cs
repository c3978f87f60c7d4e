/*
 * Holds image output settings as plain fields behind IImageSettings properties, with no validation
 * or side effects.
 */
namespace SysaVo.ChartFX.Internet.Server {
	using SysaVo.ChartFX;
	using SysaVo.ChartFX.Base;

  	internal class ImageSettings : IImageSettings {

		public ImageSettings() {
  		}

		/// <summary>
		/// obj is not used. Only width and height are stored; the other settings keep their
		/// defaults.
		/// </summary>
		public ImageSettings(object obj, int width, int height) {
			this.width = width;
			this.height = height;
		}

		public int Quality {
			set { quality = value; }
			get { return quality; }
		}

		public bool Sizeable {
			set { sizeable = value; }
			get { return sizeable; }
		}

		#region Methods

		public int Dpi {
			set { xDpi = value; }
			get { return xDpi; }
		}

		/// <summary>
		/// Margin is stored in the field yDpi, while Dpi uses xDpi.
		/// </summary>
		public int Margin {
			set { yDpi = value; }
			get { return yDpi; }
		}

		public int Width {
			set { width = value; }
			get { return width; }
		}

		public int Height {
			set { height = value; }
			get { return height; }
		}

		public string TagAttributes {
			set { imageAttrs = value; }
			get { return imageAttrs; }
		}

		/// <summary>
		/// Always false; there is no setter.
		/// </summary>
		public bool Interactive {
			get { return false; }
		}

		public SysaVo.ChartFX.Base.ImageToolTipStyle ToolTips	{
			set { toolTipsStyle = value; }
			get { return toolTipsStyle; }
		}

		#endregion


		private int quality;
		private bool sizeable;
		private int xDpi;
		private int yDpi;
		private int width;
		private int height;
		private string imageAttrs;
		private SysaVo.ChartFX.Base.ImageToolTipStyle toolTipsStyle;
	}
}
