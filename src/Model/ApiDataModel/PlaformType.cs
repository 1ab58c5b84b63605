/*
 * Platform codes start at 1, so the default 0 matches no member.
 */
namespace SimpleRobot.Model.ApiDataModel
{
    public enum PlaformType
    {
        TaoBao = 1,
        Jd = 2,
        Pdd = 3,
    }
}
