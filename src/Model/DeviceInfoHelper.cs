/*
 * Collects a summary of the machine's hardware and system settings through WMI and caches it for
 * the rest of the program. GetDeviceInfo runs one query per WMI class, one after another, and
 * builds a DeviceInfo from the results. GetHardWareInfo turns every failure into null, so a
 * missing or unreadable class empties only its own property and does not stop the other queries.
 */
using System;
using System.Management;
using SimpleRobot.Model.ApiDataModel;

namespace SimpleRobot.Model
{
    public class DeviceInfoHelper
    {
        /// <summary>
        /// Runs twenty WMI queries synchronously, so the call blocks until all of them have
        /// returned.
        /// </summary>
        public static void GetDeviceInfo()
        {
            DeviceInfo info = new DeviceInfo()
            {
                Win32_Processor = GetHardWareInfo("Win32_Processor"),  //CPU处理器
                Win32_PhysicalMemory = GetHardWareInfo("Win32_PhysicalMemory"), //物理内存条 
                Win32_Keyboard = GetHardWareInfo("Win32_Keyboard"), //键盘
                Win32_PointingDevice = GetHardWareInfo("Win32_PointingDevice"), //点输入设备，包括鼠标。
                Win32_DiskDrive = GetHardWareInfo("Win32_DiskDrive"), //硬盘
                Win32_CDROMDrive = GetHardWareInfo("Win32_CDROMDrive"), //光盘 
                Win32_BaseBoard = GetHardWareInfo("Win32_BaseBoard"), //主板 
                Win32_BIOS = GetHardWareInfo("Win32_BIOS"), //BIOS 芯片
                Win32_NetworkAdapter = GetHardWareInfo("Win32_NetworkAdapter"), //网络适配器 
                Win32_NetworkAdapterConfiguration = GetHardWareInfo("Win32_NetworkAdapterConfiguration"), //网络适配器配置 

                Win32_DesktopMonitor = GetHardWareInfo("Win32_DesktopMonitor"), //显示器 
                Win32_DisplayConfiguration = GetHardWareInfo("Win32_DisplayConfiguration"), //显卡
                Win32_TimeZone = GetHardWareInfo("Win32_TimeZone"), //时区 

                Win32_SystemDriver = GetHardWareInfo("Win32_SystemDriver"), //驱动程序  
                Win32_DiskPartition = GetHardWareInfo("Win32_DiskPartition"),//磁盘分区 
                Win32_LogicalDisk = GetHardWareInfo("Win32_LogicalDisk"), //逻辑磁盘
                Win32_LogicalMemoryConfiguration = GetHardWareInfo("Win32_LogicalMemoryConfiguration"),//逻辑内存配置 

                Win32_ComputerSystem = GetHardWareInfo("Win32_ComputerSystem"), //计算机信息简要
                Win32_OperatingSystem = GetHardWareInfo("Win32_OperatingSystem"), //操作系统信息
                Win32_StartupCommand = GetHardWareInfo("Win32_StartupCommand")  //启动程序
            };
            // The cache is replaced only after every property has been set, so this method never
            // leaves a partly filled instance in it.
            CommonCache.deviceInfo = info;
        }

        /// <summary>
        /// Returns the ProcessorId (for Win32_Processor) or else the Caption of the last object the
        /// query yields. No objects, or any failure in the query or the read, gives null instead
        /// of an exception.
        /// </summary>
        private static string GetHardWareInfo(string item)
        {
            if (item == ""|| item == null)
            {
                return null;
            }
            string ReturnValue = null;
            try
            {
                // The class name is placed straight into the WQL text, so item must be a plain WMI
                // class name; an unknown class makes the query throw, and the catch turns that
                // into null.
                string mysql = string.Format("select * from {0}", item);
                using (ManagementObjectSearcher mySearcher = new ManagementObjectSearcher(mysql))
                using (ManagementObjectCollection collection = mySearcher.Get())
                foreach (ManagementObject mo in collection)
                {
                    // Each object overwrites the previous value, so with two disks only the second
                    // one's Caption is kept. A null property makes ToString throw, and the catch
                    // then discards any value already read.
                    ReturnValue = mo[item == "Win32_Processor" ? "ProcessorId" : "Caption"].ToString();  //ProcessorId  CPU序列号
                    mo.Dispose();
                }
            }
            catch (Exception)
            {
                ReturnValue = null;
            }
            return ReturnValue;
        }
    }
}
