namespace SysaVo.ChartFX.Base
{
	// IAdornment.Draw returns AdornmentFlags; RenderHelpers tests it under this name
	internal static class AdornmentTreatment
	{
		internal const AdornmentFlag Default = AdornmentFlag.Default;
	}
}
