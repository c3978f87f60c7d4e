/*
 * Marker attribute for properties; it carries no data.
 */
namespace SysaVo.ChartFX.Internet.Server.Design
{
using System;

[AttributeUsage(AttributeTargets.Property)]
public sealed class NoDocCollectionAttribute : Attribute
{
	public NoDocCollectionAttribute()
	{
	}
}
}
