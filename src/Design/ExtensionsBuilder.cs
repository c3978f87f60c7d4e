using System;
using System.Collections;
using System.Reflection;

using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.WebControls;

namespace SysaVo.ChartFX.Internet.Server.Design
{
	#region ExtensionsBuilder
	/// <summary>
	/// Resolves child tags of Extensions, which are full type names written by PersistExtensions,
	/// to types.
	/// </summary>
	public sealed class ExtensionsBuilder : ControlBuilder
	{
		#region Public Interface
		public override System.Type GetChildControlType(String sTag, IDictionary attributes)
		{
			//grab the assembly that the main object is in
			Assembly assembly;

			//allocate an object for the dictionary
			Object assemblyName = attributes ["AssemblyName"];
			// An AssemblyName attribute selects the assembly to search; otherwise this assembly is
			// searched.
			if (assemblyName != null)
			{
				// allocate an object in the dictionary with name AssemblyName
				assembly = Assembly.Load ((string) assemblyName);
			}
			else
			{
				assembly = Assembly.GetExecutingAssembly ();
			}

			//get the type
			System.Type type = assembly.GetType (sTag, false, /*caseinsensitive*/ true);
			if (type != null)
			{
				return type;
			}

			//if we didn't find a type with that name - try to do it explicitly
			string lowerTag = sTag.ToLower();
			if (lowerTag == "sysavo.chartfx.base.defaultborder")
				return typeof (SysaVo.ChartFX.Base.DefaultBorder);
			if (lowerTag == "sysavo.chartfx.borders.imageborder")
				return typeof (SysaVo.ChartFX.Borders.ImageBorder);
			if (lowerTag == "sysavo.chartfx.borders.gradientbackground")
				return typeof (SysaVo.ChartFX.Borders.GradientBackground);
			
			//else return the default behavior
			return base.GetChildControlType (sTag, attributes);
		}
		#endregion
	}
	#endregion
}
