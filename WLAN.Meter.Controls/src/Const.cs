/*
 * Draws an I/Q scatter plot of 802.11b measurement points, with PSDU, PLCP and reference points as
 * three series on the base diagram's plotter. StartDisplayChart fills the three point lists from
 * the board's latest result. LoadDataFromFile fills them from text in the layout that
 * GetCurrentDataString writes, and both methods end with UpdateCharts. Each reference point is
 * drawn as a hollow marker sized to a fixed tolerance in data units, so the marker is resized
 * whenever the viewport's visible range or output size changes. Context-menu commands choose which
 * of the PSDU and PLCP series show their points.
 */
using System;
using System.Collections.Generic;

using WLAN.Meter.UnManagment;
using System.Windows;
using System.Windows.Media;
using WLAN.Meter.DynamicDataDisplay;
using WLAN.Meter.DynamicDataDisplay.PointMarkers;
using WLAN.Meter.LocalResource;
using System.Windows.Controls;
using WLAN.Meter.Logging;
using System.Windows.Input;
using WLAN.Meter.DynamicDataDisplay.Charts.Navigation;
using WLAN.Meter.DynamicDataDisplay.Navigation;

namespace WLAN.Meter.Controls
{
	public class Const : ValueTimeDiagram
	{
		/// <summary>
		/// Sets the axis titles, the series labels and a starting visible area of -2 to 2 on both
		/// axes, and attaches axis and mouse navigation to the plotter.
		/// </summary>
		public Const()
		{
			VerticalTitle = "Q";
			HorizontalTitle = "I";
			m_mainDescription = "PSDU";
			m_specialDescription = "PLCP";
			m_chartsArea = new Rect(-2, -2, 4, 4);
			plotter.HorizontalAxisNavigation = new AxisNavigation(true) { Orientation = Orientation.Horizontal };
			plotter.VerticalAxisNavigation = new AxisNavigation(true) { Orientation = Orientation.Vertical };
			plotter.MouseNavigation = new MouseNavigation(true);
		}

		/// <summary>
		/// Holds the three checkable plot-object menu items in a fixed order; the command handlers
		/// address them by index 0, 1 and 2.
		/// </summary>
		private List<MenuItem> m_chartsObjects = new List<MenuItem>();

		/// <summary>
		/// Hollow marker for the reference series; its size is set by RepaintTolerance, not here.
		/// </summary>
		GDIShapeMarker m_referenceMarker = new GDIShapeMarker() { FillEnable = false };
		GDIShapeMarker m_dataMarker = new GDIShapeMarker() { MarkerSize = 3f };
		/// <summary>
		/// PLCP points, pre-sized to the reference buffer length the result type reports;
		/// ClearPoints and Dispose drop this capacity again.
		/// </summary>
		List<Point> m_pilotsDataSource = new List<Point>(VSAResult.MaxSymbolConstReferenceBufferLength);
		GDIShapeMarker m_pilotsMarker = new GDIShapeMarker() { MarkerSize = 3f, FillColor = System.Drawing.Color.Blue };

		/// <summary>
		/// Line for the reference series, created in AddTolerance; it stays null until the control
		/// has loaded.
		/// </summary>
		LineGraph m_toleranceLine = null;
		/// <summary>
		/// Tolerance radius, in data units, around each reference point.
		/// </summary>
		readonly double m_tolerance = 0.3;
		void AddTolerance()
		{
			// The reference series uses the hollow reference marker, so each reference point
			// appears as a ring whose size is the tolerance.
			m_toleranceLine = plotter.AddLineGraph(m_specialDataSource, Colors.Green, 0, m_referenceMarker, string.Empty);
			RepaintTolerance();
		}

		void RepaintTolerance()
		{
			// Converts the tolerance diameter from data units to pixels using the horizontal
			// scale. For example, an output width of 400 pixels over a visible width of 4 gives
			// 100 pixels per unit, and 0.3 * 2 * 100 makes a 60-pixel marker.
			double w = (plotter.Viewport.Output.Width / plotter.Viewport.Visible.Width) * m_tolerance * 2;
			m_referenceMarker.MarkerSize = (float)w;
			UpdateCharts();
		}

