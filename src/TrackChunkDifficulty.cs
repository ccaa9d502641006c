// GameEndlessRunner compares against its second-loop start, so every Round2_* value follows every
// first-loop value.
public enum TrackChunkDifficulty
{
    Tutorial,
    Tutorial2,
    Tutorial3,
    Tutorial4,
    BatCave_1,
    Gotham_Transition,
    Gotham_Intro,
    RoofTops_Intro,
    RoofTops_1,
    Arkham_Intro,
    Arkham_Boss_Trigger,
    Penguin_Trigger,
    Joker_Trigger,
    Round2_Batcave_Intro
}
