using System;
using System.Collections.Generic;
using Microsoft.Win32;
using System.IO;
using System.Diagnostics;

namespace SAInterfaceLibrary
{
    /// <summary>
    /// Hold our list of configurations. The Configuration main entry point!
    /// </summary>
    public class Configuraiton
    {
        // the default version of MSVC we are going to run on
        ConfigMSVCVersionInfo _default_msvc_version;

        // The version of the compiler we will be spitting out now
        ConfigMSVCVersionInfo _msvc_config;

        // Singleton, we need to store it here
        private static Configuraiton _instance;

        /// <summary>
        /// Be able to emit code for different versions of compilers at different times.
        /// </summary>
        List<ConfigMSVCVersionInfo> _supported_msvc_versions = new List<ConfigMSVCVersionInfo>();

        // template directory in ROOT
        string _template_dir = @"Templates\";
        string _build_bat_template = "build_me.bat";
        string _rebuild_bat_template = "rebuild_me.bat";
        string _clean_bat_template = "clean_me.bat";
        string _config_bat_template = "configure_cmd.bat";
        string _setup_config_template = "setup_config.sh";
        string _vc_project_settings_template = "vc_project_settings_template.vcproj.user";

        // Name of directory to place IDE files
        string _subdir_for_ide = ".";

        // Name of directory to place scripts and other shared files
        string _subdir_for_scripts = "vside";

        #region Instance data set by the registry

        // Path where we can find the unix bin directory - for cross compilation
        string _unix_bin_path = @"C:\users\lorrolix\Documents\Visual Studio 2008\Projects\Root Builder Tools\WinBuildTools\bin";

        // The user configuration directory, where parameters are stored
        string _user_config_dir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\ROOT Builder\Build Configs";

        // Directory to search for build config files shipped along with the SA package
        string _system_config_dir = @".\Configs";

        #region Initialize the system from the registry

        /// <summary>
        /// Pull the configuraiton information from the registry
        /// </summary>
        public Configuraiton()
        {
            System.Diagnostics.Trace.WriteLine("Configuration:: ctor");
            // IsDevelopmentMode opens the registry key on its own. The production branch below
            // opens it a second time to read the paths.
            if (!IsDevelopmentMode())
            {
                System.Diagnostics.Trace.WriteLine("Configuration:: In production mode");
                // We are in production mode - fine, dump all our
                // info into the event log.
                EventLogger.LogMessage("Running in production mode", EventLogEntryType.Information, 1);

                // Open up our registry information
                using (RegistryKey reg = GetOurRegKey())
                {

                    System.Diagnostics.Trace.WriteLine("Configuration:: grabbing configuration paths");
                    // After this point the template, bin and config paths come from the registry.
                    // A missing value makes GetValue return null, and the template path properties
                    // then yield bare file names, because null + "x" is "x".
                    _template_dir = (string)reg.GetValue("TemplateDir");
                    System.Diagnostics.Trace.WriteLine("Configuration:: template_dir " + _template_dir);
                    _unix_bin_path = (string)reg.GetValue("LinuxBinDir");
                    System.Diagnostics.Trace.WriteLine("Configuration:: _unix_bin_path " + _unix_bin_path);
                    _system_config_dir = (string)reg.GetValue("SystemConfigDir");
                    System.Diagnostics.Trace.WriteLine("Configuration:: _system_config_dir " + _system_config_dir);
                }
            }
            else
            {
                System.Diagnostics.Trace.WriteLine("COnfiguration:: In development mode");
                EventLogger.LogMessage("Running in development mode", EventLogEntryType.Information, 2);
                // This derives the tool path from the calling assembly's location. For example,
                // C:\src\ROOTBuildProjectCreatorSA\bin\Debug becomes C:\src\WinBuildTools\bin.
                string p = Path.GetDirectoryName(System.Reflection.Assembly.GetCallingAssembly().Location);
                int idx = p.IndexOf("ROOTBuildProjectCreatorSA");
                if (idx >= 0)
                {
                    p = p.Substring(0, idx);
                    p += @"WinBuildTools\bin";
                    // The derived path is used only if it exists. Otherwise the compiled-in
                    // default stays.
                    if (Directory.Exists(p))
                    {
                        _unix_bin_path = p;
                    }
                }
            }

            // Add in the default MSVC versions. These are tested in reverse order, so we get the highest
            // one on the machine.
            System.Diagnostics.Trace.WriteLine("Configuration: Adding MSVC versions");
            // These four are probed in the order listed, so they must stay newest first; the first
            // one found installed becomes the default.
            _supported_msvc_versions.Add(new MSVCVersions.MSVC2010(_template_dir));
            _supported_msvc_versions.Add(new MSVCVersions.MSVC2008(_template_dir));
            _supported_msvc_versions.Add(new MSVCVersions.MSVC2005(_template_dir));
            _supported_msvc_versions.Add(new MSVCVersions.MSVC2003(_template_dir));

            // This is the fallback when no listed version is installed, so the default is never
            // null after construction.
            _default_msvc_version = _supported_msvc_versions[0];

            foreach (var item in _supported_msvc_versions)
            {
                System.Diagnostics.Trace.WriteLine("Configuration: Check to see if " + item.Name + " is on the machine");
                // The break keeps the earliest match in list order, which is the newest installed
                // version.
                if (item.IsOnMachine)
                {
                    _default_msvc_version = item;
                    break;
                }
            }
        }

