/*
 * Lets the user edit PER settings and start or stop a test run on the current tester. Every
 * setting is bound two-way to a parameter object taken from the software run settings, and the
 * button's text, image and indicator follow its IsRunning flag. The constructor fills the combo
 * box lists. Loaded creates the bindings and selects the initial combo items. Tester switches,
 * connection changes and test completion update IsRunning and rebuild the channel list from the
 * tester's specification. Unloaded stops the test and unsubscribes from the device events.
 * SetPerResultBoard must be called before a test starts, because starting uses the board's
 * progress handler.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Shapes;
using System.Threading;
using System.Collections.Generic;

using WLAN.Meter.DeviceManager;
using WLAN.Meter.Common;
using WLAN.Meter.LocalResource;

namespace WLAN.Meter.Controls
{
    /// <summary>
    /// PerControler.xaml 的交互逻辑
    /// </summary>
    public partial class PerControler : DeviceUserControlBase
    {
        /// <summary>
        /// Assigned only through SetPerResultBoard. Its PerTestingProgressChanged is handed to the
        /// device as the progress callback when testing starts.
        /// </summary>
        private PerResult m_resultBoard;
        /// <summary>
        /// Read from the run settings once in the constructor. All bindings, the button logic and
        /// the device event handlers read and write this same reference.
        /// </summary>
        private PERParameters m_parameters;

        public PerControler()
        {
            //load   
            InitializeComponent();
            // Loaded rebuilds every binding each time it fires. Unloaded stops testing and
            // detaches the device events that SwitchTesterEvent attached.
            this.Loaded += new RoutedEventHandler(PerControler_Loaded);
            this.Unloaded += new RoutedEventHandler(PerControler_Unloaded);

            //create new and bind parameters
            m_parameters = SoftWareSetting.SoftWareRunSetting.RunSetting.PerParameters;
            // The combo box lists are set here, before Loaded, so InitUIBinding can select items
            // from them.
            InitComboBoxBinding();
        }

        private void PerControler_Unloaded(object sender, RoutedEventArgs e)
        {
            //stop testing when we leave the perController 
            m_device.StopPerTesting();
            // Removal works with a new delegate instance because delegates compare equal when
            // their target and method match.
            m_device.TesterConnectStateChangedEvent -= new TestDevice.TesterConnectStateChangedEventHandler(ConnectStateChangedEvent);
            m_device.PerTestingCompleteEvent -= new TestDevice.PerTestingCompleteEventhandler(PerTestingCompleteEvent);
        }

        private void PerControler_Loaded(object sender, RoutedEventArgs e)
        {
            InitUIBinding();
        }

        private void PerParametersPropertyChanged(object sender, PropertyChangedEventArgs e)
        {

        }

        private void btnAction_Click(object sender, RoutedEventArgs e)
        {
            // The button toggles. While IsRunning is true a click only stops the test, and
            // IsRunning itself changes later through PerTestingCompleteEvent.
            if (m_parameters.IsRunning)
            {
                m_device.StopPerTesting();
            }
            else
            {
                //check vsa and vsg state          
                if (SoftWareSetting.SoftWareRunSetting.RunSetting.VsaParameters.IsRunning || SoftWareSetting.SoftWareRunSetting.RunSetting.VsgParameters.IsRunning)
                {
                    MessageBoxResult result = System.Windows.MessageBox.Show(Resource1.StartPerTestingTipText,
                        Resource1.MessageBoxTipText, MessageBoxButton.OKCancel, MessageBoxImage.Question);
                    if (result != MessageBoxResult.OK)
                    {
                        return;
                    }
                    m_device.StopCapture();
                    m_device.StopTx();
                    // The loop polls up to 200 times with a 5 ms sleep, so it waits about one
                    // second at most on the UI thread. If the flags are still set afterwards, it
                    // carries on anyway.
                    const int timeout = 200;
                    for (int i = 0; i < timeout; i++)
                    {
                        if (SoftWareSetting.SoftWareRunSetting.RunSetting.VsaParameters.IsRunning || SoftWareSetting.SoftWareRunSetting.RunSetting.VsgParameters.IsRunning)
                        {
                            Thread.Sleep(5);
                        }
                        else
                        {
                            break;
                        }
                    }
                }

                //check whether the tester is connected
                if (m_device.DeviceConnected() == false)
                {
                    // A tester in slave run mode gets a different hint from one that is simply not
                    // connected. The test is not started in either case.
                    if (m_device.RunMode == RunMode.Slave)
                    {
                        txtTip.Text = Resource1.SlaveOperationTipText;
                    }
                    else
                    {
                        txtTip.Text = Resource1.NoConnectionText;
                    }
                    txtTip.Visibility = Visibility.Visible;
                }
                else
                {
                    txtTip.Visibility = Visibility.Collapsed;
                    //start perTsting
                    m_device.StartPerTesting(m_parameters, new UnManagment.PERTestingChangedEventHandler(m_resultBoard.PerTestingProgressChanged));
                }
            }
        }

        /// <summary>
        /// This flag is true until the first SelectionChanged, which InitUIBinding causes by
        /// setting SelectedIndex to 0. That first call restores the saved channel and does not
        /// write index 0 back to the parameters.
        /// </summary>
        private bool m_firstSelectChannel = true;
        private void cboxchnl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (m_firstSelectChannel)
            {
                // If the saved channel is not in the list, for example a channel typed by hand,
                // the User Defined entry is selected instead.
                cboxchnl.SelectedItem = (cboxchnl.DataContext as List<ComboBoxItemFromEnum>).Find(item => item.Value == m_parameters.Channel);
                if (cboxchnl.SelectedItem == null)
                {
                    cboxchnl.SelectedItem = (cboxchnl.DataContext as List<ComboBoxItemFromEnum>).Find(item => item.Value == Int32.MinValue);
                }
                m_firstSelectChannel = false;
                return;
            }

            ComboBoxItemFromEnum selected = cboxchnl.SelectedItem as ComboBoxItemFromEnum;
            if (selected != null)
            {
                // Int32.MinValue marks the User Defined entry. Picking it only shows the panel,
                // and the channel is then edited through txtUserDefine, which is bound two-way to
                // Channel.
                if (selected.Value == Int32.MinValue)
                {
                    userDefinePanel.Visibility = Visibility.Visible;
                }
                else
                {
                    m_parameters.Channel = selected.Value;
                    userDefinePanel.Visibility = Visibility.Collapsed;
                }
            }
        }

        private void cboxMeasureType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxItemFromEnum item = cboxMeasureType.SelectedItem as ComboBoxItemFromEnum;
            if (item != null)
            {
                // Only the panels change here. IsFixedTest below is true only for FixedLevel, so
                // any other value counts as a sensitivity search.
                switch ((PerMeasureType)item.Value)
                {
                    case PerMeasureType.FixedLevel:

                        fixedPanel.Visibility = Visibility.Visible;
                        SensitivityPanel.Visibility = Visibility.Collapsed;
                        break;
                    case PerMeasureType.SensitivitySearch:

                        fixedPanel.Visibility = Visibility.Collapsed;
                        SensitivityPanel.Visibility = Visibility.Visible;
                        break;
                }

                m_parameters.IsFixedTest = item.Value == (int)PerMeasureType.FixedLevel;
            }
        }

        private void InitUIBinding()
        {
            // The bindings below the button section are two-way, so edits go straight into
            // m_parameters. The button bindings are one-way and only reflect IsRunning.
            Binding binding = null;

            ///////////////////////////////////////////////////////////////////////////////
            //button
            binding = new Binding("IsRunning")
            {
                Source = m_parameters,
                Mode = BindingMode.OneWay,
                Converter = new RunningStatusToDescreptionConverter()
            };
            btnText.SetBinding(TextBlock.TextProperty, binding);

            binding = new Binding("IsRunning")
            {
                Source = m_parameters,
                Mode = BindingMode.OneWay,
                Converter = new RunningStatusToImageStyleConverter()
            };
            btnImage.SetBinding(FrameworkElement.StyleProperty, binding);

            // The indicator rectangle is passed to its own converter as the parameter.
            binding = new Binding("IsRunning")
            {
                Source = m_parameters,
                ConverterParameter = rectIndi,
                Converter = new RunningStatusToIndicatorConverter(),
                Mode = BindingMode.OneWay
            };
            rectIndi.SetBinding(Rectangle.FillProperty, binding);

            ///////////////////////////////////////////////////////////////////////////////
            //mac address
            binding = new Binding("MacAddress")
            {
                Source = m_parameters,
                Mode = BindingMode.TwoWay
            };
            txtMacAddr.SetBinding(TextBoxWithUnitUserControl.TextProperty, binding);

            //user define channel
            binding = new Binding("Channel")
            {
                Source = m_parameters,
                Mode = BindingMode.TwoWay
            };
            txtUserDefine.SetBinding(TextBoxWithUnitUserControl.TextProperty, binding);

            //power level
            binding = new Binding("AckPowerLevel")
            {
                Source = m_parameters,
                Mode = BindingMode.TwoWay
            };
            txtPowerLvl.SetBinding(EditableNumberControl.ValueProperty, binding);

            //eternal attenuation
            binding = new Binding("ExternalAtt")
            {
                Source = m_parameters,
                Mode = BindingMode.TwoWay
            };
            txtExternalAtten.SetBinding(TextBoxWithUnitUserControl.TextProperty, binding);

            //data length
            binding = new Binding("DataLength")
            {
                Source = m_parameters,
                Mode = BindingMode.TwoWay
            };
            txtDataLength.SetBinding(EditableNumberControl.ValueProperty, binding);

            //number of packets
            binding = new Binding("PacketNumber")
            {
                Source = m_parameters,
                Mode = BindingMode.TwoWay
            };
            txtFrames.SetBinding(TextBoxWithUnitUserControl.TextProperty, binding);

            //fixed power
            binding = new Binding("FixedPower")
            {
                Source = m_parameters,
                Mode = BindingMode.TwoWay
            };
            txtFixedLevel.SetBinding(EditableNumberControl.ValueProperty, binding);

            //start power
            binding = new Binding("PowerStart")
            {
                Source = m_parameters,
                Mode = BindingMode.TwoWay
            };
            txtStartLevel.SetBinding(EditableNumberControl.ValueProperty, binding);

            //end power
            binding = new Binding("PowerEnd")
            {
                Source = m_parameters,
                Mode = BindingMode.TwoWay
            };
            txtStopLevel.SetBinding(EditableNumberControl.ValueProperty, binding);

            //power step
            binding = new Binding("PowerStep")
            {
                Source = m_parameters,
                Mode = BindingMode.TwoWay
            };
            txtStep.SetBinding(EditableNumberControl.ValueProperty, binding);

            //threshold
            binding = new Binding("Threshold")
            {
                Source = m_parameters,
                Mode = BindingMode.TwoWay
            };
            txtThreshold.SetBinding(EditableNumberControl.ValueProperty, binding);

            //initial combobox value
            if (m_firstSelectChannel)
            {
                cboxchnl.SelectedIndex = 0;
            }
            // Maps IsFixedTest back to a combo item: true selects FixedLevel and false selects
            // SensitivitySearch. The resulting SelectionChanged shows the matching panel and
            // writes the same IsFixedTest value back.
            cboxMeasureType.SelectedItem = (cboxMeasureType.DataContext as List<ComboBoxItemFromEnum>)
                .Find(item => item.Value == (m_parameters.IsFixedTest ? (int)PerMeasureType.FixedLevel : (int)PerMeasureType.SensitivitySearch ));
        }

        private void InitComboBoxBinding()
        {
            // The channel list holds the FrequncyFor24_20M items, then the FrequncyFor5_20M items
            // only when the specification reports Suport5G, and always ends with the User Defined
            // sentinel.
            List<ComboBoxItemFromEnum> items = WLANTesterTheme.GetItemsFromEnumType(typeof(FrequncyFor24_20M));
            if (m_parameters.Specifications.Suport5G)
            {
                items.AddRange(WLANTesterTheme.GetItemsFromEnumType(typeof(FrequncyFor5_20M)));
            }
            items.Add(new ComboBoxItemFromEnum {Text = "User Defined", Value = Int32.MinValue });
            cboxchnl.DataContext = items;

            items = WLANTesterTheme.GetItemsFromEnumType(typeof(PerMeasureType));
            cboxMeasureType.DataContext = items;
        }

        private void ReBindParameter(Specification newSpecification)
        {
            // Nothing changes when the new specification equals the current one. Otherwise the
            // values are copied into the existing Specifications object rather than replacing it,
            // and the channel list is rebuilt to match.
            if (!m_parameters.Specifications.Equals(newSpecification))
            {
                m_parameters.Specifications.CopyFrom(newSpecification);
                List<ComboBoxItemFromEnum> items = WLANTesterTheme.GetItemsFromEnumType(typeof(FrequncyFor24_20M));
                if (m_parameters.Specifications.Suport5G)
                {
                    items.AddRange(WLANTesterTheme.GetItemsFromEnumType(typeof(FrequncyFor5_20M)));
                }
                items.Add(new ComboBoxItemFromEnum { Text = "User Defined", Value = Int32.MinValue });
                cboxchnl.DataContext = items;
                // A channel that no longer appears in the list, such as a 5G channel on a tester
                // without 5G, falls back to the User Defined entry and keeps its number.
                cboxchnl.SelectedItem = items.Find(item => item.Value == m_parameters.Channel);
                if (cboxchnl.SelectedItem == null)
                {
                    cboxchnl.SelectedItem = items.Find(item => item.Value == Int32.MinValue);
                    m_parameters.Channel = m_parameters.Channel;
                }
            }
        }

        private void ConnectStateChangedEvent(TestDevice sender, ConnectState newStataus)
        {
            // Device events can arrive on another thread, so the handler runs on the UI thread
            // through Dispatcher.Invoke, which blocks the caller until the handler finishes.
            this.Dispatcher.Invoke(new Action(() =>
            {
                switch (newStataus)
                {
                    // A disconnect clears the running flag so the button shows the stopped state.
                    case ConnectState.DisConnected:
                        m_parameters.IsRunning = false;
                        break;
                    case ConnectState.NetConnected:
                        // After a network connection the channel list is rebuilt from the tester's
                        // current specification.
                        ReBindParameter(sender.GetCurrentSpecification() );
                        break;
                }
            }));
        }

        private void PerTestingCompleteEvent(TestDevice sender, PerTestingCompleteArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                // The device reports the running state directly, and the button and indicator
                // bindings follow it.
                m_parameters.IsRunning = e.Running;
            }));
        }

        protected override void SwitchTesterEvent(TestDevice oldOne, TestDevice newOne)
        {
            // oldOne is null when the first tester is assigned. newOne is used without a check, so
            // it must not be null.
            if (oldOne != null)
            {
                oldOne.TesterConnectStateChangedEvent -= new TestDevice.TesterConnectStateChangedEventHandler(ConnectStateChangedEvent);
                oldOne.PerTestingCompleteEvent -= new TestDevice.PerTestingCompleteEventhandler(PerTestingCompleteEvent);
            }
            newOne.TesterConnectStateChangedEvent += new TestDevice.TesterConnectStateChangedEventHandler(ConnectStateChangedEvent);
            newOne.PerTestingCompleteEvent += new TestDevice.PerTestingCompleteEventhandler(PerTestingCompleteEvent);
            // A newly selected tester starts out as not running, and the channel list is rebuilt
            // from its specification.
            m_parameters.IsRunning = false;

            ReBindParameter(newOne.GetCurrentSpecification());
        }

        //outer call to set result board
        internal void SetPerResultBoard(PerResult board)
        {
            // Must be called before the start button is clicked.
            m_resultBoard = board;
        }
        
        //outer call to stop per testing
        internal void StopTest()
        {
            // Has the same effect as unloading the control, apart from leaving the device events
            // subscribed.
            m_device.StopPerTesting();
        }
    }
}
