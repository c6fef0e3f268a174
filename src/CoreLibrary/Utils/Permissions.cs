/*
 * Checks runtime permissions for an activity, and for any that are missing it starts a request
 * with the PermissionRequest value as the request code. When Android says a rationale is due, a
 * snackbar with the explanation is shown first. A true result means everything is already granted.
 * A false result means the user's answer, if any, arrives later through the activity's permission
 * result callback under that code. The storage and location helpers fix the permission, code and
 * reason text for the single-permission path.
 */
using System;
using System.Collections.Generic;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Support.Design.Widget;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Views;
using Fragment = Android.App.Fragment;

namespace CoreLibrary.Utils
{
    public static class Permissions
    {
        public static bool CheckAndRequestStoragePermission(Activity context)
        {
            return CheckAndRequestPermission(context, Manifest.Permission.WriteExternalStorage, PermissionRequest.Storage, context.GetText(Resource.String.Permission_Storage_RequestReason));
        }
        
        public static bool CheckStoragePermission(Activity context)
        {
            return CheckPermission(context, Manifest.Permission.WriteExternalStorage);
        }
        
        public static bool CheckAndRequestAccessLocationPermission(Activity context)
        {
            return CheckAndRequestPermission(context, Manifest.Permission.AccessCoarseLocation, PermissionRequest.BluetoothDevice, context.GetText(Resource.String.Permission_Location_RequestReason));
        }

        public static bool CheckAccessLocationPermission(Activity context)
        {
            return CheckPermission(context, Manifest.Permission.AccessCoarseLocation);
        }
        
        public static bool CheckPermission(Activity context, string permission)
        {
            // A null activity counts as not granted and requests nothing.
            if (context == null)
            {
                return false;
            }
            
            return ContextCompat.CheckSelfPermission(context, permission) == Permission.Granted;
        }

        public static bool CheckAndRequestPermission(Activity context, string permission, PermissionRequest code, string explanation = "")
        {
            if (context == null)
            {
                return false;
            }
            
            String[] permissions = new String[] {permission};
            
            if (ContextCompat.CheckSelfPermission(context, permission) == Permission.Granted)
            {
                return true;
            }
            
            // Android returns true here when the user has denied the permission before without
            // choosing never to ask again.
            if (ActivityCompat.ShouldShowRequestPermissionRationale(context, permission))
            {
                // In the rationale case with no explanation text, no request is started and the
                // method just returns false.
                if (!string.IsNullOrEmpty(explanation))
                {
                    // The request waits until the user taps OK; the snackbar stays until then
                    // because its length is indefinite.
                    Snackbar.Make(context.Window.DecorView.RootView, explanation, Snackbar.LengthIndefinite).SetAction("OK", v => {
                        ActivityCompat.RequestPermissions(context, permissions, (int) code);
                    }).Show();
                }

                return false;
            }
            else
            {
                // Without a rationale the system dialog is requested at once, and the method still
                // returns false because the result comes asynchronously.
                ActivityCompat.RequestPermissions(context, permissions, (int) code);
            }
            
            return false;
        }

        public static bool CheckAndRequestMultiplePermissions(Activity context, string[] permissions, PermissionRequest code, string explanation = "")
        {
            // An empty permission array returns false, not true.
            if (context == null || permissions.Length == 0)
            {
                return false;
            }
            
            List<String> permissionsNeeded = new List<String>();
            
            // Only permissions not yet granted are collected, so the request never re-asks for
            // ones the app already holds.
            foreach (string permission in permissions)
            {
                if (ContextCompat.CheckSelfPermission(context, permission) != Permission.Granted)
                {
                    permissionsNeeded.Add(permission);
                }
            }
            
            if (permissionsNeeded.Count > 0)
            {
                bool shouldShowMessage = false;

                // A rationale due for any one missing permission is enough to show the explanation
                // for the whole group.
                foreach (string permission in permissionsNeeded)
                {
                    if (ActivityCompat.ShouldShowRequestPermissionRationale(context, permission))
                    {
                        shouldShowMessage = true;
                        break;
                    }
                }
                
                if (shouldShowMessage && !string.IsNullOrEmpty(explanation))
                {
                    Snackbar.Make(context.Window.DecorView.RootView, explanation, Snackbar.LengthIndefinite).SetAction("OK", v => {
                        // The lambda captures permissionsNeeded, so tapping OK requests the same
                        // missing set that was collected above.
                        ActivityCompat.RequestPermissions(context, permissionsNeeded.ToArray(), (int) code);
                    }).Show();
                
                    return false;
                }
                else
                {
                    // Also reached when a rationale is due but the explanation is empty, so the
                    // group is requested with no message.
                    ActivityCompat.RequestPermissions(context, permissionsNeeded.ToArray(), (int) code);
                }

                return false;
            }

            // Reached only when every listed permission is already granted.
            return true;
        }
    }
}
