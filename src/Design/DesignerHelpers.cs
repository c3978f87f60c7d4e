/*
 * Static helpers for design time: loading the designer assembly and creating objects from it,
 * reading install and wizard settings from the registry, describing an assembly as a query string,
 * launching a URL and rebuilding property descriptors. BuildAssemblyQueryString combines
 * ExtractBetween over the assembly's full name with GetFileVersionString, which finds the matching
 * DLL through GetInstallFilePath.
 */
namespace SysaVo.ChartFX.Internet.Server.Design
{
using System;
using System.IO;
using System.Text;
using System.Drawing.Text;
using System.Configuration.Assemblies;
using System.Reflection;
using System.Diagnostics;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using System.Web;
using Microsoft.Win32;
using SysaVo.ChartFX.Base;
using SysaVo.ChartFX.Borders;

struct DesignerHelpers
{
	const string sDesignerAssembly			= "ChartFX.Designer";

	internal const double MaxDoubleValue			= double.MaxValue;

	private static Assembly m_asmDesigner;

	public static object CreateDesignerInstance(string sName)
	{
		try
		{
			// The loaded assembly must match this assembly's version and is cached. If loading
			// throws, the call returns null and the field stays null, so the next call tries
			// again.
			if (m_asmDesigner == null)
			{
				AssemblyName asn = new AssemblyName();
				asn.Name = sDesignerAssembly;
				asn.Version = (typeof(DesignerHelpers).Assembly.GetName().Version);
				m_asmDesigner = Assembly.Load(asn);
			}

			if (m_asmDesigner == null)
				return null;

			string sType = "SysaVo.ChartFX.Designer." + sName;
			return m_asmDesigner.CreateInstance(sType);
		}
		catch{}
		return null;
	}

	public static string GetInstallFilePath(string sFilename, bool bAsUri)
	{
		RegistryKey rk = Registry.LocalMachine.OpenSubKey(ChartInfo.RegistryPath);
		// A missing key gives an empty string, a missing or non-string PathName returns sFilename
		// unchanged, and an empty PathName returns an empty string.
		if (rk == null)
			return string.Empty;
		object value = rk.GetValue("PathName");
		string sValue = sFilename;
		if (value != null && value is string)
		{
			sValue = (string)value;
			if (sValue.Length != 0)
			{
                string s = Path.Combine(Path.Combine(sValue,"bin"),sFilename);
				if (bAsUri)
				{
					sValue = "file:///" + s.Replace("\\", "/");
				}
				else
				{
					sValue = s;
				}
			}
		}
		rk.Close();
		return sValue;
	}
	
	internal static string ExtractBetween(string sTheString, string sSearch, char cEnd)
	{
		int nPos;
        if (sSearch == null)
        {
            nPos = 0;
        }
        else
        {
		    nPos = sTheString.IndexOf(sSearch);
		    if (nPos == -1)
			    return string.Empty;
		    nPos += sSearch.Length;
        }
		int nEnd = sTheString.IndexOf(cEnd, nPos);
		if (nEnd == -1)
			return sTheString.Substring(nPos);
		return sTheString.Substring(nPos, nEnd-nPos);
	}

	internal static string GetFileVersionString(Assembly asm, string sName)
	{
		string sVersion;
		try
		{
			string sPath;
			FileVersionInfo fvi;

			// Any failure lands in the catch and returns an empty version, including a missing
			// registry key that leaves ".dll" as the whole path.
			sPath = GetInstallFilePath(sName, false);
			sPath += ".dll";
			fvi = FileVersionInfo.GetVersionInfo(sPath);
			sVersion = string.Format("{0}.{1}.{2}.{3}", fvi.FileMajorPart, fvi.FileMinorPart, fvi.FileBuildPart, fvi.FilePrivatePart);
		}
		catch
		{
			sVersion = "";
		}
		return sVersion;
	}
	
	/// <summary>
	/// create the assembly/version GET string
	/// </summary>
	/// <param name="obControl">Control whose assembly is described, or null for this assembly.</param>
	/// <returns>string</returns>
	internal static string BuildAssemblyQueryString(object obControl)
	{
		Assembly asm;
		if (obControl == null)
			asm = Assembly.GetExecutingAssembly();
		else
			asm = obControl.GetType().Assembly;
		StringBuilder sb = new StringBuilder();
		string sFullName = asm.FullName;				

		// The result has the form Assembly=name&AssemblyVersion=x&Version=y, where y may be empty.
		string sAssembly = ExtractBetween(sFullName, null, ',');
		sb.Append("Assembly=");
		sb.Append(sAssembly);

		sb.Append("&AssemblyVersion=");
		sb.Append(ExtractBetween(sFullName, "Version=", ','));

		sb.Append("&Version=");
		sb.Append(GetFileVersionString(asm, sAssembly));
		return sb.ToString();
	}
	
	internal static void OpenUrl(string sFile)
	{		
		Process p = new Process();
		p.StartInfo.FileName = sFile;
		// Shell execution lets the system's default handler open the URL, and disposing the
		// Process releases only the handle.
		p.StartInfo.UseShellExecute = true;
		p.Start();
		p.Dispose();
	}

	/// <summary>
	/// Replaces a property descriptor in the dictionary with one created for the given object.
	/// </summary>
	public static void ReplacePropertyDescriptor(object objChart, IDictionary d, string sName, Attribute[] rgAttributes, bool bSaveAttributes, string sMethodName)
	{
		PropertyDescriptor pd = (PropertyDescriptor)d[sName];
		Attribute[] attribs;
		// Get the prop name for this
		Type tObject = objChart.GetType();
		if (sMethodName == null)
			sMethodName = sName;
		PropertyInfo pi = tObject.GetProperty(sMethodName);
		// With bSaveAttributes, the existing descriptor's attributes come first and rgAttributes
		// are appended; otherwise only the attributes declared on the property are used. In the
		// first case d must hold sName. The type must have a public property named sMethodName,
		// and the new descriptor is still stored under sName.
		if (bSaveAttributes)
		{
			int nCount = rgAttributes == null ? 0 : rgAttributes.Length;
			AttributeCollection ac = pd.Attributes;
			int nCount2 = ac.Count;
            attribs = new Attribute[nCount + nCount2];
			ac.CopyTo(attribs, 0);
            if(nCount != 0)
				rgAttributes.CopyTo(attribs, nCount2);
		}
		else
		{
			object [] attribObjs = pi.GetCustomAttributes(false);
			attribs = new Attribute[attribObjs.Length];
			attribObjs.CopyTo(attribs,0);
		}
		pd = TypeDescriptor.CreateProperty(objChart.GetType(), sMethodName, pi.PropertyType, attribs);
		d[sName] = pd;
	}

	/// <summary>
	/// whether or not to show the wizard
	/// </summary>
	public static bool ShouldShowWizard()
	{
		bool showWizard = true;
		
		// Read the reg key, and determine whether to show the wizard
		RegistryKey rk = Registry.LocalMachine.OpenSubKey(ChartInfo.RegistryPath);
		if (rk == null)
			return showWizard;
		object showWizObj = rk.GetValue("ShowWizard");
		// Only the string "0" turns the wizard off; any other value or type leaves it on.
		if (showWizObj != null && showWizObj is string)
		{
			if ((string)showWizObj == "0")
				showWizard = false;
		}
		rk.Close();
		return showWizard;
	}
}
}
