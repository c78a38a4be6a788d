/*
 * Base for components that report a notification flag; unless a subclass overrides it, the flag is
 * false.
 */
using UnityEngine;

public abstract class NotifStatusReporter : MonoBehaviour
{
    public virtual bool GetNotifStatus()
    {
        return false;
    }
}
