using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using A1207Shared;
using CoreLibrary;

namespace GaugeMonitor.Fragments.Calibration
{
  /// <summary>
  /// Runs device calibration from a button press and walks the user through request, confirmation
  /// and result, giving up after a fixed wait at each stage.
  /// </summary>
  public class CalibrationFragment : Fragment
  {
    /// <summary>
    /// Seconds allowed for each of the two waiting stages before an error toast is shown.
    /// </summary>
    private const int MAX_WAIT_TIME = 15; // if doesn't respond in X sec, send error
    /// <summary>
    /// With 15 s and 100 ms per check, each stage polls the service at most about 150 times.
    /// </summary>
    private const int WAIT_PER_CHECK = 100; // when waiting for calibration, sleep for this number of ms

    private CalibrationActivity _activity;
    private TextView _msg;
    private Button _btn;

    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
    {
      var view = inflater.Inflate(Resource.Layout.fragment_calibration, container, false);

      _btn = view.FindViewById<Button>(Resource.Id.btn_start_calibration);
      _btn.Click += BtnOnClick;
      _msg = view.FindViewById<TextView>(Resource.Id.tv_msg_hard_mode);
      _activity = Activity as CalibrationActivity;

      ResetViews();

      return view;
    }

    private void ResetViews()
    {
      _btn.Visibility = ViewStates.Visible;
      _btn.Enabled = true;
      _msg.Text = GetText(Resource.String.msg_ready_to_calibrate);
    }

    /// <summary>
    /// Runs on a thread-pool thread, so every view change is posted back through RunOnUiThread,
    /// and dropped once the user has left the screen and the fragment has no activity.
    /// </summary>
    private void PerformCalibration(Object state)
    {
      // make sure service is connected
      if (!MainApplication.IsServiceConnected)
      {
        // Returns without any message, enabling the start button again so the user can try again.
        Activity?.RunOnUiThread(ResetViews);
        return;
      }

      // perform the actual calibration
      var dt = DateTime.Now;
      MainApplication.Service.DoCalibration();

      // wait until done
      var requestInTime = true;
      Activity?.RunOnUiThread(() =>
      {
        _btn.Visibility = ViewStates.Invisible;
        _activity.ShowLoading(GetText(Resource.String.msg_calibrating));
      });
      // Blocks this worker thread until the service reports Waiting or the time limit passes.
      while (MainApplication.Service.CalibrationState != CalibrationStatus.Waiting)
      {
        var diff = DateTime.Now - dt;
        if (diff.TotalSeconds > MAX_WAIT_TIME)
        {
          requestInTime = false;
          break;
        }

        System.Threading.Thread.Sleep(WAIT_PER_CHECK);
      }
      Activity?.RunOnUiThread(() =>
      {
        _activity.HideLoading();
      });

      if (!requestInTime)
      {
        Activity?.RunOnUiThread(() =>
        {
          ResetViews();
          Toast.MakeText(Activity, Resource.String.msg_calibration_request_error, ToastLength.Short).Show();
        });
        return;
      }

      // now it's waiting for input from operator to be confirmed or something, initiate calibration confirm
      var confirmInTime = true;
      // The clock restarts so the confirmation stage gets its own full time limit.
      dt = DateTime.Now;
      Activity?.RunOnUiThread(() =>
      {
        _msg.Text = GetText(Resource.String.msg_confirm_calibration);
      });
      while (MainApplication.Service.CalibrationState == CalibrationStatus.Waiting)
      {
        var diff = DateTime.Now - dt;
        if (diff.TotalSeconds > MAX_WAIT_TIME)
        {
          confirmInTime = false;
          break;
        }

        System.Threading.Thread.Sleep(WAIT_PER_CHECK);
      }

      if (!confirmInTime)
      {
        Activity?.RunOnUiThread(() =>
        {
          ResetViews();
          Toast.MakeText(Activity, Resource.String.msg_calibration_confirm_error, ToastLength.Short).Show();
        });
        return;
      }

      // start confirming, check result
      if (MainApplication.Service.CalibrationState == CalibrationStatus.Ok)
      {
        Activity?.RunOnUiThread(() =>
        {
          _activity.CalibrationComplete();
        });
      }
      else if (MainApplication.Service.CalibrationState == CalibrationStatus.Failed)
      {
        Activity?.RunOnUiThread(() =>
        {
          ResetViews();
          Toast.MakeText(Activity, Resource.String.msg_calibration_failed, ToastLength.Short).Show();
        });
      }
    }

    private void BtnOnClick(object sender, EventArgs eventArgs)
    {
      // Sets the prompt back to its starting text before the background run begins, and takes
      // no second tap until the run ends.
      ResetViews();
      _btn.Enabled = false;

      // perform calibration on separate thread
      System.Threading.ThreadPool.QueueUserWorkItem(PerformCalibration, this);
    }
  }
}
