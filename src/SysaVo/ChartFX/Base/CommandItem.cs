namespace SysaVo.ChartFX.Base
{
	/// <summary>
	/// A command of the chart's command bar: its ID and whether it is checked and enabled.
	/// </summary>
	public class CommandItem
	{
		readonly CommandBar owner;
		readonly int id;
		bool isChecked;
		bool enabled = true;

		internal CommandItem(CommandBar owner, int id)
		{
			this.owner = owner;
			this.id = id;
		}

		/// <summary>
		/// The command's ID.
		/// </summary>
		public int ID
		{
			get { return id; }
		}

		/// <summary>
		/// The command shows as checked.
		/// </summary>
		public bool Checked
		{
			get { return isChecked; }
			set
			{
				if (isChecked != value)
				{
					isChecked = value;
					owner.OnCommandChanged();
				}
			}
		}

		/// <summary>
		/// The command can be chosen.
		/// </summary>
		public bool Enabled
		{
			get { return enabled; }
			set
			{
				if (enabled != value)
				{
					enabled = value;
					owner.OnCommandChanged();
				}
			}
		}
	}
}
