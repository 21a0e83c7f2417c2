/*
 * Shared interaction vocabulary: ColliderZone ties a collider to its parent Interactable and a
 * collision depth, and the enums name depths, states, tool tags, event phases and input states.
 */
using System;
using UnityEngine;

namespace OculusSampleFramework
{
    public interface ColliderZone
    {
        Collider Collider { get; }
        Interactable ParentInteractable { get; }
        InteractableCollisionDepth CollisionDepth { get; }
    }

    public enum EUiDisplayType
    {
        EUDT_WorldGeoQuad = 0,
        EUDT_OverlayQuad = 1,
        EUDT_None = 2,
        /// <summary>
        /// MaxDislayTypes is a count, 3, not a display type.
        /// </summary>
        EUDT_MaxDislayTypes = 3,
    }

    /// <summary>
    /// Depth values line up with InteractableState values, so Contact (2) and ContactState (2)
    /// share a number.
    /// </summary>
    public enum InteractableCollisionDepth
    {
        None = 0,
        Proximity = 1,
        Contact = 2,
        Action = 3,
    }

    public enum InteractableState
    {
        Default = 0,
        ProximityState = 1,
        ContactState = 2,
        ActionState = 3,
    }

    [Flags]
    public enum InteractableToolTags
    {
        None = 0,
        Ray = 1,
        /// <summary>
        /// Poke is 4, leaving bit 2 unnamed; All is -1, so it matches every tag.
        /// </summary>
        Poke = 4,
        All = -1,
    }

    public enum InteractionType
    {
        Enter = 0,
        Stay = 1,
        Exit = 2,
    }

    public enum ToolInputState
    {
        Inactive = 0,
        PrimaryInputDown = 1,
        PrimaryInputDownStay = 2,
        PrimaryInputUp = 3,
    }
}
