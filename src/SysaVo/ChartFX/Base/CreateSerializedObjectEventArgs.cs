/*
 * Type is fixed at construction; Object starts null, and a handler may set the instance to use.
 */
using System;

namespace SysaVo.ChartFX.Base
{
	public class CreateSerializedObjectEventArgs : EventArgs
	{
		private Type type;
		private object obj;

		public CreateSerializedObjectEventArgs(Type type)
		{
			this.type = type;
		}

		public Type Type
		{
			get { return type; }
		}

		public object Object
		{
			get { return obj; }
			set { obj = value; }
		}
	}
}
