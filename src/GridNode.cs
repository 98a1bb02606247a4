using System.Collections.Generic;
using UnityEngine;

public class GridNode : MonoBehaviour 
{
    public bool IsVisible { get; set; }
    public enum NodeType
    { 
        Ground = 1,
        Wall = 2
    }

    public GridMap grid;
    public int idx; //Idx in the parent grid
    public Renderer rend;

    public int trapSize; //Which size of trap can be placed on this tile.

    public NodeType nodeType; //Every node represents a different type of surface (obstacle/ground).

    public float nodeRotation; //Which rotation a prop / trap has on this node.

    public GridNode[] nodeLinks; //If a trap of size width is supported, the nodeLinks specify the extra nodes involved.

    public List<GridNode> nodesRelated; //Script will give back a list of nodes affected by a prop.

    public bool busyForTrap; //Check whether or not this node already has a trap on it.

    public bool busyForWard;

    private GameObject trapOnThisNode; //Reference the trap on this node.
    private GameObject wardOnThisNode;

    // Use this for initialization
    void Start () 
    {
        // Replaces any renderer set in the Inspector with the first one found on this object or
        // its children.
        rend = GetComponentInChildren<Renderer>();
    }
	
	// Update is called once per frame
	void Update () 
    {
	}

    public bool CanPlaceTrap(TrapBehaviour trapToPlace)
    {
        //Get this script to quickly see if a trap can be placed. Check various occurences too.

        if (busyForTrap) //Another trap already standing here / is on a node that can't support a second trap
        {
            return false;
        }

        if (trapToPlace.type != nodeType) //Node's type doesn't fit trap type
        {
            return false;
        }

        // The size must match exactly, so a smaller trap is rejected too.
        if (trapToPlace.Size != trapSize) //Node's supported trap size doesn't fit trap size
        {
            return false;
        }

        return true;
    }

    public void PlaceTrapOnNode(GameObject trap, bool secondaryCall = false)
    {
        //Just place it on this script. Since the parent script did the test for possibility of placement, no further test is necessary here.

        trapOnThisNode = trap;
        busyForTrap = true;

        // Only the first call spreads the trap; nodes reached from here get true and stop, so
        // links that point back to each other cannot recurse forever.
        if (!secondaryCall) //Mark Nodelinks and Nodesrelated first. 
        {
            // Linked nodes are marked only on size-2 tiles, and nodeLinks must then be non-null or
            // the loop throws.
            if (trapSize == 2) //Because trapsize = 2, this node shares a trap with its nodeLinks. 
            {
                foreach (GridNode node in nodeLinks)
                {
                    // Empty slots in the array are allowed and skipped.
                    if (node == null)
                    {
                        continue;
                    }

                    node.PlaceTrapOnNode(trap, true);
                }
            }

            // Related nodes are marked for every trap size, so nodesRelated must never be null.
            foreach (GridNode relative in nodesRelated) //Traps will also update any other nodes related to it.
            {
                if (relative == null)
                {
                    continue;
                }

                relative.PlaceTrapOnNode(trap, true);
            }
        }
    }

    public void RemoveTrapFromNode(bool secondaryCall = false)
    {
        trapOnThisNode = null; //Dereference the trap.
        busyForTrap = false;

        // Mirrors placement: the same linked and related nodes are cleared, one level deep only.
        if (!secondaryCall) //Remove Node links and Nodes Related traps first.
        {
            if (trapSize == 2)
            {
                foreach (GridNode node in nodeLinks)
                {
                    if(node == null)
                    {
                        continue;
                    }

                    node.RemoveTrapFromNode(true);
                }
            }

            foreach (GridNode relative in nodesRelated) //Refer nodesrelated and work from there.
            {
                if (relative == null)
                {
                    continue;
                }

                relative.RemoveTrapFromNode(true);
            }
        }
    }
}
