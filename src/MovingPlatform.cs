/*
 * Slides a child platform back and forth horizontally around the position it had when spawned,
 * shifts this object's box collider center by the same amounts, and spins a wheel with the motion.
 * Awake records the children's starting local positions so OnSpawned can reset them, pick a random
 * start offset within plus or minus length, and place the two end points. The Speed and Length
 * properties rerun OnSpawned during play so edits take effect at once.
 */
using System;
using UnityEngine;
using Fibers;

public class MovingPlatform : Platform
{
    public float speed = 2f;

    public float length = 2f;

    public GameObject ropeModel;

    public GameObject leftEndPoint;
    public GameObject rightEndPoint;

    public GameObject platform;
    public GameObject wheel;

    /// <summary>
    /// Either 1 or -1; set to -1 on each OnSpawned.
    /// </summary>
    private float direction;

    private Vector3 orgPlatformLocalPos;
    private Vector3 orgLeftEndPointLocalPos;
    private Vector3 orgRightEndPointLocalPos;

    private Vector3 orgPlatformSpawnedPos;
    private Vector3 orgParticleSystemLocalPos;

    public override void HandleDrawGizmo()
    {
        Bounds bounds = new Bounds(Vector3.zero, Vector3.one);
        Gizmos.color = new Color(0f, 0f, 0f, 0.2f);
        Gizmos.DrawCube(transform.position, bounds.size);

        // Shows the full swing: spheres at length on either side of the pivot, joined by a line.
        Vector3 direction = Vector3.left * length;
        Vector3 pivot = transform.position;

        Gizmos.color = new Color(1f, 1f, 1f, 0.2f);
        Gizmos.DrawSphere(pivot + direction, 0.1f);
        Gizmos.DrawSphere(pivot - direction, 0.1f);
        Gizmos.DrawLine(pivot + direction, pivot - direction);
    }

    public override void HandleDrawGizmoSelected()
    {
        Gizmos.color = new Color(1f, 1f, 0f, 0.5f);
        // Marks the height one jump above this platform, from x -7 to 7.
        float heightToBandPlacement = transform.position.y + Platform.JUMP_HEIGHT;
        Gizmos.DrawLine(new Vector3(-7, heightToBandPlacement, 0), new Vector3(7, heightToBandPlacement, 0));
    }

    void Awake()
    {
        orgPlatformLocalPos = platform.transform.localPosition;
        orgLeftEndPointLocalPos = leftEndPoint.transform.localPosition;
        orgRightEndPointLocalPos = rightEndPoint.transform.localPosition;

        OnSpawned();
    }

    void OnSpawned()
    {
        platform.transform.localPosition = orgPlatformLocalPos;
        leftEndPoint.transform.localPosition = orgLeftEndPointLocalPos;
        rightEndPoint.transform.localPosition = orgRightEndPointLocalPos;
        // Zeroing the collider's x first stops repeated OnSpawned calls from stacking random
        // offsets.
        PlatformCollider.center = new Vector3(0, PlatformCollider.center.y, PlatformCollider.center.z);

        // Center of the swing, taken after the reset and before the random shift.
        orgPlatformSpawnedPos = platform.transform.position;

        direction = -1;
        Vector3 pos = Vector3.right * UnityEngine.Random.Range(-length, length);
        platform.transform.position += pos;
        PlatformCollider.center += pos;

        Vector3 endPointPosition = leftEndPoint.transform.localPosition;
        // End points sit half a unit beyond the swing range, with leftEndPoint on local +x and
        // rightEndPoint on local -x.
        endPointPosition.x = length + 0.5f;
        leftEndPoint.transform.localPosition = endPointPosition;

        endPointPosition = rightEndPoint.transform.localPosition;
        endPointPosition.x = -length - 0.5f;
        rightEndPoint.transform.localPosition = endPointPosition;
    }

    public override void OnBallLanded(Player p)
    {
        Vector3 tp = platform.transform.position;
        // The confetti is spawned 2 units lower on z than the platform.
        tp = new Vector3(tp.x, tp.y, tp.z - 2);
        Director.PrefabCache.SpawnMovingPlatformConfetti(tp);
    }

    private void Update()
    {
        Vector3 distance = orgPlatformSpawnedPos - platform.transform.position;

        // Reverses only once the platform is length or more from the spawn point, always heading
        // back toward it: with length 2 and the platform 2.01 to the right, distance.x is -2.01,
        // so direction becomes -1.
        if (Mathf.Abs(distance.x) >= length)
        {
            direction = distance.x > 0 ? 1 : -1;
        }

        Vector3 translation = Vector3.right * speed * direction * Time.deltaTime;
        platform.transform.position += translation;
        PlatformCollider.center += translation;

        // Turns the wheel 120 degrees per unit travelled, with the sign flipped relative to the
        // direction of motion.
        wheel.transform.Rotate(0f, speed * direction * Time.deltaTime * -120f, 0f);
    }

    private BoxCollider PlatformCollider
    {
        get
        {
            return (BoxCollider)collider;
        }
    }

    #region Editor Logic

    [Instantiator.SerializeProperty]
    public float Speed
    {
        get
        {
            return speed;
        }
        set
        {
            speed = value;
            // Rerunning OnSpawned also picks a new random start position.
            if (Application.isPlaying)
            {
                OnSpawned();
            }
        }
    }

    [Instantiator.SerializeProperty]
    public float Length
    {
        get
        {
            return length;
        }
        set
        {
            length = value;
            // The new length resizes the swing and end points at once, and the start position is
            // picked again.
            if (Application.isPlaying)
            {
                OnSpawned();
            }
        }
    }

    #endregion
}
