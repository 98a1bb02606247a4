/*
 * Builds a rectangular grid of node objects under this transform and keeps it up to date through
 * inspector flags that Update checks every frame, in edit mode too. Setting refreshGrid creates
 * nodesXCount by nodesYCount prefab copies, stores them in nodesCache, and then LinkNodes fills
 * nodes and gives each node eight neighbour slots. The other flags rebuild or clear overlap-based
 * related lists, copy gridType into each node, cache renderers, toggle visibility, or drop nodes
 * onto colliders below. nodesCache and nodes share the row-major index y * nodesXCount + x, so
 * LinkNodes must run after CreateGridNodes.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

[ExecuteInEditMode]
public class GridMap : MonoBehaviour
{
	public GameObject prefab;

	public string nodesLayer = "Nodes";
	public int gridType = 0;
	public GridNode.NodeType nodeType;
	public int nodesXCount;
	public int nodesYCount;
	public float nodeSpacing = 1f;
	public float nodeSize = 1f;

	public bool refreshGrid = false;
	public bool linkRelated = false;
	public bool clearRelated = false;
	public bool hideShow = false;

	public GameObject[] nodesCache;
	public GridNode[] nodes;

	[HideInInspector] public bool activedGrid = false;
	private int nodesLay;
	private LayerMask nodesLayermask;
    private float trapDeployRange = 1f;
    private Transform playerTransform;

	public LayerMask layerToSetupHeight;
	public bool setupHeight = false;

	public GridMap()
	{
		
	}

	// Update is called once per frame
	void Update ()
	{
		if( refreshGrid )
		{
			// The layer is resolved before CreateGridNodes runs, because that method reads
			// nodesLay to set each new node's layer; the mask is the single bit for that layer, so
			// layer 8 gives 256.
			nodesLay = LayerMask.NameToLayer( nodesLayer );
			nodesLayermask = 1<<nodesLay;

			CreateGridNodes( prefab , this, nodeSpacing, nodeSize, nodeType, nodesXCount, nodesYCount);
			LinkNodes();
			refreshGrid = false;
		}

		if( linkRelated )
		{
			// Related lists are emptied first so that relinking starts fresh; LinkRelatedNodes
			// itself only adds entries that are missing.
			ClearRelated();
			LinkRelatedNodes();
			linkRelated = false;
		}

		if( clearRelated )
		{
			ClearRelated();
			SetupSize();
			CacheRenderer();
			clearRelated = false;
		}

		if( hideShow )
		{
			// Acts as a toggle on activedGrid; showing also re-enables the colliders and leaves
			// nodes out when they are busy or outside the player's height range.
			if( activedGrid )
				HideAll();
			else
				ShowAll( true , false );

			hideShow = false;
		}

		if( setupHeight )
		{
			SetupHeight( layerToSetupHeight );

			setupHeight = false;
		}
	}

	public void SetupSize()
	{
		foreach( GridNode nn in nodes )
		{
			if( nn == null )
				continue;

			// Every non-null node gets the map's gridType as its trapSize.
			nn.trapSize = gridType;
		}

		Debug.Log("Done");
	}

	public void ClearRelated()
	{
		foreach( GridNode nn in nodes )
		{
			if( nn == null )
				continue;

			nn.nodesRelated.Clear();
		}

		Debug.Log("Clear");
	}

	public void CacheRenderer()
	{
		foreach( GridNode nn in nodes )
		{
			if( nn == null )
				continue;

			nn.rend = nn.GetComponentInChildren<Renderer>();
		}

		Debug.Log("Done");
	}

	/// <summary>
	/// Casts a ray straight down from each cached node, up to 10 units, against the given layers,
	/// and moves the node onto the hit point; a node with no hit is destroyed, and later loops skip
	/// it because Unity compares destroyed objects equal to null.
	/// </summary>
	public void SetupHeight( LayerMask layerToSetup )
	{
		foreach( GameObject go in nodesCache )
		{
			if( go == null )
				continue;

			Vector3 pos = go.transform.position;
			RaycastHit hit;
			if (Physics.Raycast (pos, -Vector3.up, out hit, 10f , layerToSetup ))
			{
				go.transform.position = hit.point;
			}
			else
			{
				DestroyImmediate( go );
			}
		}
	}

	public void HideAll()
	{
		foreach( GridNode nn in nodes )
		{
			if( nn == null )
				continue;

			// Colliders are turned off even on nodes that have no cached renderer.
			nn.GetComponent<Collider>().enabled = false;

			if( nn.rend == null )
				continue;

			nn.rend.enabled = false;
		}

		activedGrid = false;
	}

	public void ShowAll( bool enableCol , bool forWards = false )
	{
		foreach( GridNode nn in nodes )
		{
			if( nn == null )
				continue;

			if( nn.busyForTrap )
				continue;

			if( !IsNodeInRange(nn.transform) )
				continue;

			if( enableCol )
				nn.GetComponent<Collider>().enabled = true;

			if( nn.rend == null )
				continue;

			nn.rend.enabled = true;
		}
		// activedGrid is set even when range or busy checks filtered out every node.
		activedGrid = true;
	}

	private bool IsNodeInRange( Transform nodeTrans )
	{
		// The player transform is looked up by the Player tag once and then cached; with no player
		// in the scene, every node counts as in range.
		if( playerTransform==null )
		{
			GameObject playerObj = GameObject.FindGameObjectWithTag("Player");
			if( playerObj!=null )
			{
				playerTransform = playerObj.GetComponent<Transform>();
			}
			else
			{
				return true;
			}
		}

		// Only vertical distance counts: a node at y 2.5 and a player at y 1.8 differ by 0.7,
		// which is within the 1 unit range, while a difference of 1.2 is not.
		float heightDiff = Mathf.Abs(nodeTrans.position.y - playerTransform.position.y);

		if( heightDiff<=trapDeployRange )
		{
			return true;
		}

		return false;
	}

	public void LinkRelatedNodes()
	{
		if( nodesCache == null )
			return;

		foreach( GameObject go in nodesCache )
		{
			if( go == null )
				continue;

			GridNode gNode = go.GetComponent<GridNode>();

			if( gNode == null )
				continue;

			Vector3 center = go.transform.position;
			// Any other GridNode whose collider lies within 0.1 units of this node's position is
			// treated as sharing its spot, and the link is recorded on both nodes without
			// duplicates.
			Collider[] hitColliders = Physics.OverlapSphere (center, 0.1f);

			foreach(Collider con in hitColliders )
			{
				if( con.gameObject == go )
					continue;

				GridNode nearby = con.gameObject.GetComponent<GridNode>();

				if( nearby == null )
					continue;

				if( !gNode.nodesRelated.Contains( nearby ) )
					gNode.nodesRelated.Add( nearby );
				if( !nearby.nodesRelated.Contains( gNode ) )
					nearby.nodesRelated.Add ( gNode );
				Debug.Log(gNode.name + " hitou " + nearby.name + " --- " + con.transform.parent);
			}
		}
	}

	/// <summary>
	/// Creates the grid nodes.
	/// </summary>
	/// <param name="map">Map.</param>
	public static void CreateGridNodes( GameObject nodeFab , GridMap map , float tileSpacing , float tileSize , GridNode.NodeType initialMask , int xCount , int yCount )
	{
		if( xCount <= 0 || yCount <= 0 ) return;

		// With the map unrotated, each node takes the prefab's rotation as its local rotation once
		// parented; restoring the angles at the end then turns the whole grid with the map.
		Vector3 mapRot = map.transform.eulerAngles;
		map.transform.eulerAngles = new Vector3( 0f , 0f , 0f );

		map.nodeSpacing = tileSpacing;
		map.nodeSize = tileSize;

		List<GameObject> clearNodes = new List<GameObject>();

		// Children whose names contain "node", which includes the names given below, are gathered
		// first and destroyed afterwards, so a rebuild replaces the previous grid without changing
		// the child list mid-loop.
		foreach( Transform t in map.transform )
		{
			if( t.name.Contains("node") )
				clearNodes.Add( t.gameObject );
		}

		clearNodes.ForEach ( (GameObject go) => {DestroyImmediate( go ); } );

		map.nodesXCount = xCount;
		map.nodesYCount = yCount;

		map.nodesCache = new GameObject[map.nodesXCount * map.nodesYCount];

		// nodes is only sized here; LinkNodes fills it.
		map.nodes = new GridNode[map.nodesXCount * map.nodesYCount];

		int countId = 0;

		float scaleOffsetX = map.nodeSpacing;
		float scaleOffsetZ = map.nodeSpacing;
	
		for( int y = 0; y < yCount; y++ )
		{
			for( int x = 0; x < xCount; x++ )
			{
				GameObject nodeObj = Instantiate( nodeFab ) as GameObject;

				nodeObj.name = "node" + countId.ToString();

				nodeObj.layer = map.nodesLay;

				nodeObj.transform.parent = map.transform;
				// x runs along local X and y along local Z; with spacing 1.5, the node at x=2, y=3
				// sits at (3, 0, 4.5) and gets id 3 * xCount + 2.
				nodeObj.transform.localPosition = new Vector3( x * scaleOffsetX , 0f  , y * scaleOffsetZ );
				nodeObj.transform.localScale = new Vector3( map.nodeSize , map.nodeSize , map.nodeSize );

				GridNode gNode = nodeObj.GetComponent<GridNode>();

				gNode.idx = countId;

				gNode.grid = map;
				gNode.trapSize = map.gridType;
				gNode.nodeType = initialMask;

				map.nodesCache[countId] = nodeObj;

				countId++;
			}

		}

		map.transform.eulerAngles = mapRot;
	}


	public void LinkNodes()
	{
		if( nodesCache == null )
			return;

		if( nodesCache.Length == 0 )
			return;

		// A cache whose length differs from the current counts cannot be indexed row by row, so
		// linking stops with a warning.
		if( nodesCache.Length!= nodesXCount * nodesYCount ) 
		{
			Debug.LogWarning( string.Format("The number of cached nodes {0} != {1} which was expected" , nodesCache.Length , nodesXCount * nodesYCount) );
			return;
		}


		nodes = new GridNode[nodesCache.Length];



		int i = 0;
		//Loop through all the vertical nodes
		for( int h = 0; h < nodesYCount; h++ )
		{
			//Loop through all the horizontal nodes
			for( int w = 0; w < nodesXCount; w++ )
			{
				// On a grid 4 wide, h=1 and w=2 give i=6: left 5, right 7, down 2, up 10,
				// down-left 1, down-right 3, up-left 9, up-right 11.
				i = h * nodesXCount + w;

				if( nodesCache[i] == null )
				{ 
					nodes[i] = null;
					continue;
				}

				GridNode thisNode = nodesCache[i].GetComponent<GridNode>();

				nodes[i] = thisNode;

				// Slot order is 0 left, 1 right, 2 down, 3 up, 4 down-left, 5 up-left, 6
				// down-right, 7 up-right; slots beyond the grid edge or pointing at removed nodes
				// stay null.
				thisNode.nodeLinks = new GridNode[8]; 

				#region LEFT
				if( w-1 >= 0 )
					thisNode.nodeLinks[0] = nodesCache[i - 1]==null ? null:nodesCache[i - 1].GetComponent<GridNode>();
				#endregion

				#region RIGHT
				if( w+1 < nodesXCount)
					thisNode.nodeLinks[1] = nodesCache[i + 1]==null ? null:nodesCache[i + 1].GetComponent<GridNode>();
				#endregion

				#region DOWN
				if( h>0 )
				{
					#region DOWN
					thisNode.nodeLinks[2] = nodesCache[i - nodesXCount]==null ? null:nodesCache[i - nodesXCount].GetComponent<GridNode>();
					
					#region DOWN LEFT
					if( w-1 >= 0 )
						thisNode.nodeLinks[4] = nodesCache[i - nodesXCount - 1]==null ? null:nodesCache[i - nodesXCount - 1].GetComponent<GridNode>();
					#endregion
					
					#region DOWN RIGHT
					if( w+1 < nodesXCount )
						thisNode.nodeLinks[6] = nodesCache[i - nodesXCount + 1]==null ? null:nodesCache[i - nodesXCount + 1].GetComponent<GridNode>();
					#endregion
					#endregion
					
				}
				#endregion

				#region UP
				if( h+1 < nodesYCount )
				{
					#region UP
					thisNode.nodeLinks[3] = nodesCache[i + nodesXCount]==null ? null:nodesCache[i + nodesXCount].GetComponent<GridNode>();

					#region UP LEFT
					if( w-1 >= 0 )
						thisNode.nodeLinks[5] = nodesCache[i + nodesXCount - 1]==null ? null:nodesCache[i + nodesXCount - 1].GetComponent<GridNode>();
					#endregion

					#region  UP RIGHT
					if( w+1 < nodesXCount )
						thisNode.nodeLinks[7] = nodesCache[i + nodesXCount + 1]==null ? null:nodesCache[i + nodesXCount + 1].GetComponent<GridNode>();
					#endregion
					#endregion

				}
				#endregion
			}
		}
	}
}
