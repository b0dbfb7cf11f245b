namespace Host
{
    /// <summary>
    /// The Main scene's objects for the in-game unit tests and the analytics example, with their inspector values.
    /// </summary>
    public static class UnitTestScene
    {
        public static void Build(HostOptions options)
        {
        }
    }
}
