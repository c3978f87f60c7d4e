/*
 * The text formatting contract: FormatText takes a type and a text, returns a string, and may
 * change the RenderFlags passed by reference.
 */
using System;
using Microsoft.Win32;

namespace SysaVo.ChartFX.Base
{
	internal interface ITextProvider
	{
		
		string FormatText(Type type, string text, ref RenderFlags flags);
	}
}
