namespace SysaVo.ChartFX.Base
{
	// m_dwTypeProp is a TypeProp; ChartData tests it under this name
	internal static class TypeFlags
	{
		internal const TypeProp Positioning = TypeProp.Positioning;
	}
}
