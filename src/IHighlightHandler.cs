/*
 * An internal callback contract whose implementers receive highlight notifications through
 * OnHighlight, with a sender and a HighlightEventArgs.
 */
using System.Security.Cryptography;
using System.Security;
using Microsoft.Win32;
using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Internet.Server
{
	internal interface IHighlightHandler
	{
		
		void OnHighlight(object sender, HighlightEventArgs e) ;
	}
}
