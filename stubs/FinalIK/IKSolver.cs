// Stand-in for RootMotion FinalIK (RootMotion.FinalIK): the solvers, holders of their targets, weights and bones.
// No bones are set up in this world, so a solver never initiates: FinalIK then skips the update and its callbacks.
using System;
using UnityEngine;

namespace RootMotion.FinalIK
{
    [Serializable]
    public abstract class IKSolver
    {
        public delegate void UpdateDelegate();

        [Serializable]
        public class Bone
        {
            public Transform transform;
        }

        public Vector3 IKPosition;
        public float IKPositionWeight = 1f;
        public UpdateDelegate OnPostUpdate;

        /// <summary>
        /// Empty body, so nothing is solved and OnPostUpdate is never raised, whereas a FinalIK
        /// solver that has initiated solves here and then raises its callbacks.
        /// </summary>
        public void Update() { }
    }

    [Serializable]
    public class IKSolverHeuristic : IKSolver
    {
        public Transform target;
        public Bone[] bones = new Bone[0];
    }

    [Serializable]
    public class IKSolverAim : IKSolverHeuristic { }

    [Serializable]
    public class IKSolverCCD : IKSolverHeuristic { }

    [Serializable]
    public class IKSolverLookAt : IKSolver
    {
        [Serializable]
        public class LookAtBone : Bone { }

        public Transform target;
        public LookAtBone[] spine = new LookAtBone[0];
        public float bodyWeight = 0.5f;
        public float headWeight = 0.5f;
        public float eyesWeight = 1f;
    }

    [Serializable]
    public class IKSolverFullBodyBiped : IKSolver
    {
        public UpdateDelegate OnPreRead;
        public IKEffector leftHandEffector = new IKEffector();
        public IKEffector rightHandEffector = new IKEffector();
        public FBIKChain leftArmChain = new FBIKChain();
        public FBIKChain rightArmChain = new FBIKChain();
    }

    [Serializable]
    public class IKEffector
    {
        public Transform target;
        public float positionWeight;
        public float rotationWeight;
        public Vector3 positionOffset;
    }

    [Serializable]
    public class FBIKChain
    {
        public IKConstraintBend bendConstraint = new IKConstraintBend();
    }

    [Serializable]
    public class IKConstraintBend
    {
        public float weight;
    }
}
