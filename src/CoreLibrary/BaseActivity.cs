/*
 * Base for the app's activities. It wraps the context so Calligraphy applies a default font, logs
 * each lifecycle step, and owns one non-cancelable spinner dialog. The dialog is built in
 * OnCreate, reused by ShowLoading and HideLoading, and dismissed in OnDestroy.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.App;
using Calligraphy;
using CoreLibrary.Utils;

namespace CoreLibrary {

	public abstract class BaseActivity : AppCompatActivity {
		private ProgressDialog _loader;

        #region init
		/// <summary>
		/// Subclasses override this to pick another file name under the fonts asset folder.
		/// </summary>
		protected virtual string DefaultFont { get { return "Arial.ttf"; } }

		protected override void OnCreate(Bundle bundle) {
            base.OnCreate(bundle);
			Log.Debug(Class + " - OnCreate");
			//init calligraphy
			CalligraphyConfig.InitDefault(new CalligraphyConfig.Builder()
							.SetDefaultFontPath(String.Format("fonts/{0}", DefaultFont))
							.SetFontAttrId(Resource.Attribute.fontPath)
							.Build());
            InitLoader();
		}

        /// <summary>
        /// Wrapping the base context lets Calligraphy hook layout inflation and apply the
        /// configured font path.
        /// </summary>
        protected override void AttachBaseContext(global::Android.Content.Context newBase) {
            base.AttachBaseContext(CalligraphyContextWrapper.Wrap(newBase));
        }

		protected override void OnStart() {
            base.OnStart();
			Log.Debug(Class + " - OnStart");
		}

        protected override void OnResume() {
            base.OnResume();
			Log.Debug(Class + " - OnResume");
        }

        protected override void OnPause() {
			Log.Debug(Class + " - OnPause");
            base.OnPause();
        }

        protected override void OnStop() {
			Log.Debug(Class + " - OnStop");
            base.OnStop();
        }

		protected override void OnDestroy() {
			Log.Debug(Class + " - OnDestroy");
			// The null-conditional covers a loader that HideLoading's error path has dropped.
			_loader?.Dismiss();
			base.OnDestroy();
		}
        #endregion

        #region Loader
        public void ShowLoading(string message = null) {
            if (IsFinishing)
                return;

			if (_loader == null) {
				//on handle kill case recreate the loader
				InitLoader();
			}

            // A null or empty message keeps the text already set; HideLoading resets it to empty.
            if (!string.IsNullOrEmpty(message)) {
                _loader.SetMessage(message);
            }

			_loader.Show();
		}

        public void HideLoading() {
            if (IsFinishing)
                return;

            if (_loader == null) {
                return;
            }

			// If hiding throws IllegalArgumentException, the dialog reference is dropped, and the
			// next ShowLoading builds a new one.
			try {
				_loader.SetMessage("");
				_loader.Hide();
			}
			catch (Java.Lang.IllegalArgumentException ex) {
				_loader = null;
				Log.Error(ex.Message);
			}
		}

        private void InitLoader() {
            _loader = new ProgressDialog(this);
            _loader.SetProgressStyle(ProgressDialogStyle.Spinner);
            _loader.SetCancelable(false);
            _loader.SetCanceledOnTouchOutside(false);
            _loader.SetMessage("");
            _loader.Indeterminate = true;
        }
        #endregion
    }
}
