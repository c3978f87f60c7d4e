using System;
using System.ComponentModel;

namespace SysaVo.ChartFX.Base
{
	/// <summary>
	/// Finds a control's licence key and decides the licence it runs under.
	/// </summary>
	internal static class LicenseFactory
	{
		internal const string TrialSerial = "Trial";

		/// <summary>
		/// The id under which the type's licence key is registered (HKCR\Licenses\id).
		/// </summary>
		internal static string GetGUIDIDforType(Type type, string name)
		{
			return type.GUID.ToString("B").ToUpperInvariant();
		}

		internal static LicenseInfo GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions, RegistryLicenseProvider provider)
		{
			RenderFlags status = RenderFlags.Success;
			string key = null;
			if (context != null)
				key = context.GetSavedLicenseKey(type, null);
			if (key == null)
				key = ((ITextProvider)provider).FormatText(type, null, ref status);
			if (key == null)
			{
				// no key could be read: the chart runs as a trial, unless the key that is there has expired or is bad
				if (status == RenderFlags.Success || status == RenderFlags.RegistryMissing || status == RenderFlags.RegistryDenied)
					status = RenderFlags.Trial;
				return new LicenseInfo(null, TrialSerial, RenderFlags.Success, status);
			}
			throw new NotImplementedException("licence key check: J17");
		}
	}
}
