using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Spatial index over the level: path edges, flying path edges, static and dynamic light overlays
/// are bucketed into Columns x Rows cells spanning min..max.
/// </summary>
public class GridManager : MonoBehaviour  {

    public bool DisplayInEditor;
    public float CellWidth = 5f, CellHeight = 5f;

    public int Rows { get; private set; }
    public int Columns { get; private set; }

    public Vector2 min { get; private set; }
    public Vector2 max { get; private set; }

    public struct Point
    {
        public int X, Y;
        public Point(int x, int y)
        {
            X = x;
            Y = y;
        }

    }

    public List<PathEdge>[,] grid ;
    public List<PathEdge>[,] flyinggrid;
    public List<LightOverlay>[,] StaticLightOverlays;
    public List<DynamicLightOverlay>[,] DynamicLightOverlays;
    private LightManager lightManager;
    private mapBuilder mapBuilder;

    private bool initialized;

    void OnDrawGizmos()
    {
        if (!DisplayInEditor) return;
        // Cell size here is recomputed from the bounds, so the drawn grid matches the index math
        // even when CellWidth does not divide the extent evenly.
        float cellWidth = (max.x-min.x)/ Columns;
        float cellHeight = (max.y-min.y)/ Rows;
        
        for (int x = 0; x < Columns + 1; x++)
        {
            Gizmos.DrawLine(new Vector3(min.x + x * cellWidth,min.y,-4), new Vector3(min.x+x*cellWidth, max.y,-4));
        }

        for (int y = 0; y < Rows + 1; y++)
        {
            Gizmos.DrawLine(new Vector3(min.x, min.y+y*cellHeight,-4), new Vector3(max.x, min.y+y * cellHeight, -4));
        }

        if (StaticLightOverlays != null)
        {
            for (int x = 0; x < Columns; x++)
                for (int y = 0; y < Rows; y++)
                {
                    if (StaticLightOverlays[x, y] != null)
                    {
                        // Red saturates at three overlays per cell; counts above that clamp to
                        // full red.
                        Gizmos.color = new Color(((float)StaticLightOverlays[x, y].Count) / 3.0f, 0, 0, 0.4f);
                        Gizmos.DrawCube(new Vector3(min.x + (x + 0.5f) * cellWidth, min.y + (y + 0.5f) * cellHeight, -4), new Vector3(cellWidth, cellHeight, 1));
                    }

                }
        }
        if (DynamicLightOverlays != null)
        {
            for (int x = 0; x < Columns; x++)
                for (int y = 0; y < Rows; y++)
                {
                    if (DynamicLightOverlays[x, y] != null)
                    {
                        // Green saturates at ten dynamic overlays per cell.
                        Gizmos.color = new Color(0, DynamicLightOverlays[x, y].Count / 10.0f, 0, 0.4f);
                        Gizmos.DrawCube(new Vector3(min.x + (x + 0.5f) * cellWidth, min.y + (y + 0.5f) * cellHeight, -4), new Vector3(cellWidth, cellHeight, 1));
                    }
                }
        }
    }

    /// <summary>
    /// Returns the centre of cell (x, y) using the cell size stretched to the extent, as
    /// WorldSpaceToIndex does, e.g. min (0,0), max (20,10), 4 x 2 cells, cell (2,1) gives (12.5, 7.5).
    /// </summary>
    public Vector3 IndexToWorldSpace(int x, int y)
    {
        return new Vector3(min.x+(x+0.5f)*(max.x-min.x)/Columns, min.y+(y+0.5f)*(max.y-min.y)/Rows);
    }

    /// <summary>
    /// Bounds cover every overlay rectangle (scaled by BorderCorrection) and both endpoints of
    /// every edge, padded by 1 unit each side so points on the extreme edge still map inside the
    /// grid.
    /// </summary>
    void SetGridMinMax(IEnumerable<PathEdge> edges, IEnumerable<LightOverlay> overlays)
    {
        // With no overlays and no edges these sentinels survive and the grid extent becomes
        // meaningless.
        Vector2 minPos = new Vector2(float.MaxValue, float.MaxValue);
        Vector2 maxPos = new Vector2(float.MinValue, float.MinValue);

        foreach (LightOverlay o in overlays)
        {
            Vector2 tempmin = new Vector2(o.transform.position.x - o.Width * o.BorderCorrection / 2, o.transform.position.y - o.Height * o.BorderCorrection / 2);
            Vector2 tempmax = new Vector2(o.transform.position.x + o.Width * o.BorderCorrection / 2, o.transform.position.y + o.Height * o.BorderCorrection / 2);

            minPos = Vector2.Min(minPos, tempmin);
            maxPos = Vector2.Max(maxPos, tempmax);
        }

        foreach (PathEdge edge in edges)
        {
            minPos = Vector2.Min(minPos, new Vector2(edge.A.transform.position.x, edge.A.transform.position.y));
            maxPos = Vector2.Max(maxPos, new Vector2(edge.A.transform.position.x, edge.A.transform.position.y));
            minPos = Vector2.Min(minPos, new Vector2(edge.B.transform.position.x, edge.B.transform.position.y));
            maxPos = Vector2.Max(maxPos, new Vector2(edge.B.transform.position.x, edge.B.transform.position.y));
        }

        max = maxPos + new Vector2( 1,1);
        min = minPos + new Vector2(-1,-1);
    }

