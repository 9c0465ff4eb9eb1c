/*
 * Modal window for PER testing. The constructor links the control panel to the result board and
 * starts on the default tester, and a tester switch hands the new device to both. Closing stops a
 * running test first and then reconfigures the device.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using WLAN.Meter.Common;
using WLAN.Meter.DeviceManager;

namespace WLAN.Meter.Controls
{
    /// <summary>
    /// Interaction logic for PerTesingTool.xaml
    /// </summary>
    public partial class PerTesingTool : BaseHeaderMenuWindow
    {
        public PerTesingTool()
        {
            InitializeComponent();
            this.Title = WLAN.Meter.LocalResource.Resource1.PerTestingToolText;
            this.DialogDescription = WLAN.Meter.LocalResource.Resource1.PerTestingDescriptionText;
            perControler.SetPerResultBoard(perResult);
            this.Device = StaticVariables.DefaultTester;
        }

        protected override void SwitchTesterEvent(TestDevice oldOne, TestDevice newOne)
        {
            this.perControler.Device = newOne;
            this.perResult.Device = newOne;
        }


        public override void ShowMenuItem()
        {
            ShowDialog();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // m_disposing makes the closing work run once; later calls skip both it and the base
            // handler.
            if (!m_disposing)
            {
                m_disposing = true;
                if (SoftWareSetting.SoftWareRunSetting.RunSetting.PerParameters.IsRunning)
                {
                    // A running test is stopped before the device is reconfigured, and both paths
                    // reconfigure it.
                    perControler.StopTest();
                    m_desDevice.ReConfigAfterPerTesting();
                }
                else
                {
                    m_desDevice.ReConfigAfterPerTesting();
                }
                base.OnClosing(e);
            }
        }
    }
}
