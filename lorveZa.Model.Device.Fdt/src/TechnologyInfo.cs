namespace lorveZa.Model.Device.Fdt
{
    /// <summary>
    /// Integration technology details
    /// </summary>
    public static class TechnologyInfo
    {
        /// <summary>
        /// Provides information about FDT technology
        /// </summary>
        public static IntegrationTechnology Technology
        {
            // Builds a new instance on each read, so callers may modify the result without
            // affecting others. The Id and Name are constant across calls.
            get
            {
                var technology = new IntegrationTechnology();
                technology.Id = 1;
                technology.Name = "FDT";
                return technology;
            }
        }
    }
}
