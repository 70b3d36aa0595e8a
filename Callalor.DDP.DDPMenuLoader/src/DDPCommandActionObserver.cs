/*
 * Passes the override XML node to the base observer and adds no behavior of its own.
 */
using System.Xml;
using Callalor.DDP.DesktopObjects.Actions;

namespace Callalor.DDP.DDPMenuLoader
{
    public class DDPCommandActionObserver : DDPActionObserver
    {

        public DDPCommandActionObserver(XmlNode overrideInfo) : base(overrideInfo) { }
    }
}
