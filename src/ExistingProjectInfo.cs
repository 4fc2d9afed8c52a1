using System.IO;

namespace SAInterfaceLibrary
{
  /// <summary>
  /// A read-only structure that contains the existing information about a project.
  /// </summary>
  public class ExistingProjectInfo
  {
    private string _rootsys;

    public ExistingProjectInfo(string rootsys_dir)
    {
      _rootsys = rootsys_dir;
    }

    /// <summary>
    /// Returns the whole text of config.status, or an empty string when the file does not exist.
    /// </summary>
    public string ConfigArguments()
    {
      FileInfo config_status = new FileInfo(_rootsys + @"\config.status");
      if(!config_status.Exists)
      {
        return "";
      }
      using(TextReader tr = config_status.OpenText())
      {
        return tr.ReadToEnd();
      }
    }

    public ProjectBuildConfigSpec GetSpec()
    {
      // Returns null when no saved spec can be loaded.
      ProjectBuildConfigSpec spec = ProjectBuildConfigSpec.LoadConfigFromFile(_rootsys + @"\" + Configuraiton.Instance.SubdirectoryForScripts + @"\spec.config_spec");
      if(spec == null)
      {
        return null;
      }
      string configargs = ConfigArguments();
      // An empty or absent config.status keeps whatever arguments the saved spec already holds.
      if(configargs.Length > 0)
      {
        spec.ConfigArguments = configargs;
      }
      return spec;
    }

    public void RemoveOldConfigInfo()
    {
      // When configured, this file is created.  We want to remove it to basically render the rootcint
      // project "clean", or at least configured, before building the project.
      FileInfo config_makefile_info = new FileInfo(_rootsys + @"\config\Makefile.config");
      // Deleting only when present makes this safe to call repeatedly.
      if (config_makefile_info.Exists)
      {
        config_makefile_info.Delete();
      }

    }
  }
}
