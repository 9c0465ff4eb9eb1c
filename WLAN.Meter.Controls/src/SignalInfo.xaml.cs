/*
 * Shows a packet summary for the latest VSA result as a list of header and value rows bound to
 * itemList. OnLoaded creates six rows, labelled for 11a/g with a blank sixth row. When the frame
 * type changes, StartDisplay relabels the rows through ResetItemForFrameType, then fills the
 * values for 11b or 11a/g. When the result or its package data is not valid, every row with a
 * header shows the invalid text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WLAN.Meter.Common;
using WLAN.Meter.UnManagment;
using WLAN.Meter.LocalResource;
using System.Collections.ObjectModel;
using WLAN.Meter.Logging;

namespace WLAN.Meter.Controls
{
	/// <summary>
	/// SignalInfo.xaml 的交互逻辑
	/// </summary>
	public partial class SignalInfo : VsaDisplayingControl
	{
		public SignalInfo()
		{
			InitializeComponent();
		}

		private void UserControl_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			// Opens the context menu, if one is set, only on a right press that nothing else has
			// handled.
			if ((!e.Handled) && (e.ChangedButton == MouseButton.Right) && (this.ContextMenu != null))
			{
				this.ContextMenu.IsOpen = true;
			}
		}

		protected override void StartDisplay()
		{
			// Both the overall result and the package result must be valid; otherwise the else
			// branch marks the rows invalid.
			if ((m_mainBorad != null) && (m_mainBorad.TestVsaResult.ResultValid) && (m_mainBorad.TestVsaResult.PackageReslut.Valid))
			{
				// Labels are rewritten only when the frame type changes. m_frameType starts as
				// WT_DEMOD_UNKNOW, so the first valid result always sets them.
				if (m_frameType != m_mainBorad.TestVsaResult.FrameType)
				{
					ResetItemForFrameType(m_mainBorad.TestVsaResult.FrameType);
					m_frameType = m_mainBorad.TestVsaResult.FrameType;
				}
				// 11b fills all six rows and 11a/g fills five. Other frame types have no case
				// here, so their rows keep the invalid text set by ResetItemForFrameType.
				switch (m_frameType)
				{
					case WT_DEMOD_ENUM.WT_DEMOD_11B:
						m_desItemList[0].Value = m_mainBorad.TestVsaResult.PackageReslut.DataRate.ToString() + "Mbps";
						m_desItemList[1].Value = m_mainBorad.TestVsaResult.PackageReslut.DsssInfo.DataLengthFor11b.ToString() + "us";
						m_desItemList[2].Value = m_mainBorad.TestVsaResult.PackageReslut.BytesCountInPSUD.ToString();
						m_desItemList[3].Value = ResultParamters.GetEnumerationDescription(m_mainBorad.TestVsaResult.PackageReslut.DsssInfo.PreambleType);
						m_desItemList[4].Value = m_mainBorad.TestVsaResult.PackageReslut.DsssInfo.SFDResult.ToString();
						m_desItemList[5].Value = m_mainBorad.TestVsaResult.PackageReslut.DsssInfo.HeaderResult.ToString();
						break;
					case WT_DEMOD_ENUM.WT_DEMOD_11AG:
						m_desItemList[0].Value = m_mainBorad.TestVsaResult.PackageReslut.DataRate.ToString() + "Mbps";
						m_desItemList[1].Value = m_mainBorad.TestVsaResult.PackageReslut.OfdmInfo.SymbolCount.ToString();
						m_desItemList[2].Value = m_mainBorad.TestVsaResult.PackageReslut.BytesCountInPSUD.ToString();
						m_desItemList[3].Value = ResultParamters.GetEnumerationDescription(m_mainBorad.TestVsaResult.PackageReslut.OfdmInfo.CodingRate);
						m_desItemList[4].Value = ResultParamters.GetEnumerationDescription(m_mainBorad.TestVsaResult.PackageReslut.OfdmInfo.ModulationType);
						break;
				}
			}
			else
			{
				for (int i = 0, length = m_desItemList.Count; i < length; i++)
				{
					// Rows with an empty header, such as the sixth row in the 11a/g layout, stay
					// blank.
					if (m_desItemList[i].Header != string.Empty)
					{
						m_desItemList[i].Value = m_invalidText;
					}
				}
			}
		}

		/// <summary>
		/// Read from the resource once for the type.
		/// </summary>
		private static readonly string m_invalidText = Resource1.InvalidValueText;
		private ObservableCollection<StringHeaderValueItem> m_desItemList = new ObservableCollection<StringHeaderValueItem>();
		/// <summary>
		/// Last frame type the labels were set for.
		/// </summary>
		private WT_DEMOD_ENUM m_frameType = WT_DEMOD_ENUM.WT_DEMOD_UNKNOW;

		public override void Dispose()
		{
			base.Dispose();
			m_desItemList.Clear(); ;
			m_menuItems.Clear();
		}

		protected override void OnLoaded(object sender, RoutedEventArgs e)
		{
			// The rows must exist before StartDisplay runs, since it writes rows 0 to 5 by index.
			InitItems();
			itemList.ItemsSource = m_desItemList;
			base.OnLoaded(sender, e);
			LoadedExternalProcess();
			m_loaded = true;
		}

		private void InitItems()
		{
			StringHeaderValueItem item = new StringHeaderValueItem() { Header = "Data Rate : ", Value = m_invalidText };
			m_desItemList.Add(item);
			item = new StringHeaderValueItem() { Header = "Number of Symbols : ", Value = m_invalidText };
			m_desItemList.Add(item);
			item = new StringHeaderValueItem() { Header = "Number of Bytes in PSDU : ", Value = m_invalidText };
			m_desItemList.Add(item);
			item = new StringHeaderValueItem() { Header = "Coding Rate : ", Value = m_invalidText };
			m_desItemList.Add(item);
			item = new StringHeaderValueItem() { Header = "Modulation Type : ", Value = m_invalidText };
			m_desItemList.Add(item);
			// Sixth row, left empty until the 11b labels are applied.
			m_desItemList.Add(new StringHeaderValueItem());
		}

		private void ResetItemForFrameType(WT_DEMOD_ENUM frameType)
		{
			switch (frameType)
			{
				case WT_DEMOD_ENUM.WT_DEMOD_11AG:
					{
						m_desItemList[1].Header = "Number of Symbols : ";
						m_desItemList[3].Header = "Coding Rate : ";
						m_desItemList[4].Header = "Modulation Type : ";
						// 11a/g uses five rows, so the sixth is blanked in both header and value;
						// its empty header also keeps the invalid path from writing to it.
						m_desItemList[5].Header = string.Empty;
						m_desItemList[5].Value = string.Empty;
						break;
					}
				case WT_DEMOD_ENUM.WT_DEMOD_11B:
					{
						m_desItemList[1].Header = "Data Length : ";
						m_desItemList[3].Header = "Preamble : ";
						m_desItemList[4].Header = "SFD : ";
						m_desItemList[5].Header = "Header : ";
						break;
					}
				// For any other frame type the labels stay as they were, and each labelled row
				// shows the invalid text.
				default:
					{
						for (int i = 0, length = m_desItemList.Count; i < length; i++)
						{
							if (m_desItemList[i].Header != string.Empty)
							{
								m_desItemList[i].Value = m_invalidText;
							}
						}
						break;
					}
			}
		}
	}
}
