using System;
using System.Collections.Generic;
using Android.Content;
using Android.Support.V7.Widget;
using Android.Util;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using OxyPlot.Xamarin.Android;
using EVROLIN;
using EVROLIN.Classes;
using EVROLIN.Utils;

namespace A1207Shared.Controls
{
    /// <summary>
    /// Представляет собой область для графика сигнала A-скана.
    /// </summary>
    public abstract class AscanPlotView : PlotView
    {
        #region Поля

        /// <summary>
        /// Поле для хранения информации о серии отметок в графике с A-сканом.
        /// </summary>
        protected LineSeries MarkerSeries;

        /// <summary>
        /// Поле для хранения информации о серии значений A-скана.
        /// </summary>
        protected LineSeries DataSeries;

        /// <summary>
        /// Поле коллекции цветов для графика.
        /// </summary>
        protected Dictionary<string, OxyColor> Colors;

        /// <summary>
        /// Поле для хранения информации о серии значений Строба 1.
        /// </summary>
        protected LineSeries Strobe1Series;

        /// <summary>
        /// Поле для хранения информации о серии значений Строба 2.
        /// </summary>
        protected LineSeries Strobe2Series;

        private LineSeries _strobe1LabelSeries;
        private LineSeries _strobe2LabelSeries;

        private double _hardwareGain;
        private double _softwareGain;

        private double _strobe1Value;
        private double _strobe1Min;
        private double _strobe1Max;

        private double _strobe2Value;
        private double _strobe2Min;
        private double _strobe2Max;

        private int _selectedStrobe;
        private OxyColor _strobeColor;
        private OxyColor _selectedStrobeColor;
        #endregion

        #region Конструкторы
        /// <summary>
        /// Протектед-конструктор класса для использования в наследниках.
        /// </summary>
        /// <param name="context">Контекст родительского элемента.</param>
        protected AscanPlotView(Context context) : base(context)
        {
            Initialize();
        }

        /// <summary>
        /// Протектед-конструктор класса для использования в наследниках.
        /// </summary>
        /// <param name="context">Контекст родительского элемента.</param>
        /// <param name="attrs">Коллекция атрибутов.</param>
        protected AscanPlotView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        /// <summary>
        /// Протектед-конструктор класса для использования в наследниках.
        /// </summary>
        /// <param name="context">Контекст родительского элемента.</param>
        /// <param name="attrs">Коллекция атрибутов.</param>
        protected AscanPlotView(Context context, IAttributeSet attrs, int defStyle) :base(context, attrs, defStyle)
        {
            Initialize();
        }
        #endregion

        #region Свойства
        /// <summary>
        /// Sample count of one A-scan buffer; XAxisAbsoluteMax and so every gate limit are derived
        /// from it.
        /// </summary>
        public int MaxSamples { get; set; } = Const.DEFAULT_MAX_SAMPLES;

        /// <summary>
        /// Свойство для получения оси X (шкала, координата в мм).
        /// </summary>
        public LinearAxis XAxis { get; set; }

        /// <summary>
        /// Свойство для получения оси Y (шкала, коорлинай в процентном соотношении).
        /// </summary>
        public LinearAxis YAxis { get; set; }

        /// <summary>
        /// Свойство максимального допустимого значения оси X (шкала, координата в мм).
        /// </summary>
        public double XAxisAbsoluteMax
        {
            get
            {
                // Visible distance ends where the sample buffer ends: samples past PacketOffset up
                // to MaxSamples, converted to mm for the current material. A larger PacketOffset
                // shortens the axis.
                return A1207Shared.Utils.MathHelper.SampleToMm(MaxSamples - PacketOffset, EVROLIN.AppSettings.Material.Value);
            }
        }

        /// <summary>
        /// Свойство минимального допустимого значения оси X (шкала, координата в мм).
        /// </summary>
        public double XAxisAbsoluteMin
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Свойство для установки программного усиления.
        /// </summary>
        public double SoftwareGain
        {
            get
            {
                return _softwareGain;
            }
            // Clamped to -20..40 and then reapplied at once to the signal, markers and gates;
            // there is no device round trip for this gain.
            set
            {
                _softwareGain = value;
                if (_softwareGain > Const.SOFTWARE_GAIN_MAX)
                {
                    _softwareGain = Const.SOFTWARE_GAIN_MAX;
                }

                if (_softwareGain < Const.SOFTWARE_GAIN_MIN)
                {
                    _softwareGain = Const.SOFTWARE_GAIN_MIN;
                }

                ApplyGain();
            }
        }

