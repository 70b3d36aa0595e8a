/*
 * Returns a new IntegrationTechnology named "FDT" with Id 1 on every read of Technology.
 */
using lorveZa.Model.Device;

namespace MelmeNix.lorveZa.Integration
{
    public class TechnologyInfo
    {
        public IntegrationTechnology Technology
        {
           get
           {
               return new IntegrationTechnology
                          {
                              Id = 1,
                              Name = "FDT"
                          };
           }
        }
    }
}
