/*
 * Property description attribute whose Dictionary is kept in a static field, so every instance
 * shares one dictionary and setting it through any instance replaces it for all.
 */
namespace SysaVo.ChartFX.Internet.Server.Design
{
using System;
using System.Drawing.Text;
using System.ComponentModel.Design;
using SysaVo.ChartFX.Base;

[AttributeUsage(AttributeTargets.Property)]
public class EldevexDescriptionAttribute : EldevexDescriptionBaseAttribute
{
	public EldevexDescriptionAttribute(string s) : base (s) {}
	static System.Collections.Specialized.StringDictionary  _Dictionary;
	public override System.Collections.Specialized.StringDictionary Dictionary
	{
		set {_Dictionary = value;}
		get {return _Dictionary;}
	}
}
}
