namespace SensorStudio2.OEMResources.SplashScreen
{
    /// <summary>
    /// The positions the splash screen's progress dots pass through, set from the content's width
    /// once it is laid out and read by its storyboard.
    /// </summary>
    public static class CustomSplashScreenFrames
    {
        public static double Frame1 { get; set; }

        public static double Frame2 { get; set; }

        public static double Frame3 { get; set; }

        public static double Frame4 { get; set; }
    }
}
