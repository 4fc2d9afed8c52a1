namespace SAInterfaceLibrary.MSVCVersions
{
  /// <summary>
  /// Locates Visual Studio 2005 from the registry and supplies its project template.
  /// </summary>
  class MSVC2005 : ConfigMSVCVersionInfo
  {
    public MSVC2005(string template_dir)
      : base()
    {
      _name = "2005";
      _template_dir = template_dir + @"\2005";
      _template_location = "vc_project_template.vcproj";
    }

    protected override string GetDirectory()
    {
      return GetInstallDirValue("8.0");
    }
  }
}
