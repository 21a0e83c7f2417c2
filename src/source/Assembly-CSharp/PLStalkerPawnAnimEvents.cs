/// <summary>
/// Forwards the animation's melee event: plays the stalker attack sound, then calls OnMeleeAttack
/// on the PLStalkerPawn on the same object, if one is present.
/// </summary>
public class PLStalkerPawnAnimEvents : PLMonoBehaviour
{
	protected override void Start()
	{
		base.Start();
		this.Stalker = base.GetComponent<PLStalkerPawn>();
	}

	public void OnMeleeAttack()
	{
		AkSoundEngine.PostEvent("play_sx_enemy_stalker_attack", base.gameObject);
		if (this.Stalker != null)
		{
			this.Stalker.OnMeleeAttack();
		}
	}

	private PLStalkerPawn Stalker;
}
