using System.Collections.Generic;
using UnityEngine;

// The objects on a kit (the same object carries the TrackKit).
public class TrackChunk : MonoBehaviour
{
    public List<TrackObject> trackObjects = new List<TrackObject>();
}
