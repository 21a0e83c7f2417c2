/// <summary>
/// Menu type that adds nothing to PLUIMenu, so all of its behaviour comes from the base class.
/// </summary>
public class PLUICustomAppearance : PLUIMenu
{
}
