/*
 * Builds a '?'-delimited identity string for the current machine or web host and checks it against
 * the identity stored in a license key. GetMachineId chains WMI queries through DoManagement,
 * which appends attributes via DoAttribute and lets an optional row handler skip rows or return a
 * value. The empty field that follows the network adapter group lets CheckLicenseMatch split both
 * strings into an unordered adapter group and ordered remaining fields.
 */
using System;
using System.Web;		// for HttpContext
using System.Text;						// for StringBuilder
using System.Globalization;
using System.Management;	// for WMI

namespace SysaVo.ChartFX.Base
{
    internal struct SystemFingerprint
	{
		enum WmiQueryFlags
		{
			None = 0,
			FirstOnly = 1,
			Trim = 2
		}
		delegate void WmiRowHandler(WmiRowEventArgs e);
		class WmiRowEventArgs : EventArgs
		{
			internal ManagementObject Row;
			internal bool Skip;
			internal object Result;
		}

		/// <summary>
		/// Without FirstOnly the loop stops after the first accepted row. With FirstOnly every
		/// accepted row is appended and one extra '?' closes the group, so adapters A and B give
		/// "A?B??".
		/// </summary>
		static object DoManagement(string p_classStr, string attr1, string attr2, StringBuilder sb, WmiQueryFlags doFlags, WmiRowHandler p_handler)
		{
            // Create a ManagementObjectSearcher object associated with the desired class
			ManagementObjectSearcher searcher = new ManagementObjectSearcher(@"root\cimv2", p_classStr);
			WmiRowEventArgs evArgs = null;
			if(p_handler != null)
				evArgs = new WmiRowEventArgs();
			
			foreach(ManagementObject mObj in searcher.Get())
			{
				if(p_handler != null)
				{
					evArgs.Row = mObj;
					p_handler(evArgs);
					if(evArgs.Skip)
						continue;
				}

				DoAttribute(mObj, attr1, sb, doFlags);
				if(attr2 != null)
					DoAttribute(mObj, attr2, sb, doFlags);
				if((doFlags & WmiQueryFlags.FirstOnly) == 0)
					break;
			}
			if((doFlags & WmiQueryFlags.FirstOnly) != 0)
				sb.Append("?");
			searcher.Dispose();
			if(p_handler != null)
				return evArgs.Result;
			return null;
		}

		static void DoAttribute(ManagementObject p_mObj, string p_attr, StringBuilder p_sb, WmiQueryFlags p_doFlags)
		{
			try 
			{
				// concatenate the first attribute
				string val = (string) p_mObj[p_attr];
                if ((p_doFlags & WmiQueryFlags.Trim) != 0)
					val = val.Trim();
				p_sb.Append(val);
			}
			catch{}
			// The separator is appended even when the read fails, so a missing or non-string
			// attribute leaves an empty field and later fields keep their positions.
			p_sb.Append("?");
		}

		static void HandleNetAdapters(WmiRowEventArgs p_e)
		{
			string mfr, mac;
			try
			{
				mfr = (string) p_e.Row["Manufacturer"];
				mac = (string) p_e.Row["MACAddress"];
			}
			catch{
				p_e.Skip = true;
				return;
			}

			// Skips rows lacking a manufacturer or MAC address, and adapters whose manufacturer
			// starts with the prefix tested here.
			p_e.Skip = mfr == null || mfr.Length == 0 || mac == null || mac.Length == 0 || mfr.StartsWith("VMware");
		}

		static void HandleOperatingSystem(WmiRowEventArgs p_e)
		{
			try 
			{
				p_e.Result = (string) p_e.Row["WindowsDirectory"];
			}
			catch{}
		}
		
		internal static void AppendHostInfo(StringBuilder p_sb)
		{
			HttpContext context = HttpContext.Current;

			// hostname
			string mc = context.Request.Url.Host;	// this should take care of 'www.'

			string dn = mc;
			// strip last token of machine name
			int nIndex = mc.LastIndexOf('.');
			if(nIndex != -1) 
			{
				int nIndex2 = mc.LastIndexOf('.', nIndex - 1);
				nIndex = nIndex2;
				nIndex++;
				dn = mc.Substring(nIndex);
			}

			p_sb.AppendFormat("{0}?{1}?", context.Server.MachineName, dn);
		}

