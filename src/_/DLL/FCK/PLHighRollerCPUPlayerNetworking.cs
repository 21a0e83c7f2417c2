/*
 * Sends this player's liar's dice state to the other clients every 4 s, or whenever SyncNow is
 * called. The state is the dice, dealt-in flag, wins and turn-order offset, sent through the
 * player's current game. The player and game are looked up lazily and cached.
 */
using UnityEngine;

[RequireComponent(typeof(PLPlayer))]
public class PLHighRollerCPUPlayerNetworking : MonoBehaviour
{
	private void Start()
	{
	}

	public void SyncNow()
	{
		if (this.Player == null)
		{
			this.Player = base.GetComponent<PLPlayer>();
		}
		if (this.LiarsDice == null && this.Player != null)
		{
			this.LiarsDice = this.Player.CurrentlyInLiarsDiceGame;
		}
		if (this.LiarsDice != null)
		{
			// Each die value is narrowed to a byte for the RPC.
			byte[] array = new byte[this.Player.LocalGame_MyDice.Count];
			for (int i = 0; i < array.Length; i++)
			{
				array[i] = (byte)this.Player.LocalGame_MyDice[i];
			}
			this.LiarsDice.photonView.RPC("SyncPlayerData", PhotonTargets.Others, new object[]
			{
				this.Player.GetPlayerID(),
				array,
				this.Player.DiceGame_DealtIn.GetDecrypted(),
				this.Player.DiceGameWins.GetDecrypted(),
				this.Player.TurnOrderRandomOffset.GetDecrypted()
			});
			// LastSendTime moves only when a send happens, so without a game SyncNow is retried
			// every frame.
			this.LastSendTime = Time.time;
		}
	}

	private void Update()
	{
		if (Time.time - this.LastSendTime > 4f)
		{
			this.SyncNow();
		}
	}

	private float LastSendTime;

	private PLPlayer Player;

	private PLLiarsDiceGame LiarsDice;
}
