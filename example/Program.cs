/*
 * Prints what Configuraiton.Instance reports for this machine and picks a Visual Studio version.
 * It then prints that version's template, install directory and files to translate, reads the
 * build folder named by the first argument, and removes its config\Makefile.config. The
 * version-specific values are read only after SetMSVCVersion has chosen the version. Exit codes: 2
 * when no folder is given, 1 when any step throws, 0 otherwise.
 */
using System;
using System.Diagnostics;
using SAInterfaceLibrary;

/// <summary>
/// Example: prints the configuration this machine gives, and what an existing build in a folder holds.
/// Usage: example rootsys-dir [version]
/// </summary>
class Program
{
  static int Main(string[] args)
  {
    if (args.Length < 1)
    {
      Console.WriteLine("usage: example <rootsys dir> [version]");
      return 2;
    }
    try
    {
      Configuraiton config = Configuraiton.Instance;
      Console.WriteLine("Build template: " + config.BuildBATTemplatePath);
      Console.WriteLine("Rebuild template: " + config.RebuildBATTemplatePath);
      Console.WriteLine("Clean template: " + config.CleanBATTemplatePath);
      Console.WriteLine("Configure template: " + config.ConfigBATTemplatePath);
      Console.WriteLine("Setup config template: " + config.SetupConfigSHTemplatePath);
      Console.WriteLine("Settings template: " + config.VCProjectSettingsTemplatePath);
      Console.WriteLine("Unix bin path: " + config.UnixBinPath);
      Console.WriteLine("User config dir: " + config.UserConfigDirectory);
      Console.WriteLine("System config dir: " + config.SystemConfigDirectory);
      Console.WriteLine("Default MSVC version: " + config.DefaultMSVCVersion);
      Console.WriteLine("Supported: " + string.Join(", ", config.MSVCVersionsSupported));

      // Without a second argument the machine's default is used; a name outside
      // MSVCVersionsSupported, such as 2012, throws ArgumentException and ends in exit code 1.
      config.SetMSVCVersion(args.Length > 1 ? args[1] : config.DefaultMSVCVersion);
      Console.WriteLine("Project template: " + config.ProjectTempmlatePath);
      Console.WriteLine("IDE install dir: " + config.IDEInstallDir);
      Console.WriteLine("Uses settings file: " + config.UsesSettingsFile);
      foreach (var file in config.FilesToTranslate)
      {
        Console.WriteLine("Translate: " + file.TemplatePath + " -> " + file.FinalFileName);
      }

      ExistingProjectInfo project = new ExistingProjectInfo(args[0]);
      Console.WriteLine("config.status arguments: " + project.ConfigArguments());
      ProjectBuildConfigSpec spec = project.GetSpec();
      Console.WriteLine("Saved spec arguments: " + (spec == null ? "(no spec)" : spec.ConfigArguments));
      // Deletes a file in the given folder, so the program changes the build it inspects; the
      // message below is printed whether or not the file was there.
      project.RemoveOldConfigInfo();
      Console.WriteLine("Removed old config\\Makefile.config");
      return 0;
    }
    catch (Exception e)
    {
      EventLogger.LogException("example failed", e, EventLogEntryType.Error, 100);
      Console.WriteLine("Error: " + e.Message);
      return 1;
    }
  }
}
