/*
 * Turns a chart of beat strings into note objects on each lane and keeps them in step with the
 * audio clock. Initialise places each note behind its lane start at beat × beat time × noteSpeed,
 * hides notes beyond the visibility window and computes the playable duration. Each frame DJMode
 * calls UpdateTrackPosition, which slides every lane container forward and reveals at most one
 * more beat. It then calls UpdateTrackMisses, which relies on the trackTime that call just stored.
 * OnSingleTap matches a tap to the nearest beat in time and requires depth overlap with the lane's
 * button.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DJModeBar
{
    /// <summary>
    /// Each string holds one character per lane. A '0' or a missing character means no note there,
    /// and any other character places one.
    /// </summary>
    public string beat1 = "000";
    public string beat2 = "000";
    public string beat3 = "000";
    public string beat4 = "000";
}

public class DJModeTrack : MonoBehaviour
{
    public string musicTrackName;
    public int difficulty;
    public int BPM;
    public float noteSpeed;
    public List<DJModeBar> bars;

    DJMode mode;
    /// <summary>
    /// Indexed as notes[lane][beat]. Empty beats hold null, so every lane has the same length and
    /// one beat index refers to the same moment in every lane.
    /// </summary>
    public List<DJModeNoteInstance>[] notes { get; private set; }
    public GameObject[] noteContainers { get; private set; }
    public float playableDuration { get; private set; }

    public float noteBoundingBoxExpansion = 1.5f;

    float beatTiming;
    float trackTime;

    public float initialDelay = 2.0f;
    public float winDelay = 2.0f;
    public float noteVisibilityTime = 2.0f;

    int lastBeatChecked;
    int firstInvisibleBeat;

    public void Initialise(DJMode mode)
    {
        this.mode = mode;

        noteContainers = new GameObject[mode.paths.Count];
        for (int i = 0; i < mode.paths.Count; i++)
        {
            noteContainers[i] = new GameObject("notes");
        }

        notes = new List<DJModeNoteInstance>[mode.paths.Count];
        for (int i = 0; i < notes.Length; i++)
        {
            notes[i] = new List<DJModeNoteInstance>(bars.Count * 4);
        }

        string[] beats = new string[4];
        // Example: 120 BPM gives 0.5 s per beat.
        beatTiming = 60.0f / BPM;

        for (int i = 0; i < bars.Count; i++)
        {
            beats[0] = bars[i].beat1;
            beats[1] = bars[i].beat2;
            beats[2] = bars[i].beat3;
            beats[3] = bars[i].beat4;

            for (int j = 0; j < 4; j++)
            {
                for (int k = 0; k < mode.paths.Count; k++)
                {
                    if (beats[j].Length <= k || beats [j] [k] == '0')
                    {
                        notes[k].Add(null);
                    }
                    else
                    {
                        DJModeNotePath path = mode.paths[k];
                        int beatIndex = i * 4 + j;

                        // Example: beat 4 at 0.5 s per beat and a speed of 3 sits 6 units back
                        // along the lane. The container is still unparented at the origin, so this
                        // world position is also the local offset.
                        Vector3 translation = -path.movementDirection * beatIndex * beatTiming * noteSpeed;

                        DJModeNoteInstance instance = new DJModeNoteInstance();
                        instance.gameObject = Instantiate(path.targetPrefab);
                        instance.gameObject.transform.SetParent(noteContainers[k].transform, false);
                        instance.gameObject.transform.position = translation;
                        instance.gameObject.transform.localScale = Vector3.one;

                        notes[k].Add(instance);
                    }
                }
            }
        }

        for (int i = 0; i < mode.paths.Count; i++)
        {
            // Reparenting with worldPositionStays false keeps each note's offset relative to its
            // lane's container parent.
            noteContainers[i].transform.SetParent(mode.paths[i].noteContainerParent.transform, false);
        }

        // Example: 8 bars at 0.5 s per beat with delays of 2 and 2 gives 2 + 2 + 0.5 × 31 = 19.5
        // s.
        playableDuration = initialDelay + winDelay + beatTiming * (bars.Count * 4 - 1);

        lastBeatChecked = -1;

        firstInvisibleBeat = 0;
        // Example: a visibility time of 2 and an initial delay of 1 leave 1 s, which at 0.5 s per
        // beat makes firstInvisibleBeat 3, so beats 0–2 start visible. With initialDelay at or
        // above noteVisibilityTime, every note starts hidden.
        if (initialDelay < noteVisibilityTime)
        {
            float remainingTime = noteVisibilityTime - initialDelay;
            firstInvisibleBeat = (int)(remainingTime / beatTiming) + 1;
        }

        for (int i = 0; i < notes.Length; i++)
        {
            for (int j = firstInvisibleBeat; j < notes[i].Count; j++)
            {
                if (notes[i][j] != null)
                {
                    notes[i][j].gameObject.SetActive(false);
                }
            }
        }
    }

    public void UpdateTrackPosition(float audioTime)
    {
        trackTime = audioTime;

        for (int i = 0; i < noteContainers.Length; i++)
        {
            // A note at beat n sits at -n × beatTiming × speed along the direction. The container
            // advances speed × (trackTime − initialDelay), so the note reaches the container's
            // origin exactly at initialDelay + n × beatTiming.
            noteContainers[i].transform.localPosition = mode.paths[i].movementDirection * noteSpeed * (trackTime - initialDelay);
        }

        if (firstInvisibleBeat >= notes[0].Count)
            return;

        float visibilityThresholdTime = initialDelay;
        if (firstInvisibleBeat > 0)
        {
            visibilityThresholdTime += firstInvisibleBeat * beatTiming;
        }

        // Reveals a beat once its scheduled time is within noteVisibilityTime, one beat per call.
        if (visibilityThresholdTime - trackTime < noteVisibilityTime)
        {
            for (int i = 0; i < notes.Length; i++)
            {
                if (notes[i][firstInvisibleBeat] != null)
                {
                    notes[i][firstInvisibleBeat].gameObject.SetActive(true);
                }
            }
            firstInvisibleBeat++;
        }
    }

    // returns how many unhit notes were found as trackTime has updated
    public int UpdateTrackMisses()
    {
        int misses = 0;

        // Beat n is judged during [initialDelay + (n+0.75)·beatTiming, initialDelay +
        // (n+1.75)·beatTiming), and lastBeatChecked limits that to the first frame in the window.
        // Example: delay 2, beat 0.5 s: beat 0 is judged from 2.375 s.
        int beatIndex = Mathf.FloorToInt((trackTime - initialDelay - 0.75f * beatTiming) / beatTiming);
        if (beatIndex < 0 || beatIndex >= notes[0].Count)
            return misses;

        if (beatIndex != lastBeatChecked)
        {
            for (int i = 0; i < notes.Length; i++)
            {
                if (notes[i][beatIndex] != null && !notes[i][beatIndex].hit)
                {
                    ++misses;
                }
            }
            lastBeatChecked = beatIndex;
        }

        return misses;
    }

    public bool OnSingleTap(int lane)
    {
        // Rounding picks the beat nearest in time, so a tap within half a beat either side targets
        // that beat.
        int beatIndex = (int)Mathf.Round((trackTime - initialDelay) / beatTiming);
        if (beatIndex < 0 || beatIndex >= notes[lane].Count)
            return false;

        if (notes[lane][beatIndex] == null)
        {
            return false;
        }

        if (notes[lane][beatIndex].hit)
        {
            return false;
        }

        Bounds noteBounds;
        UnityUtil.CalculateBoundingBox(notes[lane][beatIndex].gameObject, out noteBounds);
        // Scales the note box's size by noteBoundingBoxExpansion around its centre, so a factor of
        // 1.5 widens the depth window by half.
        noteBounds = new Bounds(noteBounds.center,
            2.0f * noteBoundingBoxExpansion * noteBounds.extents);
        Bounds buttonBounds = mode.paths[lane].buttonBoundingBox;

        // Only depth is compared: the tap counts when the expanded note box overlaps the button
        // box along z.
        if (noteBounds.max.z < buttonBounds.min.z)
            return false;

        if (noteBounds.min.z > buttonBounds.max.z)
            return false;

        notes[lane][beatIndex].hit = true;
        notes[lane][beatIndex].gameObject.SetActive(false);

        return true;
    }
}
