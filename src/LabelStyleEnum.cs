/*
 * Three label styles numbered by position: Remove 0, Info 1, Add 2.
 */
namespace SimpleRobot
{
    public enum LabelStyleEnum
    {
        Remove,
        Info,
        Add,
    }
}
