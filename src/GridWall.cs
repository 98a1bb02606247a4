using UnityEngine;

/// <summary>
/// The wall node grids (tag Grid3), shown and hidden like GridMap's. The main grid holds the
/// wall's single nodes, shown as a guide; the aux grid holds the nodes a size-2 wall trap is
/// placed on.
/// </summary>
public class GridWall : MonoBehaviour
{
	public GridNode[] nodesMain;
	public GridNode[] nodesAux;

	[HideInInspector] public bool activedGridMain = false;
	[HideInInspector] public bool activedGridAux = false;

	public void HideAllMain()
	{
		HideNodes( nodesMain );
		activedGridMain = false;
	}

	public void HideAllAux()
	{
		HideNodes( nodesAux );
		activedGridAux = false;
	}

	public void ShowAllMain( bool enableCol )
	{
		ShowNodes( nodesMain , enableCol );
		activedGridMain = true;
	}

	public void ShowAllAux( bool enableCol )
	{
		ShowNodes( nodesAux , enableCol );
		activedGridAux = true;
	}

	private void HideNodes( GridNode[] nodes )
	{
		foreach( GridNode nn in nodes )
		{
			if( nn == null )
				continue;

			nn.GetComponent<Collider>().enabled = false;

			if( nn.rend != null )
				nn.rend.enabled = false;
		}
	}

	private void ShowNodes( GridNode[] nodes , bool enableCol )
	{
		foreach( GridNode nn in nodes )
		{
			// Nodes taken by a trap stay hidden. With enableCol false, colliders keep their state.
			if( nn == null || nn.busyForTrap )
				continue;

			if( enableCol )
				nn.GetComponent<Collider>().enabled = true;

			if( nn.rend != null )
				nn.rend.enabled = true;
		}
	}
}
