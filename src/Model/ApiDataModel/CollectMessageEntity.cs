/*
 * Describes a collected message as the new_common_qunfa_good push carries it: its platform, its
 * kind, its content text or media address, and the goods found in it. Each good carries an id, a
 * password and a link, and GoodModel says which of them identifies it.
 */
using System.Collections.Generic;

namespace SimpleRobot.Model.ApiDataModel
{
    /// <summary>
    /// 归集消息
    /// </summary>
    public class CollectMessageEntity
    {
        public CollectPlaformType PlaformType { get; set; }
        public CollectMessageType MessageType { get; set; }
        /// <summary>
        /// 消息内容：文字，或图片、视频、动图的地址
        /// </summary>
        public string MessageContent { get; set; }
        /// <summary>
        /// 原始消息文字
        /// </summary>
        public string InitMessageContent { get; set; }
        /// <summary>
        /// Starts as an empty list, so a message whose JSON has no goods field still gives an empty
        /// list rather than null.
        /// </summary>
        public List<CollectGoodEntity> CollectGoodList { get; set; } = new List<CollectGoodEntity>();
    }

    /// <summary>
    /// 归集消息中的商品
    /// </summary>
    public class CollectGoodEntity
    {
        public string ItemID { get; set; }
        public CollectGoodMode GoodModel { get; set; }
        public string CollectGoodPwd { get; set; }
        public string CollectGoodUrl { get; set; }
    }

    /// <summary>
    /// The members of these enums are numbered from 1, so an unset value of 0 matches none of them.
    /// </summary>
    public enum CollectPlaformType
    {
        TaoBao = 1,
        JD = 2,
        PDD = 3,
        Other = 4
    }

    public enum CollectMessageType
    {
        Text = 1,
        Image = 2,
        Video = 3,
        Gif = 4
    }

    public enum CollectGoodMode
    {
        Mode_ID = 1,
        Mode_Pwd = 2,
        Mode_Link = 3
    }
}
