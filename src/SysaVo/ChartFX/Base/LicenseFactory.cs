using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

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
			Hashtable fields = ReadKey(key);
			if (fields == null)
				return new LicenseInfo(key, null, RenderFlags.Success, RenderFlags.BadKey);
			RenderFlags flags = RenderFlags.Success;
			string expires = (string)fields["Expires"], fingerprint = (string)fields["Fingerprint"];
			if (fields["Flags"] != null)
				flags = (RenderFlags)int.Parse((string)fields["Flags"], CultureInfo.InvariantCulture) & (RenderFlags.Properties | RenderFlags.WebHostLicense | RenderFlags.RequireFingerprint);
			status = RenderFlags.Success;
			if (expires != null && DateTime.Today > DateTime.ParseExact(expires, "yyyy-MM-dd", CultureInfo.InvariantCulture))
				status = RenderFlags.Expired;
			else if (fingerprint != null && !SystemFingerprint.CheckLicenseMatch(flags, fingerprint, ref status) && status == RenderFlags.Success)
				status = RenderFlags.RequireFingerprint;	// bound to a machine whose id cannot be read
			LicenseInfo info = new LicenseInfo(key, (string)fields["Serial"], flags, status);
			info.aoz = (string)fields["Edition"];
			if (status == RenderFlags.Success && context != null && context.UsageMode == LicenseUsageMode.Designtime)
				context.SetSavedLicenseKey(type, key);
			return info;
		}

		// The maker's RSA public key (exponent 65537); the private key that signs licence keys is not part of this code.
		private const string PublicModulus = "t2V0ureZXMegp1LgTy3v2C904GJw/MIe5/0iWfSNmbIJCo+F1V8S3wHq2ET6C6Tp/voAME+irFEElFGz8uHwmo6fEX0fE3ibHIWpt/EYoQQnohpTZloMDu8JcuvqxAx+3akqLlfvsJUxcpap5WOC5TqgEnWYgowZmXgJEeKy4Tpu7AIWOCv1x6NAd50QLpqO+HwQdvCF5nUovOqVXfWYLixpcHCXo0QAZaou1wWrkZGkSReFtrIem/QZnMCDy44kV7pvl7RSf4kZXtFiGqVVUcSlXuyj8HgD0wn+aKNNd4bvq/FPJM3VpG8P6IKlm3sbGCJhmCXK+H4dRRsQiextZQ==";
		private const string SignatureField = "Signature=";

		/// <summary>
		/// The fields of a licence key, or null when its signature does not verify. A key is lines "Name=value"
		/// (Serial, Expires as yyyy-MM-dd, Flags, Fingerprint, Edition), then "Signature=" and the base64 RSA
		/// PKCS#1 SHA-256 signature of the lines before it joined with "\n".
		/// </summary>
		private static Hashtable ReadKey(string key)
		{
			string[] lines = key.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
			int last = lines.Length - 1;
			if (last < 1 || !lines[last].StartsWith(SignatureField, StringComparison.Ordinal))
				return null;
			try
			{
				byte[] signature = Convert.FromBase64String(lines[last].Substring(SignatureField.Length));
				RSAParameters publicKey = new RSAParameters();
				publicKey.Modulus = Convert.FromBase64String(PublicModulus);
				publicKey.Exponent = new byte[] { 1, 0, 1 };
				using (RSA rsa = RSA.Create())
				{
					rsa.ImportParameters(publicKey);
					if (!rsa.VerifyData(Encoding.UTF8.GetBytes(string.Join("\n", lines, 0, last)), signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1))
						return null;
				}
			}
			catch (FormatException)
			{
				return null;
			}
			catch (CryptographicException)
			{
				return null;
			}
			Hashtable fields = new Hashtable();
			for (int i = 0; i < last; i++)
			{
				int eq = lines[i].IndexOf('=');
				if (eq > 0)
					fields[lines[i].Substring(0, eq)] = lines[i].Substring(eq + 1);
			}
			return fields;
		}
	}
}
