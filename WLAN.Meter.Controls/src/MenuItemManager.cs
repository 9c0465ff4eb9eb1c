/*
 * Keeps the application's settings and information windows in one table keyed by upper-case names
 * and opens them on request. The constructor builds every window and gives each the starting
 * culture. It then subscribes to the tester-switch and software-setting events, so later device
 * and font changes reach every window. Callers fetch a window through the indexer or open it with
 * ShowItem. Dispose disposes each window and unsubscribes from both events; until then the event
 * sources keep the manager and its windows reachable.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Globalization;

namespace WLAN.Meter.Controls
{
    public sealed class MenuItemManager : IDisposable
    {
        /// <summary>
        /// Keys are upper case, and the indexer upper-cases the requested name to match.
        /// </summary>
        private Dictionary<string, BaseMenuWindow> m_menuDictionary = new Dictionary<string, BaseMenuWindow>();

        public MenuItemManager(CultureInfo currentCulture)
        {
            InitMenuItems();

            SetItemsCultureInfo(currentCulture);

            InitTesterManagerEvent();

            InitSoftStyleEvent();

            // The starting culture also goes to the testers manager, which SetItemsCultureInfo
            // does not update later.
            StaticVariables.TestersManagment.ThreadCultureInfo = currentCulture;
        }

        private void InitMenuItems()
        {
            // Most windows wrap a settings page in AcceptControl and start on the default tester.
            // HOWTO gets no device until a tester switch assigns one.
            m_menuDictionary.Add("RUNMODECONFIG", new AcceptControl(new RunModeConfig()) { Device = StaticVariables.DefaultTester });

            m_menuDictionary.Add("LOGGINGSETTING", new AcceptControl(new LoggingSetting()) { Device = StaticVariables.DefaultTester });

            m_menuDictionary.Add("ALGORITHMSETTING", new AcceptControl(new AlgorithmDetailSetting()) { Device = StaticVariables.DefaultTester });

            m_menuDictionary.Add("RFPORTMODE", new AcceptControl(new RFPort()) { Device = StaticVariables.DefaultTester });

            m_menuDictionary.Add("NETCONFIG", new AcceptControl(new WT208NetConfig()) { Device = StaticVariables.DefaultTester });

            m_menuDictionary.Add("SOFTWARESTYLE", new AcceptControl(new SoftStyle()) { Device = StaticVariables.DefaultTester });

            m_menuDictionary.Add("AVERAGINGSETTING", new AcceptControl(new AvgSetting()) { Device = StaticVariables.DefaultTester });

            m_menuDictionary.Add("CLOCKREFERENCE", new AcceptControl(new ClockReference()) { Device = StaticVariables.DefaultTester });

            m_menuDictionary.Add("AUTOMATICSETTING", new AcceptControl(new AutomaticSetting()) { Device = StaticVariables.DefaultTester });

            m_menuDictionary.Add("VSGDATARATESETTING", new AcceptControl(new VSGDataRateSetting()) { Device = StaticVariables.DefaultTester });

            m_menuDictionary.Add("HOWTO", new OperationTips());

            m_menuDictionary.Add("DEVICEINFO", new DeviceInfo() { Device = StaticVariables.DefaultTester });
        }

        private void InitTesterManagerEvent()
        {
            StaticVariables.TestersManagment.SwitchTesterEvent += new DeviceManager.TesterManager.SwitchTesterEventHandler(SwitchTesterEvent);
        }

        private void InitSoftStyleEvent()
        {
            SoftWareSetting.SoftwareSettingChangedEvent += new SoftWareSetting.SoftwareSettingChangedEventHandler(SoftWareSetting_SoftwareSettingChangedEvent);        
        }

        private void RemoveSoftStyleEvent()
        {
            // Removing with a new delegate works because delegates for the same method and target
            // compare equal.
            SoftWareSetting.SoftwareSettingChangedEvent -= new SoftWareSetting.SoftwareSettingChangedEventHandler(SoftWareSetting_SoftwareSettingChangedEvent);      
        }

        private void SoftWareSetting_SoftwareSettingChangedEvent(SoftWareSetting.SWRunSettings sender, string propertyName)
        {
            // Only a change of MainFontFamily is passed on; all other setting changes are ignored.
            if (propertyName == "MainFontFamily")
            {
                foreach (BaseMenuWindow window in m_menuDictionary.Values)
                {
                    window.FontFamily = sender.MainFontFamily;
                }
            }
        }

        private void RemoveTesterManagerEvent()
        {
            StaticVariables.TestersManagment.SwitchTesterEvent -= new DeviceManager.TesterManager.SwitchTesterEventHandler(SwitchTesterEvent);
        }

        /// <summary>
        /// 设置测试仪变化时的响应
        /// </summary>
        private void SwitchTesterEvent(DeviceManager.TestDevice oldOne, DeviceManager.TestDevice newOne)
        {
            // Only the new device is used, and every window, HOWTO included, is switched to it.
            SwitchDeviceForItems(newOne);
        }


        private void SwitchDeviceForItems(DeviceManager.TestDevice newDevice)
        {
            foreach (BaseMenuWindow window in m_menuDictionary.Values)
            {
                window.Device = newDevice;
            }
        }

        public BaseMenuWindow this[string itemName]
        {
            get 
            {
                // A null name throws on ToUpper; an unknown name returns null.
                if (m_menuDictionary.ContainsKey(itemName.ToUpper()))
                {
                    return m_menuDictionary[itemName.ToUpper()];
                }
                else
                    return null;
            }
        }

        public void SetItemsCultureInfo(CultureInfo threadCulture)
        {
            foreach (BaseMenuWindow window in m_menuDictionary.Values)
            {
                window.ThreadCultureInfo = threadCulture;
            }
        }

        /// <summary>
        /// 强迫性的显示菜单界面，所有菜单界面都通过这个方法显示
        /// </summary>
        public bool ShowItem(string itemName)
        {
            // Returns false when no window matches the name, and true after ShowMenuItem has been
            // called.
            bool succeed = false;
            BaseMenuWindow itemWindow = this[itemName];
            if (itemWindow != null)
            {
                itemWindow.ShowMenuItem();
                succeed = true;
            }

            return succeed;
        }

        #region IDisposable Members
        public void Dispose()
        {
            // Windows are disposed before the table is cleared and the event handlers are removed.
            foreach (BaseMenuWindow window in m_menuDictionary.Values)
            {
                window.Dispose();
            }

            m_menuDictionary.Clear();

            RemoveTesterManagerEvent();

            RemoveSoftStyleEvent();
        }
        #endregion
    }
}
