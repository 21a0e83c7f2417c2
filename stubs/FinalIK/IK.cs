// Stand-in for RootMotion FinalIK (RootMotion.FinalIK): the IK components, holders of their solver settings.
using UnityEngine;

namespace RootMotion.FinalIK
{
    /// <summary>
    /// Declares no update callbacks, so no solver is ever initiated or solved; FinalIK's IK
    /// components update their solver every frame.
    /// </summary>
    public abstract class IK : MonoBehaviour
    {
        public abstract IKSolver GetIKSolver();
    }

    public class AimIK : IK
    {
        public IKSolverAim solver = new IKSolverAim();
        public override IKSolver GetIKSolver() => solver;
    }

    public class CCDIK : IK
    {
        public IKSolverCCD solver = new IKSolverCCD();
        public override IKSolver GetIKSolver() => solver;
    }

    public class LookAtIK : IK
    {
        public IKSolverLookAt solver = new IKSolverLookAt();
        public override IKSolver GetIKSolver() => solver;
    }

    public class FullBodyBipedIK : IK
    {
        public BipedReferences references = new BipedReferences();
        public IKSolverFullBodyBiped solver = new IKSolverFullBodyBiped();
        public override IKSolver GetIKSolver() => solver;
    }
}

namespace RootMotion
{
    [System.Serializable]
    public class BipedReferences
    {
        public Transform rightHand;
    }
}
