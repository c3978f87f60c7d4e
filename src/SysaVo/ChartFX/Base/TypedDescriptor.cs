/*
 * Descriptor whose property type is fixed at construction; PropertyType returns that stored Type.
 */
using System;

namespace SysaVo.ChartFX.Base
{
	public abstract class TypedDescriptor : BasicDescriptor
	{
		protected Type m_type;

		protected TypedDescriptor(string name, Type type) : base(name)
		{
			m_type = type;
		}

		public override Type PropertyType
		{
			get { return m_type; }
		}
	}
}
