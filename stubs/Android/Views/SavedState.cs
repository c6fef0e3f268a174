// Stand-in for Android.Views.AbsSavedState: the state a view saves, chained to its parent class's.
using Android.OS;

namespace Android.Views
{
	public abstract class AbsSavedState : Java.Lang.Object, IParcelable
	{
		protected AbsSavedState(IParcelable superState)
		{
			SuperState = superState;
		}

		/// <summary>
		/// The parcel is ignored, so SuperState stays null; Android reads it back from the parcel.
		/// </summary>
		protected AbsSavedState(Parcel source)
		{
		}

		public IParcelable SuperState { get; }

		public virtual int DescribeContents() => 0;

		public virtual void WriteToParcel(Parcel dest, ParcelableWriteFlags flags)
		{
		}
	}

	public partial class View
	{
		public class BaseSavedState : AbsSavedState
		{
			public BaseSavedState(IParcelable superState) : base(superState)
			{
			}

			public BaseSavedState(Parcel source) : base(source)
			{
			}
		}
	}
}
