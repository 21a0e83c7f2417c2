/*
 * Base bot command. GetDestPathNode picks a destination node of type DestNodeType, and UpdateBot
 * detects arrival and then calls OnReachedDestination. Subclasses override OnReachedDestination,
 * whose default only marks the command completed. The copy constructor behind Clone copies the
 * card texture and node type, resets IsCompleted and leaves DestPathNode unset, so each copy
 * searches for its node again.
 */
using System;
using UnityEngine;

public class PLCommand
{
	public PLCommand(Texture2D inCommandCardTex, NodeDestType inDestNodeType)
	{
		this.CommandCardTex = inCommandCardTex;
		this.DestNodeType = inDestNodeType;
		this.IsCompleted = false;
	}

	public PLCommand(PLCommand inCommand)
	{
		this.CommandCardTex = inCommand.CommandCardTex;
		this.DestNodeType = inCommand.DestNodeType;
		this.IsCompleted = false;
	}

	public virtual PLCommand Clone()
	{
		return new PLCommand(this);
	}

	public virtual PLPathNode GetDestPathNode(PLPawn pawn, PLPathNetwork pathNetwork)
	{
		// Linear nearest-node search by squared distance. It runs only while DestPathNode is null,
		// and the result is cached there. If no node matches, null is returned and the search
		// repeats on the next call.
		float num = 999999f;
		if (this.DestPathNode == null)
		{
			foreach (PLPathNode plpathNode in pathNetwork.AllPathNodes)
			{
				if (plpathNode.DestType == this.DestNodeType && (pawn._transform.position - plpathNode._transform.position).sqrMagnitude < num)
				{
					this.DestPathNode = plpathNode;
					num = (pawn._transform.position - plpathNode._transform.position).sqrMagnitude;
				}
			}
		}
		return this.DestPathNode;
	}

	public virtual void UpdateBot(PLBotController bot)
	{
		// Arrival means being within sqrt(2), about 1.41 units, of the node, or the bot having no
		// path or an empty one.
		if (this.DestPathNode != null && ((bot.MyPawn._transform.position - this.DestPathNode._transform.position).sqrMagnitude < 2f || bot.Path == null || bot.Path.path.Count < 1))
		{
			this.OnReachedDestination(bot);
		}
	}

	public virtual void OnReachedDestination(PLBotController bot)
	{
		this.IsCompleted = true;
	}

	public Texture2D CommandCardTex;

	public NodeDestType DestNodeType;

	public bool IsCompleted;

	public PLPathNode DestPathNode;
}
