/*
 * Passes the override XML node to the base observer and adds no behavior of its own.
 */
using System.Xml;
using Callalor.DDP.DesktopObjects.Actions;

namespace Callalor.DDP.DDPMenuLoader
{
    public class DDPHostControlActionObserver : DDPActionObserver
    {
        public DDPHostControlActionObserver(XmlNode overrideInfo) : base(overrideInfo) { }
    }
}
