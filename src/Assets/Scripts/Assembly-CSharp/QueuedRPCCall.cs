/*
 * Plain record of an RPC's name, Photon target group and argument list.
 */
using System.Collections.Generic;

public class QueuedRPCCall
{
	public string Name;

	public PhotonTargets Target;

	public List<object> Parameters;
}
