using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;

namespace SAInterfaceLibrary
{
  /// <summary>
  /// What one Visual Studio version supplies: its name, project template, extra files to translate,
  /// macros and where it is installed.
  /// </summary>
  public abstract class ConfigMSVCVersionInfo
  {
    protected string _name;
    protected string _template_dir;
    protected string _template_location;
    List<FileTransInfo> _files_to_translate = new List<FileTransInfo>();

    /// <summary>
    /// A template to translate, and the name of the file it becomes.
    /// </summary>
    public class FileTransInfo
    {
      public string FinalFileName { get; set; }
      public string TemplatePath { get; set; }
    }

    public string Name
    {
      get { return _name; }
    }

    public string ProjectTempmlatePath
    {
      get { return _template_dir + @"\" + _template_location; }
    }

    /// <summary>
    /// Adds a file; its TemplatePath is taken relative to this version's template directory.
    /// </summary>
    protected void AddFileToTranslate(FileTransInfo info)
    {
      info.TemplatePath = _template_dir + @"\" + info.TemplatePath;
      _files_to_translate.Add(info);
    }

    public List<FileTransInfo> FilesToTranslate
    {
      get { return _files_to_translate; }
    }

    /// <summary>
    /// True when this version uses the .vcproj.user settings template.
    /// </summary>
    public virtual bool UsesSettingsFile
    {
      get { return true; }
    }

    public virtual string TranslateMacro(string input_string)
    {
      if (input_string == "special-command-setup")
      {
        return "call \"" + InstallDir.TrimEnd('\\') + @"\..\Tools\vsvars32.bat" + "\"";
      }
      throw new ArgumentException("Macro '" + input_string + "' is not known");
    }

    /// <summary>
    /// The install directory as found on this machine, or null when the version is not installed.
    /// </summary>
    protected abstract string GetDirectory();

    protected string GetRawInstallDir()
    {
      return GetDirectory();
    }

    public string InstallDir
    {
      get { return GetRawInstallDir(); }
    }

    /// <summary>
    /// A version is on the machine when its install directory is found.
    /// </summary>
    public virtual bool IsOnMachine
    {
      get { return GetRawInstallDir() != null; }
    }

    /// <summary>
    /// Reads the InstallDir value of HKLM\SOFTWARE\Microsoft\VisualStudio\(version); null when absent.
    /// </summary>
    protected string GetInstallDirValue(string version)
    {
      using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\VisualStudio\" + version))
      {
        return key == null ? null : (string)key.GetValue("InstallDir");
      }
    }

    /// <summary>
    /// No version restricts the files that passed the svn check.
    /// </summary>
    public virtual bool FileIsGood(FileInfo finfo)
    {
      return true;
    }
  }
}
