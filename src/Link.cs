using System;
using System.ComponentModel;

using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Internet.Server
{
	/// <summary>
	/// The hyperlink of a chart element: its URL and target, or a postback to the page.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public sealed class Link : ILink, IPersistable
	{
		private string url;
		private string target;
		private bool handlePostbackEvent;
		private object owner;
		private IDisplayInfo display;

		/// <summary>
		/// Creates a link that belongs to no element yet.
		/// </summary>
		public Link()
		{
		}

		internal Link(object owner, IDisplayInfo display, bool handlePostbackEvent)
		{
			Attach(owner, display);
			this.handlePostbackEvent = handlePostbackEvent;
		}

		internal void Attach(object owner, IDisplayInfo display)
		{
			this.owner = owner;
			this.display = display;
		}

		/// <summary>
		/// The URL the element links to.
		/// </summary>
		[DefaultValue(null), NotifyParentProperty(true)]
		public string Url
		{
			get { return url; }
			set { url = value; }
		}

		/// <summary>
		/// The frame or window the URL opens in.
		/// </summary>
		[DefaultValue(null), NotifyParentProperty(true)]
		public string Target
		{
			get { return target; }
			set { target = value; }
		}

		/// <summary>
		/// When set, a click on the element posts the page back instead of following the URL.
		/// </summary>
		[DefaultValue(false), NotifyParentProperty(true)]
		public bool HandlePostbackEvent
		{
			get { return handlePostbackEvent; }
			set { handlePostbackEvent = value; }
		}

		string ILink.FinalUrl
		{
			get
			{
				// A postback URL is used only when the display is a ChartDisplayInfo and the owner
				// is found in its chart's collection. Otherwise the plain Url is returned, which
				// may be null.
				ChartDisplayInfo chartDisplay = display as ChartDisplayInfo;
				if (handlePostbackEvent && chartDisplay != null)
				{
					string args = PostBackArgs(chartDisplay.OwnerChart);
					if (args != null)
						return chartDisplay.GetPostBackURL(args);
				}
				return url;
			}
		}

		// what the click on the owner posts back, as MouseEventArgsX reads it: "T,n", "S,n", "C,n" (points: ChartCore.GetPointLinkUrl)
		private string PostBackArgs(ChartCore chart)
		{
			// An owner that is not, or no longer, in its collection keeps -1, and FinalUrl falls
			// back to the plain URL.
			int index = -1;
			char kind = '\0';
			if (owner is Title && chart.m_Titles != null)
			{
				kind = 'T';
				index = chart.m_Titles.IndexOf((Title)owner);
			}
			else if (owner is Stripe && chart.m_Stripes != null)
			{
				kind = 'S';
				index = chart.m_Stripes.IndexOf((Stripe)owner);
			}
			else if (owner is ConstantLine && chart.m_ConstantLines != null)
			{
				kind = 'C';
				index = chart.m_ConstantLines.IndexOf((ConstantLine)owner);
			}
			if (index < 0)
				return null;
			// Formatted with the chart's WF. For example, the third stripe gives "S,2".
			return string.Format(chart.WF, "{0},{1}", kind, index);
		}

		bool ILink.Reload
		{
			get { return false; }
		}

		void IPersistable.Serialize(bool saving, IPersistBase persist)
		{
			// Only URL, Target and Postback persist; owner and display come from Attach.
			persist.Serialize("URL", ref url, null);
			persist.Serialize("Target", ref target, null);
			persist.Serialize("Postback", ref handlePostbackEvent, false);
		}
	}
}