        /// <summary>
        /// Свойство для установки аппаратного усиления.
        /// </summary>
        public double HardwareGain
        {
            get
            {
                return _hardwareGain;
            }
            // Clamped to 0..40, stored in the settings and passed to the subclass for the device.
            // The displayed data is not rescaled here; it changes only when new data arrives.
            set
            {
                _hardwareGain = value;
                if (_hardwareGain > Const.HARDWARE_GAIN_MAX)
                {
                    _hardwareGain = Const.HARDWARE_GAIN_MAX;
                }

                if (_hardwareGain < Const.HARDWARE_GAIN_MIN)
                {
                    _hardwareGain = Const.HARDWARE_GAIN_MIN;
                }

                AppSettings.Gain = _hardwareGain;
                SendHardwareGain(_hardwareGain);
            }
        }

        /// <summary>
        /// Свойство для получения единицы измерения, используемой для координат на оси X.
        /// </summary>
        public MeasureUnit Unit
        {
            get
            {
                return EVROLIN.AppSettings.Unit;
            }
        }

        /// <summary>
        /// Свойство смещения текущей пачки данных от начала контрольного материала (в отсчётах).
        /// </summary>
        public double PacketOffset { get; set; }

        /// <summary>
        /// Поле для хранения актуальных данных для отображения сигнала A-скана.
        /// </summary>
        private IList<DataPoint> _rawData = new List<DataPoint>();

        /// <summary>
        /// Поле для хранения актуальных данных для отображения отметок.
        /// </summary>
        private IList<DataPoint> _rawMarkers = new List<DataPoint>();
        #endregion

        #region Методы
        /// <summary>
        /// Метод инициализации графика.
        /// </summary>
        public void Initialize()
        {
            Colors = GeneratePlotColors();

            OxyColor axisColor = Colors["axis"];
            OxyColor minorGridColor = OxyColor.FromAColor(192, axisColor);
            
            MeasureUnit currentUnit = Unit;
            // The field is written directly so startup does not resend the stored gain to the
            // device through SendHardwareGain.
            _hardwareGain = AppSettings.Gain;
            // Software gain always starts at 0 on each view and is not read from the settings.
            _softwareGain = 0;

            XAxis = new DistanceAxis
            {
                Key = "x-axis",
                AxislineColor = axisColor,
                TicklineColor = axisColor,
                MajorGridlineColor = axisColor,
                MinorGridlineColor = minorGridColor,
                MinorTicklineColor = minorGridColor,
                TextColor = axisColor,
                MajorGridlineStyle = LineStyle.Solid,
                MinorGridlineStyle = LineStyle.Dash,
                Position = AxisPosition.Bottom,
                AbsoluteMaximum = MathHelper.ToMeasureValue(XAxisAbsoluteMax, currentUnit),
                AbsoluteMinimum = MathHelper.ToMeasureValue(XAxisAbsoluteMin, currentUnit),
                Maximum = MathHelper.ToMeasureValue(AppSettings.VisualAscanMax, currentUnit),
                Minimum = MathHelper.ToMeasureValue(AppSettings.VisualAscanMin, currentUnit)
            };

            YAxis = new AmplituteEmptyAxis()
            {
                Key = "y-axis",
                AxislineColor = axisColor,
                MajorGridlineColor = axisColor,
                MajorGridlineStyle = LineStyle.Dash,
                TickStyle = TickStyle.None,
                IsPanEnabled = false,
                IsZoomEnabled = false,
                Position = AxisPosition.Left
            };

            var model = new PlotModel
            {
                PlotAreaBorderColor = OxyColors.Transparent,
                PlotAreaBackground = OxyColors.Transparent
            };
            model.Axes.Add(XAxis);
            model.Axes.Add(YAxis);

            // Must run before the series are added below, since it creates DataSeries,
            // MarkerSeries and the gate series that are null until then.
            InitializeSeries();

            // Order sets the drawing order: the gate lines are added last so they are drawn over
            // the signal and markers.
            model.Series.Add(DataSeries);
            model.Series.Add(MarkerSeries);
            model.Series.Add(_strobe1LabelSeries);
            model.Series.Add(_strobe2LabelSeries);
            model.Series.Add(Strobe1Series);
            model.Series.Add(Strobe2Series);

            var margins = model.PlotMargins;
            var padding = model.Padding;
            // The left margin is built from the right margin on purpose, so both sides get the
            // same extra 4 units and the plot stays centred.
            model.PlotMargins = new OxyThickness(margins.Right + 4, margins.Top, margins.Right + 4, margins.Bottom);
            model.Padding = new OxyThickness(padding.Left, padding.Top, padding.Right + 6, padding.Bottom);

            Model = model;
        }

        /// <summary>
        /// Метод обновления ограничений осей координат.
        /// </summary>
        public void UpdateLimits()
        {
            MeasureUnit currentUnit = Unit;

            // Limits are recomputed because XAxisAbsoluteMax depends on PacketOffset and the
            // material, and the unit may have changed.
            XAxis.AbsoluteMaximum = MathHelper.ToMeasureValue(XAxisAbsoluteMax, currentUnit);
            XAxis.AbsoluteMinimum = MathHelper.ToMeasureValue(XAxisAbsoluteMin, currentUnit);

            // Reapplies the saved visible range in the new unit; this also writes it back to the
            // settings.
            Zoom(AppSettings.VisualAscanMin, AppSettings.VisualAscanMax);

            // Gate points are stored in display units, so they are rebuilt after a unit change.
            ApplyStrobe();
        }

