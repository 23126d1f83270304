using System;

namespace BlindShark.GameStates
{
    /// <summary>
    /// Enum <c>TrackResultType</c> represents result of the track when leaving <c>GS_Track</c>
    /// </summary>
    public enum TrackResultType
    {
        /// <summary>
        /// How a track ended; GS_TrackResult chooses its text and next screen from this.
        /// </summary>
        Dismiss,        //give up
        GoodAnswer,        //guess right
        BadAnswer,        //guess wrong
        TrackEnd,        //track end
        TimeLimit        //no one answer
    }
}
