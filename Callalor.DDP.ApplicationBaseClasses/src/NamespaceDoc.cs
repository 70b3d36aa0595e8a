namespace Callalor.DDP.ApplicationBaseClasses
{
    /// <summary>
    /// The class is only used for documentation.
    /// The DDP.ApplicationBaseClasses is a layer above the DDP objects layer
    /// which provides some base classes and interfaces to implement custom controls.
    /// Also it provides a lot of base classes and interfaces which exploits the .NET 
    /// base implements for adjustment to the design tool.
    /// This layer should also help to make the working with the DsdC preprocessor easer.
    /// It also tries to define some more general wrapper interfaces to make applications
    /// run also in future in an easier way.
    /// 
    /// Applications which uses this layer with design time modules or preprocessors will have forward
    /// comparability.
    /// </summary>
    public class NamespaceDoc
    {
    }
}