        /// <summary>
        /// Перегруженный метод обновления отображения графика.
        /// </summary>
        /// <param name="updateData">Обновлять ли данные на графике.</param>
        public void Refresh(bool updateData = true)
        {
            InvalidatePlot(updateData);
        }

        /// <summary>
        /// Метод обновления данных, отображаемых на графике A-скана.
        /// </summary>
        /// <param name="values">Данные серии A-скана.</param>
        public void UpdateData(IList<DataPoint> values, bool refreshPlot = true)
        {
            _rawData = values;
            ApplyPlotData();
            if (refreshPlot)
            {
                Refresh();
            }
        }

        /// <summary>
        /// Метод обновления данных, отображаемых на графике отметок.
        /// </summary>
        /// <param name="values">Данные отметок.</param>
        public void UpdateMarkers(List<DataPoint> values, bool refreshPlot = true)
        {
            _rawMarkers = values;
            ApplyPlotMarkers();
            if (refreshPlot)
            {
                Refresh();
            }
        }

        /// <summary>
        /// Метод для применения усиления к графику.
        /// </summary>
        public void ApplyGain()
        {
            ApplyPlotData();
            ApplyPlotMarkers();
            ApplyStrobe();
            Refresh();
        }

        /// <summary>
        /// Метод для сдвига установок графика на определённое значение по оси X.
        /// </summary>
        /// <param name="valueDelta">Смещение относительно текущего положения.</param>
        public void Pan(double valueDelta)
        {
            // Converts the mm delta to display units, then to a screen offset, because Axis.Pan
            // takes a screen-space delta.
            var deltaTransformed = XAxis.Transform(-MathHelper.ToMeasureValue(valueDelta, Unit) + XAxis.Offset);
            XAxis.Pan(deltaTransformed);

            StoreAndRefreshAxisTransform();
        }

        /// <summary>
        /// Метод для сдвига установок графика на определённое значение по оси X.
        /// </summary>
        /// <param name="ppt">Координата X начала панорамирования.</param>
        /// <param name="cpt">Координата X окончания панорамирования.</param>
        public void Pan(ScreenPoint ppt, ScreenPoint cpt)
        {
            XAxis.Pan(ppt, cpt);

            StoreAndRefreshAxisTransform();
        }

        /// <summary>
        /// Метод для масштабирования графика (сжатия и растяжения).
        /// </summary>
        /// <param name="maxValueDelta">Значение изменения максимального значения.</param>
        public void Zoom(double maxValueDelta)
        {
            // Only the right end moves; the left end stays at the current visible minimum.
            XAxis.Zoom(XAxis.ActualMinimum, XAxis.ActualMaximum + MathHelper.ToMeasureValue(maxValueDelta, Unit));

            StoreAndRefreshAxisTransform();
        }

        /// <summary>
        /// Метод для масштабирования графика (сжатия и растяжения).
        /// </summary>
        /// <param name="minValue">Значение минимального значения.</param>
        /// <param name="maxValue">Значение маскимального значения.</param>
        public void Zoom(double minValue, double maxValue)
        {
            XAxis.Zoom(MathHelper.ToMeasureValue(minValue, Unit), MathHelper.ToMeasureValue(maxValue, Unit));

            StoreAndRefreshAxisTransform();
        }

        /// <summary>
        /// Метод для масштабирования графика в пределах определённого значения по оси X (сжатия и растяжения).
        /// </summary>
        /// <param name="zoomFactor">Коэффициент растяжения/сжатия графика.</param>
        /// <param name="xCenter">Значение по оси X.</param>
        public void ZoomAt(double zoomFactor, double xCenter)
        {
            XAxis.ZoomAt(zoomFactor, xCenter);

            StoreAndRefreshAxisTransform();
        }

        /// <summary>
        /// Метод генерации коллекции цветов для линий на графике.
        /// </summary>
        /// <returns>Коллекцию цветов.</returns>
        protected virtual Dictionary<string, OxyColor> GeneratePlotColors()
        {
            var colors = new Dictionary<string, OxyColor>();
            colors.Add("axis", OxyColors.Blue);
            colors.Add("series", OxyColors.Green);
            colors.Add("markers", OxyColors.Red);
            colors.Add("labels", OxyColors.White);
            colors.Add("strobe", OxyColors.Violet);
            colors.Add("strobe-selected", OxyColors.Red);
            return colors;
        }

