/*
 * Represents a found log in the inventory; GetLog scans log_storage.logs for a matching ID and
 * returns null if none matches.
 */
using UnityEngine;

public class CollectedLog : Item
{
    public int LogID;

    public log GetLog()
    {
        foreach (log entry in log_storage.logs)
        {
            if (entry.ID == LogID)
            {
                return entry;
            }
        }
        return null;
    }

    public CollectedLog()
    {
        Icon = null;
        InUse = true;
    }
}
