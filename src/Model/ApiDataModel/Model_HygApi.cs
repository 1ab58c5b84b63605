/*
 * Plain data holders for three kinds of list data: each wrapper class exposes a List of its entity
 * type, and the entity classes carry only public get/set properties with no logic or validation,
 * so any list may be null until assigned.
 */
using System.Collections.Generic;

namespace SimpleRobot.Model.ApiDataModel
{
    #region 群收藏数据
    /// <summary>
    /// 群数据列表
    /// </summary>
    public class CollectGoodsList
    {
        /// <summary>
        /// 群列表数据
        /// </summary>
        public List<CollectGoodsDetailEntity> list { get; set; }
    }

    /// <summary>
    /// 群收藏数据详情
    /// </summary>
    public class CollectGoodsDetailEntity
    {
        public int id { get; set; }
        public int app_id { get; set; }
        public string collect_qun_id { get; set; }
        public int plaform_type { get; set; }
        public int message_type { get; set; }
        public string message_content { get; set; }
        /// <summary>
        /// Stored as a long with no unit or range check here.
        /// </summary>
        public long createtime { get; set; }
    }
    #endregion
    #region 收藏群数据
    public class CollectQunData
    {
        /// <summary>
        /// Two lists of the same entity type are kept apart; nothing here merges or deduplicates
        /// them.
        /// </summary>
        public List<CollectQunEntity> official_list { get; set; }
        public List<CollectQunEntity> list { get; set; }
    }
    public class CollectQunEntity
    {
        public string group_name { get; set; }
        public string group_id { get; set; }
        public int client_status { get; set; }
        public string type { get; set; }
        public string wxid { get; set; }
        /// <summary>
        /// Flags such as is_default and isguanfang are plain ints; no 0/1 range is enforced.
        /// </summary>
        public int is_default { get; set; }
        public int id { get; set; }
        public string desc { get; set; }
        public string type_text { get; set; }
        public int isguanfang { get; set; }
    }
    #endregion
    #region 分享列表数据
    public class Collect_SendRelationData
    {
        public List<Collect_SendRelationEntity> list { get; set; }
        /// <summary>
        /// Set independently of list, so it need not equal list.Count.
        /// </summary>
        public int total { get; set; }
    }
    public class Collect_SendRelationEntity
    {
         public int id { get; set; }
      public string group_id { get; set; }
      public int col_id { get; set; }
      public string col_type { get; set; }
      public string col_group_name { get; set; }
      public string col_group_id { get; set; }
    }
    #endregion

}
