/*
 * Holds a voice chat server's region, address and restart bookkeeping.
 */
using System.Net.Sockets;
using UnityEngine;

public class VoiceChatServer
{
	public string regionName;

	public string IP;

	public int RestartCount;

	public bool NeedsRestart;

}
