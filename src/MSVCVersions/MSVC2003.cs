namespace SAInterfaceLibrary.MSVCVersions
{
  /// <summary>
  /// Locates Visual Studio 2003 from the registry and supplies its project template.
  /// </summary>
  class MSVC2003 : ConfigMSVCVersionInfo
  {
    public MSVC2003(string template_dir)
      : base()
    {
      _name = "2003";
      _template_dir = template_dir + @"\2003";
      _template_location = "vc_project_template.vcproj";
    }

    protected override string GetDirectory()
    {
      return GetInstallDirValue("7.1");
    }
  }
}
