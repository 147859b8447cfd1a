/*
 * Keeps timed debug lines and draws them as gizmos until they expire. DrawLine stamps each line
 * with an end time on the unscaled real-time clock. OnDrawGizmos skips expired entries without
 * removing them, so the list only shrinks through Clear.
 */
using UnityEngine;
using System.Collections.Generic;

public class GizmoTool : MonoBehaviour
{
    List<Drawing> draws = new List<Drawing>();

    public class Drawing
    {
        public float endTime;
    }

    public void Clear()
    {
        draws.Clear();
    }

    public class LineDrawing : Drawing
    {
        public Vector3 start;
        public Vector3 end;
    }

    public void DrawLine(Vector3 from, Vector3 to,float time)
    {
        // Example: a time of 2 at real time 10 gives an endTime of 12, and the line draws until
        // then.
        draws.Add(new LineDrawing()
        {
            start = from,
            end = to,
            endTime = Time.realtimeSinceStartup + time
        });
    }

    void OnDrawGizmos()
    {
        for (int i = 0; i < draws.Count; ++i)
        {
            Drawing d = draws[i];

            if (d.endTime < Time.realtimeSinceStartup)
            {
                continue;
            }

            if(d is LineDrawing)
            {
                LineDrawing line = d as LineDrawing;

                Gizmos.DrawLine(line.start, line.end);
            }
        }
    }
}
