/*
 * Traffic node placed on a road cell. It registers itself with TrafficController as new, links to
 * the nearest waypoints along each neighbouring road direction, and removes itself again when
 * asked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WayPoint
{
    public Vector3 Pos;
    public float X { get; set; }
    public float Y { get; set; }
    public float Z { get; set; }
    /// <summary>
    /// Rebuilt from the road's cached neighbours on every access.
    /// </summary>
    public List<Road> roadNeibs { get { return road.GetRoadNeighbs(); } }
    private Road road;
    public readonly List<WayPoint> NeighborWayPoints = new List<WayPoint>();

    public WayPoint(int x, int y, int z, Road road)
    {
        X = x;
        // With y = 1 from Road, the node sits at height 0.4.
        Y = y - 0.6f;
        Z = z;
        this.road = road;
        Pos = new Vector3(X, Y, Z);

        TrafficController.Instance.NewWayPoints.Add(this);
    }

    public void Remove()
    {
        if (TrafficController.Instance.NewWayPoints.Contains(this))
            TrafficController.Instance.NewWayPoints.Remove(this);
        if (TrafficController.Instance.Waypoints.Contains(this))
            TrafficController.Instance.Waypoints.Remove(this);

        // Only the links that point back to this node are removed; this node's own neighbour list
        // is left unchanged.
        foreach (var item in NeighborWayPoints)
        {
            if (item.NeighborWayPoints.Contains(this))
            {
                item.NeighborWayPoints.Remove(this);
            }
        }
    }

    public void Initialize()
    {
        for (int i = 0; i < roadNeibs.Count; i++)
        {
            var currentRoad = roadNeibs[i];
            // Only the x and z of diff are used, as the unit direction toward the neighbour, for
            // example (1,0) for a road to the right.
            var diff = new Vector3(currentRoad.x, 1, currentRoad.z) - new Vector3(X, Y, Z);

            Road lastRoad = BuildController.Roads[(int)(X + diff.x), (int)(Z + diff.z)];
            float offsetX = 0, offsetZ = 0;
            // Steps cell by cell in that direction until it reaches a road that has a waypoint.
            // Such a cell must exist along the line, or a null entry is read.
            while (lastRoad.Waypoint == null)
            {
                offsetX += (int)diff.x;
                offsetZ += (int)diff.z;
                lastRoad = BuildController.Roads[(int)(X + offsetX), (int)(Z + offsetZ)];
            }

            var lastWayPoint = lastRoad.Waypoint;
            // The link is made both ways, and the Contains checks stop duplicates when the other
            // node runs Initialize too.
            if (!lastWayPoint.NeighborWayPoints.Contains(this))
            {
                lastWayPoint.NeighborWayPoints.Add(this);
            }
            if (!NeighborWayPoints.Contains(lastWayPoint))
            {
                NeighborWayPoints.Add(lastWayPoint);
            }
        }
    }
}
