/*
 * Writes messages to the Windows Application event log, dropping any whose level is below a
 * process-wide minimum held in a static field. LogException flattens an exception and its inner
 * exceptions into text and passes it to LogMessage. LogMessage applies the filter and only then
 * creates the shared EventLog, on first use. MinimumErrorLevel or LoadMinLevelFromInt can change
 * the threshold at any time, and the default admits every entry.
 */
using System;
using System.Diagnostics;
using System.Text;

namespace SAInterfaceLibrary
{
  public class EventLogger
  {
    public static EventLogEntryType MinimumErrorLevel
    {
      set { _minimum_level = value; }
      get { return _minimum_level; }
    }

    public static void LogException(string message, Exception info, EventLogEntryType level, int error_id)
    {
      StringBuilder true_message = new StringBuilder();
      true_message.Append(message);
      true_message.Append(" - ");
      true_message.Append(ExceptionToString(info));
      EventLogger.LogMessage(true_message.ToString(), level, error_id);
    }

    public static void LogMessage(string message, System.Diagnostics.EventLogEntryType level, int error_id)
    {
      // An Error minimum admits only Error, and a Warning minimum admits Warning and Error, so
      // audit entry types are dropped as well. Any other minimum, including the default
      // Information, admits every level.
      if(_minimum_level == EventLogEntryType.Error)
      {
        if(level != EventLogEntryType.Error)
        {
          return;
        }
      }
      else if(_minimum_level == EventLogEntryType.Warning)
      {
        if(level != EventLogEntryType.Warning && 
          level != EventLogEntryType.Error)
        {
          return;
        }
      }
      Init();
      _log.WriteEntry(message, level, error_id);
    }

    private static void Init()
    {
      if (_log == null)
      {
        _log = new EventLog("Application");
        _log.Source = "ROOT Builder";
      }
    }

    /// <summary>
    /// The values 0, 1 and 2 map to Information, Warning and Error. Any other value leaves the
    /// current minimum unchanged.
    /// </summary>
    public static void LoadMinLevelFromInt(int min_level)
    {
      switch(min_level)
      {
        case 0:
          _minimum_level = EventLogEntryType.Information;
          break;
        case 1:
          _minimum_level = EventLogEntryType.Warning;
          break;
        case 2:
          _minimum_level = EventLogEntryType.Error;
          break;
	    }
    }

    private static string ExceptionToString(Exception e)
    {
      StringBuilder info = new StringBuilder();
      info.AppendLine(e.Message);
      info.AppendLine(" at ");
      info.AppendLine(e.StackTrace);
      // Recursion walks the whole inner-exception chain, appending each nested message and stack
      // trace after a marker.
      if (e.InnerException != null)
      {
        info.Append(" -- Inner exception: ");
        info.Append(ExceptionToString(e.InnerException));
      }
      return info.ToString();
    }

		private static EventLogEntryType _minimum_level = EventLogEntryType.Information;
    private static EventLog _log = null;
  }
}
