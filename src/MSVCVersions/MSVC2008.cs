namespace SAInterfaceLibrary.MSVCVersions
{
  /// <summary>
  /// Locates Visual Studio 2008 from the registry and supplies its project template.
  /// </summary>
  class MSVC2008 : ConfigMSVCVersionInfo
  {
    public MSVC2008(string template_dir)
      : base()
    {
      _name = "2008";
      _template_dir = template_dir + @"\2008";
      _template_location = "vc_project_template.vcproj";
    }

    protected override string GetDirectory()
    {
      return GetInstallDirValue("9.0");
    }
  }
}
