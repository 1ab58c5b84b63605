namespace SimpleRobot.Model {
    using StringTable = btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9;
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
        /// Keys are lookup names in paramDic, and values are the label text shown inside the
        /// placeholder markers.
        /// </summary>
        private static readonly Dictionary<string, string> label_DicParam;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static LabelConvertHelper() {
            QueryCoupon_Content = StringTable.ol99ukmDA(0x1c6a);
            NoCoupon_Content = StringTable.ol99ukmDA(0x1cec);
            NoResult_Content = StringTable.ol99ukmDA(0x1d34);
            KeyWord_Content = StringTable.ol99ukmDA(0x1dda);
            label_DicParam = new Dictionary<string, string>() {
                { StringTable.ol99ukmDA(0x1e1a), StringTable.ol99ukmDA(0x1e28) },
                { StringTable.ol99ukmDA(0x1e34), StringTable.ol99ukmDA(0x1e4a) },
                { StringTable.ol99ukmDA(0x1e56), StringTable.ol99ukmDA(0x1e72) },
                { StringTable.ol99ukmDA(0x6ba), StringTable.ol99ukmDA(0x1e7e) },
                { StringTable.ol99ukmDA(0x1e8c), StringTable.ol99ukmDA(0x1ea0) },
                { StringTable.ol99ukmDA(0x1eac), StringTable.ol99ukmDA(0x1ec2) },
                { StringTable.ol99ukmDA(0x1ece), StringTable.ol99ukmDA(0x1eea) },
                { StringTable.ol99ukmDA(0x1ef4), StringTable.ol99ukmDA(0x1f0a) },
                { StringTable.ol99ukmDA(0x1f16), StringTable.ol99ukmDA(0x1f28) },
                { StringTable.ol99ukmDA(0x1f32), StringTable.ol99ukmDA(0x1f46) },
                { StringTable.ol99ukmDA(0x1f52), StringTable.ol99ukmDA(0x1f64) },
                { StringTable.ol99ukmDA(0x1f6e), StringTable.ol99ukmDA(0x1f78) }
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ConvertResult(Dictionary<string, string> paramDic, ref string ArticleContent) {
            // Every known label is always replaced, either by its value or by the fallback, so no
            // known placeholder survives. Placeholders not in label_DicParam stay as they are.
            // Later labels also act on text inserted by earlier ones.
            foreach (KeyValuePair<string, string> pair in label_DicParam) {
                if (paramDic.Keys.Contains<string>(pair.Key)) {
                    string item = paramDic[pair.Key];
                    // Replace is ordinal and case-sensitive and replaces every occurrence. A null
                    // value in paramDic deletes the placeholder.
                    ArticleContent = ArticleContent.Replace(StringTable.ol99ukmDA(0x1c58) + pair.Value + StringTable.ol99ukmDA(0x1c5e), item);
                } else {
                    ArticleContent = ArticleContent.Replace(StringTable.ol99ukmDA(0x1c58) + pair.Value + StringTable.ol99ukmDA(0x1c5e), StringTable.ol99ukmDA(0x1c64));
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ConvertResultStr(Dictionary<string, string> paramDic, string ArticleContent) {
            ConvertResult(paramDic, ref ArticleContent);
            return ArticleContent;
        }
    }
}
