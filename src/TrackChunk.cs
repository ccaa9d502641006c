// TODO: the run issue writes the behaviour
using System.Collections.Generic;
using UnityEngine;

public class TrackChunk : MonoBehaviour
{
    public List<TrackObject> trackObjects = new List<TrackObject>();
}
