using System;
using System.IO;
using System.Xml.Serialization;

namespace SAInterfaceLibrary
{
  /// <summary>
  /// A saved build spec, kept as XML.
  /// </summary>
  public class ProjectBuildConfigSpec
  {
    /// <summary>
    /// The arguments given to configure.
    /// </summary>
    public string ConfigArguments { get; set; }

    /// <summary>
    /// Loads a spec from a file; null when the file is missing or holds no spec.
    /// </summary>
    public static ProjectBuildConfigSpec LoadConfigFromFile(string path)
    {
      if (!File.Exists(path))
      {
        return null;
      }
      try
      {
        using (TextReader tr = File.OpenText(path))
        {
          return (ProjectBuildConfigSpec)new XmlSerializer(typeof(ProjectBuildConfigSpec)).Deserialize(tr);
        }
      }
      catch (InvalidOperationException)
      {
        return null;
      }
    }
  }
}
