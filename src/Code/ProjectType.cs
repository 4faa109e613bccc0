namespace HappyBa.Code
{
    /// <summary>
    /// Kind of project a work item belongs to: a release, a feature or an iteration.
    /// </summary>
    public enum ProjectType
    {
        Release,
        Feature,
        Iteration
    }
}