        /// <summary>
        /// Метод для инициализации серии данных A-скана и серии данных меток.
        /// </summary>
        protected void InitializeSeries()
        {
            OxyColor seriesColor = Colors["series"];
            OxyColor markerColor = Colors["markers"];
            OxyColor labelsColor = Colors["labels"];

            // The area or line type is fixed when the view is created; changing AscanType later
            // has no effect until the view is rebuilt.
            DataSeries = AppSettings.AscanType == EVROLIN.PlotType.Filled ? 
                new AreaSeries() : 
                new LineSeries();
            DataSeries.MarkerType = MarkerType.None;
            DataSeries.Color = seriesColor;
            DataSeries.StrokeThickness = 1.0;

            // Small triangle pointing up, tip at the point, so each marker sits right on top of
            // its echo.
            var outline = new[] { new ScreenPoint(0, 0), new ScreenPoint(0.5, -1.0), new ScreenPoint(-0.5, -1.0), new ScreenPoint(0, 0) };
            MarkerSeries = new LineSeries
            {
                Color = OxyColors.Transparent,
                MarkerType = MarkerType.Custom,
                MarkerOutline = outline,
                MarkerSize = 10,
                MarkerStrokeThickness = 0.0,
                MarkerFill = markerColor,
                TextColor = labelsColor,
                LabelFormatString = "[{1:0.0}%]",
                LabelMargin = 10
            };

            InitializeStrobeSeries();
        }

        /// <summary>
        /// Метод для получения коэффициента программного усиления.
        /// </summary>
        /// <returns>Коэффициента программного усиления.</returns>
        protected double GetInternalCalculatedGain()
        {
            return MathHelper.GetCalculatedGain(SoftwareGain);
        }

        /// <summary>
        /// Метод обновления данных на серии данных A-скана.
        /// </summary>
        protected void ApplyPlotData()
        {
            // Rebuilds the series from _rawData each time, so gain changes never build on gain
            // already applied; _rawData stays as given.
            double gain = GetInternalCalculatedGain();
            
            // An empty list just clears the series.
            int valuesLength = _rawData.Count;

            DataSeries.Points.Clear();

            for (int i = 0; i < valuesLength; i++)
            {
                var newValue = _rawData[i].Y * gain;
                // Amplitude is clipped at 100% because the Y axis is in percent; no lower limit is
                // applied.
                if (newValue > 100f)
                {
                    newValue = 100f;
                }
                DataSeries.Points.Add(new DataPoint(_rawData[i].X, newValue));
            }
        }

        /// <summary>
        /// Метод обновления данных на серии данных меток.
        /// </summary>
        protected void ApplyPlotMarkers()
        {
            double gain = GetInternalCalculatedGain();

            int valuesLength = _rawMarkers.Count;

            MarkerSeries.Points.Clear();

            for (int i = 0; i < valuesLength; i++)
            {
                var newValue = _rawMarkers[i].Y * gain;
                if (newValue > 100f)
                {
                    newValue = 100f;
                }
                MarkerSeries.Points.Add(new DataPoint(_rawMarkers[i].X, newValue));
            }
        }

        /// <summary>
        /// Метод сохранения значений отображаемого диапазона графика в настройках приложения.
        /// </summary>
        protected void StoreAndRefreshAxisTransform()
        {
            MeasureUnit currentUnit = Unit;

            // Settings always keep the visible range in mm, whatever the display unit is, so it is
            // converted back here.
            AppSettings.VisualAscanMin = MathHelper.ToMeasureValueRevert(XAxis.ActualMinimum, currentUnit);
            AppSettings.VisualAscanMax = MathHelper.ToMeasureValueRevert(XAxis.ActualMaximum, currentUnit);

            // Only the axis changed, so the series data is not updated.
            Refresh(false);
        }
        #endregion

        #region Строб
        /// <summary>
        /// Абстрактный метод отправки аппаратного усиления.
        /// </summary>
        /// <param name="value">Значение аппаратного усиления.</param>
        protected abstract void SendHardwareGain(double value);

        #region Строб 1
        /// <summary>
        /// Свойство задания/получения амплитуды для Строба 1.
        /// </summary>
        public double Strobe1Value
        {
            get => _strobe1Value;
            set
            {
                _strobe1Value = value;
                if (_strobe1Value > 100)
                {
                    _strobe1Value = 100;
                }

                if (_strobe1Value < 0)
                {
                    _strobe1Value = 0;
                }

                // The value is stored in the settings, but the chart changes only when ApplyStrobe
                // runs.
                AppSettings.AscanStrobe1Amplitude = _strobe1Value;
            }
        }

