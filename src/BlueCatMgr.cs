/*
 * Builds the arena and referees the match. Awake lays ground tiles over the grid, spawns the cats,
 * places a statue on each corner and creates the player, in that order. Static fields hold the
 * tuning values the other scripts read every frame. Dead cats report through OnBlueCatDie, which
 * heals the player and declares the win once every cat is dead; ReStartGame reactivates everything
 * when the UI's restart buttons are pressed.
 */
using System.Collections.Generic;
using UnityEngine;

public class BlueCatMgr : MonoBehaviour
{
    public static float playerSpeed = 2.3f;
    public static float blueCatSpeed = 1.5f;
    public static float bulletSpeed = 5f;

    /// <summary>
    /// Grid half-extents: tiles span x from -6 to 6 and z from -4 to 4, 13 by 9 tiles.
    /// </summary>
    public static int maxX = 6;
    public static int maxZ = 4;

    public static float maxHP = 3;

    public static BlueCatMgr instance;

    int enemyCount = 5;

    public GameObject player;

    List<BlueCat> blueCats = new List<BlueCat>();
    List<GameObject> blueCatStatues = new List<GameObject>();

    Vector3[] corner = new Vector3[]
    {
        new Vector3(-maxX,0,-maxZ),
        new Vector3(-maxX,0,maxZ),
        new Vector3(maxX,0,-maxZ),
        new Vector3(maxX,0,maxZ)
    };

    /// <summary>
    /// Holds three private ints and nothing else; BlueCat's Vector3Int fields resolve to
    /// UnityEngine's type instead.
    /// </summary>
    public struct Vector3Int
    {
        int x;
        int y;
        int z;
    }

    void Awake()
    {
        instance = this;

        CreateAllCubes();
        CreateAllEnemys();
        CreateAllStatues();
        // Instantiating the player runs its Awake at once, and that Awake uses
        // BlueCatUIMgr.instance, so the UI manager must already be awake.
        CreatePlayer();
    }

    void CreateAllCubes()
    {
        Transform ground = Resources.Load<Transform>("Prefabs/BlueCatGround");
        for (int x = -maxX; x <= maxX; x++)
        {
            for (int z = -maxZ; z <= maxZ; z++)
            {
                Transform cube = Instantiate(ground, transform);
                cube.position = new Vector3(x, -0.6f, z);
            }
        }
    }

    void CreateAllEnemys()
    {
        BlueCat blueCatPrefab = Resources.Load<BlueCat>("Prefabs/BlueCat");
        for (int i = 0; i < enemyCount; i++)
        {
            // Integer Random.Range excludes the maximum, so cats start at x -6..5 and z -4..3 and
            // may share a tile.
            int xx = Random.Range(-maxX, maxX);
            int zz = Random.Range(-maxZ, maxZ);
            BlueCat blueCat = Instantiate(blueCatPrefab);
            blueCat.transform.position = new Vector3(xx, 0, zz);

            blueCats.Add(blueCat);
        }
    }

    void CreateAllStatues()
    {
        GameObject statue = Resources.Load<GameObject>("Prefabs/BlueCatStatue");
        for (int i = 0; i < corner.Length; i++)
        {
            GameObject obj = Instantiate(statue, corner[i], Quaternion.identity);
            blueCatStatues.Add(obj);
        }
    }

    void CreatePlayer()
    {
        GameObject prefab = Resources.Load<GameObject>("Prefabs/BlueCatPlayer");
        player = Instantiate(prefab);
    }

    public void OnBlueCatDie()
    {
        // Every kill grants one hp before the survivor check, including the last.
        BlueCatPlayer.instance.AddHP();
        for (int i = 0; i < blueCats.Count; i++)
        {
            if (!blueCats[i].isDie)
            {
                return;
            }
        }

        for (int i = 0; i < blueCatStatues.Count; i++)
        {
            blueCatStatues[i].SetActive(false);
        }

        BlueCatUIMgr.instance.ShowWinPanel();
    }

    public void ReStartGame()
    {
        for (int i = 0; i < blueCats.Count; i++)
        {
            blueCats[i].isDie = false;
            // Reactivation triggers BlueCat.OnEnable, which restores hp to 6.
            blueCats[i].gameObject.SetActive(true);
        }
        for (int i = 0; i < blueCatStatues.Count; i++)
        {
            blueCatStatues[i].SetActive(true);
        }
        player.SetActive(true);
        BlueCatPlayer.instance.ReBorn();
    }
}
