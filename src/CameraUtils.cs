public static class CameraUtils
{
    /// <summary>
    /// Height over width of the screen shape.
    /// </summary>
    public static float Ratio(AspectRatio ratio)
    {
        switch (ratio) {
            case AspectRatio.FourByThree: return 4f / 3f;
            case AspectRatio.ThreeByTwo: return 3f / 2f;
            case AspectRatio.SixteenByTen: return 16f / 10f;
            default: return 16f / 9f;
        }
    }
}
