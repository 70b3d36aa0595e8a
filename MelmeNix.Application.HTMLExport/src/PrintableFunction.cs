namespace MelmeNix.Application.HTMLExport
{
    using Fdt.Dtm.Reporting;

    /// <summary>
    /// Class that represents a printable function
    /// </summary>
    internal class PrintableFunction
    {
        /// <summary>
        /// Creates a new Printable function.
        /// </summary>
        /// <param name="id">  The function ID</param> 
        /// <param name="name">  Remote Function Name</param> 
        /// <param name="label">  Function Label</param> 
        /// <param name="xml">  The xml representation of the page</param> 
        internal PrintableFunction(string id, string name, string label, string xml)
        {
            this.Id = id;
            this.Label = label;
            this.Name = name;
            this.Xml = xml;
        }

        /// <summary>
        /// Creates a new Printable function.
        /// </summary>
        /// <param name="id">  The function ID</param> 
        /// <param name="name">  Remote Function Name</param> 
        /// <param name="label">  Function Label</param> 
        /// <param name="reportItem">  The reportItem representing the page</param> 
        internal PrintableFunction(string id, string name, string label, ReportItem reportItem)
        {
            this.Id = id;
            this.Name = name;
            this.Label = label;
            this.ReportItem = reportItem;
        }
       
        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        internal string Id { get; set; }
        
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        internal string Name { get; set; }
        
        /// <summary>
        /// Gets or sets the label.
        /// </summary>
        internal string Label { get; set; }
       
        /// <summary>
        /// Gets or sets the xml.
        /// </summary>
        internal string Xml { get; set; }
        
        /// <summary>
        /// Gets or sets the report item.
        /// </summary>
        internal ReportItem ReportItem { get; set; }
    }
}
