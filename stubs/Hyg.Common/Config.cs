// Stand-in for the settings of the maker's shared library Hyg.Common (not served by any registry):
// every value comes from the one settings ini beside the exe (SoftBasicInfo.configFile).
using Hyg.Common.OtherTools;

namespace Hyg.Common
{
    public class HygConfig
    {
        /// <summary>ws:// base address of the robot service's socket, from the ini key ApiServiceUrl.</summary>
        public static string ApiServiceUrl = IniHelper.GetIniKeyValue(SoftBasicInfo.configFile, "ApiServiceUrl");
    }
}

namespace Hyg.Common.Model
{
    public class LocalConfigConstant
    {
        public static string DemoIniPath = SoftBasicInfo.configFile;

        /// <summary>The ini key of the send switch; only "true" lets messages be forwarded.</summary>
        public const string IsAllowSendMessageOn = "IsAllowSendMessageOn";
    }
}
