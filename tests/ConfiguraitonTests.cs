/*
 * Checks Configuraiton's results against registry states that each test writes itself. A
 * TemplateDir key or its absence decides the template and config paths. Visual Studio installs are
 * faked by InstallDir values or, for 2010, by a devenv command under HKCR. Version-specific
 * properties are read only after SetMSVCVersion, and further tests cover the source-tree filters
 * and EventLogger's level check.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using SAInterfaceLibrary;
using Xunit;

/// <summary>
/// Configuraiton as its callers use it, on the registry and event log in the folders that the
/// test command points Mono at. Each test starts with no ROOT Builder or Visual Studio keys.
/// </summary>
public class ConfiguraitonTests
{
  public ConfiguraitonTests()
  {
    // The false argument lets the delete pass silently when the key is already missing.
    Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\ROOT Builder", false);
    Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Microsoft\VisualStudio", false);
    Registry.ClassesRoot.DeleteSubKeyTree("VisualStudio.accessor.10.0", false);
    // MinimumErrorLevel is static, so the level raised by the event log test would otherwise carry
    // into later tests.
    EventLogger.MinimumErrorLevel = EventLogEntryType.Information;
  }

  static void SetValue(RegistryKey root, string key, string name, string value)
  {
    using (RegistryKey k = root.CreateSubKey(key))
    {
      k.SetValue(name, value);
    }
  }

  static void Install2010()
  {
    // The value "x" appears in none of the expected results; IDEInstallDir and the vcvarsall path
    // come from the devenv command written next.
    SetValue(Registry.LocalMachine, @"SOFTWARE\Microsoft\VisualStudio\10.0", "InstallDir", "x");
    // An empty value name sets the key's default value; from this command line the quotes and /dde
    // are expected to be dropped and devenv.exe's folder kept.
    SetValue(Registry.ClassesRoot, @"VisualStudio.accessor.10.0\shell\Open\Command", "", "\"C:\\VS\\Microsoft Visual Studio 10.0\\Common7\\IDE\\devenv.exe\" /dde");
  }

  [Fact]
  public void DevelopmentModeWithoutRegistryKey()
  {
    Configuraiton config = new Configuraiton();
    Assert.Equal(@"Templates\build_me.bat", config.BuildBATTemplatePath);
    Assert.Equal(@".\Configs", config.SystemConfigDirectory);
  }

  [Fact]
  public void ProductionModeTakesPathsFromRegistry()
  {
    SetValue(Registry.LocalMachine, @"SOFTWARE\ROOT Builder", "TemplateDir", @"C:\RB\Templates\");
    SetValue(Registry.LocalMachine, @"SOFTWARE\ROOT Builder", "LinuxBinDir", @"C:\RB\bin");
    SetValue(Registry.LocalMachine, @"SOFTWARE\ROOT Builder", "SystemConfigDir", @"C:\RB\Configs");
    Configuraiton config = new Configuraiton();
    // The TemplateDir value already ends in a backslash, and the expected path has a single one
    // before the file name.
    Assert.Equal(@"C:\RB\Templates\vc_project_settings_template.vcproj.user", config.VCProjectSettingsTemplatePath);
    Assert.Equal(@"C:\RB\bin", config.UnixBinPath);
    Assert.Equal(@"C:\RB\Configs", config.SystemConfigDirectory);
  }

  [Fact]
  public void Finds2010AndItsMacros()
  {
    Install2010();
    Configuraiton config = new Configuraiton();
    Assert.Equal("2010", config.DefaultMSVCVersion);
    config.SetMSVCVersion("2010");
    Assert.Equal(@"C:\VS\Microsoft Visual Studio 10.0\Common7\IDE", config.IDEInstallDir);
    Assert.False(config.UsesSettingsFile);
    Assert.Equal(@"Templates\\2010\vc_project_template.vcxproj.FILTERS", config.FilesToTranslate.Single().TemplatePath);
    // Two levels above the IDE folder plus VC\vcvarsall.bat: C:\VS\Microsoft Visual Studio
    // 10.0\Common7\IDE gives C:\VS\Microsoft Visual Studio 10.0\VC\vcvarsall.bat.
    Assert.Equal("call \"C:\\VS\\Microsoft Visual Studio 10.0\\VC\\vcvarsall.bat\"", config.TranslateMacro("special-command-setup"));
    Assert.Contains("no-such-macro", Assert.Throws<ArgumentException>(() => config.TranslateMacro("no-such-macro")).Message);
  }

  [Fact]
  public void NoneInstalledFallsBackToNewestAndRefusesUnknownVersion()
  {
    Configuraiton config = new Configuraiton();
    Assert.Equal("2010", config.DefaultMSVCVersion);
    Assert.Equal(new[] { "2010", "2008", "2005", "2003" }, config.MSVCVersionsSupported);
    Assert.Throws<ArgumentException>(() => config.SetMSVCVersion("2012"));
  }

  [Theory]
  [InlineData("9.0", "2008")]
  [InlineData("8.0", "2005")]
  [InlineData("7.1", "2003")]
  public void FindsOlderVersionFromItsInstallDir(string key, string version)
  {
    SetValue(Registry.LocalMachine, @"SOFTWARE\Microsoft\VisualStudio\" + key, "InstallDir", @"C:\VS\Common7\IDE\");
    Configuraiton config = new Configuraiton();
    Assert.Equal(version, config.DefaultMSVCVersion);
    config.SetMSVCVersion(version);
    // Older versions use the .vcproj template, keep the settings file and add nothing to
    // translate.
    Assert.Equal(@"Templates\\" + version + @"\vc_project_template.vcproj", config.ProjectTempmlatePath);
    Assert.True(config.UsesSettingsFile);
    Assert.Empty(config.FilesToTranslate);
    Assert.Equal(@"C:\VS\Common7\IDE\", config.IDEInstallDir);
    // The base macro trims the trailing backslash before appending, so C:\VS\Common7\IDE\ becomes
    // C:\VS\Common7\IDE\..\Tools\vsvars32.bat inside call and quotes.
    Assert.Equal("call \"C:\\VS\\Common7\\IDE\\..\\Tools\\vsvars32.bat\"", config.TranslateMacro("special-command-setup"));
  }

  [Fact]
  public void NewestInstalledVersionIsDefault()
  {
    Install2010();
    SetValue(Registry.LocalMachine, @"SOFTWARE\Microsoft\VisualStudio\9.0", "InstallDir", @"C:\VS9\Common7\IDE\");
    Assert.Equal("2010", new Configuraiton().DefaultMSVCVersion);
  }

  [Fact]
  public void FiltersSourceTree()
  {
    // A random temp folder isolates the files; it is removed only if every assertion passes.
    string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    Directory.CreateDirectory(Path.Combine(root, "vside"));
    Directory.CreateDirectory(Path.Combine(root, "src", ".svn", "text-base"));
    File.WriteAllText(Path.Combine(root, "src", "a.cxx"), "");
    File.WriteAllText(Path.Combine(root, "src", "b.cxx"), "");
    // This copy under .svn\text-base is the only difference between a.cxx and b.cxx below.
    File.WriteAllText(Path.Combine(root, "src", ".svn", "text-base", "a.cxx.svn-base"), "");
    Configuraiton config = new Configuraiton();
    config.SetMSVCVersion("2008");
    Assert.True(config.FileIsGood(new FileInfo(Path.Combine(root, "vside", "build.bat"))));
    Assert.True(config.FileIsGood(new FileInfo(Path.Combine(root, "src", "a.cxx"))));
    Assert.False(config.FileIsGood(new FileInfo(Path.Combine(root, "src", "b.cxx"))));
    Assert.False(config.DirectoryIsGood(new DirectoryInfo(Path.Combine(root, "src", ".svn"))));
    Assert.True(config.DirectoryIsGood(new DirectoryInfo(Path.Combine(root, "src"))));
    Directory.Delete(root, true);
  }

  [Fact]
  public void EventLoggerDropsEntriesBelowMinimumLevel()
  {
    string id = Guid.NewGuid().ToString();
    EventLogger.MinimumErrorLevel = EventLogEntryType.Error;
    EventLogger.LogMessage("dropped " + id, EventLogEntryType.Warning, 10);
    EventLogger.LogException("failed " + id, new InvalidOperationException("inner " + id), EventLogEntryType.Error, 11);
    // Reads the Application log back and keeps only entries carrying this run's Guid, so older
    // entries cannot match.
    string[] logged = new EventLog("Application").Entries.Cast<EventLogEntry>().Select(e => e.Message).Where(m => m.Contains(id)).ToArray();
    Assert.Single(logged);
    // The exception entry starts with the message, a spaced dash, then the inner exception's
    // message.
    Assert.StartsWith("failed " + id + " - inner " + id, logged[0]);
  }
}
