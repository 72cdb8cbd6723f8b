/*
 * Enumerations for player state, special-operation outcomes and media kind.
 */
namespace AudioPlayer
{
    public enum PlayerStatus : int
    {
        STOPPED = 0,
        PAUSED = 1,
        RUNNING = 2,
        FORWARD = 3,
        REWIND = 4,
    }

    /// <summary>
    /// Every member is negative, from -1 down to -6.
    /// </summary>
    public enum EVTARELPlayerSpOperationType : int
    {
        CHANGE_MSG = -6,
        ABORTED = -5,
        SPLIT_FAILED = -4,
        COMBINE_FAILED = -3,
        SAVEAS_FAILED = -2,
        SAVE_FAILED = -1
    }

    public enum MediaType : int
    {
        NONE = 0,
        WAVE = 1,
        MP3 = 2
    }
}
