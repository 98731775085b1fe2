/*
 * Builds a tile city once in Awake: a home tile in the middle, randomly chosen and rotated tiles
 * everywhere else, then static batching, a baked navmesh and spawned neighbors, cats and foxes.
 * The first World becomes the shared instance, and later copies destroy themselves before building
 * anything. GetGridItem maps a world position back to its grid cell.
 */
using UnityEngine;
using UnityEngine.AI;

public class World : MonoBehaviour
{
    public static World instance;
    public GameObject[] tilePrefabs;
    public int worldWidth;
    public int worldHeight;
    public float tileWidth;
    public float tileHeight;

    /// <summary>
    /// The home tile's instance, set in Awake; it is static so other scripts can reach it without
    /// going through instance.
    /// </summary>
    public static GameObject Home {get; private set;}

    /// <summary>
    /// Indexed [row, column]: the row follows z in steps of tileHeight, and the column follows x in
    /// steps of tileWidth.
    /// </summary>
    private GridItem[,] worldGrid;

    public GameObject neighbor;
    public GameObject fox;
    public GameObject cat;
    public GameObject home;

    public class GridItem
    {
        public Vector2Int coordinates;
        public GameObject gameObject;
        public bool isHome = false;
    }

    void Awake()
    {
        if (instance == null)
            instance = this;
        else if (instance != this)
        {
            Destroy(gameObject);
            return;
        }
        worldGrid = new GridItem[worldHeight, worldWidth];
        // Integer division rounds down. With a 5 by 4 grid, the home goes at (2, 2).
        Vector2Int homeTile = new Vector2Int(worldHeight / 2, worldWidth / 2);
        // With tileWidth and tileHeight of 10, home cell (2, 2) is placed at (20, 0, 20).
        Home = Instantiate(home, new Vector3(tileWidth * homeTile.y, 0, tileHeight * homeTile.x), Quaternion.identity);
        Home.transform.SetParent(this.transform);
        worldGrid[homeTile.x,homeTile.y] = new GridItem{ gameObject = Home, coordinates=homeTile, isHome = true};
        GameObject new_tile;
        for(int i = 0; i < worldHeight; i++)
            for (int j = 0; j < worldWidth; j++){
                // Skips the home cell, which already holds its object.
                if (worldGrid[i,j] != null && worldGrid[i,j].gameObject != null)
                    continue;
                new_tile = Instantiate(tilePrefabs[Random.Range(0, tilePrefabs.Length)],new Vector3(tileWidth * j, 0, tileHeight * i), Quaternion.identity);
                worldGrid[i,j] = new GridItem{ coordinates = new Vector2Int(i,j), gameObject = new_tile, isHome = false};
                // Turns the tile by 0, 90, 180 or 270 degrees.
                new_tile.transform.Rotate(0.0f, Random.Range(0, 4) * 90.0f, 0.0f);
                new_tile.transform.SetParent(this.transform);
            }
        // Batching and baking run only after every tile is parented here, so both cover the whole
        // grid, and both happen before any neighbor, cat or fox is spawned.
        StaticBatchingUtility.Combine(gameObject);
        GetComponent<NavMeshSurface>().BuildNavMesh();
        foreach (GridItem item in worldGrid){
            if (item.isHome)
                continue;
            // Tiles are told apart by the prefab name carried into the clone's name. Plot tiles
            // get a neighbor and a 50% chance of a cat, and Park tiles get a fox.
            if(item.gameObject.name.Contains("Plot")){
                Instantiate(neighbor, item.gameObject.transform.position, Quaternion.identity);
                if (Random.value < 0.5f){
                    Instantiate(cat, item.gameObject.transform.position, Quaternion.identity);
                }
            }
            if(item.gameObject.name.Contains("Park")){
                Instantiate(fox, item.gameObject.transform.position, Quaternion.identity);
            }
        }
    }

    public GridItem GetGridItem(Vector3 pos){
        // Rounds to the nearest tile origin, so with tileWidth 10, x = 14 gives column 1 and x =
        // 16 gives column 2. A position off the grid gives indices outside the array, which throws
        // IndexOutOfRangeException.
        int column = Mathf.RoundToInt(pos.x / tileWidth);
        int row = Mathf.RoundToInt(pos.z / tileHeight);
        return worldGrid[row, column];
    }
}
