/*
 * Moves a walker between waypoints. It heads toward EndPoint each physics step, and on arrival
 * chooses a random neighbour of that point, avoiding the one it came from when it can.
 */
using System.Collections.Generic;
using UnityEngine;

public class ManAI : MonoBehaviour
{
    private WayPoint StartPoint, EndPoint;
    private float Distance;
    private float Speed;

    const float minSpeed = 0.5f;
    const float maxSpeed = 1f;

    /// <summary>
    /// Must be called before the first FixedUpdate, since Move reads EndPoint.
    /// </summary>
    public void Initialize(WayPoint StartPoint, WayPoint EndPoint)
    {
        this.StartPoint = StartPoint;
        this.EndPoint = EndPoint;
    }

    void Awake()
    {
        // The speed is fixed per walker, in the range 0.5 to 1.
        Speed = Random.Range(minSpeed, maxSpeed);
    }

    void FixedUpdate()
    {
        Move();
    }

    void Move()
    {
        Distance = Vector3.Magnitude(gameObject.transform.position - EndPoint.Pos);
        gameObject.transform.LookAt(EndPoint.Pos);

        // In FixedUpdate, Time.deltaTime returns the fixed step. The global traffic speed scales
        // every walker.
        transform.position += gameObject.transform.forward * Time.deltaTime * Speed * TrafficController.Instance.GlobalSpeed;

        if (Distance < 0.03f)
        {
            var tempList = new List<WayPoint>(EndPoint.NeighborWayPoints);
            // The previous point is dropped only when another choice exists, so at a dead end the
            // walker turns back.
            if (tempList.Count > 1)
                tempList.Remove(StartPoint);

            var start = StartPoint;
            StartPoint = EndPoint;

            // With an empty list, Range(0,0) gives 0 and indexing throws; the catch then sends the
            // walker back toward the previous point.
            var randNeiborForEndIndex = Random.Range(0, tempList.Count);
            try
            {
                EndPoint = tempList[randNeiborForEndIndex];
            }
            catch (System.ArgumentOutOfRangeException)
            {
                Debug.LogErrorFormat("Wrong index {0} in tempList. TempList.Count is {1}", randNeiborForEndIndex, tempList.Count);
                EndPoint = start;
            }
        }
    }
}
