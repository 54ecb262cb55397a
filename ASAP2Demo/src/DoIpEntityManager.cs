/*
 * These methods wrap DoIPClient's static entity discovery so that stopping listening, and
 * requesting vehicle IDs, each first dispose and clear the shared DoIPClient.Entities table. They
 * then raise EntityListChanged for subscribers. StartListening always stops first, and it listens
 * on port 13400 only when the configured interface name is a key in DoIPClient.Interfaces.
 */
using System;

using ASAP2Demo.Properties;
using bravelia.Diagnose.Comm.DoIp;

internal static class DoIpEntityManager
{
    private static event EventHandler EntityListChanged;

    internal static void AddResetHandler(EventHandler handler) => EntityListChanged += handler;

    internal static void RemoveResetHandler(EventHandler handler) => EntityListChanged -= handler;

    /// <summary>
    /// Entries are disposed and cleared while the dictionary is locked. The event is raised only
    /// after the lock is released.
    /// </summary>
    private static void entityListChanged()
    {
        lock (DoIPClient.Entities)
        {
            foreach (var ed in DoIPClient.Entities.Values)
            {
                ed.Dispose();
            }
            DoIPClient.Entities.Clear();
        }
        EntityListChanged?.Invoke(null, EventArgs.Empty);
    }

    internal static void StartListening()
    {
        // Calling StopListening first clears the entity list even when the configured interface is
        // missing and no listening starts.
        StopListening();
        lock (DoIPClient.Interfaces)
        {
            if (string.IsNullOrEmpty(Settings.Default.DoIPInterface) ||
                !DoIPClient.Interfaces.ContainsKey(Settings.Default.DoIPInterface))
            {
                return;
            }
            DoIPClient.StartListenToEntityAnnouncement(DoIPClient.Interfaces[Settings.Default.DoIPInterface].Item1, 13400);
        }
    }

    internal static void StopListening()
    {
        DoIPClient.StopListenToEntityAnnouncement();
        entityListChanged();
    }

    internal static void RequestVehicleIds()
    {
        // Old entities are removed before the request is sent, so the list holds only entries
        // added after this call.
        entityListChanged();
        DoIPClient.VehicleIdRequest(Settings.Default.DoIPProtocol, 13400);
    }
}
