/*
 * Assembly-level attributes that supply the About box texts and icon for this layer. Each getter
 * builds a ResourceManager over the DesktopFoundationLayerResources set of the executing assembly
 * and looks up a resource. The three text attributes use their own class name as the resource key,
 * and the icon uses the token given to its constructor.
 */
namespace Callalor.DDP.DesktopFoundationLayer
{
  using System.Resources;
  using DesktopServices.AboutBoxManager;
  using System.Reflection;
  using System;
  using System.Drawing;

  [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
  public class ddpFRAMEWORKAboutInfo1 : AboutInfo1
  {
    public ddpFRAMEWORKAboutInfo1()
    {
    }
    public override string AttributeValue
    {
          get
          {
              ResourceManager rm = new ResourceManager("Callalor.DDP.DesktopFoundationLayer.DesktopFoundationLayerResources", System.Reflection.Assembly.GetExecutingAssembly());
              // The version text is the executing assembly's version, so the result reads as the
              // resource text for this class name, then " - ", then that version.
              string defaultValue = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
              return string.Format("{0} - {1}", rm.GetString(this.GetType().Name), defaultValue);
          }
          set
          {
              base.AttributeValue = value;
          }
      }
  }

  [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
  public class ddpFRAMEWORKAboutInfo2 : AboutInfo2
  {
    public ddpFRAMEWORKAboutInfo2()
    {
    }
    public override string AttributeValue
    {
          get
          {
              ResourceManager rm = new ResourceManager("Callalor.DDP.DesktopFoundationLayer.DesktopFoundationLayerResources", System.Reflection.Assembly.GetExecutingAssembly());
              // Returns null if there is no resource with this class name.
              return rm.GetString(this.GetType().Name);
          }
          set
          {
              base.AttributeValue = value;
          }
      }
  }

  [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
  public class ddpFRAMEWORKAboutInfo3 : AboutInfo3
  {
    public ddpFRAMEWORKAboutInfo3()
    {
    }
    public override string AttributeValue
    {
      get
      {
        ResourceManager rm = new ResourceManager("Callalor.DDP.DesktopFoundationLayer.DesktopFoundationLayerResources", System.Reflection.Assembly.GetExecutingAssembly());
        return rm.GetString(this.GetType().Name);
      }
      set
      {
        base.AttributeValue = value;
      }
    }
  }

  [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
  public class IconInfo : AboutInfoIcon
  {
    private string token;
    /// <summary>
    /// Passes an empty string to the base; the token is kept and used later as the resource key.
    /// </summary>
    public IconInfo(string token)
      : base("")
    {
      this.token = token;
    }
    public override Object AttributeValue
    {
      get
      {
        ResourceManager rm = new ResourceManager("Callalor.DDP.DesktopFoundationLayer.DesktopFoundationLayerResources", System.Reflection.Assembly.GetExecutingAssembly());
        // Yields null when the resource is missing or is not an Icon.
        Icon icon = rm.GetObject(token) as Icon;
        return icon;
      }
        set
        {
            base.AttributeValue = value;
        }
    }
  }
}
