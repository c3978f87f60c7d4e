using System.ComponentModel;

namespace SysaVo.ChartFX.Base
{
	/// <summary>
	/// The licence a chart runs under: its key, its status and the edition's settings.
	/// </summary>
	internal sealed class LicenseInfo : License
	{
		internal RenderFlags m_validation;
		internal RenderFlags ExpirationEvent;
		// the edition's settings, "KEY=value;..."
		internal string aoz;
		private string key;
		private string serial;
		private int exports;

		internal LicenseInfo(string key, string serial, RenderFlags validation, RenderFlags expirationEvent)
		{
			this.key = key;
			this.serial = serial;
			m_validation = validation;
			ExpirationEvent = expirationEvent;
		}

		public override string LicenseKey
		{
			get { return key; }
		}

		/// <summary>
		/// True while the chart renders itself into an image for another element of the page (a preview).
		/// </summary>
		internal bool Exporting
		{
			get { return exports > 0; }
		}

		/// <summary>
		/// False when the licence is bad or has expired: the chart shows the licence message instead of itself.
		/// </summary>
		internal bool AllowsChart
		{
			get { return ExpirationEvent == RenderFlags.Success || ExpirationEvent == RenderFlags.Warning || ExpirationEvent == RenderFlags.Trial; }
		}

		/// <summary>
		/// The serial number that the watermark prints.
		/// </summary>
		internal string N2()
		{
			return serial;
		}

		internal void N1()
		{
			exports++;
		}

		internal void N0()
		{
			if (exports > 0)
				exports--;
		}

		public override void Dispose()
		{
		}
	}
}