		void Viewport_PropertyChanged(object sender, ExtendedPropertyChangedEventArgs e)
		{
			// Ignored until the base class marks the control loaded.
			if (m_loaded)
			{
				// Visible changes on zoom or pan and Output changes when the plot area resizes;
				// either one alters pixels per unit, so the ring size must be recomputed.
				if ((e.PropertyName == "Visible") || (e.PropertyName == "Output"))
				{
					RepaintTolerance();
				}
			}
		}

		protected override void OnValueTimeDiagramLoaded(object sender, RoutedEventArgs e)
		{
			// The lines must exist before AddTolerance and before the display and command methods
			// that use m_mainLine, m_specialLine and the reference line.
			m_mainLine = plotter.AddLineGraph(m_mainDataSource, Colors.Green, 0, m_dataMarker, m_mainDescription);
			m_specialLine = plotter.AddLineGraph(m_pilotsDataSource, Colors.Green, 0, m_pilotsMarker, m_specialDescription);
			AddTolerance();
			if (m_chartsArea != null)
			{
				plotter.Viewport.Visible = m_chartsArea;
			}
			plotter.LegendVisible = m_showLegend;
			// Limits the visible range to -38..38 on each axis, which is a span of 76 in both
			// width and height.
			plotter.Viewport.VisbleMaxHeight = 76;
			plotter.Viewport.VisbleMaxWidth = 76;
			plotter.Viewport.VisbleMaxX = 38;
			plotter.Viewport.VisbleMinX = -38;
			plotter.Viewport.VisbleMinY = -38;
			plotter.Viewport.VisbleMaxY = 38;
			plotter.Diagram.HorOffsetIndex = -0.2;
			plotter.Diagram.HorZoomIndex = 1.4;
			plotter.Diagram.VerOffsetIndex = -0.2;
			plotter.Diagram.VerZoomIndex = 1.4;
			plotter.SmoothingEnable = true;
			plotter.Viewport.KeepSquare = true;
			// Subscribed last, after the initial visible area is set, so that later zoom, pan or
			// resize keeps the reference rings at the tolerance size.
			plotter.Viewport.PropertyChanged += new EventHandler<ExtendedPropertyChangedEventArgs>(Viewport_PropertyChanged);
		}

		protected override void OnValueTimeDiagramUnLoaded(object sender, RoutedEventArgs e)
		{
			// A new delegate for the same method and target compares equal to the subscribed one,
			// so this removes the handler.
			plotter.Viewport.PropertyChanged -= new EventHandler<ExtendedPropertyChangedEventArgs>(Viewport_PropertyChanged);
			base.OnValueTimeDiagramUnLoaded(sender, e);
		}

		protected override void StartDisplayChart()
		{
			// m_isDisplaying guards against re-entry and also disables the menu commands while the
			// lists are being rebuilt.
			if (!m_isDisplaying)
			{
				m_isDisplaying = true;
				// All three lists are emptied first, so an invalid or non-11b result leaves an
				// empty chart after UpdateCharts.
				m_mainDataSource.Clear();
				m_specialDataSource.Clear();
				m_pilotsDataSource.Clear();
				if ((m_mainBorad != null) && (m_mainBorad.TestVsaResult.ResultValid))
				{
					if ((m_mainBorad.TestVsaResult.DsssInfo != null) && (m_mainBorad.TestVsaResult.DsssInfo.SymbolConst11bValid))
					{
						// One EVM point buffer feeds two lists, the PSDU list and the PLCP list,
						// read up to the valid point count.
						MakePointsFromDataBuffer.GetPointsForSymbolConst(
							m_mainBorad.TestVsaResult.DsssInfo.Evm11bPoints, m_mainBorad.TestVsaResult.DsssInfo.Valid11bEvmPoints, m_mainDataSource, m_pilotsDataSource);
						// The reference buffer is read with twice the valid reference point count.
						MakePointsFromDataBuffer.GetPointsForSymbolConst(
							m_mainBorad.TestVsaResult.DsssInfo.SymbolCons11bReferenceData, m_mainBorad.TestVsaResult.DsssInfo.Valid11bReferencePoints * 2, m_specialDataSource);
						// Only the first result that reaches this point fits the view and sets the
						// completion flags; later results do not refit the view.
						if (!m_gotFirstData)
						{
							FitToView();
							m_completeFlag = true;
							m_gotFirstData = true;
						}
					}
				}
				UpdateCharts();
				m_isDisplaying = false;
			}
		}