        /// <summary>
        /// Свойство задания/получения минимального сдвига для Строба 1.
        /// </summary>
        public double Strobe1Min
        {
            get => _strobe1Min;
            set
            {
                _strobe1Min = value;
                var absMax = XAxisAbsoluteMax;
                var absMin = XAxisAbsoluteMin;

                if (_strobe1Min > absMax)
                {
                    _strobe1Min = absMax;
                }

                if (_strobe1Min < absMin)
                {
                    _strobe1Min = absMin;
                }

                // Values are in mm; a new Min above Max is pulled down to Max, giving a gate of
                // zero width rather than an error.
                if (_strobe1Min > _strobe1Max)
                {
                    _strobe1Min = _strobe1Max;
                }

                AppSettings.AscanStrobe1Min = _strobe1Min;
            }
        }

        /// <summary>
        /// Свойство задания/получения максимального сдвига для Строба 1.
        /// </summary>
        public double Strobe1Max
        {
            get => _strobe1Max;
            set
            {
                _strobe1Max = value;
                var absMax = XAxisAbsoluteMax;
                var absMin = XAxisAbsoluteMin;

                if (_strobe1Max > absMax)
                {
                    _strobe1Max = absMax;
                }

                if (_strobe1Max < absMin)
                {
                    _strobe1Max = absMin;
                }

                // Max below the current Min is raised to Min; to move a gate right past its old
                // Max, set Max before Min.
                if (_strobe1Max < _strobe1Min)
                {
                    _strobe1Max = _strobe1Min;
                }

                AppSettings.AscanStrobe1Max = _strobe1Max;
            }
        }

        /// <summary>
        /// Свойство задания/получения видимости серий данных для Строба 1.
        /// </summary>
        public bool Strobe1Visible
        {
            get => Strobe1Series.IsVisible;
            set
            {
                // Gate line and its label are always shown or hidden together.
                Strobe1Series.IsVisible = _strobe1LabelSeries.IsVisible = value;
                Refresh(false);
            }
        }
        #endregion

        #region Строб 2
        /// <summary>
        /// Свойство задания/получения амплитуды для Строба 2.
        /// </summary>
        public double Strobe2Value
        {
            get => _strobe2Value;
            set
            {
                _strobe2Value = value;
                if (_strobe2Value > 100)
                {
                    _strobe2Value = 100;
                }

                if (_strobe2Value < 0)
                {
                    _strobe2Value = 0;
                }

                AppSettings.AscanStrobe2Amplitude = _strobe2Value;
            }
        }

        /// <summary>
        /// Свойство задания/получения минимального сдвига для Строба 2.
        /// </summary>
        public double Strobe2Min
        {
            get => _strobe2Min;
            set
            {
                _strobe2Min = value;
                var absMax = XAxisAbsoluteMax;
                var absMin = XAxisAbsoluteMin;

                if (_strobe2Min > absMax)
                {
                    _strobe2Min = absMax;
                }

                if (_strobe2Min < absMin)
                {
                    _strobe2Min = absMin;
                }

                if (_strobe2Min > _strobe2Max)
                {
                    _strobe2Min = _strobe2Max;
                }

                AppSettings.AscanStrobe2Min = _strobe2Min;
            }
        }

        /// <summary>
        /// Свойство задания/получения максимального сдвига для Строба 2.
        /// </summary>
        public double Strobe2Max
        {
            get => _strobe2Max;
            set
            {
                _strobe2Max = value;
                var absMax = XAxisAbsoluteMax;
                var absMin = XAxisAbsoluteMin;

                if (_strobe2Max > absMax)
                {
                    _strobe2Max = absMax;
                }

                if (_strobe2Max < absMin)
                {
                    _strobe2Max = absMin;
                }

                if (_strobe2Max < _strobe2Min)
                {
                    _strobe2Max = _strobe2Min;
                }

                AppSettings.AscanStrobe2Max = _strobe2Max;
            }
        }

        /// <summary>
        /// Свойство задания/получения видимости серии данных для Строба 2.
        /// </summary>
        public bool Strobe2Visible
        {
            get => Strobe2Series.IsVisible;
            set
            {
                Strobe2Series.IsVisible = _strobe2LabelSeries.IsVisible = value;
                // Showing or hiding gate 2 also stores the single or both gate mode, which
                // EnsureStrobes reads back.
                AppSettings.StrobeMode = value ? StrobeMode.Both : StrobeMode.Single;
                Refresh(false);
            }
        }
        #endregion

        #region Активный строб
        /// <summary>
        /// Свойство задания/получения идентификатора активного строба.
        /// </summary>
        public int SelectedStrobe
        {
            get => _selectedStrobe;
            set
            {
                _selectedStrobe = value;
                // Values above 1 become 1; any negative value means no gate is selected and both
                // are drawn in the normal colour.
                if (_selectedStrobe > 1)
                {
                    _selectedStrobe = 1;
                }

                Strobe1Series.Color = Strobe1Series.MarkerStroke = _strobeColor;
                Strobe2Series.Color = Strobe2Series.MarkerStroke = _strobeColor;
                
                if (_selectedStrobe >= 0)
                {
                    if (_selectedStrobe == 0)
                    {
                        Strobe1Series.Color = Strobe1Series.MarkerStroke = _selectedStrobeColor;
                    }
                    else
                    {
                        Strobe2Series.Color = Strobe2Series.MarkerStroke = _selectedStrobeColor;
                    }
                }
            }
        }

