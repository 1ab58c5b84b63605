/*
 * Message kinds are coded 1001 to 1006, so the default 0 matches none of them.
 */
namespace SimpleRobot.Model.ApiDataModel
{
    public enum QunFaMessageType
    {
        ImageMessage = 1001,
        VideoMessage = 1002,
        TaobaoMessage = 1003,
        JdMessage = 1004,
        PddMessage = 1005,
        OtherMessage = 1006
    }
}
