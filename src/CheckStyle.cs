/*
 * Seven check styles: style1 to style6 take values 0 to 5.
 */
namespace SimpleRobot
{
    public enum CheckStyle
    {
        style1,
        style2,
        style3,
        style4,
        style5,
        style6,
        /// <summary>
        /// Explicit 7 leaves 6 unnamed.
        /// </summary>
        style7 = 7
    }
}
