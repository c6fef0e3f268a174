/*
 * Custom Android application class; its only member is the handle constructor the runtime calls.
 */
using System;
using Android.App;
using Android.Runtime;
using CoreLibrary.Utils;

namespace CoreLibrary {

    public class Application : global::Android.App.Application
    {
        public Application(IntPtr handle, JniHandleOwnership transfer)
          : base(handle, transfer)
        {
        }
    }
}
