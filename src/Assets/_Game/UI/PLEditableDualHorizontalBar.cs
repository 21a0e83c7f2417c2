// Desc: A screen bar editing two values at once; PLUIScreen.OnEditValue(PLEditableDualHorizontalBar) is its change hook
// (no screen builds one or overrides the hook).
public class PLEditableDualHorizontalBar
{
}