		protected override void ClearPoints()
		{
			base.ClearPoints();
			m_pilotsDataSource.Clear();
			// Setting Capacity to 0 after Clear releases the list's buffer instead of keeping it
			// for reuse.
			m_pilotsDataSource.Capacity = 0;
			if (m_toleranceLine != null)
			{
				// The reference line is null until the control loads, hence the check.
				m_toleranceLine.ClearTransformedPoints();
			}
		}

		public override void Dispose()
		{
			plotter.Viewport.PropertyChanged -= new EventHandler<ExtendedPropertyChangedEventArgs>(Viewport_PropertyChanged);
			m_pilotsDataSource.Clear();
			m_pilotsDataSource.Capacity = 0;
			base.Dispose();
		}

		protected override string GetCurrentDataString()
		{
			// Writes a title line, then each series label followed directly by the text of its
			// points, in the order PSDU, PLCP, reference. LoadDataFromFile expects the same order.
			System.Text.StringBuilder strBuf = new System.Text.StringBuilder("11b SymbolConst" + Environment.NewLine);
			strBuf.Append("PSDU Points");
			strBuf.Append(GetStringFromPoints(m_mainDataSource));
			strBuf.Append("PLCP Points");
			strBuf.Append(GetStringFromPoints(m_pilotsDataSource));
			strBuf.Append("Reference Points");
			strBuf.Append(GetStringFromPoints(m_specialDataSource));
			return strBuf.ToString();
		}

		protected override void LoadDataFromFile(string fileName)
		{
			int backValue = -1;
			try
			{
				string[] strValue = System.IO.File.ReadAllLines(fileName);
				// A file is read only if its first line is exactly the title and its second line
				// contains the PSDU label; otherwise backValue stays -1 and the error path below
				// runs.
				if ((strValue[0] == "11b SymbolConst") && strValue[1].Contains("PSDU Points"))
				{
					m_mainDataSource.Clear();
					m_specialDataSource.Clear();
					m_pilotsDataSource.Clear();
					string[] fields = null;
					bool isCon = false;
					bool isRef = false;
					// Starts at the PSDU label line. Every line, label lines included, must carry
					// x and y in its second and third comma-separated fields; a label only
					// switches the target list from that line on. The flags are never reset, so
					// sections must come in PSDU, PLCP, reference order.
					for (int i = 1, length = strValue.Length; i < length; i++)
					{
						fields = strValue[i].Split(',');
						if (fields[0] == "PLCP Points")
						{
							isCon = true;
						}
						else if (fields[0] == "Reference Points")
						{
							isRef = true;
						}
						// A line with fewer than three fields, or a value that is not a number,
						// throws and ends the read.
						double x = double.Parse(fields[1]);
						double y = double.Parse(fields[2]);
						if (isRef)
						{
							m_specialDataSource.Add(new Point(x, y));
						}
						else
						{
							if (isCon)
							{
								m_pilotsDataSource.Add(new Point(x, y));
							}
							else
							{
								m_mainDataSource.Add(new Point(x, y));
							}
						}
					}
					// Reached only after every line has parsed.
					backValue = 0;
				}
			}
			catch
			{
			}
			// Any exception or header mismatch lands here: the error is logged and all lists are
			// cleared, so a partly read file shows nothing.
			if (backValue == -1)
			{
				LogProcess.WriteLogging(LoggingType.Error, string.Format(Resource1.LoadPlotErrorFormatText, "11b SymbolConst", fileName));
				m_mainDataSource.Clear();
				m_specialDataSource.Clear();
				m_pilotsDataSource.Clear();
			}
			// Runs in both outcomes, so the chart shows either the loaded points or the empty
			// lists.
			UpdateCharts();
		}

