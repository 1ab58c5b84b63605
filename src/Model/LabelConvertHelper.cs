/*
 * Fills delimited placeholder labels in a text with values from a caller's dictionary. A fixed
 * table, built once in the static constructor, pairs each lookup key with a label name.
 * ConvertResult walks that table and rewrites every occurrence of each label in the text.
 * ConvertResultStr wraps it to return the result instead of using a ref parameter.
 */
namespace SimpleRobot.Model {
    using Hyg.Common;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;

    public class LabelConvertHelper {
        public static string QueryCoupon_Content;
        public static string NoCoupon_Content;
        public static string NoResult_Content;
        public static string KeyWord_Content;
        /// <summary>
        /// Maps keys looked up in the caller's dictionary to the label names that appear in the
        /// text between the two delimiter strings.
        /// </summary>
        private static readonly Dictionary<string, string> label_DicParam;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static LabelConvertHelper() {
            QueryCoupon_Content = StringTable.GetString(0x1c6a);
            NoCoupon_Content = StringTable.GetString(0x1cec);
            NoResult_Content = StringTable.GetString(0x1d34);
            KeyWord_Content = StringTable.GetString(0x1dda);
            // The collection initializer calls Add, so a repeated key would throw here and leave
            // the whole class unusable.
            label_DicParam = new Dictionary<string, string>() {
                { StringTable.GetString(0x1e1a), StringTable.GetString(0x1e28) },
                { StringTable.GetString(0x1e34), StringTable.GetString(0x1e4a) },
                { StringTable.GetString(0x1e56), StringTable.GetString(0x1e72) },
                { StringTable.GetString(0x6ba), StringTable.GetString(0x1e7e) },
                { StringTable.GetString(0x1e8c), StringTable.GetString(0x1ea0) },
                { StringTable.GetString(0x1eac), StringTable.GetString(0x1ec2) },
                { StringTable.GetString(0x1ece), StringTable.GetString(0x1eea) },
                { StringTable.GetString(0x1ef4), StringTable.GetString(0x1f0a) },
                { StringTable.GetString(0x1f16), StringTable.GetString(0x1f28) },
                { StringTable.GetString(0x1f32), StringTable.GetString(0x1f46) },
                { StringTable.GetString(0x1f52), StringTable.GetString(0x1f64) },
                { StringTable.GetString(0x1f6e), StringTable.GetString(0x1f78) }
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ConvertResult(Dictionary<string, string> paramDic, ref string ArticleContent) {
            // Labels are replaced one after another in table enumeration order, so a substituted
            // value that contains a later table label is rewritten again.
            foreach (KeyValuePair<string, string> pair in label_DicParam) {
                // A null dictionary or null text throws on the first entry, since the table is
                // never empty.
                if (paramDic.Keys.Contains<string>(pair.Key)) {
                    string item = paramDic[pair.Key];
                    ArticleContent = ArticleContent.Replace(StringTable.GetString(0x1c58) + pair.Value + StringTable.GetString(0x1c5e), item);
                } else {
                    // Labels with no supplied value are still replaced by a fixed table string, so
                    // no marker for a table entry survives.
                    ArticleContent = ArticleContent.Replace(StringTable.GetString(0x1c58) + pair.Value + StringTable.GetString(0x1c5e), StringTable.GetString(0x1c64));
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ConvertResultStr(Dictionary<string, string> paramDic, string ArticleContent) {
            // Only the local copy of the parameter is rewritten, so the caller's own string
            // variable keeps its value.
            ConvertResult(paramDic, ref ArticleContent);
            return ArticleContent;
        }
    }
}
