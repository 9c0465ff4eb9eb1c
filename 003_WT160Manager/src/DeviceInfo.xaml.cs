using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using WT160Manager;

namespace WT160Manager
{
    /// <summary>
    /// Bound to the device info panel. It holds the read-only fields plus ChangeableInfo, and keeps
    /// the last queried structure so edits can be written back.
    /// </summary>
    public class QueryingDeviceInfo : BasicDeviceInfo
    {
        /// <summary>
        /// Hold the changeable information of tester. The data are bound to UI
        /// </summary>
        private ChangeableDeviceInfo m_changedableInfo = new ChangeableDeviceInfo();
        public ChangeableDeviceInfo ChangeableInfo
        {
            get { return this.m_changedableInfo; }
        }

        //for non-changeable device information
        private string m_testerSN = string.Empty;
        public string TesterSN
        {
            get { return this.m_testerSN; }
            set
            {
                // Raises PropertyChanged only on an actual change. Every setter in this class
                // follows this rule.
                if (this.m_testerSN != value)
                {
                    this.m_testerSN = value;
                    RaisePropertyChangedEvent("TesterSN");
                }
            }
        }

        private string m_testerMac = string.Empty;
        public string MacAddr
        {
            get { return this.m_testerMac; }
            set
            {
                if (this.m_testerMac != value)
                {
                    this.m_testerMac = value;
                    RaisePropertyChangedEvent("MacAddr");
                }
            }
        }

        private string m_testerFWVer = string.Empty;
        public string FW_Version
        {
            get { return this.m_testerFWVer; }
            set
            {
                if (this.m_testerFWVer != value)
                {
                    this.m_testerFWVer = value;
                    RaisePropertyChangedEvent("FW_Version");
                }
            }
        }

        private string m_testerRFVer = string.Empty;
        public string RF_Version
        {
            get { return this.m_testerRFVer; }
            set
            {
                if (this.m_testerRFVer != value)
                {
                    this.m_testerRFVer = value;
                    RaisePropertyChangedEvent("RF_Version");
                }
            }
        }

        private string m_testerHWVer = string.Empty;
        public string HW_Version
        {
            get { return this.m_testerHWVer; }
            set
            {
                if (this.m_testerHWVer != value)
                {
                    this.m_testerHWVer = value;
                    RaisePropertyChangedEvent("HW_Version");
                }
            }
        }

        private string m_testerCalDate = string.Empty;
        public string cal_date
        {
            get { return this.m_testerCalDate; }
            set
            {
                if (this.m_testerCalDate != value)
                {
                    this.m_testerCalDate = value;
                    RaisePropertyChangedEvent("cal_date");
                }
            }
        }

        /// <summary>
        /// Convert the queried device information structure to the data bound to UI
        /// </summary>
        /// <param name="deviceStruct"></param>
        public void ConvertFromStructure(stDeviceInfo deviceStruct)
        {
            //kept this object and convert back again when user want to modify the tester info
            this.m_deviceStruct = deviceStruct;

            this.m_changedableInfo.GateWay = Encoding.ASCII.GetString(deviceStruct.GateAddr).Replace("\0", "");
            this.m_changedableInfo.SubMask = Encoding.ASCII.GetString(deviceStruct.SubMask).Replace("\0", "");
            this.m_changedableInfo.TesterIP = Encoding.ASCII.GetString(deviceStruct.IP).Replace("\0", "");
            this.m_changedableInfo.TesterName = Encoding.ASCII.GetString(deviceStruct.Name).Replace("\0", "");
            this.TesterSN = Encoding.ASCII.GetString(deviceStruct.SN).Replace("\0", "");
            this.MacAddr = Encoding.ASCII.GetString(deviceStruct.MacAddr ).Replace("\0", "");
            this.FW_Version = Encoding.ASCII.GetString(deviceStruct.FW_Version).Replace("\0", "");
            this.RF_Version = Encoding.ASCII.GetString(deviceStruct.RF_Version).Replace("\0", "");
            this.HW_Version = Encoding.ASCII.GetString(deviceStruct.HW_Version).Replace("\0", "");
            this.cal_date = Encoding.ASCII.GetString(deviceStruct.cal_date).Replace("\0", "");
        }

