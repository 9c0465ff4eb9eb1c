using System;
using System.Text;
using System.Windows;
using System.Windows.Media;
using WLAN.Meter.DynamicDataDisplay;
using WLAN.Meter.DynamicDataDisplay.Charts.Navigation;
using WLAN.Meter.DynamicDataDisplay.PointMarkers;
using WLAN.Meter.LocalResource;
using WLAN.Meter.Logging;

namespace WLAN.Meter.Controls {
    /// <summary>
    /// Bluetooth星座图
    /// </summary>
    public class BTConst : ValueTimeDiagram {
        /// <summary>
        /// 满屏时，不同的坐标系中的高度的最小值
        /// </summary>
        private const double FitToViewMinHeight = 0.05;
        private GDIShapeMarker m_dataMarker = new GDIShapeMarker { MarkerSize = 3f, FillColor = System.Drawing.Color.Blue };

        /// <summary>
        /// 初始化 <see cref="BTConst"/> 类的新实例。
        /// </summary>
        public BTConst() {
            this.VerticalTitle = "Q";
            this.HorizontalTitle = "I";
            this.m_mainDescription = "Const";
            // Initial visible area covers -2 to 2 on both axes; it is applied to the viewport when
            // the control loads.
            this.m_chartsArea = new Rect(-2, -2, 4, 4);
            this.plotter.HorizontalAxisNavigation = new AxisNavigation(true) { Orientation = System.Windows.Controls.Orientation.Horizontal };
            this.plotter.VerticalAxisNavigation = new AxisNavigation(true) { Orientation = System.Windows.Controls.Orientation.Vertical };
            this.plotter.MouseNavigation = new DynamicDataDisplay.Navigation.MouseNavigation(true);
        }
        /// <summary>
        /// 载入
        /// </summary>
        /// <param name="sender">事件发生者</param>
        /// <param name="e">触发事件</param>
        protected override void OnValueTimeDiagramLoaded(object sender, System.Windows.RoutedEventArgs e) {
            // Adds the graph over m_mainDataSource, the same source that StartDisplayChart and
            // LoadDataFromFile clear and refill.
            this.m_mainLine = this.plotter.AddLineGraph(this.m_mainDataSource, Colors.Green, 0, this.m_dataMarker, this.m_mainDescription);
            if (this.m_chartsArea != null) {
                this.plotter.Viewport.Visible = this.m_chartsArea;
            }
            this.plotter.LegendVisible = this.m_showLegend;
            // Viewport limits are X and Y bounds of -38 and 38, whose span of 76 matches the
            // maximum width and height.
            this.plotter.Viewport.VisbleMaxHeight = 76;
            this.plotter.Viewport.VisbleMaxWidth = 76;
            this.plotter.Viewport.VisbleMaxX = 38;
            this.plotter.Viewport.VisbleMinX = -38;
            this.plotter.Viewport.VisbleMinY = -38;
            this.plotter.Viewport.VisbleMaxY = 38;
            this.plotter.Diagram.HorOffsetIndex = -0.2;
            this.plotter.Diagram.HorZoomIndex = 1.4;
            this.plotter.Diagram.VerOffsetIndex = -0.2;
            this.plotter.Diagram.VerZoomIndex = 1.4;
            this.plotter.SmoothingEnable = true;
            this.plotter.Viewport.KeepSquare = true;
        }
        /// <summary>
        /// 开始显示数据
        /// </summary>
        protected override void StartDisplayChart() {
            // m_isDisplaying blocks re-entry, so a call made while a refresh is still running
            // returns without doing anything.
            if (!this.m_isDisplaying) {
                this.m_isDisplaying = true;
                // The source is cleared first, so a missing or invalid result updates the chart
                // with no points instead of keeping the old ones.
                this.m_mainDataSource.Clear();
                // Every link must hold: a board, a valid result, non-null Bluetooth info marked
                // valid, and at least one constellation point.
                if (this.m_mainBorad != null &&
                    this.m_mainBorad.TestVsaResult.ResultValid &&
                    this.m_mainBorad.TestVsaResult.BtInfo != null &&
                    this.m_mainBorad.TestVsaResult.BtInfo.Valid &&
                    this.m_mainBorad.TestVsaResult.BtInfo.ValidSymbolConstPoints > 0) {
                    // Converts the first ValidSymbolConstPoints entries of SymbolConstData,
                    // starting at index 0, into points for m_mainDataSource.
                    MakePointsFromDataBuffer.GetPointsForBTSymbolConst(
                        this.m_mainBorad.TestVsaResult.BtInfo.SymbolConstData,
                        0,
                        this.m_mainBorad.TestVsaResult.BtInfo.ValidSymbolConstPoints,
                        this.m_mainDataSource);
                    // Only the first valid result calls FitToView; later refreshes leave the view
                    // alone here.
                    if (!this.m_gotFirstData) {
                        this.FitToView();
                        this.m_completeFlag = true;
                        this.m_gotFirstData = true;
                    }
                }
                this.UpdateCharts();
                this.m_isDisplaying = false;
            }
        }
        /// <summary>
        /// 获取当前数据的字符串输出
        /// </summary>
        /// <returns></returns>
        protected override string GetCurrentDataString() {
            StringBuilder _outString = new StringBuilder("Bluetooth SymbolConst" + Environment.NewLine);
            _outString.Append(GetStringFromPoints(this.m_mainDataSource));
            return _outString.ToString();
        }
        /// <summary>
        /// 从文件中读取数据并显示
        /// </summary>
        /// <param name="fileName">文件名</param>
        protected override void LoadDataFromFile(string fileName) {
            // Stays -1 unless the header matched and every line parsed. Any exception keeps it at
            // -1, including an empty file or a line with fewer than three comma-separated fields.
            int loadResult = -1;
            try {
                string[] _fileContent = System.IO.File.ReadAllLines(fileName);
                if (_fileContent[0] == "Bluetooth SymbolConst") {
                    this.m_mainDataSource.Clear();
                    double _i, _q;
                    string[] _line = null;
                    for (int i = 1, cnt = _fileContent.Length; i < cnt; i++) {
                        _line = _fileContent[i].Split(',');
                        _i = double.Parse(_line[1]);
                        _q = double.Parse(_line[2]);
                        this.m_mainDataSource.Add(new Point(_i, _q));
                    }
                    loadResult = 0;
                }
            } catch { }
            // On failure, points added before the bad line are discarded too, so a partly read
            // file is never shown.
            if (loadResult == -1) {
                LogProcess.WriteLogging(LoggingType.Error, string.Format(Resource1.LoadPlotErrorFormatText, "Bluetooth SymbolConst", fileName));
                this.m_mainDataSource.Clear();
            }
            this.UpdateCharts();
        }
        /// <summary>
        /// 满屏
        /// </summary>
        protected override void FitToView() {
            // After the base fit, a view shorter than 0.05 is stretched to a height of 0.05. For
            // example, Y = 1.0 with height 0.01 becomes Y = 0.975 with height 0.05. A Y below 0.05
            // is replaced by -0.0025.
            base.FitToView();
            Rect _plotterVisible = this.plotter.Visible;
            if (_plotterVisible.Height < FitToViewMinHeight) {
                if (_plotterVisible.Y < FitToViewMinHeight) {
                    this.plotter.Visible = new Rect(_plotterVisible.X, -0.0025, _plotterVisible.Width, FitToViewMinHeight);
                } else {
                    this.plotter.Visible = new Rect(_plotterVisible.X, _plotterVisible.Y - 0.025, _plotterVisible.Width, FitToViewMinHeight);
                }
            }
        }
    }
}
