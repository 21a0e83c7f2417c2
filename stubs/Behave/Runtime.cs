// Stand-in for Behave behaviour trees (Behave.Runtime): BehaveResult, IAgent and Tree. The game's tree assets
// (the node graphs) are not part of the sources, so an instantiated tree holds no nodes: ticking it reaches no
// action and it reports Failure, as an empty Behave tree does.
namespace Behave.Runtime
{
    public enum BehaveResult { Running, Success, Failure }

    public interface IAgent
    {
        int SelectTopPriority(Tree sender, params int[] IDs);
    }

    public class Tree
    {
        public BehaveResult Tick() => BehaveResult.Failure;

        public void Reset() { }
    }
}
