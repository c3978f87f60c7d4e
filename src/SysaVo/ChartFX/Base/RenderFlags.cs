/*
 * Int values under two overlapping naming schemes, Option1 to Option41 and a licence group from
 * Success on; since there is no [Flags], ToString prints a plain number for combined values.
 */
using System.Runtime.CompilerServices;
using System.Reflection.Emit;
using Microsoft.Win32;

namespace SysaVo.ChartFX.Base
{
	internal enum RenderFlags
	{
		
		Option1 = 1,
		
		Option2 = 2,
		
		Option3 = 4,
		
		Option4 = 8,
		
		Option5 = 16,
		
		Option6 = 32,
		
		Option7 = 64,
		
		Option8 = 128,
		
		Option9 = 256,
		
		Option10 = 512,
		
		Option11 = 1024,
		
		Option12 = 2048,
		
		Option13 = 4096,
		
		Option14 = 8192,
		
		Option15 = 16384,
		
		Option16 = 32768,
		
		Option17 = 65536,
		
		Option18 = 131072,
		
		Option19 = 262144,
		
		Option20 = 524288,
		
		Option21 = 1048576,
		
		/// <summary>
		/// Option22 is bit 30, apart from Option23 to Option28, which take bits 24 to 29.
		/// </summary>
		Option22 = 1073741824,
		
		Option23 = 16777216,
		
		Option24 = 33554432,
		
		Option25 = 67108864,
		
		Option26 = 134217728,
		
		Option27 = 268435456,
		
		Option28 = 536870912,
		
		/// <summary>
		/// Option21, Option29 and Option30 are all 1 &lt;&lt; 20; from Option31 on, the values run
		/// 2 &lt;&lt; 20 to 12 &lt;&lt; 20 (Option32 = 3 × 1048576), and each is read back as
		/// (value &gt;&gt; 20) &amp; 0xF.
		/// </summary>
		Option29 = 1048576,
		
		Option30 = 1048576,
		
		Option31 = 2097152,
		
		Option32 = 3145728,
		
		Option33 = 4194304,
		
		Option34 = 5242880,
		
		Option35 = 6291456,
		
		Option36 = 7340032,
		
		Option37 = 8388608,
		
		Option38 = 9437184,
		
		Option39 = 10485760,
		
		Option40 = 11534336,
		
		Option41 = 12582912,
		
		/// <summary>
		/// Success is zero, so a status with none of the bits below set equals Success.
		/// </summary>
		Success = 0,
		
		Properties = 1,	// licence key flags
		
		WebHostLicense = 2,
		
		RequireFingerprint = 4,
		
		Warning = 16,	// licence events
		
		Trial = 32,
		
		RegistryDenied = 64,
		
		RegistryMissing = 128,
		
		LerLenFees = 256,	// errors that GetLicenseStatus reports; bits 20 to 23 carry SystemFingerprint's mismatch index
		
		LerStatus_r = 512,
		
		LerInvalidLic = 1024,
		
		Expired = 512,	// == LerStatus_r
		
		BadKey = 1024	// == LerInvalidLic
	}
}
