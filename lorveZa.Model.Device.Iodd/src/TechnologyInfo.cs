/*
 * Supplies a static IntegrationTechnology descriptor with Id 2 and Name "IODD".
 */
namespace lorveZa.Model.Device.Iodd
{
    public static class TechnologyInfo
    {
        public static IntegrationTechnology Technology
        {
            // Each read builds a fresh object, so changes made by one caller never reach later
            // reads.
            get
            {
                var integrationTechnology = new IntegrationTechnology();
                integrationTechnology.Id = 2;
                integrationTechnology.Name = "IODD";
                return integrationTechnology;
            }
        }
    }
}