        /// <summary>
        /// We are in development mode when we should not look at the registry, but pull from the current
        /// options. This is automatically turned on if we can't open up the registry!
        /// </summary>
        private bool IsDevelopmentMode()
        {
            // See if the directory our template lies has been changed if there is a registry key up
            // (installed on this machine, and this is a development machine)
            string installed_template_dir = null;
            // A using block on a null key is allowed; Dispose is simply skipped.
            using (RegistryKey reg = GetOurRegKey())
            {
                if (reg == null)
                {
                    EventLogger.LogMessage("Development mode because there are no registry keys", EventLogEntryType.Information, 3);
                    return true;
                }
                // This value is read only to compare it with the local template directory below.
                installed_template_dir = (string) reg.GetValue("TemplateDir");
            }

            // If we don't open up the subkey - and we are the development machine - then so be
            // it - run in development machine.
            DirectoryInfo dir = new DirectoryInfo(_template_dir);
            // The relative default "Templates\" is resolved against the current working directory.
            // A local copy that differs from the registered one and holds build_me.bat switches
            // the tool to development mode.
            if ((dir.Exists) && (installed_template_dir != dir.FullName) && (File.Exists(dir.FullName + @"\build_me.bat")))
            {
                EventLogger.LogMessage("Development mode because we found a local template directory with build_me.bat in it: " + dir.FullName, EventLogEntryType.Information, 4);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Open our own reg key, or return null if it can't be opened.
        /// </summary>
        private RegistryKey GetOurRegKey()
        {
            // Only the SOFTWARE key is disposed here. The returned subkey belongs to the caller,
            // who must dispose it.
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey("SOFTWARE"))
            {
                try
                {
                    // OpenSubKey returns null when the key is absent. Any exception, such as a
                    // permissions failure, also ends in null through the empty catch.
                    return key.OpenSubKey("ROOT Builder");

                } catch {}
                return null;
            }
        }
        #endregion

        #endregion

        #region Build system configuraiton

        /// <summary>
        /// Returns the default MSVC version to compile things with.
        /// </summary>
        public string DefaultMSVCVersion
        {
            get
            {
                return _default_msvc_version.Name;
            }
        }

        /// <summary>
        /// Return the compiler versions that we know how to support.
        /// </summary>
        public string[] MSVCVersionsSupported
        {
            get
            {
                // Convert the list to something that can be shipped out to the list
                // box
                string[] result = new string[_supported_msvc_versions.Count];
                // The array keeps list order, so the newest version comes first.
                int i = 0;
                foreach (var item in _supported_msvc_versions)
                {
                    result[i] = item.Name;
                    i++;
                }

                return result;
            }
        }

        /// <summary>
        /// We are going to get direct hooks into all our templates. This will simplify things considerably
        /// </summary>
        public string ProjectTempmlatePath
        {
            get
            {
                // SetMSVCVersion must be called first. Until then _msvc_config is null and this
                // throws NullReferenceException, as do the other members that read _msvc_config.
                return _msvc_config.ProjectTempmlatePath;
            }
        }

        public string BuildBATTemplatePath
        {
            get
            {
                // There is no separator between the two parts, so _template_dir must end in a
                // backslash. For example, "Templates\" + "build_me.bat" gives
                // "Templates\build_me.bat".
                return _template_dir + _build_bat_template;
            }
        }

        public string RebuildBATTemplatePath
        {
            get
            {
                return _template_dir + _rebuild_bat_template;
            }
        }

        public string CleanBATTemplatePath
        {
            get
            {
                return _template_dir + _clean_bat_template;
            }
        }

        public string ConfigBATTemplatePath
        {
            get
            {
                return _template_dir + _config_bat_template;
            }
        }

        public string SetupConfigSHTemplatePath
        {
            get
            {
                return _template_dir + _setup_config_template;
            }
        }

        public string VCProjectSettingsTemplatePath
        {
            get
            {
                return _template_dir + _vc_project_settings_template;
            }
        }

        /// <summary>
        /// Returns the path to the root of the installation. Will be used
        /// to find stuff like executables that we can run for pre- and
        /// post- build steps.
        /// </summary>
        public string IDEInstallDir
        {
            get
            {
                return _msvc_config.InstallDir;
            }
        }
        #endregion

        #region Configuration singleton
        /// <summary>
        /// Get the singleton configuration
        /// </summary>
        public static Configuraiton Instance
        {
            get
            {
                // The instance is built on first access, so the registry reads and compiler
                // probing happen then.
                if (_instance == null)
                {
                    _instance = new Configuraiton();
                }
                return _instance;
            }
        }
        #endregion

        #region IDE and general directory locations

        /// <summary>
        /// Return the sub-directory we use to place source code in for the
        /// IDE's. If it is ".", then we will put it in the directory with the package
        /// </summary>
        public string SubdirectoryForIDE
        {
            get { return _subdir_for_ide; }
        }

        /// <summary>
        /// Where to place scripts in this package
        /// </summary>
        public string SubdirectoryForScripts
        {
            get { return _subdir_for_scripts; }
        }

        /// <summary>
        /// Return true if it is safe to recurse this directory,
        /// false otherwise.
        /// </summary>
        internal bool DirectoryIsGood(DirectoryInfo subdir)
        {
            // Never go into svn directories
            if (subdir.Name == ".svn")
                return false;

            // Never go into one of the MSVC user setup directories
            if (subdir.Name == SubdirectoryForIDE)
                return false;

            return true;
        }

        /// <summary>
        /// Where we can find the unix tools we need
        /// </summary>
        public string UnixBinPath
        {
            get { return _unix_bin_path; }
            set { _unix_bin_path = value; }
        }

        /// <summary>
        /// Return true if we are OK with bothering with this file.
        /// </summary>
        internal bool FileIsGood(FileInfo finfo)
        {
            // Always accepts the vside (scripts) directory files!
            if (finfo.DirectoryName.Contains(@"vside"))
                return true;

            // Make sure the file exists in the svn tree.
            string base_file = finfo.DirectoryName + @"\.svn\text-base\" + finfo.Name + ".svn-base";
            // A file counts only if its working copy has a pristine base. For example,
            // C:\src\foo\a.cxx needs C:\src\foo\.svn\text-base\a.cxx.svn-base.
            if (!File.Exists(base_file))
                return false;

            // The selected compiler version makes the final decision on files that pass the svn
            // check.
            return _msvc_config.FileIsGood(finfo);
        }
        #endregion

        #region Others
        public string DefaultConfigName
        {
            get { return "Release"; }
        }

        /// <summary>
        /// Where the config files live for this user
        /// </summary>
        public string UserConfigDirectory
        {
            get { return _user_config_dir; }
        }

        /// <summary>
        /// Where the system configuration files live
        /// </summary>
        public string SystemConfigDirectory
        {
            get { return _system_config_dir; }
        }

        /// <summary>
        /// Tell configuration what IDE to setup configurations for. Eventually this will be a
        /// per config option - and so this command goes away.
        /// </summary>
        public void SetMSVCVersion(string p)
        {
            foreach (var item in _supported_msvc_versions)
            {
                // The match is exact and case-sensitive. An unknown name falls through to the
                // ArgumentException, and _msvc_config keeps its previous value.
                if (item.Name == p)
                {
                    _msvc_config = item;
                    return;
                }
            }
            throw new ArgumentException("MSVC version '" + p + "' is not supported");
        }

        /// <summary>
        /// Returns true if we are doing settings with this MSVC version
        /// </summary>
        public bool UsesSettingsFile
        {
            get
            {
                return _msvc_config.UsesSettingsFile;
            }
        }

        /// <summary>
        /// Files to do simple translations from
        /// </summary>
        public List<ConfigMSVCVersionInfo.FileTransInfo> FilesToTranslate
        {
            get
            {
                return _msvc_config.FilesToTranslate;
            }
        }

        internal string TranslateMacro(string input_string)
        {
            return _msvc_config.TranslateMacro(input_string);
        }
        #endregion
    }
}