    void CreateGrids()
    {
        var width = max.x - min.x;
        var height = max.y - min.y;

        // Truncation drops a partial last cell, e.g. width 23 with CellWidth 5 gives 4 columns;
        // WorldSpaceToIndex scales to the real extent, so the cells stretch slightly instead.
        Columns = (int) (width / CellWidth);
        Rows = (int) (height / CellHeight);

        grid = new List<PathEdge>[Columns, Rows];
        flyinggrid = new List<PathEdge>[Columns, Rows];
        StaticLightOverlays = new List<LightOverlay>[Columns, Rows];
        DynamicLightOverlays = new List<DynamicLightOverlay>[Columns, Rows];

        // Only dynamic cells are pre-allocated because Update clears every one each frame; the
        // other grids allocate lists lazily.
        for (int x = 0; x < Columns; x++)
            for (int y = 0; y < Rows; y++)
            {
                DynamicLightOverlays[x, y] = new List<DynamicLightOverlay>();
            }
    }

    void AddEdgesToGrid(IEnumerable<PathEdge> edges)
    {
        foreach (PathEdge edge in edges)
        {
            var point1 = WorldSpaceToIndex(edge.A.transform.position);
            var point2 = WorldSpaceToIndex(edge.B.transform.position);
            
            // Row and column are passed swapped on purpose; useVisionLine swaps them back
            // internally.
            useVisionLine(edge, point1.Y, point1.X, point2.Y, point2.X);
        }
    }

    /// <summary>
    /// Registers a dynamic overlay in every cell its rectangle touches, inclusive of both corner
    /// cells.
    /// </summary>
    void AddOverlayToGrid(Vector2 min, Vector2 max, DynamicLightOverlay o)
    {
        Point p1 = WorldSpaceToIndex(min);
        Point p2 = WorldSpaceToIndex(max);
        for (int x = p1.X; x < p2.X + 1; x++)
            for (int y = p1.Y; y < p2.Y + 1; y++)
            {
                // Cells outside the grid are skipped.
                if (x >= 0 && x < Columns && y >= 0 && y < Rows) DynamicLightOverlays[x, y].Add(o);
            }
    }

    /// <summary>
    /// Static overlays are not bounds-checked; SetGridMinMax already grew the grid to contain every
    /// overlay rectangle.
    /// </summary>
    void AddStaticLightOverlaysToGrid(IEnumerable<LightOverlay> overlays)
    {
        foreach (LightOverlay o in overlays)
        {
            Vector2 tempmin = new Vector2(o.transform.position.x - o.Width * o.BorderCorrection / 2, o.transform.position.y - o.Height * o.BorderCorrection / 2);
            Vector2 tempmax = new Vector2(o.transform.position.x + o.Width * o.BorderCorrection / 2, o.transform.position.y + o.Height * o.BorderCorrection / 2);
           
            Point p1 = WorldSpaceToIndex(tempmin);
            Point p2 = WorldSpaceToIndex(tempmax);
            for (int x = p1.X; x < p2.X + 1; x++)
                for (int y = p1.Y; y < p2.Y + 1; y++)
                {
                    if (StaticLightOverlays[x,y] == null)
                    {
                        StaticLightOverlays[x, y] = new List<LightOverlay>();
                    }
                    StaticLightOverlays[x, y].Add(o);
                }
        }
    }

    
    /// <summary>
    /// Dynamic lights move, so their cells are rebuilt from scratch each frame once the grid
    /// exists.
    /// </summary>
    void Update()
    {
        if (initialized)
        {
            var overlays = lightManager.GetActiveDynamicLights();
            for (int x = 0; x < Columns; x++)
            {
                for (int y = 0; y < Rows; y++)
                {
                    DynamicLightOverlays[x,y].Clear();
                }
            }

            foreach (var overlay in overlays)
            {
                AddOverlayToGrid(new Vector2(overlay.Position.x - overlay.Width/2,overlay.Position.y - overlay.Height/2), new Vector2(overlay.Position.x + overlay.Width/2, overlay.Position.y + overlay.Height/2), overlay);
            }
        }
    }

