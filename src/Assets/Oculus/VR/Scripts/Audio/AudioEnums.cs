/*
 * Sound playback options as enums; EmitterChannel and SoundPriority use negative values, with
 * Reserved or Default at zero.
 */
namespace OVR
{
    public enum EmitterChannel
    {
        None = -1,
        Reserved = 0,
        Any = 1,
    }

    public enum Fade
    {
        In = 0,
        Out = 1,
    }

    public enum FreqHint
    {
        None = 0,
        Wide = 1,
        Narrow = 2,
    }

    public enum PreloadSounds
    {
        Default = 0,
        Preload = 1,
        ManualPreload = 2,
    }

    public enum SoundFXNext
    {
        Random = 0,
        Sequential = 1,
    }

    public enum SoundPriority
    {
        /// <summary>
        /// Priorities run from -2 to 2 around Default at 0, rising with the names.
        /// </summary>
        VeryLow = -2,
        Low = -1,
        Default = 0,
        High = 1,
        VeryHigh = 2,
    }
}
