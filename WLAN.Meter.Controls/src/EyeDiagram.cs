using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using WLAN.Meter.UnManagment;
using System.IO;
using WLAN.Meter.DynamicDataDisplay;
using WLAN.Meter.DynamicDataDisplay.PointMarkers;
using WLAN.Meter.LocalResource;
using WLAN.Meter.Logging;

namespace WLAN.Meter.Controls
{
    public class EyeDiagram : ValueTimeDiagram
    {
        bool m_LineAdded = false;

        /// <summary>
        /// 32 colours; list n is drawn in colour n % 32, so list 33 gets Pink, the second entry.
        /// </summary>
        List<Color> m_eyeColors = new List<Color>(32) { Colors.Red, Colors.Pink, Colors.RosyBrown, Colors.RoyalBlue,
		Colors.SaddleBrown, Colors.Salmon, Colors.SandyBrown, Colors.SeaGreen, Colors.SeaShell, Colors.Sienna, 
		Colors.SkyBlue, Colors.SlateBlue, Colors.SlateGray, Colors.SpringGreen, Colors.SteelBlue, Colors.PeachPuff, 
		Colors.PapayaWhip, Colors.PaleVioletRed, Colors.PaleTurquoise, Colors.PaleGreen, Colors.PaleGoldenrod,
		Colors.Orchid, Colors.OrangeRed, Colors.Orange, Colors.OldLace, Colors.Navy, Colors.Moccasin, Colors.MistyRose,
		Colors.MediumVioletRed, Colors.MediumTurquoise, Colors.MediumSlateBlue, Colors.MediumPurple };
        /// <summary>
        /// The capacity 1024 is also the number of trace lists created on load, not just a memory
        /// reserve.
        /// </summary>
        List<List<Point>> m_dataPointLists = new List<List<Point>>(1024);

        public EyeDiagram()
            : base()
        {
            this.VerticalTitle = "I & Q";
            this.HorizontalTitle = "Time(us)";

            this.plotter.Diagram.VerOffsetIndex = -0.2;
            this.plotter.Diagram.VerZoomIndex = 1.4;

            this.plotter.SmoothingEnable = true;
            // Initial visible area: x from -0.14 to 0.14, y from -0.9 to 0.9.
            m_chartsArea = new Rect(-0.14, -0.9, 0.28, 1.8);

            plotter.Viewport.VisbleMaxHeight = 100000;
            plotter.Viewport.VisbleMaxWidth = 100000;
            plotter.Viewport.VisbleMaxX = 50000;
            plotter.Viewport.VisbleMinX = -50000;
            plotter.Viewport.VisbleMinY = -50000;
            plotter.Viewport.VisbleMaxY = 50000;
        }

        protected override void StartDisplayChart()
        {
            // m_isDisplaying stops overlapping runs and disables saving while the lists are
            // rewritten; nothing is drawn until the lists exist.
            if (!m_isDisplaying && m_LineAdded)
            {
                m_isDisplaying = true;
                // Clearing first means an invalid or missing result leaves an empty chart rather
                // than stale traces.
                RemoveOldData();

                if (m_mainBorad != null && m_mainBorad.TestVsaResult.ResultValid
                    && m_mainBorad.TestVsaResult.DsssInfo != null && m_mainBorad.TestVsaResult.DsssInfo.EyeDiagramValid)
                {
                    MakePointsFromDataBuffer.GetPointsForEyeDiagram(m_mainBorad.TestVsaResult.DsssInfo.EyeSignal, 0,
                        m_mainBorad.TestVsaResult.DsssInfo.ValidEyeLength, m_dataPointLists);
                    // Only the first valid result fits the view; later updates keep whatever zoom
                    // is current.
                    if (!m_gotFirstData)
                    {
                        this.FitToView();
                        m_completeFlag = true;
                        m_gotFirstData = true;
                    }
                }

                UpdateCharts();

                m_isDisplaying = false;
            }
        }

        protected override void OnValueTimeDiagramLoaded(object sender, RoutedEventArgs e)
        {
            int colorCnt = m_eyeColors.Count;
            // Capacity, not Count, drives the loop, since the list starts empty.
            int totalCnt = m_dataPointLists.Capacity;
            List<Point> newLst = null;
            try
            {
                for (int cnt = 0; cnt < totalCnt; cnt++)
                {
                    newLst = new List<Point>(24);
                    plotter.AddLineGraphWithoutFilter(newLst, m_eyeColors[cnt % colorCnt], m_mainLineThickness, null, string.Empty);
                    m_dataPointLists.Add(newLst);
                }
                m_LineAdded = true;
            }
            catch (Exception ex)
            {
                LogProcess.WriteErrorLogging(LoggingType.Exception, ex);
                // Graphs added before the failure stay in the plotter, but the cleared flag keeps
                // display, save and load disabled.
                m_LineAdded = false;
            }

            this.plotter.Viewport.Visible = m_chartsArea;
            this.plotter.LegendVisible = m_showLegend;
        }

        protected override string GetCurrentDataString()
        {
            StringBuilder strBuilder = new StringBuilder("EyeDiagram" + Environment.NewLine);
            if (m_LineAdded)
            {
                int ListCnt = m_dataPointLists.Count;
                for (int i = 0; i < ListCnt; i++)
                {
                    for (int j = 0; j < m_dataPointLists[i].Count; j++)
                    {
                        strBuilder.Append(string.Format("{0},{1}{2}", i, m_dataPointLists[i][j], Environment.NewLine));
                    }
                }
            }
            return strBuilder.ToString();
        }

        protected override void LoadDataFromFile(string fileName)
        {
            if (!m_LineAdded)
            {
                return;
            }
            int loadResult = -1; // 0 OK;

            try
            {
                string[] Lines = File.ReadAllLines(fileName);
                // An empty file makes Lines[0] throw; the catch below turns that, a wrong header,
                // or any bad line into a logged error.
                if (Lines[0] == "EyeDiagram")
                {
                    RemoveOldData();

                    double X;
                    double Y;
                    int index = 0;
                    int cnt = Lines.Length;
                    string[] numbers = null;
                    for (int i = 1; i < cnt; i++)
                    {
                        numbers = Lines[i].Split(',');

                        index = int.Parse(numbers[0]);
                        X = double.Parse(numbers[1]);
                        Y = double.Parse(numbers[2]);

                        // The index picks the trace list; a value outside 0..1023, a missing field
                        // or an unparsable number throws and abandons the whole load.
                        m_dataPointLists[index].Add(new Point(X, Y));
                    }

                    loadResult = 0;
                }
            }
            catch
            {
            }

            if (loadResult == -1)
            {
                LogProcess.WriteLogging(LoggingType.Error,
                    string.Format(Resource1.LoadPlotErrorFormatText, "EyeDiagram", fileName));
                // Points already added before a failure are discarded, so a half-loaded file is
                // never shown.
                RemoveOldData();
            }

            UpdateCharts();
        }

        protected override void ClearPoints()
        {
            foreach (var pointList in m_dataPointLists)
            {
                pointList.Clear();
                // Unlike RemoveOldData, which keeps each list's storage for reuse, this also
                // releases it by dropping capacity to zero.
                pointList.Capacity = 0;
            }
        }

        protected override void SaveTraceDataCanExcute(object target, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (m_loaded && m_gotFirstData && m_LineAdded && !m_isDisplaying);
        }

        private void RemoveOldData()
        {
            foreach (var lst in m_dataPointLists)
            {
                lst.Clear();
            }
        }
    }
}
