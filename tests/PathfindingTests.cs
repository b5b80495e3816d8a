/*
 * Tests path search, closest-edge lookup and how the grid files edges. Each test builds PathNodes
 * and PathEdges through Node and Edge, then runs one frame so the edges register at Start. After
 * that it queries the PathManager or GridManager found under Scene.Managers. Log errors are
 * gathered from construction on, so a test can assert that none were logged.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Pathfinding: path edges register with the PathManager at Start; FindPath searches them through
// the GridManager's cells.
public class PathfindingTests
{
	readonly List<string> errors;
	readonly PathManager paths;
	readonly GridManager grid;

	public PathfindingTests()
	{
		Scene.New();
		errors = Scene.Errors();
		// The managers are children of one parent, so they are fetched with
		// GetComponentInChildren.
		GameObject managers = Scene.Managers();
		paths = managers.GetComponentInChildren<PathManager>();
		grid = managers.GetComponentInChildren<GridManager>();
	}

	static PathNode Node(float x, float y)
	{
		var node = Scene.Add<PathNode>("Node");
		node.transform.position = new Vector3(x, y, 0);
		return node;
	}

	// An edge between two nodes, listed on both as the level's inspector holds it.
	static PathEdge Edge(PathNode a, PathNode b, bool flying = false)
	{
		var edge = Scene.Add<PathEdge>("Edge");
		edge.A = a;
		edge.B = b;
		edge.ForFlyingAgents = flying;
		a.Edges.Add(edge);
		b.Edges.Add(edge);
		return edge;
	}

	static GridManager.Point P(int x, int y)
	{
		return new GridManager.Point(x, y);
	}

	[Fact]
	public void FindPathReturnsTheEdgesFromStartToTarget()
	{
		PathNode a = Node(0, 0), b = Node(10, 0), c = Node(20, 0), d = Node(20, 10);
		PathEdge ab = Edge(a, b), bc = Edge(b, c), cd = Edge(c, d);
		// A side branch from b up to (10,10) that the route must not take.
		Edge(b, Node(10, 10));
		Scene.Frames(1);

		bool noPath;
		// Start (2,1) lies nearest edge ab and target (19,8) nearest cd, so the route is ab, bc,
		// cd in order.
		List<PathEdge> route = paths.FindPath(new Vector3(2, 1, 0), new Vector3(19, 8, 0), false, true, out noPath);

		Assert.False(noPath);
		Assert.Equal(new[] { ab, bc, cd }, route);
		Assert.Empty(errors);
	}

	[Fact]
	public void FindPathReportsNoPathWhenCutOffByAGapOrABlockedNode()
	{
		PathNode a = Node(0, 0), b = Node(10, 0), c = Node(20, 0);
		Edge(a, b);
		Edge(b, c);
		// An island edge that no other edge joins; a target on it gives noPath.
		Edge(Node(30, 10), Node(40, 10));
		Edge(Node(0, 1), Node(20, 1), true);
		Scene.Frames(1);
		bool noPath;

		paths.FindPath(new Vector3(1, 0, 0), new Vector3(35, 10, 0), false, false, out noPath);
		Assert.True(noPath);

		b.Blocked = true;
		// With the fourth argument false the blocked node b is passed through; with it true (next
		// call) b cuts the route.
		paths.FindPath(new Vector3(1, 0, 0), new Vector3(19, 0, 0), false, false, out noPath);
		Assert.False(noPath);
		paths.FindPath(new Vector3(1, 0, 0), new Vector3(19, 0, 0), false, true, out noPath);
		Assert.True(noPath);
		// Flying agents have their own edges.
		Assert.Single(paths.FindPath(new Vector3(1, 0, 0), new Vector3(19, 0, 0), true, true, out noPath));
		Assert.False(noPath);
	}

	[Fact]
	public void FindClosestEdgeMeasuresToTheSegmentNotItsMiddle()
	{
		PathEdge longEdge = Edge(Node(0, 0), Node(100, 0));
		PathEdge shortEdge = Edge(Node(5, 10), Node(15, 10));

		// From (10,4) the long segment is 4 away and the short one 6, though the short edge's
		// middle (10,10) is nearer than (50,0); from (20,9) the short segment's end (15,10) is
		// about 5.1 away against 9.
		Assert.Same(longEdge, PathManager.FindClosestEdge(new Vector3(10, 4, 0), new List<PathEdge> { shortEdge, longEdge }));
		Assert.Same(shortEdge, PathManager.FindClosestEdge(new Vector3(20, 9, 0), new List<PathEdge> { longEdge, shortEdge }));
		Assert.Null(PathManager.FindClosestEdge(Vector3.zero, null));
	}

	[Fact]
	public void GridPutsAnEdgeInEveryCellItsLineCrosses()
	{
		// Bounds (-1,-1)..(19,9) padded by one: 4 x 2 cells of 5.
		PathEdge edge = Edge(Node(0, 0), Node(18, 8));
		Scene.Frames(1);

		Assert.Equal(4, grid.Columns);
		Assert.Equal(2, grid.Rows);
		Assert.Equal(P(2, 1), grid.WorldSpaceToIndex(new Vector3(10, 5, 0)));
		// (10,5): (10+1)/5 = 2.2 and (5+1)/5 = 1.2, giving (2,1); (-7,10): (-7+1)/5 = -1.2 gives
		// -1, so points outside the grid give indices outside its range.
		Assert.Equal(P(-1, 2), grid.WorldSpaceToIndex(new Vector3(-7, 10, 0)));
		var cells = new List<GridManager.Point>();
		for (int x = 0; x < grid.Columns; x++)
			for (int y = 0; y < grid.Rows; y++)
				if (grid.grid[x, y] != null && grid.grid[x, y].Contains(edge)) cells.Add(new GridManager.Point(x, y));
		Assert.Equal(new[] { P(0, 0), P(1, 0), P(2, 0), P(1, 1), P(2, 1), P(3, 1) }, cells.OrderBy(p => p.Y).ThenBy(p => p.X));
	}

	// Where the level is not a whole number of cells wide the cells stretch, and a cell's centre
	// still lies in that cell.
	[Fact]
	public void CellCentreLiesInItsCellWhenTheCellsStretch()
	{
		// Bounds (-1,-1)..(28,9): 29 units make 5 columns of 5.8.
		Edge(Node(0, 0), Node(27, 8));
		Scene.Frames(1);

		Assert.Equal(5, grid.Columns);
		// Column 4 spans 23.2 to 29 from x = -1; its centre must map back to column 4.
		Assert.Equal(P(4, 1), grid.WorldSpaceToIndex(grid.IndexToWorldSpace(4, 1)));
	}
}
