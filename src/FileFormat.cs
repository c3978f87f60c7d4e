/*
 * Values come from declaration order, with Binary as 0 and External as 8, so inserting a member
 * renumbers every member after it.
 */
using System.Security;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using Microsoft.Win32;

namespace SysaVo.ChartFX.Internet.Server
{
	public enum FileFormat
	{
		Binary,
		BinaryTemplate,
		XML,
		Text,
		Bitmap,
		Metafile,
		Jpeg,
		Png,
		External
	}
}
