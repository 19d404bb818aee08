// Stand-ins for the Asset Store packages: A* Pathfinding's Seeker and Path (a real A* on a grid of
// 8-unit cells), CN Controls' CnInputManager, and Pixel Perfect Camera's component and xy().
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    /// <summary>
    /// Finds grid paths against the static colliders, searching by A*, and hands the result to the
    /// caller's delegate. The input and camera types carry no behaviour of their own beyond passing
    /// axes through.
    /// </summary>
    public delegate void OnPathDelegate(Path p);

    public class Path
    {
        public List<Vector3> vectorPath = new List<Vector3>();
        public bool error;
    }

    public class Seeker : MonoBehaviour
    {
        const float Cell = 8;

        public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback)
        {
            List<Collider2D> walls = Physics2D.Static();
            Func<int, int, bool> free = (x, y) => !walls.Exists(c => c.Contains(new Vector2(x * Cell, y * Cell)));
            int sx = (int)Math.Round(start.x / Cell), sy = (int)Math.Round(start.y / Cell);
            int ex = (int)Math.Round(end.x / Cell), ey = (int)Math.Round(end.y / Cell);
            // The search keeps to a box around both ends, wide enough to walk round a wall.
            int margin = 40, minX = Math.Min(sx, ex) - margin, maxX = Math.Max(sx, ex) + margin;
            int minY = Math.Min(sy, ey) - margin, maxY = Math.Max(sy, ey) + margin;

            var cost = new Dictionary<(int, int), float> { [(sx, sy)] = 0 };
            var from = new Dictionary<(int, int), (int, int)>();
            var open = new PriorityQueue<(int, int), float>();
            open.Enqueue((sx, sy), 0);
            Path path = new Path { error = true };
            while (free(ex, ey) && open.Count > 0)
            {
                var cell = open.Dequeue();
                if (cell == (ex, ey))
                {
                    path.error = false;
                    path.vectorPath.Add(end);
                    for (; cell != (sx, sy); cell = from[cell])
                        if (cell != (ex, ey)) path.vectorPath.Insert(0, new Vector3(cell.Item1 * Cell, cell.Item2 * Cell, start.z));
                    path.vectorPath.Insert(0, start);
                    break;
                }
                for (int dx = -1; dx <= 1; dx++)
                    for (int dy = -1; dy <= 1; dy++)
                    {
                        int nx = cell.Item1 + dx, ny = cell.Item2 + dy;
                        // A diagonal step may not cut the corner of a wall.
                        if ((dx == 0 && dy == 0) || nx < minX || nx > maxX || ny < minY || ny > maxY || !free(nx, ny)
                            || !free(cell.Item1 + dx, cell.Item2) || !free(cell.Item1, cell.Item2 + dy))
                            continue;
                        float c = cost[cell] + (dx != 0 && dy != 0 ? 1.414f : 1);
                        float known;
                        if (cost.TryGetValue((nx, ny), out known) && known <= c) continue;
                        cost[(nx, ny)] = c;
                        from[(nx, ny)] = cell;
                        int hx = Math.Abs(ex - nx), hy = Math.Abs(ey - ny);
                        open.Enqueue((nx, ny), c + Math.Max(hx, hy) + 0.414f * Math.Min(hx, hy));
                    }
            }
            // The callback runs before StartPath returns, whereas A* Pathfinding computes paths
            // asynchronously and calls back on a later frame.
            callback(path);
            return path;
        }
    }
}

namespace CnControls
{
    public static class CnInputManager
    {
        public static float GetAxis(string axisName) { return Input.GetAxis(axisName); }
    }
}

public class PixelPerfectCamera : MonoBehaviour
{
    public bool retroSnap;
    public float assetsPixelsPerUnit = 100;
}

public static class PixelPerfectVectorExtensions
{
    public static Vector2 xy(this Vector3 v) { return new Vector2(v.x, v.y); }
}
