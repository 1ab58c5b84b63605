/*
 * Socket data kinds use explicit codes with gaps, and 0 is unnamed.
 */
namespace SimpleRobot.Model.ApiDataModel
{
    public enum SocketDataType
    {
        Init = 1001,
        common_qunfa_good = 9999,
        new_common_qunfa_good = 8888
    }
}
