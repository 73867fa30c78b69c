using UnityEngine;

/// <summary>
/// Places point objects along the line from lineStartPoint to lineEndPoint, spaced
/// createPointAfterDistance apart, under putPointsHere.
/// </summary>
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
        float num = (lineEndPoint.position - lineStartPoint.position).magnitude;
        Vector3 b = (lineEndPoint.position - lineStartPoint.position).normalized;
        linesCount = (int)stepCount;
        Debug.Log("LINEDRAW: need draw lines = " + linesCount);

        // One extra point sits exactly on the start, so the total is num2 + 1 objects.
        GameObject def;
        if (prefab == null)
            def = new GameObject(pointNames);
        else
            def = Object.Instantiate(prefab);

        def.transform.SetParent(putPointsHere.transform);
        def.transform.position = lineStartPoint.position;
        // Rounds up. A length of 10 with spacing 3 gives 3, then 4, so loop points fall at 3, 6, 9
        // and 12, and the last lies past the end point.
        int num2 = (int)(num / createPointAfterDistance);
        if (num2 * createPointAfterDistance < num)
        {
            num2++;
        }
        for (int i = 0; i < num2; i++)
        {
            GameObject gameObject;
            if (prefab == null)
                gameObject = new GameObject(pointNames);
            else
                gameObject = Object.Instantiate(prefab);

            gameObject.transform.SetParent(putPointsHere.transform);
            // Using i + 1 keeps the first loop point one spacing from the start, since the start
            // is already covered.
            gameObject.transform.position =
                lineStartPoint.position + b * createPointAfterDistance * (i + 1);
        }
        Debug.Log("LINEDRAW: DONE");
    }
}
