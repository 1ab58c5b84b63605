using SimpleRobot.Model;
using System.Collections.Generic;
using Xunit;
using StringTable = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SimpleRobot.Tests
{
    public class LabelConvertHelperTests
    {
        private static string Placeholder(int label)
        {
            return StringTable.ol99ukmDA(0x1c58) + StringTable.ol99ukmDA(label) + StringTable.ol99ukmDA(0x1c5e);
        }

        [Fact]
        public void ConvertResultStr_ReplacesGivenLabel_FillsMissingOne_KeepsUnknown()
        {
            var paramDic = new Dictionary<string, string> { { StringTable.ol99ukmDA(0x1e1a), "价格99" } };
            string unknown = StringTable.ol99ukmDA(0x1c58) + "unknown" + StringTable.ol99ukmDA(0x1c5e);
            string content = "A" + Placeholder(0x1e28) + "B" + Placeholder(0x1e4a) + "C" + unknown;

            string result = LabelConvertHelper.ConvertResultStr(paramDic, content);

            Assert.Equal("A价格99B" + StringTable.ol99ukmDA(0x1c64) + "C" + unknown, result);
        }
    }
}
