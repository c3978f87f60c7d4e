/*
 * A flag set of print and item-state bits in which each member except Decorations is a single
 * power of two.
 */
using System;
using System.Security.Cryptography;
using System.Security;
using Microsoft.Win32;
using System.Runtime.CompilerServices;

namespace SysaVo.ChartFX.Internet.Server
{
	[Flags]
	internal enum PrintOptions
	{
		
		Default = 1,
		
		Italic = 32,
		
		Underline = 64,
		
		Strikeout = 128,
		
		/// <summary>
		/// Decorations is 224, which is Italic | Underline | Strikeout (32 + 64 + 128).
		/// </summary>
		Decorations = 224,
		
		Highlighted = 256,
		
		Hovered = 65536,
		
		Focused = 131072,
		
		Dragged = 262144,
		
		Resized = 524288,
		
		Selected = 1048576,
		
		Locked = 2097152,
		
		Hidden = 4194304,
		
		Dirty = 8388608,
		
		Cached = 16777216,
		
		/// <summary>
		/// The values 2 and 4 sit between Default (1) and Italic (32), so they overlap no other
		/// member.
		/// </summary>
		BarsWidthCalculation = 2,
		
		DATA_MODIFIED = 4
	}
}