		internal static string GetWebHostId()
		{
			StringBuilder sb = new StringBuilder();

			try
			{
				// The empty second field acts as the separator, so the machine name and domain are
				// compared by position.
				sb.Append("W??");

				AppendHostInfo(sb);
            }
			catch
			{
				return null;
			}

			return sb.ToString();
		}

        internal static string GetMachineId()
        {
            StringBuilder sb = new StringBuilder();
            string WinDir = null;

            try
            {
                DoManagement("select MACAddress,Manufacturer from win32_networkadapter where Manufacturer<>'Microsoft'", "MACAddress", null, sb, WmiQueryFlags.FirstOnly, new WmiRowHandler(HandleNetAdapters));
                DoManagement("select Manufacturer,Model from win32_computersystem", "Manufacturer", "Model", sb, WmiQueryFlags.Trim, null);
				// WindowsDirectory's first two characters, such as C:, select the fixed disk
				// (DriveType 3) whose volume serial ends the string.
				WinDir = (string) DoManagement("select WindowsDirectory,SerialNumber,InstallDate from win32_operatingsystem", "SerialNumber", "InstallDate", sb, WmiQueryFlags.None, new WmiRowHandler(HandleOperatingSystem));

				if(WinDir != null)
				{
					string query = string.Format(CultureInfo.CurrentCulture, "select VolumeSerialNumber from win32_logicaldisk where DriveType=3 and Name='{0}{1}'", WinDir[0], WinDir[1]);
					DoManagement(query, "VolumeSerialNumber", null, sb, WmiQueryFlags.None, null);
				}
            }
            catch
            {
                return null;
            }

            return sb.ToString();
        }

        internal static bool CheckLicenseMatch(RenderFlags p_flags, string keyInput, ref RenderFlags p_error)
		{
			string dataInput;
			if((p_flags & RenderFlags.WebHostLicense) != 0)
				dataInput = GetWebHostId();
			else
				dataInput = GetMachineId();

			// If no identity can be built, the check passes unless RequireFingerprint is set.
			if(dataInput == null)
				return (p_flags & RenderFlags.RequireFingerprint) == 0;

            if (dataInput == keyInput)
                return true;

			string[] keys = keyInput.Split(new char[]{'?'});
			string[] datas = dataInput.Split(new char[]{'?'});

			int nKeys = keys.Length - 1;

			if(keys[nKeys] != String.Empty)
				nKeys ++;

			int nDatas = datas.Length - 1;

			if(datas[nDatas] != String.Empty) // If the last string contains characters add one for future TOKEN++ calculations
				nDatas ++;

			int FirstIPKey = 0;
			int FirstIPData = 0;
			int i = 0;
			for(i=0;i<nKeys;i++)
			{
				if(keys[i] == String.Empty)
				{
					FirstIPKey = i;
					break;
				}
			}
			for(i=0;i<nDatas;i++)
			{
				if(datas[i] == String.Empty)
				{
					FirstIPData = i;
					break;
				}
			}
			// For machine licenses, a single token shared by the two adapter groups is enough,
			// whatever its position.
			for(i=0;i<FirstIPKey && (p_flags & RenderFlags.WebHostLicense) == 0;i++)
			{
				string parsedData = keys[i];
                for (int j = 0; j < FirstIPData; j++)
                {
                    if (parsedData == datas[j])
                    {
                        return true;
                    }
				}
			}
			
			int ret = 1;
			// Fields after the separator are compared pairwise without regard to case until either
			// list ends. A mismatch at 1-based position n ORs n << 20 into p_error, so a differing
			// first field adds 1 << 20.
			for(i=FirstIPKey+1, FirstIPData +=1;i<nKeys && FirstIPData < nDatas; i++, FirstIPData++, ret++)
			{
				if(System.String.Compare(keys[i], datas[FirstIPData], true) != 0)
				{
					p_error = p_error | (RenderFlags) (ret << 20);
					return false;
				}
			}
			return true;
		}
	}
}
