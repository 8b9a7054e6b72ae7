using UnityEngine;

/// <summary>
/// Attaching this script as a parent is the easiest way to force render queues for sprites on mobiles
/// </summary>
[RequireComponent (typeof (Renderer))] 
public class SetRenderQueue : MonoBehaviour  {
    public int[] queues ;
    public int queue = 1;

    protected void Start() {
        Set() ;
    }

    public void Set ()
    {
        // A null queues array skips everything, including queue.
        if (!GetComponent<Renderer>() || !GetComponent<Renderer>().material || queues == null)
            return;

        GetComponent<Renderer>().material.renderQueue = queue;
        // Extra entries on either array are ignored, and a non-empty queues array overrides queue
        // on the first material.
        for (var i = 0; i < queues.Length && i < GetComponent<Renderer>().materials.Length; i++)
        {
            GetComponent<Renderer>().materials[i].renderQueue = queues[i];
        }


    }
}