        /// <summary>
        /// Свойство задания/получения амплитуды активного строба.
        /// </summary>
        public double StrobeValue
        {
            get
            {
                // With no gate selected, reads return 0 or false, and writes are ignored.
                if (_selectedStrobe < 0)
                {
                    return 0;
                }

                return _selectedStrobe == 0 ? Strobe1Value : Strobe2Value;
            }
            set
            {
                if (_selectedStrobe < 0)
                {
                    return;
                }
                if (_selectedStrobe == 0)
                {
                    Strobe1Value = value;
                }
                else
                {
                    Strobe2Value = value;
                }
            }
        }

        /// <summary>
        /// Свойство задания/получения минимального сдвига активного строба.
        /// </summary>
        public double StrobeMin
        {
            get
            {
                if (_selectedStrobe < 0)
                {
                    return 0;
                }

                return _selectedStrobe == 0 ? Strobe1Min : Strobe2Min;
            }
            set
            {
                if (_selectedStrobe < 0)
                {
                    return;
                }
                if (_selectedStrobe == 0)
                {
                    Strobe1Min = value;
                }
                else
                {
                    Strobe2Min = value;
                }
            }
        }

        /// <summary>
        /// Свойство задания/получения максимального сдвига активного строба.
        /// </summary>
        public double StrobeMax
        {
            get
            {
                if (_selectedStrobe < 0)
                {
                    return 0;
                }

                return _selectedStrobe == 0 ? Strobe1Max : Strobe2Max;
            }
            set
            {
                if (_selectedStrobe < 0)
                {
                    return;
                }
                if (_selectedStrobe == 0)
                {
                    Strobe1Max = value;
                }
                else
                {
                    Strobe2Max = value;
                }
            }
        }

        /// <summary>
        /// Свойство задания/получения видимости серии данных активного строба.
        /// </summary>
        public bool StrobeVisible
        {
            get
            {
                if (_selectedStrobe >= 0)
                {
                    return _selectedStrobe == 0 ? Strobe1Visible : Strobe2Visible;
                }

                return false;
            }
            set
            {
                if (_selectedStrobe < 0)
                {
                    return;
                }
                if (_selectedStrobe == 0)
                {
                    Strobe1Visible = value;
                }
                else
                {
                    Strobe2Visible = value;
                }
            }
        }
        #endregion

        /// <summary>
        /// Метод обеспечения необходимых режимов работы строба.
        /// </summary>
        public void EnsureStrobes()
        {
            // In auto mode no gate is selected or shown; the other modes select gate 1 when
            // nothing is selected and show the gates the saved mode asks for.
            if (AppSettings.Mode == TactMode.Auto)
            {
                if (SelectedStrobe >= 0)
                {
                    SelectedStrobe = -1;
                }

                if (Strobe1Visible)
                {
                    Strobe1Visible = false;
                }

                if (Strobe2Visible)
                {
                    // Hiding gate 2 here keeps the saved gate mode for when manual mode returns.
                    var strobeMode = AppSettings.StrobeMode;
                    Strobe2Visible = false;
                    AppSettings.StrobeMode = strobeMode;
                }
            }
            else
            {
                if (SelectedStrobe < 0)
                {
                    SelectedStrobe = 0;
                }

                switch (AppSettings.StrobeMode)
                {
                    case StrobeMode.Single:
                        if (!Strobe1Visible)
                        {
                            Strobe1Visible = true;
                        }
                        break;
                    case StrobeMode.Both:
                        if (!Strobe1Visible)
                        {
                            Strobe1Visible = true;
                        }

                        if (!Strobe2Visible)
                        {
                            Strobe2Visible = true;
                        }
                        break;
                }
            }

            // This runs last and overrides the choice above: the legacy algorithm always has at
            // most gate 1, so it also reselects gate 1.
            if (AppSettings.Algorithm == AlgorithmType.ACF && Strobe2Visible)
            {
                // Going through the setter also stores StrobeMode.Single.
                Strobe2Visible = false;
                SelectedStrobe = 0;
            }
        }

        /// <summary>
        /// Метод для выбора активного строба.
        /// </summary>
        /// <param name="index">Идентификатор строба.</param>
        public void SelectStrobe(int index)
        {
            SelectedStrobe = index;
            Refresh(false);
        }

