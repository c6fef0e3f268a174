/*
 * Wraps the app's default shared preferences in static typed getters and setters, and each call
 * fetches the preferences again from Application.Context. Numbers can be kept natively as float or
 * as text, and any object as JSON text, so a key must be read with the getter that matches how it
 * was written. Android's typed getters throw when the stored value has another type. Every write
 * goes through an editor and Apply, which updates the in-memory values at once and saves to disk
 * in the background.
 */
using Android.App;
using Android.Content;
using Android.Support.V7.Preferences;
using EVROLIN.Utils;

namespace CoreLibrary
{
    public class Settings
    {
        public static bool GetBoolean(string key, bool defaultValue = false)
        {
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
            
            return prefs.GetBoolean(key, defaultValue);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
            
            return prefs.GetString(key, defaultValue);
        }

        public static int GetStringAsInteger(string key, int defaultValue = 0)
        {
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
            
            // The value is stored as text; the default is turned into text only for when the key
            // is missing, and the stored or default string is then parsed.
            return MathHelper.NumberFromString(prefs.GetString(key, defaultValue.ToString()), defaultValue);
        }
        
        public static double GetStringAsNumber(string key, double defaultValue = 0)
        {
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
            
            // The default is formatted with two decimals and any comma is replaced by a dot, so in
            // a comma-decimal culture 1.5 becomes "1.50" rather than "1,50".
            return MathHelper.NumberFromString(prefs.GetString(key, defaultValue.ToString("F").Replace(",", ".")), defaultValue);
        }
        
        public static T GetStringAs<T>(string key, object defaultValue = null)
        {
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
            
            // A missing key falls back to the JSON form of defaultValue, so a null default is
            // serialized and then deserialized like any stored value.
            return JsonSerializer.Deserialize<T>(prefs.GetString(key, JsonSerializer.Serialize(defaultValue, false)));
        }

        public static int GetInteger(string key, int defaultValue = 0)
        {
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(Application.Context);

            return prefs.GetInt(key, defaultValue);
        }

        public static double GetNumber(string key, double defaultValue = 0)
        {
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
            
            // Values are stored as float, so a double loses precision on the round trip through
            // SetNumber.
            return prefs.GetFloat(key, (float)defaultValue);
        }

        public static void SetBoolean(string key, bool value)
        {
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
            ISharedPreferencesEditor editor = prefs.Edit();
            editor.PutBoolean(key, value);
            editor.Apply();
        }

        public static void SetString(string key, string value)
        {
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
            ISharedPreferencesEditor editor = prefs.Edit();
            editor.PutString(key, value);
            editor.Apply();
        }
        
        /// <summary>
        /// Serializes any object to JSON text for GetStringAs; a string argument whose static type
        /// is string binds to the plain overload instead.
        /// </summary>
        public static void SetString(string key, object value)
        {
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
            ISharedPreferencesEditor editor = prefs.Edit();
            editor.PutString(key, JsonSerializer.Serialize(value, false));
            editor.Apply();
        }
        
        public static void SetStringFromNumber(string key, double value, int decimals = -1)
        {
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
            ISharedPreferencesEditor editor = prefs.Edit();
            // Stores the number as formatted text, meant to be read back by GetStringAsNumber or
            // GetStringAsInteger.
            editor.PutString(key, MathHelper.FormatNumber(value, decimals));
            editor.Apply();
        }

        public static void SetInteger(string key, int value)
        {
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
            ISharedPreferencesEditor editor = prefs.Edit();
            editor.PutInt(key, value);
            editor.Apply();
        }

        public static void SetNumber(string key, double value)
        {
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
            ISharedPreferencesEditor editor = prefs.Edit();
            editor.PutFloat(key, (float)value);
            editor.Apply();
        }

        public static void Remove(string key)
        {
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
            ISharedPreferencesEditor editor = prefs.Edit();
            editor.Remove(key);
            editor.Apply();
        }

        public static void Clear()
        {
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
            ISharedPreferencesEditor editor = prefs.Edit();
            // Removes every key in the default preferences file, not only those written through
            // this class.
            editor.Clear();
            editor.Apply();
        }

        public static bool Contains(string key)
        {
            ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
            
            return prefs.Contains(key);
        }

        public static void InitDefaultValues(int resId, bool readAgain = false)
        {
            // Fills in defaults from the preference XML resource without overwriting stored
            // values; with readAgain false, Android does this only the first time it is asked.
            PreferenceManager.SetDefaultValues(Application.Context, resId, readAgain);
        }
    }
}
