/*
 * Holds one text value per WMI class, each property named after its class.
 * DeviceInfoHelper.GetDeviceInfo fills a new instance and stores it in CommonCache.deviceInfo.
 * Each value is the Caption of the last object the query returned, or the ProcessorId for
 * Win32_Processor, and is null when the query finds nothing or fails.
 */
namespace SimpleRobot.Model
{
    /// <summary>
    /// 设备信息
    /// </summary>
    public class DeviceInfo
    {
        /// <summary>
        /// Filled from ProcessorId rather than Caption, so it holds an identifier of the last
        /// processor returned, not a readable name.
        /// </summary>
        public string Win32_Processor { get; set; }  //CPU处理器
        public string Win32_PhysicalMemory { get; set; }  //物理内存条 
        public string Win32_Keyboard { get; set; } //键盘
        public string Win32_PointingDevice { get; set; } //点输入设备，包括鼠标。
        public string Win32_FloppyDrive { get; set; }  //软盘
        public string Win32_DiskDrive { get; set; } //硬盘
        public string Win32_CDROMDrive { get; set; } //光盘 
        public string Win32_BaseBoard { get; set; } //主板 
        public string Win32_BIOS { get; set; } //BIOS 芯片
        public string Win32_NetworkAdapter { get; set; } //网络适配器 
        public string Win32_NetworkAdapterConfiguration { get; set; } //网络适配器配置 
        public string Win32_DesktopMonitor { get; set; } //显示器 
        public string Win32_DisplayConfiguration { get; set; } //显卡
        public string Win32_TimeZone { get; set; } //时区 
        public string Win32_SystemDriver { get; set; } //驱动程序  
        public string Win32_DiskPartition { get; set; }//磁盘分区 
        public string Win32_LogicalDisk { get; set; } //逻辑磁盘
        public string Win32_LogicalMemoryConfiguration { get; set; }//逻辑内存配置 
        public string Win32_ComputerSystem { get; set; } //计算机信息简要
        public string Win32_OperatingSystem { get; set; } //操作系统信息
        public string Win32_StartupCommand { get; set; }  //启动程序
        public string Ip { get; set; }

    }
}
