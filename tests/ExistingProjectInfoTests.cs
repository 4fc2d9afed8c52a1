/*
 * Checks ExistingProjectInfo against a fresh random build folder with a vside subfolder, made per
 * test because xUnit builds a new instance for each. The tests cover the saved spec in
 * vside\spec.config_spec, the arguments from config.status, and removal of config\Makefile.config.
 */
using System.IO;
using SAInterfaceLibrary;
using Xunit;

/// <summary>
/// Reading an existing build's configuration from a folder made for each test.
/// </summary>
public class ExistingProjectInfoTests
{
  string _rootsys = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

  public ExistingProjectInfoTests()
  {
    Directory.CreateDirectory(Path.Combine(_rootsys, "vside"));
  }

  void WriteSpec(string text)
  {
    File.WriteAllText(Path.Combine(_rootsys, "vside", "spec.config_spec"), text);
  }

  [Fact]
  public void SpecKeepsItsArgumentsWithoutConfigStatus()
  {
    WriteSpec("<ProjectBuildConfigSpec><ConfigArguments>--enable-roofit</ConfigArguments></ProjectBuildConfigSpec>");
    ExistingProjectInfo info = new ExistingProjectInfo(_rootsys);
    Assert.Equal("", info.ConfigArguments());
    Assert.Equal("--enable-roofit", info.GetSpec().ConfigArguments);
    // Written after construction, config.status still overrides the spec's arguments on the next
    // GetSpec call.
    File.WriteAllText(Path.Combine(_rootsys, "config.status"), "--enable-python");
    Assert.Equal("--enable-python", info.GetSpec().ConfigArguments);
  }

  [Fact]
  public void NoSpecGivesNull()
  {
    ExistingProjectInfo info = new ExistingProjectInfo(_rootsys);
    Assert.Null(info.GetSpec());
    // Content that is not a spec gives null, as a missing file does.
    WriteSpec("not a spec");
    Assert.Null(info.GetSpec());
  }

  [Fact]
  public void RemovesOldMakefileConfig()
  {
    string makefile_config = Path.Combine(_rootsys, "config", "Makefile.config");
    Directory.CreateDirectory(Path.GetDirectoryName(makefile_config));
    File.WriteAllText(makefile_config, "");
    ExistingProjectInfo info = new ExistingProjectInfo(_rootsys);
    info.RemoveOldConfigInfo();
    Assert.False(File.Exists(makefile_config));
    // A second call, with the file already gone, must not throw.
    info.RemoveOldConfigInfo();
  }
}
