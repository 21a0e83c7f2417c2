/*
 * Flies blocks outward from the origin to tile the six faces of a cube-shaped room. Start is a
 * coroutine that spawns one block every 0.02 seconds and records each one in AllBlocks. Update
 * then moves every recorded block to the point its Block entry computes for the current time. Each
 * block curves from the origin to its face over 3 seconds and then keeps bobbing along its face's
 * axis.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Pathfinding;
using Steamworks;


/// <summary>
/// Serializable wrapper so a GameObject array can be stored and edited as one field value.
/// </summary>
[Serializable]
public class GameObjectArray
{
    public GameObject[] Items;
}


public class PLCubeTest : MonoBehaviour
{
    public GameObject BlockPrefab;

    List<Block> AllBlocks = new List<Block>();

    IEnumerator Start()
    {
        float WorldSizeCell = 10;
        int RoomCellLength = 9;

        Vector3[] Directions = new Vector3[]
        {
            Vector3.up,
            Vector3.forward,
            Vector3.right
        };

        Vector3[] Complements = new Vector3[]
        {
            Vector3.right,
            Vector3.up,
            Vector3.up
        };

        // For each of the three axes, Side -1 and +1 give the two opposite faces; each face center
        // is RoomCellLength * WorldSizeCell / 2 = 45 units from the origin.
        for (int Direction = 0; Direction < 3; Direction++)
        {
            for (int Side = -1; Side <= 1; Side += 2)
            {
                Vector3 Center = Directions[Direction] * Side * RoomCellLength * WorldSizeCell * 0.5f;
                // For every axis, the complement is perpendicular to it, so Cross and the
                // complement together span the face's plane.
                Vector3 Cross = Vector3.Cross(Directions[Direction], Complements[Direction]);
                // Integer division gives -4 up to 3, so each face gets an 8×8 grid of 64 blocks,
                // 384 in total.
                for (int X = RoomCellLength / -2; X < RoomCellLength / 2; X++)
                {
                    for (int Y = RoomCellLength / -2; Y < RoomCellLength / 2; Y++)
                    {
                        Vector3 NewStart = Vector3.zero;
                        // For example, with the up axis, Side -1 and X = Y = -4, the end is
                        // (0,-45,0) + (0,0,40) + (-40,0,0) = (-40,-45,40).
                        Vector3 NewEnd = Center + Cross * X * WorldSizeCell + Complements[Direction] * Y * WorldSizeCell;
                        Vector3 NewMid = Vector3.Lerp(NewStart, NewEnd, 0.5f);

                        GameObject NewBlock = Instantiate(this.BlockPrefab, NewStart, Quaternion.identity);
                        NewBlock.SetActive(true);
                        Block NewBlockInstance = new Block(
                           NewBlock,
                           NewStart,
                           NewMid,
                           NewEnd,
                           3.0f,
                           Directions[Direction]
                        );
                        AllBlocks.Add(NewBlockInstance);

                        // Spawning is staggered, so the 384 blocks take about 7.7 seconds to
                        // appear.
                        yield return new WaitForSeconds(0.02f);
                    }
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        
        foreach (Block Block in this.AllBlocks)
        {   
            Block.Root.transform.position = Block.CalculateCurrentPosition();
        }
    }

    /// <summary>
    /// Records one block's flight path and timing; Update reads it each frame to place the block's
    /// object.
    /// </summary>
    class Block
    {
        public Vector3 Start;
        public Vector3 Mid;
        public Vector3 End;
        public Vector3 CubeDirection;

        public float StartTime;
        public float EndTime;

        public GameObject Root;

        public Block(GameObject root, Vector3 start, Vector3 mid, Vector3 end, float duration, Vector3 direction)
        {
            this.Start = start;
            this.Mid = mid;
            this.End = end;
            this.StartTime = Time.time;
            this.EndTime = this.StartTime + duration;
            this.Root = root;
            this.CubeDirection = direction;
        }

        public float CalculateCurrentTimeAlpha()
        {
            // Progress through the flight clamped to 0..1; at 1.5 seconds of 3 the value is 0.5,
            // and afterwards it stays at 1.
            return Mathf.Clamp01((Time.time - this.StartTime) / (this.EndTime - this.StartTime));
        }

        public Vector3 CalculateCurrentPosition()
        {
            // The sum of the end coordinates acts as a phase offset so that nearby blocks bob out
            // of step; for (-40,-45,40) it is -45.
            float RandOffset = this.End.x + this.End.y + this.End.z;
            // The end point moves back and forth by up to one unit along the face's axis,
            // following a sine of time.
            Vector3 CubeAdjustment = this.End + (this.CubeDirection * (Mathf.Sin(Time.time + RandOffset)));
            return PLBot.CalculatePositionOnQuadraticCurve(this.Start, CubeAdjustment, this.Mid, this.CalculateCurrentTimeAlpha());
        }
    }

}
