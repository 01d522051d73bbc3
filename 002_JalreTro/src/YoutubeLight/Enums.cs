/*
 * Declares adaptive stream kinds and audio and video formats; unset AudioType and VideoType values
 * are Aac and Mobile_3gp, not Unknown.
 */
namespace YoutubeLight
{
    public enum AdaptiveType
    {
        None,
        Audio,
        Video,
        Audio_Video
    }

    public enum AudioType
    {
        Aac,
        Mp3,
        Opus,
        Vorbis,
        Unknown
    }

    public enum VideoType
    {
        Mobile_3gp,
        Flv,
        Hls,
        Mp4,
        WebM,
        Unknown
    }
}