        /// <summary>
        /// Метод для поиска строба по координатам x и y.
        /// </summary>
        /// <param name="x">Координата по оси X.</param>
        /// <param name="y">Координата по оси Y.</param>
        /// <returns>Идентификатор строба.</returns>
        public int FindStrobe(double x, double y)
        {
            // Hit tolerance: 0.1 in X units and 5 percentage points in amplitude. Gate 1 is
            // checked first, so where the gates overlap it always wins.
            double epsX = 0.1;
            double epsY = 5;

            // Compares against the stored amplitude without gain, while the line is drawn at the
            // gained value, so with non-zero software gain the hit zone and the line differ.
            if (y >= Strobe1Value - epsY && y <= Strobe1Value + epsY && x >= Strobe1Min - epsX && x <= Strobe1Max + epsX)
            {
                return 0;
            }

            if (y >= Strobe2Value - epsY && y <= Strobe2Value + epsY && x >= Strobe2Min - epsX && x <= Strobe2Max + epsX)
            {
                return 1;
            }

            return -1;
        }

        /// <summary>
        /// Метод для масштабирования строба (сжатия и растяжения).
        /// </summary>
        /// <param name="maxValueDelta">Значение изменения максимального значения.</param>
        public void ZoomStrobe(double maxValueDelta)
        {
            if (SelectedStrobe < 0)
            {
                return;
            }

            StrobeMax += maxValueDelta;

            ApplyStrobe();
        }

        /// <summary>
        /// Метод для масштабирования строба (сжатия и растяжения).
        /// </summary>
        /// <param name="minValue">Значение минимального значения.</param>
        /// <param name="maxValue">Значение маскимального значения.</param>
        public void ZoomStrobe(double minValue, double maxValue)
        {
            if (SelectedStrobe < 0)
            {
                return;
            }

            StrobeMin = minValue;
            StrobeMax = maxValue;

            ApplyStrobe();
        }

        /// <summary>
        /// Метод для масштабирования строба в пределах определённого значения (сжатия и растяжения).
        /// </summary>
        /// <param name="zoomFactor">Коэффициент растяжения/сжатия строба.</param>
        public void ZoomStrobeAt(double zoomFactor)
        {
            if (SelectedStrobe < 0)
            {
                return;
            }

            // Zooms the gate symmetrically about its centre; with Min 10, Max 20 and factor 2 the
            // centre is 15 and the new range is 5..25, before the setters clamp it.
            double center = (StrobeMax + StrobeMin) / 2f;
            
            double newMin = (StrobeMin - center) * zoomFactor + center;
            double newMax = (StrobeMax - center) * zoomFactor + center;

            // Min is set before Max, so when enlarging, the new Min may be clamped by the old Max
            // only if it exceeds it; a factor below zero can swap the ends, and then the setters
            // collapse them.
            StrobeMin = newMin;
            StrobeMax = newMax;

            ApplyStrobe();
        }

        /// <summary>
        /// Метод для сдвига активного строба на определённое значение по осям X и Y.
        /// </summary>
        /// <param name="deltaX">Смещение по оси X относительно текущего положения.</param>
        /// <param name="deltaY">Смещение по оси Y относительно текущего положения.</param>
        public void PanStrobe(double deltaX, double deltaY)
        {
            if (SelectedStrobe < 0)
            {
                return;
            }

            // The amplitude always moves, even when the horizontal move below is rejected; the
            // Value setter clamps it to 0..100.
            StrobeValue += deltaY;
            double absoluteMax = XAxisAbsoluteMax;
            double absoluteMin = XAxisAbsoluteMin;
            // The horizontal move is all-or-nothing: if either end would leave 0..XAxisAbsoluteMax
            // the gate keeps its position, so its width never shrinks through clamping while
            // dragging.
            if (StrobeMin + deltaX >= absoluteMin && StrobeMax + deltaX <= absoluteMax)
            {
                // Moving right, Max moves first, so Min is not clamped to the old Max.
                var newMax = StrobeMax + deltaX;
                if (deltaX > 0)
                    StrobeMax = newMax;
                StrobeMin += deltaX;
                StrobeMax = newMax;
            }

            ApplyStrobe();
        }

        /// <summary>
        /// Метод для сдвига активного строба на определённое значение по осям X и Y.
        /// </summary>
        /// <param name="xCenter">Центр строба по оси X.</param>
        /// <param name="yValue">Значение по оси Y.</param>
        public void PanStrobeAt(double xCenter, double yValue)
        {
            if (SelectedStrobe < 0)
            {
                return;
            }

            // Width is captured before moving because the Min/Max setters clamp to the axis range
            // and to each other; the steps below try to keep this width after clamping.
            var gateWidth = StrobeMax - StrobeMin;

            var center = (StrobeMax + StrobeMin) / 2f;
            var delta = center - xCenter;

            var newMin = StrobeMin - delta;
            var newMax = StrobeMax - delta;

            StrobeValue = yValue;
            // Min is assigned before Max, so Min is clamped against the old Max first; when moving
            // right past the old Max, Min stops at the old Max until Max is updated.
            StrobeMin = newMin;
            StrobeMax = newMax;

            // The selected gate's width after clamping, compared with its width before the move.
            var baseGateWidth = StrobeMax - StrobeMin;
            if (Math.Abs(baseGateWidth - gateWidth) > double.Epsilon)
            {
                // Min was raised by clamping (gate hit the left edge at 0), so the width is
                // restored by moving Max right from the clamped Min.
                if (newMin < StrobeMin)
                {
                    StrobeMax = StrobeMin + gateWidth;
                }
                else if (newMax > StrobeMax)
                {
                    StrobeMin = StrobeMax - gateWidth;
                }
                else
                {
                    StrobeMin = StrobeMax - gateWidth;
                    if (Math.Abs(StrobeMax - StrobeMin - gateWidth) > double.Epsilon)
                    {
                        StrobeMax = StrobeMin + gateWidth;
                    }
                }
            }
            ApplyStrobe();
        }

