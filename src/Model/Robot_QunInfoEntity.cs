/*
 * Plain holder of four public auto-properties for one group's info, with no behaviour or
 * validation.
 */
namespace SimpleRobot.Model
{
    /// <summary>
    /// 群信息
    /// </summary>
    public class Robot_QunInfoEntity
    {
        public string wxid { get; set; }
        public string nickname { get; set; }
        public bool issend { get; set; }
        public int qunmembercount { get; set; }
    }
}
