// Stand-in for NGUI: UIDrawCall, of which only the panel clipping modes are used.
public class UIDrawCall
{
    public enum Clipping { None = 0, SoftClip = 3 }
}
