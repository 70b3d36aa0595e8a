/*
 * Describes a package's archive: its hash, file lists, setup executable, notes and size. The two
 * string lists are marked NotMapped, so Entity Framework skips them, and FilesJson and
 * AdditionalFilesJson carry them as JSON text instead. Reading either JSON property serializes the
 * current list, and writing one replaces the whole list with the parsed result.
 */
namespace lorveZa.Model.Device
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations.Schema;
    using Newtonsoft.Json;
    using System.Runtime.Serialization;

  [DataContract]
  public class ArchiveInfo
  {
    public ArchiveInfo()
    {
      ManifestRevision = 0;
    }

    public int ManifestRevision { get; set; }
    
    public Guid Id { get; set; }
    
    [DataMember]
    public byte[] Hash { get; set; }
    
    [NotMapped]
    [DataMember]
    public virtual List<string> Files { get; set; }

    public string FilesJson
    {
        get { return JsonConvert.SerializeObject(Files); }
        // A null list reads back as the text "null", which parses back to a null list.
        set { Files = JsonConvert.DeserializeObject<List<string>>(value); }
    }
    
    
    [NotMapped]
    [DataMember]
    public virtual List<string> AdditionalFiles { get; set; }

    [DataMember]
    public string SetupExecutable { get; set; }


    public string AdditionalFilesJson
    {
        get { return JsonConvert.SerializeObject(AdditionalFiles); }
        set { AdditionalFiles = JsonConvert.DeserializeObject<List<string>>(value); }
    }

    [DataMember]
    public string Notes { get; set; }
    
    [DataMember]
    public long FileSize { get; set; }
  }
}