        /// <summary>
        /// Метод обновления данных на серии данных для Строба.
        /// </summary>
        public void ApplyStrobe()
        {
            double gain = GetInternalCalculatedGain();
            MeasureUnit currentUnit = Unit;

            #region Строб 1
            // Gate lines are drawn with the same software gain and 100% clip as the signal, so
            // with +6 dB a 40% gate is drawn at about 80%.
            double value1 = Strobe1Value * gain;
            if (value1 > 100)
            {
                value1 = 100;
            }

            var pointL1 = new DataPoint(MathHelper.ToMeasureValue(Strobe1Min, currentUnit), value1);
            var pointR1 = new DataPoint(MathHelper.ToMeasureValue(Strobe1Max, currentUnit), value1);

            Strobe1Series.Points.Clear();
            Strobe1Series.Points.Add(pointL1);
            Strobe1Series.Points.Add(pointR1);

            _strobe1LabelSeries.Points.Clear();
            // The label series has only the right end point, so the percent text appears once, at
            // the end of the gate.
            _strobe1LabelSeries.Points.Add(pointR1);
            #endregion

            #region Строб 2
            double value2 = Strobe2Value * gain;
            if (value2 > 100)
            {
                value2 = 100;
            }

            var pointL2 = new DataPoint(MathHelper.ToMeasureValue(Strobe2Min, currentUnit), value2);
            var pointR2 = new DataPoint(MathHelper.ToMeasureValue(Strobe2Max, currentUnit), value2);

            Strobe2Series.Points.Clear();
            Strobe2Series.Points.Add(pointL2);
            Strobe2Series.Points.Add(pointR2);

            _strobe2LabelSeries.Points.Clear();
            _strobe2LabelSeries.Points.Add(pointR2);
            #endregion
            Refresh(false);
        }

        /// <summary>
        /// Метод для инициализации серии данных Строба.
        /// </summary>
        private void InitializeStrobeSeries()
        {
            OxyColor labelsColor = Colors["labels"];
            _strobeColor = Colors["strobe"];
            _selectedStrobeColor = Colors["strobe-selected"];

            // Fields are set directly from the settings, so the stored values are not clamped at
            // startup.
            _strobe1Value = AppSettings.AscanStrobe1Amplitude;
            _strobe1Min = AppSettings.AscanStrobe1Min;
            _strobe1Max = AppSettings.AscanStrobe1Max;

            _strobe2Value = AppSettings.AscanStrobe2Amplitude;
            _strobe2Min = AppSettings.AscanStrobe2Min;
            _strobe2Max = AppSettings.AscanStrobe2Max;

            ScreenPoint[] outline = new[] { new ScreenPoint(0, -1), new ScreenPoint(0, 1) };
            Strobe1Series = new LineSeries
            {
                Color = _selectedStrobeColor,
                MarkerType = MarkerType.Custom,
                MarkerOutline = outline,
                MarkerSize = 4,
                MarkerStrokeThickness = 2,
                MarkerStroke = _selectedStrobeColor
            };

            // Gate 2 starts hidden, and its label series below takes the same visibility.
            Strobe2Series = new LineSeries
            {
                Color = _strobeColor,
                IsVisible = false,
                MarkerType = MarkerType.Custom,
                MarkerOutline = outline,
                MarkerSize = 4,
                MarkerStrokeThickness = 2,
                MarkerStroke = _strobeColor
            };

            // Labels have no line or marker; only the text is drawn.
            _strobe1LabelSeries = new LineSeries
            {
                MarkerType = MarkerType.None,
                Color = OxyColors.Transparent,
                IsVisible = Strobe1Series.IsVisible,
                TextColor = labelsColor,
                LabelFormatString = "[{1:0.0}%]",
                LabelMargin = 3
            };

            _strobe2LabelSeries = new LineSeries
            {
                MarkerType = MarkerType.None,
                Color = OxyColors.Transparent,
                IsVisible = Strobe2Series.IsVisible,
                TextColor = labelsColor,
                LabelFormatString = "[{1:0.0}%]",
                LabelMargin = 3
            };
        }
        #endregion
    }
}
