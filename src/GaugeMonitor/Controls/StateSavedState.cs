/*
 * Parcelable view state that adds a StateButton's Checked flag and State value, as an int, to the
 * base saved state. WriteToParcel writes State and then Checked, and the parcel constructor must
 * read them back in that same order. The exported CREATOR lets Android rebuild the object through
 * StateSavedStateCreator.
 */
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Preferences;

using Java.Interop;
using Java.Lang;

namespace GaugeMonitor.Controls
{
    public class StateSavedState : Preference.BaseSavedState
    {
        public bool Checked { get; set; }
        public int State { get; set; }

        public StateSavedState(IParcelable superState)
            : base(superState) { }

        private StateSavedState(Parcel parcel)
            : base(parcel)
        {
            State = parcel.ReadInt();
            // Checked was written with WriteValue, so it comes back as a boxed value and is cast.
            Checked = (bool)parcel.ReadValue(null);
        }

        public override void WriteToParcel(Parcel dest, [GeneratedEnum] ParcelableWriteFlags flags)
        {
            base.WriteToParcel(dest, flags);
            dest.WriteInt(State);
            dest.WriteValue(Checked);
        }

        /// <summary>
        /// Android looks up a static CREATOR field on Parcelable classes, and ExportField exposes
        /// this method's result as that field.
        /// </summary>
        [ExportField("CREATOR")]
        public static StateSavedStateCreator InitializeCreator()
        {
            return new StateSavedStateCreator();
        }

        public class StateSavedStateCreator : Object, IParcelableCreator
        {
            public Object CreateFromParcel(Parcel source)
            {
                return new StateSavedState(source);
            }

            public Object[] NewArray(int size)
            {
                return new StateSavedState[size];
            }
        }
    }
}