    void Start()
    {
        lightManager = Camera.main.transform.parent.GetComponentInChildren<LightManager>();
        // Grid must be built before Update runs, since Update indexes DynamicLightOverlays
        // directly.
        MapComplete();
    }

    void MapComplete()
    {
        var overlays = from o in FindObjectsOfType(typeof(LightOverlay)).Cast<LightOverlay>() select o;
        var edges = from o in FindObjectsOfType(typeof(PathEdge)).Cast<PathEdge>() select o;
        // Order matters: bounds, then grid allocation, then bucketing, because bucketing needs
        // Rows, Columns and min/max.
        SetGridMinMax(edges, overlays);
        CreateGrids();
        AddEdgesToGrid(edges);
        AddStaticLightOverlaysToGrid(overlays);

        initialized = true;
    }

    /// <summary>
    /// Maps a world position to a cell by normalising against the full extent, e.g. min 0, max 20,
    /// 4 columns, x 12 gives 0.6 * 4 = column 2. Points outside the bounds give out-of-range or
    /// negative indices.
    /// </summary>
    public Point WorldSpaceToIndex(Vector3 p)
    {
        var offset = new Vector2(p.x, p.y) - min;
        var normalized = new Vector2(offset.x / Mathf.Abs(max.x - min.x), offset.y / Mathf.Abs(max.y - min.y));
        
        return new Point((int)(normalized.x * Columns), (int)(normalized.y * Rows));
    }

    /// <summary>
    /// Flying and ground edges are kept in separate grids so each agent type queries only its own
    /// edges.
    /// </summary>
    void AddEdgeToCell(PathEdge e, int x, int y)
    {
        if (e.ForFlyingAgents)
        {
            if (flyinggrid[x,y] == null)
            {
                flyinggrid[x, y] = new List<PathEdge>();
            }
            flyinggrid[x,y].Add(e);
        }
        else
        {
            if (grid[x, y] == null)
            {
                grid[x, y] = new List<PathEdge>();
            }
            grid[x, y].Add(e);
        }
    }

    /// <summary>
    /// Debug harness that logs the cells several short lines visit.
    /// </summary>
    void Test()
    {
        
        var cells = new List<Point>();
        FindCellsLineGoesThrough(0, 0, 1, 1, cells);
        PrintCells(cells);
        cells.Clear();
        FindCellsLineGoesThrough(0, 0, 1, 2, cells);
        PrintCells(cells);
        cells.Clear();
        FindCellsLineGoesThrough(1, 0, 0, 1, cells);
        PrintCells(cells);
        cells.Clear();
        FindCellsLineGoesThrough(1,0,0, 0, cells);
        PrintCells(cells);
        cells.Clear();
        FindCellsLineGoesThrough(1, 0, 1, 1, cells);
        PrintCells(cells);
        cells.Clear();
        

    }

    void PrintCells(List<Point> cells)
    {
        Debug.Log("Cells:");
        foreach (var cell in cells)
        {
            Debug.Log("X: " + cell.X + " , Y: " + cell.Y);
        }
    }

