/*
 * Spawns evenly spaced point objects along the segment from lineStartPoint to lineEndPoint and
 * parents them under putPointsHere. Each point is an empty GameObject named pointNames, or a copy
 * of prefab when one is set. StartDraw checks the inputs and then draws once; each call adds a new
 * set without removing earlier ones.
 */
using UnityEngine;

public class QuameraDrawLine : MonoBehaviour
{
    public Transform lineStartPoint;
    public Transform lineEndPoint;
    public float createPointAfterDistance;
    public string pointNames;
    public GameObject putPointsHere;
    private float startValue;
    private float endValue;
    private int direction;
    private float stepCount;
    private int linesCount;
    public GameObject prefab;

    public void StartDraw()
    {
        Debug.Log("LINEDRAW: start script");
        if ((lineStartPoint == null ||
             lineEndPoint == null ||
             putPointsHere == null) ||
            createPointAfterDistance == 0f)
        {
            Debug.Log("LINEDRAW: pls enter valid Data");
            return;
        }
        Prepare();
    }

    private void Prepare()
    {
        DrawLine();
    }

    private void DrawLine()
    {
        if (startValue < endValue)
        {
            stepCount = (endValue - startValue) / createPointAfterDistance;
            direction = 1;
        }
        else if (startValue > endValue)
        {
            stepCount = (startValue - endValue) / createPointAfterDistance;
            direction = -1;
        }
        float lineLength = (lineEndPoint.position - lineStartPoint.position).magnitude;
        Vector3 lineDirection = (lineEndPoint.position - lineStartPoint.position).normalized;
        linesCount = (int)stepCount;
        Debug.Log("LINEDRAW: need draw lines = " + linesCount);

        // One extra point sits exactly on the start, so the total is pointCount + 1 objects.
        GameObject startPoint;
        if (prefab == null)
            startPoint = new GameObject(pointNames);
        else
            startPoint = Object.Instantiate(prefab);

        startPoint.transform.SetParent(putPointsHere.transform);
        startPoint.transform.position = lineStartPoint.position;
        // This rounds up. A length of 10 with spacing 3 gives 3, and since 9 < 10 it becomes 4,
        // placing points at 3, 6, 9 and 12, so the last one can lie past the end point. A
        // zero-length line gets no points beyond the start one.
        int pointCount = (int)(lineLength / createPointAfterDistance);
        if (pointCount * createPointAfterDistance < lineLength)
        {
            pointCount++;
        }
        for (int i = 0; i < pointCount; i++)
        {
            GameObject point;
            if (prefab == null)
                point = new GameObject(pointNames);
            else
                point = Object.Instantiate(prefab);

            point.transform.SetParent(putPointsHere.transform);
            // Points are placed outward from the start at multiples of the spacing. Positions are
            // set in world space after parenting, so putPointsHere's own transform does not shift
            // them.
            point.transform.position =
                lineStartPoint.position + lineDirection * createPointAfterDistance * (i + 1);
        }
        Debug.Log("LINEDRAW: DONE");
    }
}
