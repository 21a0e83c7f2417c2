internal partial class AkSoundEnginePINVOKE
{
	/// <summary>
	/// An explicit static constructor, even empty, makes type initialization run exactly at first
	/// use.
	/// </summary>
	static AkSoundEnginePINVOKE()
	{
	}
}
