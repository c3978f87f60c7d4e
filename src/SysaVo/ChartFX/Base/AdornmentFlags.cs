namespace SysaVo.ChartFX.Base
{
	// The type of IAdornment.Flags and of IAdornment.Draw's result. BaseFrame declares
	// its bits as constants of AdornmentFlag, and a constant needs an enum type, so the
	// bits live in the enum AdornmentFlag and this type carries them: it converts to
	// and from AdornmentFlag and from int, and '&' with an AdornmentFlag gives one.
	public struct AdornmentFlags
	{
		private readonly AdornmentFlag value;

		private AdornmentFlags(AdornmentFlag value)
		{
			this.value = value;
		}

		public static implicit operator AdornmentFlags(AdornmentFlag value)
		{
			return new AdornmentFlags(value);
		}

		public static implicit operator AdornmentFlag(AdornmentFlags flags)
		{
			return flags.value;
		}

		public static implicit operator AdornmentFlags(int value)
		{
			return new AdornmentFlags((AdornmentFlag)value);
		}

		public static explicit operator int(AdornmentFlags flags)
		{
			return (int)flags.value;
		}

		public static AdornmentFlag operator &(AdornmentFlags flags, AdornmentFlag mask)
		{
			return flags.value & mask;
		}

		public static AdornmentFlags operator |(AdornmentFlags flags, AdornmentFlag bits)
		{
			return new AdornmentFlags(flags.value | bits);
		}

		public static AdornmentFlags operator ~(AdornmentFlags flags)
		{
			return new AdornmentFlags(~flags.value);
		}

		public static bool operator ==(AdornmentFlags a, AdornmentFlags b)
		{
			return a.value == b.value;
		}

		public static bool operator !=(AdornmentFlags a, AdornmentFlags b)
		{
			return a.value != b.value;
		}

		public override bool Equals(object obj)
		{
			return obj is AdornmentFlags && ((AdornmentFlags)obj).value == value;
		}

		public override int GetHashCode()
		{
			return (int)value;
		}

		public override string ToString()
		{
			return value.ToString();
		}
	}
}