        private stDeviceInfo m_deviceStruct = new stDeviceInfo();
        public stDeviceInfo ModifiedDeviceInfo
        {
            get
            {
                // Zero the buffers before copying, so a shorter new value leaves no tail of the
                // old one. Without this, "T2" written over "TesterA01" would read "T2sterA01".
                // This assumes GateAddr, SubMask and IP are at least 16 bytes and Name at least
                // 40.
                for (int i = 0; i < 16; i++)
                {
                    this.m_deviceStruct.GateAddr[i] = 0;
                    this.m_deviceStruct.SubMask[i] = 0;
                    this.m_deviceStruct.IP[i] = 0;
                    this.m_deviceStruct.Name[i] = 0;
                }
                for (int i = 16; i < 40; i++)
                {
                    this.m_deviceStruct.Name[i] = 0;
                }
                // CopyTo throws ArgumentException when the encoded text is longer than the target
                // array. Nothing is truncated.
                Encoding.ASCII.GetBytes(this.m_changedableInfo.GateWay).CopyTo(this.m_deviceStruct.GateAddr, 0);
                Encoding.ASCII.GetBytes(this.m_changedableInfo.SubMask).CopyTo(this.m_deviceStruct.SubMask, 0);
                Encoding.ASCII.GetBytes(this.m_changedableInfo.TesterIP).CopyTo(this.m_deviceStruct.IP, 0);
                Encoding.ASCII.GetBytes(this.m_changedableInfo.TesterName).CopyTo(this.m_deviceStruct.Name, 0);

                // Each read rewrites and returns the stored structure.
                return this.m_deviceStruct;
            }
        }

        /// <summary>
        /// Used to clear information when connection is broken or query failed
        /// </summary>
        public void ClearInfo()
        {            
            this.TesterSN = string.Empty;
            this.MacAddr = string.Empty;
            this.FW_Version = string.Empty;
            this.RF_Version = string.Empty;
            this.HW_Version = string.Empty;
            this.cal_date = string.Empty;
            this.m_changedableInfo.GateWay = string.Empty;
            this.m_changedableInfo.SubMask = string.Empty;
            this.m_changedableInfo.TesterIP = string.Empty;
            this.m_changedableInfo.TesterName = string.Empty;
        }

        /// <summary>
       /// Changeable information, used to bind to UI control
       /// </summary>
       public class ChangeableDeviceInfo : BasicDeviceInfo
        {            
            private string m_testerName = string.Empty;
            public string TesterName
            {
                get { return m_testerName; }
                set
                {
                    if (m_testerName != value)
                    {
                        m_testerName = value;
                        RaisePropertyChangedEvent("TesterName");
                    }                    
                }
            }

            private string m_testerIP = string.Empty;
            public string TesterIP
            {
                get { return m_testerIP; }
                set
                {
                    if (m_testerIP != value)
                    {
                        m_testerIP = value;
                        RaisePropertyChangedEvent("TesterIP");
                    }                    
                }
            }

            private string m_subMask = string.Empty;
            public string SubMask
            {
                get { return m_subMask; }
                set
                {
                    if (m_subMask != value)
                    {
                        m_subMask = value;
                        RaisePropertyChangedEvent("SubMask");
                    }                    
                }
            }

            private string m_gateWay = string.Empty;
            public string GateWay
            {
                get { return m_gateWay; }
                set
                {
                    if (m_gateWay != value)
                    {
                        m_gateWay = value;
                        RaisePropertyChangedEvent("GateWay");
                    }                    
                }
            }

            /// <summary>
            /// Fields are copied directly, so the clone raises no PropertyChanged.
            /// </summary>
            public ChangeableDeviceInfo Clone()
            {
                ChangeableDeviceInfo cloneItem = new ChangeableDeviceInfo();
                cloneItem.m_testerIP = this.m_testerIP;
                cloneItem.m_testerName = this.m_testerName;
                cloneItem.m_subMask = this.m_subMask;
                cloneItem.m_gateWay = this.m_gateWay;
                return cloneItem;
            }

            /// <summary>
            /// For 'cancel' button used to restore changeable device info
            /// </summary>
            public void CopyTo(ChangeableDeviceInfo toItem)
            {
                if (toItem != null)
                {                   
                    toItem.TesterIP = this.m_testerIP;
                    toItem.TesterName = this.m_testerName;
                    toItem.SubMask = this.m_subMask;
                    toItem.GateWay = this.m_gateWay;
                }
            }
        }
    }
}
