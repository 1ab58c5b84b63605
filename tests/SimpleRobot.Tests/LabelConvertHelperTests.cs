/*
 * Verifies that LabelConvertHelper.ConvertResultStr replaces placeholders wrapped in StringTable
 * delimiters. One label takes its value from the dictionary, a second known label gets a fixed
 * StringTable text, and an unknown name is left as it was.
 */
using SimpleRobot.Model;
using System.Collections.Generic;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SimpleRobot.Tests
{
    public class LabelConvertHelperTests
    {
        private static string Placeholder(int label)
        {
            return StringTable.GetString(0x1c58) + StringTable.GetString(label) + StringTable.GetString(0x1c5e);
        }

        [Fact]
        public void ConvertResultStr_ReplacesGivenLabel_FillsMissingOne_KeepsUnknown()
        {
            var paramDic = new Dictionary<string, string> { { StringTable.GetString(0x1e1a), "价格99" } };
            string unknown = StringTable.GetString(0x1c58) + "unknown" + StringTable.GetString(0x1c5e);
            string content = "A" + Placeholder(0x1e28) + "B" + Placeholder(0x1e4a) + "C" + unknown;

            string result = LabelConvertHelper.ConvertResultStr(paramDic, content);

            Assert.Equal("A价格99B" + StringTable.GetString(0x1c64) + "C" + unknown, result);
        }
    }
}
