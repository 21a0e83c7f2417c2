/// <summary>
/// How a containment parameter is edited: slider, toggle, pin or multiple choice.
/// </summary>
public enum ContainmentSystemParameterType
{
	E_SLIDER,
	E_TOGGLE,
	E_PIN,
	E_MULTIPLE_CHOICE
}
