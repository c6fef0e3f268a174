/*
 * Guards a developer flag behind a typed code. Creating the screen clears
 * EVROLIN.AppSettings.IsDeveloperEnabled. Only an exact match of the field text sets the flag
 * again and finishes with Ok and an empty intent. A wrong entry shows an error on the field and
 * keeps the screen open. Leaving any other way reports Canceled and keeps the flag false. The
 * keyboard's Done action goes through the same button handler.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using System;

namespace GaugeMonitor
{
    [Activity(
        Name = "com.gaugemonitor.CodeScreenActivity",
        Label = "@string/App.CodeScreen",
        ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.Locale | ConfigChanges.KeyboardHidden)]
    public class CodeScreenActivity : ResultActivity
    {
        private Android.Support.V7.Widget.Toolbar _toolbar;

        private AppCompatEditText _codeField;
        private Button _actionBtn;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.ActivityCodeScreen);

            // Create your application here
            SetResult(Android.App.Result.Canceled);

            // //////////////////////
            // Support toolbar

            _toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(_toolbar);
            _toolbar.NavigationClick += (s, e) => OnBackPressed();

            // The flag is cleared each time the activity is created, so developer mode stays off
            // unless this visit ends in a correct entry.
            EVROLIN.AppSettings.IsDeveloperEnabled = false;

            _actionBtn = FindViewById<Button>(Resource.Id.action_btn);
            _actionBtn.Click += BtnOnClick;

            _codeField = FindViewById<AppCompatEditText>(Resource.Id.edit_txt);
            _codeField.EditorAction += CodeFieldOnEditorAction;
        }

        private void CodeFieldOnEditorAction(object sender, TextView.EditorActionEventArgs editorActionEventArgs)
        {
            if (editorActionEventArgs.ActionId == ImeAction.Done)
            {
                // PerformClick raises the button's Click event, so BtnOnClick runs and the code
                // check stays in one place.
                _actionBtn.PerformClick();
            }
        }

        private void BtnOnClick(object sender, EventArgs eventArgs)
        {
            // This is an exact, case-sensitive string comparison with no trimming, so any extra
            // spaces make the entry fail.
            if (_codeField.Text == "1234")
            {
                EVROLIN.AppSettings.IsDeveloperEnabled = true;
                // The returned intent carries no extras; the Ok result alone signals success.
                Intent data = new Intent();
                SetResult(Android.App.Result.Ok, data);

                Finish();
            }
            else
            {
                // The error shows on the field itself, and the result stays Canceled.
                _codeField.Error = GetText(Resource.String.IncorrectCode);
            }
        }
    }
}
