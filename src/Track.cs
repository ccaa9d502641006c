/*
 * The static deltaTime is the run clock that other components step with. Initialise returns any
 * existing pieces to their pools and sets the starting difficulty. CreateTrack lays kits, resets
 * the player to the start of the first one, and records area changes. Each LateUpdate drops the
 * pieces in front of player.currentKit and fires OnEnterPiece once for each new front piece. It
 * then lays more kits to keep kitsAhead + 1 pieces and repositions them all. Pieces are laid in
 * the difficulty order followed by LayKit, while currentDifficulty changes only when a piece is
 * entered.
 */
using System.Collections.Generic;
using UnityEngine;

// The track comes to the player, who stays at the origin: kits are laid ahead from the pools, placed
// by the player's distance along the current kit, shifted by the player's lateral offset, and given
// back to the pools once passed.
public class Track : MonoBehaviour
{
    /// <summary>
    /// Both scales multiply the frame time. For example, 1 × 0.5 at 60 fps gives about 0.0083 s per
    /// frame, and a timeScale of 0 freezes everything that uses deltaTime.
    /// </summary>
    public static float timeScale = 1.0f;
    public static float goalDisplayTimeScale = 1.0f;

    // Run time: stops while paused and follows the HUD's goal ramp.
    public static float deltaTime
    {
        get { return Time.deltaTime * timeScale * goalDisplayTimeScale; }
    }

    public float laneWidth = 2.0f;
    /// <summary>
    /// The track keeps kitsAhead + 1 pieces, counting the one the player is on.
    /// </summary>
    public int kitsAhead = 3;
    public List<TrackDifficulty> difficulties;

    public List<TrackPiece> trackPieces = new List<TrackPiece>();
    public TrackDifficulty currentDifficulty;
    /// <summary>
    /// Added on top of the difficulty's speed and reset to 0 at the start of each run.
    /// </summary>
    public float additionalLoopSpeed;

    private Player player;
    private TrackPiece enteredPiece;
    private TrackDifficulty laying;
    private int layCount;
    private TrackArea area;
    /// <summary>
    /// The player's death count when the current area began, so the deaths within the area can be
    /// found by subtraction.
    /// </summary>
    private int deathsBeforeArea;

    void Awake()
    {
        // The scale is static and outlives this object, so it is reset here.
        goalDisplayTimeScale = 1.0f;
    }

    public void Initialise(Player player, TrackChunkDifficulty difficulty)
    {
        this.player = player;

        // Old pieces go back to their pools before the list is cleared.
        foreach (TrackPiece piece in trackPieces)
        {
            ReturnPiece(piece);
        }
        trackPieces.Clear();

        // laying runs ahead of the player; currentDifficulty follows the entered piece. Both start
        // at the same difficulty.
        laying = currentDifficulty = Find(difficulty);
        layCount = 0;
    }

    public void CreateTrack(bool newRun)
    {
        if (newRun)
        {
            additionalLoopSpeed = 0.0f;
            EnvironmentDatabase.Trigger(EnvironmentDatabase.Type.Batcave, true);
        }
        else if (currentDifficulty.area != area)
        {
            GoalDatabase.CompleteTrackArea(area, player.deaths - deathsBeforeArea);
        }
        if (newRun || currentDifficulty.area != area)
        {
            area = currentDifficulty.area;
            deathsBeforeArea = player.deaths;
        }

        // With kitsAhead 3, kits are laid until there are 4 pieces.
        while (trackPieces.Count <= kitsAhead)
        {
            LayKit();
        }
        // Clearing enteredPiece makes the next LateUpdate fire OnEnterPiece for the first kit.
        player.currentKit = trackPieces[0].kit;
        player.kitDistance = 0.0f;
        enteredPiece = null;
        PlaceKits();
    }

    public float CurrentDifficultySpeed()
    {
        return currentDifficulty.playerSpeed + additionalLoopSpeed;
    }

    public float LaneX(int lane)
    {
        // With laneWidth 2, lanes 0, 1 and 2 sit at x = 2, 0 and −2.
        return (1 - lane) * laneWidth;
    }

