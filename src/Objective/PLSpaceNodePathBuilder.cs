/*
 * Grows a cloud of path node positions by casting spheres in random directions from existing
 * nodes, and adds them to a PathNetwork as static nodes. Each call to EditorUpdate runs one growth
 * pass while IterateNodes is set. A pass seeds from StartNode while the list is empty, and
 * otherwise seeds from recent nodes and then from random ones. A candidate becomes a node only if
 * it lies below StartNode, is in line of sight of its seed, has free space around it and is far
 * enough from other nodes. Instance is set in Start, which ExecuteInEditMode also runs in the
 * editor.
 */
using UnityEngine;
using System.Collections.Generic;

// Class: PLSpaceNodePathBuilder
// Super simple iterating path finder. Runs in the editor and abuses the playmode process for this purpose.
[ExecuteInEditMode]
public class PLSpaceNodePathBuilder : MonoBehaviour {

    static public PLSpaceNodePathBuilder Instance;
    
    // --------------------------------------- METHODS --------------------------------------- 
	void Start () {
        Instance = this;
	}
    
    /// <summary>
    /// Adds nothing when no builder has run Start.
    /// </summary>
    public static void AddNodes( PathNetwork network ) {
        if ( Instance != null ) {
            Instance.AddNodesToNetwork( network );
        }
    }
    
    // Function: AddNodesToNetwork
    public void AddNodesToNetwork( PathNetwork network ) {
        foreach( Vector3 nodePos in NodePositions ) {
            PathNode node = new PathNode();
            node.Position = nodePos;
            network.AllStaticPathNodes.Add(node);
        }
    }

    
    void EditorUpdate() {
        // ClearNodes acts once: it empties the list and then resets itself.
        if ( ClearNodes == true ) {
            NodePositions.Clear();
            ClearNodes = false;
        }
        if ( IterateNodes == true ) {
            if ( NodePositions.Count > 0 ) {
                // Original seek via current node positions
                int numRandomNodes = Mathf.Max( 500, Mathf.RoundToInt ( NodePositions.Count * 0.33f ) );
                // The newest nodes get extra seeding: with 3000 nodes, numRandomNodes is max(500,
                // 990) = 990, so indexes 2010 to 2999 are picked 990 times with 3 casts each; with
                // 500 nodes or fewer this step is skipped.
                if ( NodePositions.Count > numRandomNodes ) {
                    for ( int i = 0; i < numRandomNodes; ++i ) {
                        // Get random node position.
                        InterateFromParentNode( NodePositions[Random.Range(NodePositions.Count-numRandomNodes, NodePositions.Count)], 3 );
                    }
                }
                
                for ( int i = 0; i < 2000; ++i ) {
                    // Get random node position.
                    InterateFromParentNode( NodePositions[Random.Range(0, NodePositions.Count)], 2 );
                }
            } else {
                // An empty list seeds from StartNode, so StartNode must be set.
                InterateFromParentNode( StartNode.transform.position, 5 );
            }
        }
    }
    
    // Function: InterateFromParentNode
    // Function used to get next nodes postions.
    void InterateFromParentNode( Vector3 targetPos, int iterationMax ) {
        for ( int i = 0; i < iterationMax; ++i ) {
            RaycastHit hit;
            Ray ray = new Ray( targetPos, Random.onUnitSphere );
            // A sphere of radius 4 cast up to 1000 units; each hit gives one candidate.
            if ( Physics.SphereCast( ray, 4.0f, out hit, 1000.0f ) ) {
                float MaxDist;
                Vector3 pos = GetNodePositionFromRaycastHit( ray, hit, out MaxDist );
                
                // Node spacing grows with open space: MaxDist 200 gives 85 + 90 = 175 units, and
                // MaxDist 20 gives 94.
                float SegDist = 85.0f + MaxDist*0.45f;
                // Linecast with mask 1 tests only the Default layer, while CheckSphere tests every
                // layer for a collider within 20 units.
                if  ( pos.y < StartNode.transform.position.y // Don't go down.
                    && Physics.Linecast( targetPos, pos, 1 ) == false
                    && Physics.CheckSphere( pos, 20.0f ) == false
                    && GetDistSqToNearestNodePos(pos) > SegDist * SegDist
                    ) {
                        NodePositions.Add( pos );
                }
            }
        }
    }
    
    float GetDistSqToNearestNodePos( Vector3 nodePos ) {
        // float.MaxValue on an empty list, so the first candidate always passes the spacing test.
        float minimumDistSq = float.MaxValue;
        
        foreach ( Vector3 curNodePos in NodePositions ) {
            float distSq = Vector3.SqrMagnitude( curNodePos - nodePos );
            if ( distSq < minimumDistSq )  {
                minimumDistSq = distSq;
            }
        }
        
        return minimumDistSq;
    }
    
    // Function: GetNodePositionFromRaycastHit
    Vector3 GetNodePositionFromRaycastHit( Ray ray, RaycastHit sphereCastHit, out float MaxDist )
    {
        RaycastHit raycastHit;
        float dist = 200.0f;
        // Measures free space along the hit normal from 3 units off the surface, up to 200 units;
        // the node goes halfway, so a hit at 60 places it 30 units out with MaxDist 60, and no hit
        // places it 100 units out with MaxDist 200.
        if ( Physics.Raycast( new Ray( sphereCastHit.point + sphereCastHit.normal*3.0f, sphereCastHit.normal ), out raycastHit, 200.0f, 1 ) ) {
            dist = raycastHit.distance;
        } 
        MaxDist = dist;
        return sphereCastHit.point + sphereCastHit.normal * dist * 0.5f;
    }
    
    // Function: OnDrawGizmos
    void OnDrawGizmos() {
        foreach ( Vector3 nodePos in NodePositions ) {
            Gizmos.DrawWireSphere( nodePos, 5.0f );
            Gizmos.DrawWireCube( nodePos, Vector3.one * 5.0f );
        }
    }

    // ------------------------------- PUBLIC VARS ------------------------------- 
    public List< Vector3 > NodePositions = new List< Vector3 >();
    public bool IterateNodes = true;
    public bool ClearNodes;
    public GameObject StartNode;

}
