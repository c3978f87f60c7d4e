using System;
using System.Collections.Generic;
using System.Drawing;

namespace SysaVo.ChartFX.Base
{
	/// <summary>
	/// A list of labels by index (of a point, a series or an axis step); indexes that were never set have no label.
	/// </summary>
	public class LabelList : ILabelList
	{
		/// <summary>
		/// Indexes never set hold null. Count only grows on a set, and only Clear or loading
		/// shrinks it.
		/// </summary>
		private readonly List<string> labels = new List<string>();
		private IDisplayInfo display;
		private bool category;

		/// <summary>
		/// Creates a list whose changes are reported to <paramref name="display"/> (may be null);
		/// <paramref name="bCategory"/> marks the labels of the categories (one per point).
		/// </summary>
		internal LabelList(IDisplayInfo display, bool bCategory)
		{
			this.display = display;
			this.category = bCategory;
		}

		/// <summary>
		/// An empty list that nobody fills.
		/// </summary>
		internal static ILabelList CreateEmpty()
		{
			return new LabelList(null, false);
		}

		/// <summary>
		/// The label at the index, or null when it has none.
		/// </summary>
		public string this[int index]
		{
			get
			{
				// Reads below zero or past the end give null rather than throwing, so callers may
				// ask for any point.
				if (index < 0 || index >= labels.Count)
					return null;
				return labels[index];
			}
			set
			{
				if (index < 0)
					throw new ArgumentOutOfRangeException("index");
				// Setting index 5 on an empty list pads indexes 0 to 4 with null, so Count becomes
				// 6; setting null still grows the list.
				while (labels.Count <= index)
					labels.Add(null);
				labels[index] = value;
				// Every set reports a margin change, even when the label is the same as before.
				Changed();
			}
		}

		/// <summary>
		/// One more than the highest index that has been set.
		/// </summary>
		public int Count
		{
			get { return labels.Count; }
		}

		/// <summary>
		/// Removes every label.
		/// </summary>
		public void Clear()
		{
			// Clearing an empty list reports nothing, so it asks for no new margins.
			if (labels.Count == 0)
				return;
			labels.Clear();
			Changed();
		}

		internal bool IsCategory
		{
			get { return category; }
		}

		/// <summary>
		/// The size of the widest and of the tallest label in the font; with bAll, an index without a label
		/// still counts one line of text. bAny tells whether any label has text.
		/// </summary>
		public Size GetTextExtent(IGraphicsEx gx, Font font, bool bAll, out bool bAny)
		{
			bAny = false;
			int width = 0, height = 0;
			foreach (string s in labels)
			{
				SizeF sz;
				if (s == null || s.Length == 0)
				{
					if (!bAll)
						continue;
					// An unlabelled index counts one line's height, measured on "X", but no width.
					sz = gx.MeasureString("X", font);
					sz.Width = 0;
				}
				else
				{
					bAny = true;
					sz = gx.MeasureString(s, font);
				}
				// Sizes are rounded up: a width of 12.2 reserves 13 pixels.
				width = Math.Max(width, (int)Math.Ceiling(sz.Width));
				height = Math.Max(height, (int)Math.Ceiling(sz.Height));
			}
			return new Size(width, height);
		}

		/// <summary>
		/// Writes the labels as an array by index (indexes without a label left out), beside the data they name;
		/// reading puts back what the array holds, none when it is absent.
		/// </summary>
		internal void Serialize(bool saving, IPersistBase persist, string name)
		{
			// When loading, nothing is passed in, and the persist returns the stored array or
			// null.
			string[] values = (string[])persist.Serialize(name, saving ? labels.ToArray() : null, null, ObjFlags.IndexedCollection);
			if (saving)
				return;
			labels.Clear();
			if (values != null)
				labels.AddRange(values);
			// A change is reported after loading even when nothing was stored, since the old
			// labels are gone.
			Changed();
		}

		/// <summary>
		/// Only redirects later change reports; attaching reports nothing itself.
		/// </summary>
		internal void Attach(IDisplayInfo display)
		{
			this.display = display;
		}

		private void Changed()
		{
			if (display != null)
				display.UpdateMargin(SetPropFlag.AllMargins | SetPropFlag.LABELS | (category ? SetPropFlag.POINTS : SetPropFlag.None));
		}
	}
}
