using System;
using System.Collections.Generic;
using System.Management;

namespace VelbeDor.Services
{
    /// <summary>
    /// WMI device lookup: the glove list comes from here.
    /// </summary>
    public static class HardwareInfo
    {
        /// <summary>
        /// Each member name is spelled exactly as a WMI class name, so the name itself is the
        /// identifier. Renaming or re-spelling a member changes which class it refers to wherever
        /// the name is used as a string.
        /// </summary>
        public enum HardwareEnum
        {
            // 硬體
            Win32_Processor, // CPU 處理器
            Win32_PhysicalMemory, // 實體記憶體
            Win32_Keyboard, // 鍵盤
            Win32_PointingDevice, // 滑鼠
            Win32_FloppyDrive, // 軟碟機
            Win32_DiskDrive, // 硬碟
            Win32_CDROMDrive, // 光碟機
            Win32_BaseBoard, // 主機板
            Win32_BIOS, // BIOS 晶片
            Win32_ParallelPort, // 並列埠
            Win32_SerialPort, // 序列埠
            Win32_SerialPortConfiguration, // 序列埠組態
            Win32_SoundDevice, // 多媒體設定一聲音裝置
            Win32_SystemSlot, // 主機板上欲與主機板上的插槽
            Win32_USBController, // USB 控制中心
            Win32_NetworkAdapter, // 網路卡
            Win32_NetworkAdapterConfiguration, // 網路卡的屬性
            Win32_Printer, // 印表機
            Win32_PrinterConfiguration, // 印表機設定
            Win32_PrintJob, // 列印工作
            Win32_TCPIPPrinterPort, // TCP/IP 列印埠
            Win32_POTSModem, // Modem
            Win32_POTSModemToSerialPort, // Modem 與序列埠的聯結
            Win32_DesktopMonitor, // 螢幕
            Win32_DisplayConfiguration, // ㄧ份描述可組建顯示
            Win32_DisplayControllerConfiguration, // 顯示設定値
            Win32_VideoController, // 視訊卡
            Win32_VideoSettings, // 視訊卡支援的顯示模式
            // 作業系統
            Win32_TimeZone, // 時區
            Win32_SystemDriver, // 驅動程式
            Win32_DiskPartition, // 磁碟目錄區
            Win32_LogicalDisk, // 邏輯資料碟
            Win32_LogicalDiskToPartition, // 邏輯/目錄區關係檔
            Win32_LogicalMemoryConfiguration, // 邏輯記憶體設定
            Win32_PageFile, // 虛擬記憶體使用檔
            Win32_PageFileSetting, // 虛擬記憶體設定檔
            Win32_BootConfiguration, // 開機設定
            Win32_ComputerSystem, // 電腦系統實體
            Win32_OperatingSystem, // 作業系統
            Win32_StartupCommand, // 開機啟動時執行的軟體
            Win32_Service, // 系統可用的服務
            Win32_Group, // 使用者群組帳號
            Win32_GroupUser, // 使用者群組關係檔
            Win32_UserAccount, // 使用者帳號
            Win32_Process, // 系統現行執行的程式
            Win32_Thread, // 系統正在執行的軔體
            Win32_Share, // 電腦分享檔
            Win32_NetworkClient, // 網路客戶
            Win32_NetworkProtocol, // 網路通訊協定
            /// <summary>
            /// Members added after this one get new ordinal values, and the earlier ordinals stay
            /// unchanged.
            /// </summary>
            Win32_PnPEntity, //all device
            Win32_USBControllerDevice,
            Win32_USBHub
        }

        /// <summary>
        /// Returns the propKey value of every device in the WMI class whose DeviceID contains PID_VID,
        /// leaving out composite-device entries. Returns an empty array when nothing matches.
        /// </summary>
        public static string[] GetHardwareInfo(HardwareEnum hardType, string propKey, string PID_VID)
        {
            List<string> list = new List<string>();
            // Trying to add all devices that contains PID and VID to list;
            try
            {
                using ManagementObjectSearcher searcher = new ManagementObjectSearcher("select * from " + hardType.ToString());
                foreach (ManagementBaseObject obj in searcher.Get())
                {
                    if (obj.Properties[propKey].Value != null && obj.Properties["DeviceID"].Value.ToString().Contains(PID_VID))
                    {
                        string description = obj.Properties[propKey].Value.ToString();
                        // "Verbundgerät" is the German Windows name for a composite device, so the
                        // filter also works on German systems.
                        if (!description.Contains("Composite") && !description.Contains("Verbundgerät"))
                        {
                            list.Add(description);
                        }
                    }
                }

                return list.ToArray();
            }
            catch (Exception)
            {
                // Any WMI failure, including a device with no DeviceID, returns what was gathered so
                // far instead of throwing.
                return list.ToArray();
            }
        }
    }
}
