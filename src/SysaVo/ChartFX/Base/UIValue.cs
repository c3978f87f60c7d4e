namespace SysaVo.ChartFX.Base
{
	public enum UIValue
	{
		Color = 1,

		Link = 2,	// DevStudioLogo answers its link for (UIValue)2

		Url = 2,	// the image map and ProcessUrlEventArgs ask Link or Url; objects answer one of these names

		OBJECT_LINK = 2,

		OwnerObject = 2,

		EventOwner = 2,

		TextColor = 3,

		FontColor = 4,

		SeriesIndex = 5,

		SerIndex = 5,	// == SeriesIndex: PointUIObject answers SerIndex, ProcessUrlEventArgs asks SeriesIndex

		PointIndex = 6,

		CatIndex = 6	// == PointIndex
	}
}
