/*
 * Description attribute whose text is a lookup key: a subclass's Dictionary maps the key to
 * display text, and the key itself shows when nothing maps.
 */
using System;
using System.ComponentModel;
using System.Collections.Specialized;

namespace SysaVo.ChartFX.Base
{
	public abstract class EldevexDescriptionBaseAttribute : DescriptionAttribute
	{
		protected EldevexDescriptionBaseAttribute(string key) : base(key)
		{
		}

		public virtual StringDictionary Dictionary
		{
			// Returning null here makes Description fall back to the key.
			get { return null; }
			set { }
		}

		public override string Description
		{
			get
			{
				StringDictionary dictionary = Dictionary;
				string text = dictionary != null ? dictionary[DescriptionValue] : null;
				return text != null ? text : DescriptionValue;
			}
		}
	}
}