    // Find the cells x1,y1,x2,y2 goes through (x1,y1) and (x2,y2) included.
    void FindCellsLineGoesThrough(int y1, int x1, int y2, int x2, List<Point> cells)
    {
	    int i;
        int xinc1,xinc2,yinc1,yinc2,den, num;

        int CurrentX = y1;
        int CurrentY = x1;

        int deltax = x2 - x1;
        int deltay = y2 - y1;

        cells.Add(new Point(x1, y1));

        if (deltay<0) {yinc1=-1; deltay=-deltay;} else yinc1=1;
        if (deltax<0) {xinc1=-1; deltax=-deltax;} else xinc1=1;

        yinc2=2*deltay;
        xinc2=2*deltax;

        if (xinc2>=yinc2)  // There is at least one x-value for every y-value
		    {
			    den = num = deltax; // To round up

			    for (i=0; i<deltax; i++)  // For every x-value
				    {
					    CurrentY += xinc1; // Increase x every iteration,
					    num += yinc2; // Increase the numerator by the top of the fraction
					    // If you have exceeded the denominator
					    if (num > xinc2)
						    {
							    CurrentX += yinc1; // Increase y
							    num -= xinc2; // Subtract xinc2 from the top of the fraction

                                // num + den against xinc2 decides whether the line left the cell
                                // through the side or the top before the diagonal step.
                                if (num + den < xinc2) cells.Add(new Point(CurrentY, CurrentX - yinc1));
						        else if (num + den > xinc2) cells.Add(new Point(CurrentY - xinc1, CurrentX));
						        else // num + den == xinc2
						        {
                                    cells.Add(new Point(CurrentY, CurrentX - yinc1));
                                    cells.Add(new Point(CurrentY - xinc1, CurrentX));
                                }
						    }
					    cells.Add(new Point(CurrentY, CurrentX));
					    den = num; // Update the denominator for the next iteration
				    }
		    }
	    else // There is at least one y-value for every x-value
		    {
                den = num = deltay; // To round up
			    for (i=0; i<deltay; i++)  // For every y-value
				    {
					    CurrentX += yinc1; // Increase y every iteration,
					    num += xinc2; // Increase the numerator by the top of the fraction
					    if (num > yinc2) // If you have exceeded the denominator
					    {
						    CurrentY += xinc1; // Increase x
						    num -= yinc2; // Subtract yinc2 from the top of the fraction
						    if (num + den < yinc2) cells.Add(new Point(CurrentY - xinc1, CurrentX));
						    else if (num + den > yinc2) cells.Add(new Point(CurrentY, CurrentX - yinc1));
						    else // num + den == yinc2
						    {
							    cells.Add(new Point(CurrentY - xinc1, CurrentX));
							    cells.Add(new Point(CurrentY, CurrentX - yinc1));
						    }
					    }
					    cells.Add(new Point(CurrentY, CurrentX));
					    den = num; // Update num for den
				    }
		    }
    }

    /* 
     * The following function uses Bresenham's line drawing algorithm to determine 
     * which cells a line between edge.A and edge.B goes through.
     */
    void useVisionLine(PathEdge e, int y1, int x1, int y2, int x2)
    {
        int i;
        int xinc1, xinc2, yinc1, yinc2, den, num;

        int CurrentX = y1;
        int CurrentY = x1;

        int deltax = x2 - x1;
        int deltay = y2 - y1;

        // Start cell is added first; the loops add only cells after a step.
        AddEdgeToCell(e, x1, y1);

        if (deltay < 0) { yinc1 = -1; deltay = -deltay; } else yinc1 = 1;
        if (deltax < 0) { xinc1 = -1; deltax = -deltax; } else xinc1 = 1;

        yinc2 = 2 * deltay;
        xinc2 = 2 * deltax;

        if (xinc2 >= yinc2)  // There is at least one x-value for every y-value
        {
            den = num = deltax; // To round up

            for (i = 0; i < deltax; i++)  // For every x-value
            {
                CurrentY += xinc1; // Increase x every iteration,
                num += yinc2; // Increase the numerator by the top of the fraction
                              // If you have exceeded the denominator
                if (num > xinc2)
                {
                    CurrentX += yinc1; // Increase y
                    num -= xinc2; // Subtract xinc2 from the top of the fraction

                    if (num + den < xinc2) AddEdgeToCell(e, CurrentY, CurrentX - yinc1);
                    else if (num + den > xinc2) AddEdgeToCell(e, CurrentY - xinc1, CurrentX);
                    else // num + den == xinc2
                    {
                        AddEdgeToCell(e, CurrentY, CurrentX - yinc1);
                        AddEdgeToCell(e, CurrentY - xinc1, CurrentX);
                    }
                }
                AddEdgeToCell(e, CurrentY, CurrentX);
                den = num; // Update the denominator for the next iteration
            }
        }
        else // There is at least one y-value for every x-value
        {
            den = num = deltay; // To round up
            for (i = 0; i < deltay; i++)  // For every y-value
            {
                CurrentX += yinc1; // Increase y every iteration,
                num += xinc2; // Increase the numerator by the top of the fraction
                if (num > yinc2) // If you have exceeded the denominator
                {
                    CurrentY += xinc1; // Increase x
                    num -= yinc2; // Subtract yinc2 from the top of the fraction
                    if (num + den < yinc2) AddEdgeToCell(e, CurrentY - xinc1, CurrentX);
                    else if (num + den > yinc2) AddEdgeToCell(e, CurrentY, CurrentX - yinc1);
                    else // num + den == yinc2
                    {
                        AddEdgeToCell(e, CurrentY - xinc1, CurrentX);
                        AddEdgeToCell(e, CurrentY, CurrentX - yinc1);
                    }
                }
                AddEdgeToCell(e, CurrentY, CurrentX);
                den = num; // Update num for den
            }
        }
    }


}
