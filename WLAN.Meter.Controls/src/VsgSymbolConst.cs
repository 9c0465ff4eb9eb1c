/*
 * Draws the constellation as three marker-only graphs in a square viewport limited to -38..38 on
 * both axes. The constructor sets titles and view limits. OnDiagramLoaded creates the graphs over
 * the three point lists and sets an 8 by 8 default view. ShowDiagaram clears and refills those
 * same lists from the main board's VSG result, choosing the source arrays by frame type, then fits
 * the view. ClearPoints empties the lists and releases their storage.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using WLAN.Meter.DynamicDataDisplay;
using WLAN.Meter.DynamicDataDisplay.PointMarkers;
using WLAN.Meter.UnManagment;

namespace WLAN.Meter.Controls
{
    /// <summary>
    /// Symbol constellation of the generated signal. The main line holds the data symbols, the
    /// special line the pilots (the header chips for 11b) and a third line the reference points.
    /// Bluetooth has symbols only.
    /// </summary>
    public class VsgSymbolConst : VSGDiagramControl
    {
        /// <summary>
        /// Reference points, drawn in red with markers of size 5 against 3 for data and pilots.
        /// </summary>
        private List<Point> m_referenceDataSource = new List<Point>();
        /// <summary>
        /// Null until OnDiagramLoaded runs, which is why ClearPoints checks it before use.
        /// </summary>
        private LineGraph m_referenceLine;

        private GDIShapeMarker m_dataMarker = new GDIShapeMarker()
        {
            MarkerSize = 3
        };

        private GDIShapeMarker m_pilotsMarker = new GDIShapeMarker()
        {
            FillColor = System.Drawing.Color.Blue,
            MarkerSize = 3
        };

        private GDIShapeMarker m_referenceMarker = new GDIShapeMarker()
        {
            FillColor = System.Drawing.Color.Red,
            MarkerSize = 5
        };

        public VsgSymbolConst()
        {
            verTitle.Content = "Q";
            horTitle.Content = "I";
            m_mainDescription = "Data";
            m_specialDescription = "Pilots";
            headerTitleLab.Content = "Symbol Const";

            // The points are not ordered by I, and each is drawn as a marker without a line.
            plotter.SameIncreaseInX = false;
            plotter.SmoothingEnable = true;
            plotter.Diagram.HorOffsetIndex = -0.1;
            plotter.Diagram.HorZoomIndex = 1.2;
            plotter.Diagram.VerOffsetIndex = -0.1;
            plotter.Diagram.VerZoomIndex = 1.2;
            // Caps the visible area at a width and height of 76, from -38 to 38 on each axis.
            plotter.Viewport.VisbleMaxHeight = 76;
            plotter.Viewport.VisbleMaxWidth = 76;
            plotter.Viewport.VisbleMaxX = 38;
            plotter.Viewport.VisbleMinX = -38;
            plotter.Viewport.VisbleMinY = -38;
            plotter.Viewport.VisbleMaxY = 38;
            plotter.Viewport.KeepSquare = true;
        }

        /// <summary>
        /// Replaces the base lines, which join their points, with markers only.
        /// </summary>
        protected override void OnDiagramLoaded(object sender, RoutedEventArgs e)
        {
            // m_mainLine and m_specialLine are replaced here by marker graphs over the same lists
            // that ShowDiagaram fills; the reference graph is added first.
            m_referenceLine = plotter.AddLineGraph(m_referenceDataSource, Colors.Red, 0, m_referenceMarker, "Reference");
            m_mainLine = plotter.AddLineGraph(m_mainDataSource, Colors.Green, 0, m_dataMarker, m_mainDescription);
            m_specialLine = plotter.AddLineGraph(m_specialDataSource, Colors.Blue, 0, m_pilotsMarker, m_specialDescription);

            m_defaultRect = new Rect(-4, -4, 8, 8);
            plotter.Visible = m_defaultRect;
        }

        /// <summary>
        /// The points are read by frame type, since VSGResult keeps the arrays of earlier frames.
        /// </summary>
        protected override void ShowDiagaram()
        {
            m_mainDataSource.Clear();
            m_specialDataSource.Clear();
            m_referenceDataSource.Clear();

            // With no board, an invalid result or no constellation data, the three lists stay
            // empty and FitToView still runs.
            if ((m_mainBorad != null) && m_mainBorad.TestVsgResult.Valid && m_mainBorad.TestVsgResult.SymbolConstValid)
            {
                VSGResult result = m_mainBorad.TestVsgResult;
                switch (result.FrameType)
                {
                    case WT_DEMOD_ENUM.WT_DEMOD_Bluetooth:
                        // Bluetooth fills only the main list, from the whole BTSymbolConstData
                        // array; the pilot and reference lists stay empty.
                        MakePointsFromDataBuffer.GetPointsForBTSymbolConst(result.BTSymbolConstData, 0, result.BTSymbolConstData.Length, m_mainDataSource);
                        break;
                    case WT_DEMOD_ENUM.WT_DEMOD_11B:
                        // 11b reads EvmPointsFor11b instead of SignalPoints and splits them
                        // between the main and special lists; like the default case, it also fills
                        // the reference list.
                        MakePointsFromDataBuffer.GetPointsForSymbolConst(result.EvmPointsFor11b, result.EvmPointsFor11b.Length, m_mainDataSource, m_specialDataSource);
                        MakePointsFromDataBuffer.GetPointsForSymbolConst(result.SymbolConstReferenceData, result.SymbolConstReferenceData.Length, m_referenceDataSource);
                        break;
                    default:
                        // Every other frame type reads SignalPoints, split into data and pilots,
                        // plus the shared reference points.
                        MakePointsFromDataBuffer.GetPointsForSymbolConst(result.SignalPoints, result.SignalPoints.Length, m_mainDataSource, m_specialDataSource);
                        MakePointsFromDataBuffer.GetPointsForSymbolConst(result.SymbolConstReferenceData, result.SymbolConstReferenceData.Length, m_referenceDataSource);
                        break;
                }
            }

            // Runs even when nothing was read, so the view follows the emptied lists.
            FitToView();
        }

        protected override void ClearPoints()
        {
            base.ClearPoints();
            m_referenceDataSource.Clear();
            // Setting Capacity to 0 after Clear releases the list's backing array, not only its
            // items.
            m_referenceDataSource.Capacity = 0;
            if (m_referenceLine != null)
            {
                // The graph keeps transformed points of its own, which are cleared as well.
                m_referenceLine.ClearTransformedPoints();
            }
        }
    }
}
