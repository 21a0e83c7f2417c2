#if !STRIP_EDITORCODE

public enum EInvHoverAreas
{
	NONE,
	LOCAL,
	EQUIPMENT,
	TARGET_INV
}

#endif
