/*
 * Runs the endless obstacle loop of the racing game. It keeps a fixed set of obstacle slots ahead
 * of the car in randomly chosen lanes. Any obstacle that falls behind the car is replaced by a new
 * one above the highest remaining obstacle. While isRunning is true, the car's speed rises by
 * 0.001 each frame. The car's onHit callback stops the run and hands over to the UI's game-over
 * flow, and Reset clears and respawns everything for a new run.
 */
using UnityEngine;
using System.Collections;

public class RacingGameController : MonoBehaviour
{
    public RacingCarController carController;
    public Transform[] obstaclePrefabs;
    [HideInInspector]
    public bool isRunning;

    /// <summary>
    /// Sized by onceSpawnCount when Start or Reset runs; a null entry means that slot's obstacle
    /// object was destroyed, and Update refills it.
    /// </summary>
    private Transform[] m_Obstacles;
    public float spawnObstacleDistanceMin = 5;
    public float spawnObstacleDistanceMax = 7;
    public int onceSpawnCount = 3;

    private IEnumerator Start()
    {
        m_Obstacles = new Transform[onceSpawnCount];
        carController.onHit = OnCarHit;
        // The first spawn waits until the end of the first frame, after every object's Start has
        // run.
        yield return new WaitForEndOfFrame();
        InitObstacle();
    }

    private float RandomX()
    {
        // Random.Range with int arguments excludes the upper bound, so any index of roads can be
        // picked; the value returned is that lane's x.
        return carController.roads[Random.Range(0, carController.roads.Length)];
    }

    private float RandomY()
    {
        return Random.Range(spawnObstacleDistanceMin, spawnObstacleDistanceMax);
    }

    public void Reset()
    {
        carController.Reset();
        for (int i = 0; i < m_Obstacles.Length; i++)
        {
            if (m_Obstacles[i])
            {
                Destroy(m_Obstacles[i].gameObject);
            }
        }
        m_Obstacles = new Transform[onceSpawnCount];
        InitObstacle();       
    }

    public void InitObstacle()
    {
        for (int i = 0; i < onceSpawnCount; i++)
        {
            // With moveDistance 0, min 5 and max 7, slot 0 lands at y 7, slot 1 at 12 to 14 and
            // slot 2 at 17 to 21, each slot drawing its own spacing.
            var y = carController.moveDistance + RandomY() * i + spawnObstacleDistanceMax;
            var t = NewObstacle();
            t.localPosition = new Vector3(RandomX(), y, 0);
            m_Obstacles[i] = t;
        }
    }

    private void OnCarHit()
    {
        isRunning = false;
        RacingPageManager.Instance.uiController.GameOver();
    }

    private void Update()
    {
        if (!isRunning)
            return;

        //Add speed
        carController.speedAdd += 0.001f;

        for (int i = 0; i < onceSpawnCount; i++)
        {
            var item = m_Obstacles[i];
            if (item)
            {
                // An obstacle more than spawnObstacleDistanceMin below the car is replaced by a
                // new one placed one random gap above the current top obstacle.
                if (item.localPosition.y < carController.transform.localPosition.y - spawnObstacleDistanceMin)
                {
                    Destroy(item.gameObject);

                    //Spawn new one
                    var top = GetTopObstacle();
                    if (top)
                    {
                        var newItem = NewObstacle();
                        newItem.localPosition = new Vector3(RandomX(), top.localPosition.y + RandomY(), 0);
                        m_Obstacles[i] = newItem;
                    }
                }

            }
            else
            {
                // A slot emptied because its object was destroyed elsewhere is refilled the same
                // way; if every slot is empty, nothing is spawned.
                var top = GetTopObstacle();
                if (top)
                {
                    var newItem = NewObstacle();
                    newItem.localPosition = new Vector3(RandomX(), top.localPosition.y + RandomY(), 0);
                    m_Obstacles[i] = newItem;
                }
            }
        }
    }

    private Transform GetTopObstacle()
    {
        float topY = float.MinValue;
        Transform top = null;
        for (int i = 0; i < onceSpawnCount; i++)
        {
            var item = m_Obstacles[i];
            if (item)
            {
                if (item.localPosition.y > topY)
                {
                    topY = item.localPosition.y;
                    top = item;
                }
            }
        }
        return top;
    }

    private Transform NewObstacle()
    {
        int num = Random.Range(0, obstaclePrefabs.Length);
        var original = obstaclePrefabs[num];
        var item = Instantiate(original);
        // Assigning parent keeps the world scale, so the prefab's localScale is copied back to
        // keep the size right under the car's parent.
        item.parent = carController.transform.parent;
        item.localScale = original.localScale;
        return item;
    }
}
