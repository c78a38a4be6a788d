/*
 * Describes one link drawn between two rings. Spawn creates the line object under a parent, gives
 * it the endpoints (swapped when Reverse is set) and the draw duration, then marks the link Active
 * and Fired; Despawn destroys that object. Fired outlives Despawn and only Reset clears it, so a
 * link whose rings popped stays gone until it is reset.
 */
using UnityEngine;

public class ConnectionData
{
    public RingQTE ConnectFrom;
    public RingQTE ConnectTo;
    public bool Reverse;
    
    public float ConnectDuration = -1f;
    public double StartTimeDsp = -1f;
    public ConstellationConnection ConstellationConnection;

    public bool Fired { get; private set; }
    public bool Active { get; private set; }

    public void Spawn(GameObject parent, GameObject connectionPrefab)
    {
        // A second Spawn while the line exists is refused, so one link never owns two line
        // objects.
        if (Active)
        {
            Debug.LogError("Connection already active");
            return;
        }

        var obj = GameObject.Instantiate(connectionPrefab, parent.transform);
        obj.transform.localPosition = Vector3.zero;
        ConstellationConnection = obj.GetComponent<ConstellationConnection>();
        if (!Reverse)
        {
            ConstellationConnection.from = ConnectFrom;
            ConstellationConnection.to = ConnectTo;
        }
        else
        {
            ConstellationConnection.from = ConnectTo;
            ConstellationConnection.to = ConnectFrom;
        }
        
        ConstellationConnection.ConnectDuration = ConnectDuration;
        
        Active = true;
        Fired = true;
    }

    public void Reset()
    {
        Fired = false;
        Despawn();
    }
    
    public void Despawn()
    {
        Active = false;
        if (ConstellationConnection != null)
        {
            GameObject.Destroy(ConstellationConnection.gameObject);
            ConstellationConnection = null;
        }
    }
}
