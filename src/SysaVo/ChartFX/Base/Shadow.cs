namespace SysaVo.ChartFX.Base
{
	public enum Shadow
	{
		None = 0,

		Simple = 1,

		Realistic = 2	// Renderer3D lights the faces when the mode is neither None nor Simple
	}
}
