// Stand-in for the app-rater plug-in (TBE.Rater): a rater not yet shown, recording the calls it was given.
using System.Collections.Generic;

namespace TBE.Rater.Standard
{
	public class StandardRaterBase<T> where T : StandardRaterBase<T>, new()
	{
		static T instance;

		public readonly List<string> Recorded = new List<string>();

		public static T Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new T();
				}
				return instance;
			}
		}

		public bool CanShow(string eventName)
		{
			Recorded.Add("CanShow(" + eventName + ")");
			return true;
		}

		public void Show(string eventName)
		{
			Recorded.Add("Show(" + eventName + ")");
		}
	}
}

namespace TBE.Rater.Example
{
	public class StandardRater : TBE.Rater.Standard.StandardRaterBase<StandardRater>
	{
	}
}
