using EVROLIN;

namespace A1207Shared.Utils
{
    /// <summary>
    /// MathHelper's thickness helpers, in the extension form the screens call them in
    /// </summary>
    public static class Extensions
    {
        public static double RoundThickness(this double value)
        {
            return MathHelper.RoundThickness(value);
        }

        public static double PercentToSampleValue(this double value)
        {
            return MathHelper.PercentToSampleValue(value);
        }

        public static string FormatThicknessAuto(this double value, MeasureUnit unit = MeasureUnit.Mm)
        {
            return MathHelper.FormatThicknessAuto(value, unit);
        }
    }
}