		protected override void InitContextMenu()
		{
			base.InitContextMenu();
			// The three items act as a radio group: each is checkable, and each Execute handler
			// checks its own item and unchecks the other two. All Data starts checked.
			var itemConst = new MenuItem()
			{
				Header = "Only PLCP",
				ToolTip = "Only display PLCP in this plot",
				Command = ControlCommands.OnlyDisplayICommand,
				CommandTarget = this,
				IsCheckable = true
			};
			var itemData = new MenuItem()
			{
				Header = "Only PSDU",
				ToolTip = "Only display PSDU in this plot",
				Command = ControlCommands.OnlyDisplayQCommand,
				CommandTarget = this,
				IsCheckable = true
			};
			var itemBoth = new MenuItem()
			{
				Header = "All Data",
				ToolTip = "Display all data in this plot",
				Command = ControlCommands.DisplayAllDataCommand,
				CommandTarget = this,
				IsCheckable = true,
				IsChecked = true
			};

			// The order of these adds sets the indexes 0, 1 and 2 that the Execute handlers use.
			m_chartsObjects.Add(itemConst);
			m_chartsObjects.Add(itemData);
			m_chartsObjects.Add(itemBoth);
			var itemPlot = new MenuItem()
			{
				Header = "Plot Object",
				IsSubmenuOpen = true,
				ItemsSource = m_chartsObjects
			};
			// Added as one submenu among the base context menu items.
			m_menuItems.Add(itemPlot);
		}

		protected override void InitCommands()
		{
			base.InitCommands();
			// Each command gets an Execute handler and a CanExecute handler, and every CanExecute
			// handler requires the control to be loaded and not displaying.
			var binding = new CommandBinding(ControlCommands.OnlyDisplayICommand,
				new ExecutedRoutedEventHandler(OnlyDisplayIdataExcute), new CanExecuteRoutedEventHandler(OnlyDisplayIdataCanExcute));
			this.CommandBindings.Add(binding);
			binding = new CommandBinding(ControlCommands.OnlyDisplayQCommand,
				new ExecutedRoutedEventHandler(OnlyDisplayQdataExcute), new CanExecuteRoutedEventHandler(OnlyDisplayQdataCanExcute));
			this.CommandBindings.Add(binding);
			binding = new CommandBinding(ControlCommands.DisplayAllDataCommand,
				new ExecutedRoutedEventHandler(BothIandQdataExcute), new CanExecuteRoutedEventHandler(BothIandQCanExcute));
			this.CommandBindings.Add(binding);
		}

		private void OnlyDisplayIdataCanExcute(object target, CanExecuteRoutedEventArgs e)
		{
			// Disabled before load, when the lines do not exist yet, and while StartDisplayChart
			// rebuilds the lists.
			e.CanExecute = m_loaded && (!m_isDisplaying);
		}

		private void OnlyDisplayIdataExcute(object target, ExecutedRoutedEventArgs e)
		{
			// Hides the PSDU points and shows the PLCP points; the reference line is left as it
			// is.
			m_mainLine.ShowPointsFlag = false;
			m_specialLine.ShowPointsFlag = true;
			m_chartsObjects[0].IsChecked = true;
			m_chartsObjects[1].IsChecked = false;
			m_chartsObjects[2].IsChecked = false;
			UpdateCharts();
			e.Handled = true;
		}

		private void OnlyDisplayQdataCanExcute(object target, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = m_loaded && (!m_isDisplaying);
		}

		private void OnlyDisplayQdataExcute(object target, ExecutedRoutedEventArgs e)
		{
			// Shows the PSDU points and hides the PLCP points.
			m_mainLine.ShowPointsFlag = true;
			m_specialLine.ShowPointsFlag = false;
			m_chartsObjects[0].IsChecked = false;
			m_chartsObjects[1].IsChecked = true;
			m_chartsObjects[2].IsChecked = false;
			UpdateCharts();
			e.Handled = true;
		}

		private void BothIandQCanExcute(object target, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = m_loaded && (!m_isDisplaying);
		}

		private void BothIandQdataExcute(object target, ExecutedRoutedEventArgs e)
		{
			// Shows both series again.
			m_mainLine.ShowPointsFlag = true;
			m_specialLine.ShowPointsFlag = true;
			m_chartsObjects[0].IsChecked = false;
			m_chartsObjects[1].IsChecked = false;
			m_chartsObjects[2].IsChecked = true;
			UpdateCharts();
			e.Handled = true;
		}
	}
}
