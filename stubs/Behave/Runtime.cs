// Stand-in for Behave behaviour trees (Behave.Runtime): BehaveResult, IAgent and Tree. The game's tree assets (the
// node graphs Behave generates into BLPilotAI and BLCrewAILibrary) are not part of the sources; what their blueprints
// imply is one priority selector over actions: each priority id has an action, made of the agent's Init, Tick and Reset
// handlers for it (each libraries' table says which). A tick asks the agent's SelectTopPriority with the tree's priority
// ids and runs the chosen priority's action: Init once when the priority becomes the chosen one (an Init that fails
// fails the tick), Tick on each tick, Reset when another priority is chosen. The tick reports the action's result; a
// chosen id the tree has no action for fails the tick, as a priority selector with no child of that id does.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Behave.Runtime
{
    public enum BehaveResult { Running, Success, Failure }

    public interface IAgent
    {
        int SelectTopPriority(Tree sender, params int[] IDs);
    }

    // An action of a tree: the agent's handlers for it (a missing handler does nothing and succeeds).
    public sealed class TreeAction
    {
        public readonly Func<Tree, BehaveResult> Init, Tick;
        public readonly Action<Tree> Reset;

        public TreeAction(Func<Tree, BehaveResult> init, Func<Tree, BehaveResult> tick, Action<Tree> reset = null)
        {
            Init = init;
            Tick = tick;
            Reset = reset;
        }
    }

    public class Tree
    {
        readonly IAgent agent;
        readonly Dictionary<int, TreeAction> actions;
        readonly int[] priorityIDs;
        int chosen = -1;
        bool started;

        public Tree(IAgent agent, IDictionary<int, TreeAction> actions)
        {
            this.agent = agent;
            this.actions = new Dictionary<int, TreeAction>(actions);
            priorityIDs = actions.Keys.OrderBy(id => id).ToArray();
        }

        public BehaveResult Tick()
        {
            int id = agent.SelectTopPriority(this, priorityIDs);
            if (id != chosen) Leave();
            chosen = id;
            if (!actions.TryGetValue(id, out TreeAction action)) return BehaveResult.Failure;
            if (!started)
            {
                started = true;
                if (action.Init != null && action.Init(this) == BehaveResult.Failure)
                {
                    Leave();
                    return BehaveResult.Failure;
                }
            }
            return action.Tick != null ? action.Tick(this) : BehaveResult.Success;
        }

        // Starts the tree over from its root: the next tick asks the agent for its top priority again (as every tick
        // does); the chosen priority's action is left only when the agent chooses another.
        public void Reset() { }

        // The chosen priority's action is left: its Reset handler runs.
        void Leave()
        {
            if (started && actions.TryGetValue(chosen, out TreeAction action)) action.Reset?.Invoke(this);
            started = false;
            chosen = -1;
        }
    }
}
