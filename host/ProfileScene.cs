namespace Host
{
    /// <summary>
    /// The Main scene's objects for the profile and leaderboards, with their inspector values.
    /// </summary>
    public static class ProfileScene
    {
        public static void Build(HostOptions options)
        {
        }
    }
}
