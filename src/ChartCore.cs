using System;
using System.Reflection;
using System.Resources;
using System.Web.UI.WebControls;

using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Internet.Server
{
	/// <summary>
	/// The chart engine: data, axes, layout, painting and persistence.
	/// </summary>
	public class ChartCore : WebControl, IContainerX
	{
		/// <summary>
		/// The resources that ship with the library: the strings and the images.
		/// </summary>
		internal static readonly ResourceSet WN = new ChartResourceSet(typeof(ChartCore).Assembly);

		sealed class ChartResourceSet : ResourceSet
		{
			internal ChartResourceSet(Assembly assembly)
			{
				foreach (string name in assembly.GetManifestResourceNames())
				{
					if (name.EndsWith(".png", StringComparison.OrdinalIgnoreCase))
						Table[name] = System.Drawing.Image.FromStream(assembly.GetManifestResourceStream(name));
				}
			}
		}
	}
}
