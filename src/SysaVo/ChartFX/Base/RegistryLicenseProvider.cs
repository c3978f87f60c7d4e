/*
 * Supplies license keys to the component licensing framework and caches a single LicenseInfo for
 * the whole process. GetLicense decides when that cache must be rebuilt through LicenseFactory,
 * which calls back into FormatText for the raw key text. FormatText first reads a registry subkey
 * under HKEY_CLASSES_ROOT named from the type's GUID. If that subkey is absent it reads a license
 * file beside the application binaries, and it reports each failure through the ref flag.
 */
using System;
using System.IO;
using System.Text;
using Microsoft.Win32;
using System.ComponentModel;
using System.Security;
using System.Web;

using SysaVo.ChartFX.Internet.Server;
using SysaVo.ChartFX.Internet;

namespace SysaVo.ChartFX.Base
{
	public sealed class RegistryLicenseProvider : LicenseProvider, ITextProvider
	{
		//special license
		internal static LicenseInfo CachedLicense;

		/// <summary>
		/// The cache is rebuilt when it is empty, when a design-time request meets a cached license
		/// whose validation has the Properties flag, or at run time when the cached expiration
		/// state is neither Success nor Warning. Otherwise a design-time request only stores the
		/// cached key in the context.
		/// </summary>
		public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
		{
			if ((CachedLicense == null) || (((((CachedLicense.m_validation & RenderFlags.Properties) != 0) && (context.UsageMode == LicenseUsageMode.Designtime))))) 
			{
				// first time getting license- look in registry
				CachedLicense = LicenseFactory.GetLicense(context, type, instance, allowExceptions, this);
			}
			else if((context != null) && (context.UsageMode == LicenseUsageMode.Designtime))
				context.SetSavedLicenseKey(type, CachedLicense.LicenseKey);
			else if(((CachedLicense != null) && (CachedLicense.ExpirationEvent != RenderFlags.Success) && (CachedLicense.ExpirationEvent != RenderFlags.Warning)))
			{
				// license is not OK- see if there is a bad file in the project
				CachedLicense = LicenseFactory.GetLicense(context, type, instance, allowExceptions, this);
			}
			return CachedLicense;
		}

		/// <summary>
		/// Returns the lines after the first blank line, up to the next blank line or end of file,
		/// joined with CRLF. Returns null when the file is absent or that block is empty, and
		/// swallows any read exception.
		/// </summary>
		string ReadLicenseFromFile(string p_path)
		{
			if(!File.Exists(p_path))
				return null;

			StreamReader file = null;
			string key = null;
			try
			{
				file = File.OpenText(p_path);

                //skip anything before the "\r\n\r\n"
                do
                {
                    key = file.ReadLine();

                } while (key.Length != 0);

                StringBuilder strb = new StringBuilder();
                strb.Append(file.ReadLine());

                while (true)
                {
                    string nextLine = file.ReadLine();
                    if (nextLine == null || nextLine.Length == 0)
                        break;
                    strb.Append("\r\n");
                    strb.Append(nextLine);
                }

                key = strb.ToString();
			}
			catch{}
			finally
			{
				if(file != null)
					file.Close();
			}
			if(key != null && key.Length != 0)
				return key;
			return null;
		}

		string ITextProvider.FormatText(Type t, string context, ref RenderFlags p_expirationEvent)
		{
			// grab the assembly's GUID
			string keyName = @"Licenses\" + LicenseFactory.GetGUIDIDforType(t, "License.txt");
                	
			RegistryKey key = null;
			// An optional context names a further subkey below the GUID key.
			if(context != null)
                keyName = keyName + @"\" + context ;

			try 
			{
				key = Registry.ClassesRoot.OpenSubKey(keyName);
			}
			catch(Exception e) 
			{
				if(e is SecurityException)
					p_expirationEvent = RenderFlags.RegistryDenied;
				else
					p_expirationEvent = RenderFlags.RegistryMissing;
				return null;
			}
			
			// A missing subkey is not an error: the ChartFX.Internet.Lic file in the application
			// binary folder is tried first, and Trial is reported only if that yields nothing.
			if(key == null) 
			{
                //try file
                string serverRootDir = RenderHelpers.GetAppBinaryPath();
                if (serverRootDir != null)
                {
                        
                    string fileName = Path.Combine(serverRootDir, "ChartFX.Internet.Lic");

                    string licenseKey = ReadLicenseFromFile(fileName);

                    if (licenseKey != null)
                        return licenseKey;
                }

                //no key found
                p_expirationEvent = RenderFlags.Trial;
                return null;
            }
			// get the license
			string value;
			try 
			{
				// The license text is the key's default unnamed value. If that value is absent the
				// state is Expired, and if it is not a string the cast fails and the state is
				// BadKey.
				value = (string) key.GetValue(null);
				key.Close();
				if(value == null)
					p_expirationEvent = RenderFlags.Expired;
				return value;
			}
			catch 
			{
				p_expirationEvent = RenderFlags.BadKey;
				return null;
			}
		}
	}
}
