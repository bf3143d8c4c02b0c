/*
 * Keeps a process-wide table of status entries keyed by StatusItem and notifies a single
 * registered callback when an entry changes. A change made before any callback exists is only
 * recorded by a flag. Registering the callback then sends one notification with a null entry.
 * GetGlobalSystemStatus reduces the table to one level and raises it to at least Warning while the
 * local indexer works.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;

namespace Pelteria
{
    public class SystemStatus
    {
        /// <summary>
        /// ConcurrentDictionary lets SetStatus be called from several threads.
        /// </summary>
        internal static ConcurrentDictionary<StatusItem, StatusInfo> Status = new();
        /// <summary>
        /// Only one callback is held; registering another replaces it.
        /// </summary>
        static Action<StatusInfo> OnStatusChange = null;
        static bool PendingStatusChange = false;
        public static void SetStatus(StatusItem statusItem, StatusLevel statusLevel, string message, StatusLevel minLevelToShowInMain = StatusLevel.Error, EventHandler commandAction = null)
        {
            // Create or Update the entry in a single operation
            DispatchStatusChange(Status.AddOrUpdate(
                statusItem,
                addValueFactory: _ => new StatusInfo
                {
                    Message = message,
                    MinLevelToShowInMain = minLevelToShowInMain,
                    Level = statusLevel,
                    CommandAction = commandAction
                },
                updateValueFactory: (_, info) =>
                {
                    // An update changes the stored StatusInfo in place, so anyone holding that
                    // instance sees the new values.
                    info.Message = message;
                    info.Level = statusLevel;
                    info.MinLevelToShowInMain = minLevelToShowInMain;
                    info.CommandAction = commandAction;
                    return info;
                }
            ));
        }
        internal static void SetStatus(StatusItem statusItem, StatusInfo statusInfo)
        {
            SetStatus(statusItem, statusInfo.Level, statusInfo.Message, statusInfo.MinLevelToShowInMain, statusInfo.CommandAction);
        }
        public static void DispatchStatusChange(StatusInfo info = null)
        {
            // Without a callback only the flag is set; the info itself is not kept for later.
            if (OnStatusChange == null)
            {
                PendingStatusChange = true;
                return;
            }
            OnStatusChange(info);
        }
        public static void SetOnStatusChangeCallback(Action<StatusInfo> onStatusChange)
        {
            OnStatusChange = onStatusChange;
            // This dispatch passes null, so the callback has to accept a null argument.
            if (Status.Count > 0 || PendingStatusChange)
            {
                DispatchStatusChange();
            }
        }
        public static StatusLevel GetGlobalSystemStatus()
        {
            StatusLevel statusLevel = StatusLevel.Info;
            foreach (var item in Status)
            {
                // An entry counts only if its level is strictly above its own
                // MinLevelToShowInMain; with the default Error threshold, an Error entry does not
                // count. All comparisons use StatusLevel's numeric order.
                if (item.Value.MinLevelToShowInMain < item.Value.Level && item.Value.Level > statusLevel)
                {
                    statusLevel = item.Value.Level;
                }
            }
            if (statusLevel < StatusLevel.Warning && Pelteria.LocalStorage.GlobalStorage.IndexManagerWorker.IsIndexWorking)
            {
                statusLevel = StatusLevel.Warning;
            }
            return statusLevel;
        }
        public static System.Drawing.Image GetIconImage(StatusLevel statusLevel)
        {
            return null;
        }
    }
}
