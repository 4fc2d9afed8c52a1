/*
 * Describes the Visual Studio 2010 installation to the shared MSVC configuration base class. It
 * points templates at the 2010 subfolder and adds a filters file to be translated alongside the
 * project template. It locates the IDE directory through the registry and expands the
 * special-command-setup macro into a call to vcvarsall.bat. Presence on the machine is judged
 * separately, through the base class's raw install directory.
 */
using System;
using Microsoft.Win32;

namespace SAInterfaceLibrary.MSVCVersions
{
  class MSVC2010 : ConfigMSVCVersionInfo
  {
    public MSVC2010(string template_dir)
      : base()
    {
      _name = "2010";
      _template_dir = template_dir + @"\2010";
      _template_location = "vc_project_template.vcxproj";

      AddFileToTranslate(new FileTransInfo() { FinalFileName = "root_build_project.vcxproj.FILTERS", TemplatePath = "vc_project_template.vcxproj.FILTERS" });
    }

    public override string TranslateMacro(string input_string)
    {
      if (input_string == "special-command-setup")
      {
        string vcdir = GetDirectory();
        // Keeps the path up to and including "10.0\". For example, "C:\VS 10.0\Common7\IDE"
        // becomes "C:\VS 10.0\", to which VC\vcvarsall.bat is appended.
        int offset = vcdir.IndexOf(@"10.0\");
        string shortened_dir = vcdir.Substring(0, offset + 5);

        return "call \"" + shortened_dir + @"VC\vcvarsall.bat" + "\"";
      }
      return base.TranslateMacro(input_string);
    }

    public override bool UsesSettingsFile
    {
      get { return false; }
    }

    protected override string GetDirectory()
    {
      // The install directory is found at the following registry key:
      // HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\VisualStudio\10.0
      // HKEY_CLASSES_ROOT\VisualStudio.accessor.10.0\shell\Open\Command

      RegistryKey visual_studio_info_key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VisualStudio\10.0");
      if (visual_studio_info_key == null)
      {
        return null;
      }
      // The first key is only checked for existence; the directory itself comes from the open
      // command read below.
      visual_studio_info_key.Close();
      RegistryKey open_command = Registry.ClassesRoot.OpenSubKey(@"VisualStudio.accessor.10.0\shell\Open\Command");
      if (open_command == null)
      {
        return null;
      }
      // This string will contain the true devenv.exe, which we need to then shorten.

      string install_dir = (string)(open_command.GetValue(""));
      open_command.Close();
      if (install_dir == null || install_dir[0] != '"')
      {
        return null;
      }
      // The default value is a quoted command line. Dropping the leading quote and cutting at
      // \devenv.exe leaves the IDE folder without the executable name.
      install_dir = install_dir.Substring(1);
      install_dir = install_dir.Substring(0, install_dir.IndexOf(@"\devenv.exe"));

      return install_dir;
    }

    public override bool IsOnMachine
    {
      get
      {
        // This uses GetRawInstallDir from the base class, not GetDirectory above.
        return GetRawInstallDir() != null;
      }
    }
  }
}
