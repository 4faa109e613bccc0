/*
 * Names the three kinds of project scope: release, feature and iteration.
 */
namespace HappyBa.Code.Interfaces
{
    public enum ProjectType
    {
        Release,

        Feature,

        Iteration,
    }
}
