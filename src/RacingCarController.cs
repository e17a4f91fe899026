/*
 * Drives the player's car along three lanes in the racing mode. Awake spawns the chosen car model
 * as a child and takes its speeds from CarEntity, and Start turns the lane offsets into world x
 * values. While the page's game controller is running, FixedUpdate moves the car forward and eases
 * it toward the current lane. Left and Right change only the lane index. Hitting a RacingObstacle
 * plays effects and calls onHit 0.25 seconds later.
 */
using System;
using UnityEngine;

/// <summary>
/// Racing Car controller.
/// </summary>
public class RacingCarController : MonoBehaviour 
{
    public Action onHit;

    float m_MoveSpeed = 5f;
    float m_RotateDamp = 8f;
    float m_MoveDamp = 8f;
    /// <summary>
    /// Extra forward speed added to m_MoveSpeed, set back to 0 by Reset.
    /// </summary>
    float m_SpeedAdd = 0f;

    /// <summary>
    /// Index into m_Roads. Index 1 is the middle lane, and Left and Right keep the index within 0
    /// to 2.
    /// </summary>
    int m_RoadIdx = 1;
    Rigidbody2D m_Rig;

    public float speedAdd { get { return m_SpeedAdd; } set { m_SpeedAdd = value; } }
    public float[] roads { get { return m_Roads; } }

    /// <summary>
    /// Forward distance since the start line, measured on the target y rather than on the car's
    /// lerped position.
    /// </summary>
    public float moveDistance { get { return m_Distance - m_CarInitY; } }

    float[] m_Roads;

    float m_CarInitY;
    float m_Distance;
    ParticleSystem m_Particle;

    public Transform hitParticlePrefab;

    void Awake()
    {    
        m_Rig = GetComponent<Rigidbody2D>();

        // The model path ends with GameManager.selectCar, as set by MapViewController.OnStart.
        Transform prefab =  Resources.Load<Transform>("Racing/car" + GameManager.Instance.selectCar);
        Transform car = Instantiate<Transform>(prefab);
        car.parent = transform;
        car.localPosition = Vector3.zero;
        car.localScale = prefab.localScale;

        CarEntity entity = car.GetComponent<CarEntity>();
        if (entity)
        {
            m_MoveSpeed = entity.moveSpeed;
            m_MoveDamp = entity.moveDamp;
            m_RotateDamp = entity.rotateDamp;
        }

        m_Particle = GetComponentInChildren<ParticleSystem>();
    }

    void Start()
    {
        // The lane offsets are local to this object, so converting them with TransformPoint makes
        // the lanes depend on where and how the car is placed at Start.
        m_Roads = new float[]{ -1.65f, 0, 1.65f };
        for (int i = 0; i < m_Roads.Length; i++)
        {
            float x = m_Roads[i];
            Vector3 v3 = new Vector3(x, 0f, 0f);
            v3 = transform.TransformPoint(v3);
            m_Roads[i] = v3.x;
        }
        m_CarInitY = transform.position.y;   
        m_Distance = m_CarInitY;    
    }

    public void Reset()
    {
        m_RoadIdx = 1;
        m_SpeedAdd = 0f;
        Vector3 pos = transform.position;
        pos.x = 0;
        pos.y = m_CarInitY;
        transform.position = pos;

        m_Distance = m_CarInitY;
        transform.localRotation = Quaternion.identity;
    }

    public void Left()
    {
        if (m_RoadIdx > 0)
        {
            m_RoadIdx--;
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            RacingPageManager.Instance.PlayRandomSound();
        }
    }

    public void Right()
    {
        if (m_RoadIdx < m_Roads.Length - 1)
        {
            m_RoadIdx++;
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            RacingPageManager.Instance.PlayRandomSound();
        }
    }

    void FixedUpdate()
    {
        if (RacingPageManager.Instance.gameController.isRunning)
        {
            Move();
            Rotate();
        }
        else
        {
            if (m_Particle)
            {
                if (m_Particle.isPlaying)
                {
                    m_Particle.Stop();
                }
            }
        }
    }

    void Move()
    {
        float x = m_Roads[m_RoadIdx];
        // The target moves forward at a steady rate. With speed 5, no extra speed and a 0.02 step,
        // it moves 0.1 units per physics step.
        m_Distance += (m_MoveSpeed + m_SpeedAdd) * Time.fixedDeltaTime;
        Vector2 target = new Vector2(x, m_Distance);   
        // Inside FixedUpdate, Time.deltaTime equals the fixed step. With damp 8 and a 0.02 step,
        // the car covers 16 percent of the gap to the target each step, so it trails the target
        // slightly.
        Vector2 pos = Vector2.Lerp(transform.position, target, Time.deltaTime * m_MoveDamp);
        m_Rig.MovePosition(pos);

        if (m_Particle)
        {
            if (!m_Particle.isPlaying)
            {
                m_Particle.Play();
            }
        }
    }

    void Rotate()
    {
        float x = m_Roads[m_RoadIdx];
        Vector3 tarPos = new Vector3(x, transform.position.y + 1f, transform.position.z);
        Vector3 dir = (tarPos - transform.position);
        dir.z = 0;
        dir.Normalize();
        // Aims at a point one unit ahead, above the target lane. Inside the lane dx is 0, atan2
        // gives 90 and the angle is 0. For a lane 1.65 to the right atan2 gives about 31 degrees,
        // so the angle is about -59 and the car tilts toward that lane.
        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - 90f;
        float smoothAngle = Mathf.LerpAngle(transform.localEulerAngles.z, angle, Time.deltaTime * m_RotateDamp);
        
        m_Rig.MoveRotation(smoothAngle);
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        RacingObstacle obstacle = col.GetComponent<RacingObstacle>();
        if (obstacle)
        {
            RacingPageManager.Instance.StopSound();
            AudioManager.Instance.PlaySoundEffect("InGame/racing_car/CarHit");
            obstacle.Hit();

            if (hitParticlePrefab)
            {
                Transform t = Instantiate<Transform>(hitParticlePrefab);
                t.position = obstacle.transform.position;
            }

            // The delay lets the hit sound and particle start before onHit is called.
            Invoke("Over", 0.25f);
        }
    }

    void Over()
    {
        if (onHit != null)
            onHit();
    }
}
