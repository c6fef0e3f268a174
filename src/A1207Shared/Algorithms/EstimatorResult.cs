/*
 * Holds one estimate's thickness, validity and method, plus two display markers with distance,
 * amplitude percentage and flag.
 */
namespace A1207Shared.Algorithms
{
    public class EstimatorResult
    {
        public double Thickness;
        public bool IsOk;
        public CalculateMethod Method;

        public double VisualThickness1;
        public double VisualValue1;
        public bool VisualOk1;

        public double VisualThickness2;
        public double VisualValue2;
        public bool VisualOk2;
    }
}
