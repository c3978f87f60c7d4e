/*
 * Base for read-only property descriptors of any component type: resetting is refused, and both
 * SetValue and ResetValue do nothing. Subclasses still supply GetValue and PropertyType.
 */
using System;
using System.ComponentModel;

namespace SysaVo.ChartFX.Base
{
	public abstract class BasicDescriptor : PropertyDescriptor
	{
		protected BasicDescriptor(string name) : base(name, null)
		{
		}

		public override Type ComponentType
		{
			get { return typeof(object); }
		}

		public override bool IsReadOnly
		{
			get { return true; }
		}

		public override bool CanResetValue(object component)
		{
			return false;
		}

		public override void ResetValue(object component)
		{
		}

		public override void SetValue(object component, object value)
		{
		}

		/// <summary>
		/// Never serialized, so no value gets written for it.
		/// </summary>
		public override bool ShouldSerializeValue(object component)
		{
			return false;
		}
	}
}
