/*
 * Maps battery levels and contact states to drawable ids and sets the icons for measure unit, tact
 * mode, freeze state and calculation method. The View extensions find their ImageView by id and
 * return quietly when the view lacks it. The ImageView extensions skip a null icon. Enum values
 * not listed in a switch leave the current image unchanged.
 */
using A1207Shared;
using Android.Views;
using Android.Widget;
using EVROLIN;

namespace GaugeMonitor.Utils {
    public static class GuiHelper {
        /// <summary>
        /// The bands are 97 and up for v5, 84–96 for v4, 71–83 for v3, 58–70 for v2, 45–57 for v1,
        /// 32–44 for h4, 15–31 for h3, 5–14 for h2 and 4 or below for v6. For example, 50 gives
        /// battery_v1 and a negative level gives battery_v6.
        /// </summary>
        public static int GetBatteryIcon(int level) {
            if (level >= 97) {
                return Resource.Drawable.battery_v5;
            }
            if (level <= 4) {
                return Resource.Drawable.battery_v6;
            }
            if (level < 97 && level >= 84) {
                return Resource.Drawable.battery_v4;
            }
            if (level < 84 && level >= 71) {
                return Resource.Drawable.battery_v3;
            }
            if (level < 71 && level >= 58) {
                return Resource.Drawable.battery_v2;
            }
            if (level < 58 && level >= 45) {
                return Resource.Drawable.battery_v1;
            }
            if (level < 45 && level >= 32) {
                return Resource.Drawable.battery_h4;
            }
            if (level < 32 && level >= 15) {
                return Resource.Drawable.battery_h3;
            }
            if (level < 15 && level > 4) {
                return Resource.Drawable.battery_h2;
            }
            return -1;
        }

        /// <summary>
        /// Levels 1 to 4 pick contact1 to contact4, and any other value, including 0 or 5, falls
        /// back to contact1.
        /// </summary>
        public static int GetContactIcon(int level) {
            switch (level) {
                case 1:
                    return Resource.Drawable.contact1;
                case 2:
                    return Resource.Drawable.contact2;
                case 3:
                    return Resource.Drawable.contact3;
                case 4:
                    return Resource.Drawable.contact4;
                default:
                    return Resource.Drawable.contact1;
            }
        }

        /// <summary>
        /// Only the two ends of the scale are used: enabled gives contact4 and disabled gives
        /// contact1.
        /// </summary>
        public static int GetContactIcon(bool enabled) {
            return GetContactIcon(enabled ? 4 : 1);
        }

        public static void InitMeasureUnit(this View view, MeasureUnit unit = MeasureUnit.Mm) {
            var measureUnit = view.FindViewById<ImageView>(Resource.Id.txt_measure_unit);
            if (measureUnit == null) {
                return;
            }
            switch (unit) {
                case MeasureUnit.Mm:
                    measureUnit.SetImageResource(Resource.Drawable.mm);
                    break;
                case MeasureUnit.Inch:
                    measureUnit.SetImageResource(Resource.Drawable.inch);
                    break;
            }
        }

        public static void InitTactMode(this View view, TactMode mode = TactMode.Auto, bool debug = false) {
            var infType = view.FindViewById<ImageView>(Resource.Id.inftype_icon);
            if (infType == null) {
                return;
            }
            // Debug mode takes priority and shows the theta icon whatever the mode is.
            if (debug) {
                infType.SetImageResource(Resource.Drawable.theta);
                return;
            }

            switch (mode) {
                case TactMode.Auto:
                    infType.SetImageResource(Resource.Drawable.knopka_avto);
                    break;
                case TactMode.Manual:
                    infType.SetImageResource(Resource.Drawable.knopka_mnual);
                    break;
            }
        }

        public static void InitFreezeIcon(this View view, bool enabled) {
            var freezeIcon = view.FindViewById<ImageView>(Resource.Id.freeze_label);
            if (freezeIcon != null) {
                // The flag is inverted, so the icon is shown when enabled is false. When hidden it
                // is set to Invisible, not Gone, so it keeps its place in the layout.
                freezeIcon.Visibility = !enabled ? ViewStates.Visible : ViewStates.Invisible;
            }
        }

        public static void InitMethodIcon(this ImageView icon, CalculateMethod method = CalculateMethod.No) {
            if (icon == null) {
                return;
            }

            switch (method) {
                case CalculateMethod.No:
                    icon.SetImageResource(Resource.Drawable.methodno);
                    break;
                case CalculateMethod.ACF:
                    icon.SetImageResource(Resource.Drawable.methodacf);
                    break;
                case CalculateMethod.Level1:
                    icon.SetImageResource(Resource.Drawable.methodlevel1);
                    break;
                case CalculateMethod.Level2:
                    icon.SetImageResource(Resource.Drawable.methodlevel2);
                    break;
            }
        }

        /// <summary>
        /// Uses the same enabled-to-level mapping as GetContactIcon(bool), so the icon shows
        /// contact4 or contact1.
        /// </summary>
        public static void InitContactIcon(this ImageView icon, bool enabled) {
            if (icon != null) {
                icon.SetImageResource(GetContactIcon(enabled));
            }
        }
    }
}
