namespace SysaVo.ChartFX.Internet.Server
{
	using System;
	using System.IO;

	public sealed class PersonalizedEventArgs :  EventArgs
	{
		private PersonalizedAction m_action;
		private MemoryStream m_stream;
		/// <summary>
		/// An empty args throws IndexOutOfRangeException at the first character.
		/// </summary>
		internal PersonalizedEventArgs(string args)
		{
			// The first character picks the action. For S, the Base64 payload starts at index 2,
			// after the letter and one separator. Load and Reset leave Stream null, and an unknown
			// letter leaves Action at its default.
			switch (args[0])
			{
				case 'S':
					m_action = PersonalizedAction.Save;
					string sBase64Encoded = args.Substring(2);
					byte[] buffer = Convert.FromBase64String(sBase64Encoded);
					// The stream over the decoded bytes is not writable.
					m_stream = new MemoryStream(buffer, false);
					break;
				case 'L':
					m_action = PersonalizedAction.Load;
					break;
				case 'R':
					m_action = PersonalizedAction.Reset;
					break;
			}

		}

		/// <summary>
		/// Return the action to personalize.
		/// </summary>
		public PersonalizedAction Action
		{
			get
			{
				return  m_action;
			}
		}

		/// <summary>
		/// Return the stream to use for the personalization action.
		/// </summary>
		public Stream Stream
		{
			get
			{
				return  m_stream;
			}
		}
	}
}