    void LateUpdate()
    {
        // Every piece before the player's kit is returned to its pool, however many the player
        // passed this frame.
        while (trackPieces[0].kit != player.currentKit)
        {
            ReturnPiece(trackPieces[0]);
            trackPieces.RemoveAt(0);
        }
        // Entering a kit is handled here, after the frame's callers (a new track's first kit
        // included, once the HUD is back).
        if (trackPieces[0] != enteredPiece)
        {
            enteredPiece = trackPieces[0];
            OnEnterPiece(enteredPiece);
        }
        while (trackPieces.Count <= kitsAhead)
        {
            LayKit();
        }
        PlaceKits();
    }

    private TrackDifficulty Find(TrackChunkDifficulty type)
    {
        return difficulties.Find(d => d.type == type);
    }

    private void LayKit()
    {
        // The sequence moves to the next difficulty only after length kits, with a Continue ending
        // and a next type that differs. Otherwise it keeps cycling the same chunks and layCount
        // keeps rising.
        if (layCount >= laying.length && laying.ending == TrackDifficulty.Ending.Continue && laying.next != laying.type)
        {
            laying = Find(laying.next);
            layCount = 0;
        }

        // Chunks repeat in order. For example, with 3 chunks, layCount 4 picks chunk 1.
        GameObject prefab = laying.chunks[layCount % laying.chunks.Count];
        TrackKit kit = TrackKitPool.Get(prefab, gameObject).GetComponent<TrackKit>();
        kit.gameObject.SetActive(true);
        kit.nextKit = null;
        if (trackPieces.Count > 0)
        {
            // Chains the new kit after the last one, which lets Projectile walk ahead through
            // nextKit.
            trackPieces[trackPieces.Count - 1].kit.nextKit = kit;
        }
        foreach (TrackObject trackObject in kit.chunk.trackObjects)
        {
            trackObject.OnInitialised(kit.chunk);
        }
        // index is the kit's position within its difficulty, which OnEnterPiece uses to spot the
        // first and last kits.
        trackPieces.Add(new TrackPiece { chunk = kit.chunk, kit = kit, prefab = prefab, difficulty = laying, index = layCount++ });
    }

    private void ReturnPiece(TrackPiece piece)
    {
        // The loop runs over a copy, so the list can change while objects are destroyed. Only
        // objects that have a pooledFrom are destroyed.
        foreach (TrackObject trackObject in piece.chunk.trackObjects.ToArray())
        {
            if (trackObject.pooledFrom != null)
            {
                trackObject.OnDestroyTrackObject();
            }
        }
        TrackKitPool.Return(piece.prefab, piece.chunk.gameObject);
    }

    private void OnEnterPiece(TrackPiece piece)
    {
        currentDifficulty = piece.difficulty;
        GameEndlessRunner runner = player.endlessRunner;

        // Entering the first kit of a trigger difficulty starts its boss.
        if (piece.index == 0)
        {
            switch (currentDifficulty.type)
            {
                case TrackChunkDifficulty.Arkham_Boss_Trigger:
                case TrackChunkDifficulty.Joker_Trigger:    runner.OnTriggerBoss(BossDatabase.Type.Joker, true);   break;
                case TrackChunkDifficulty.Penguin_Trigger:  runner.OnTriggerBoss(BossDatabase.Type.Penguin, true); break;
            }
        }

        // Entering the last kit fires the difficulty's ending. Because layCount keeps rising past
        // length, this fires once per run of the difficulty.
        if (piece.index == currentDifficulty.length - 1)
        {
            switch (currentDifficulty.ending)
            {
                case TrackDifficulty.Ending.Transition: runner.OnAreaTransitionTriggered(currentDifficulty.next); break;
                case TrackDifficulty.Ending.Loop:       runner.OnAreaTransitionTriggerLoop();                    break;
            }
        }
    }

    private void PlaceKits()
    {
        // The whole track shifts opposite to the player's lateral offset, so the player stays at x
        // 0.
        transform.localPosition = new Vector3(-player.movement.position.x, 0.0f, 0.0f);

        // For example, with kitDistance 5 and 20-long kits, the kits are placed at z = 5, −15 and
        // −35.
        float z = player.kitDistance;
        foreach (TrackPiece piece in trackPieces)
        {
            piece.kit.transform.localPosition = new Vector3(0.0f, 0.0f, z);
            z -= piece.kit.length;
        }
    }
}
