namespace Host
{
    /// <summary>
    /// The Main scene's objects for the spawning, with their inspector values.
    /// </summary>
    public static class SpawnScene
    {
        public static void Build(HostOptions options)
        {
        }
    }
}
