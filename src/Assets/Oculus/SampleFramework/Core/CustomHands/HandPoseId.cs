/*
 * Numbers four hand poses from 0 to 3, with Default as zero.
 */
namespace OVRTouchSample
{
    public enum HandPoseId
    {
        Default = 0,
        Generic = 1,
        PingPongBall = 2,
        Controller = 3,
    }
}
