/*
 * Moves a walking character along lane polylines. Activate places it at a random spot on its
 * current lane segment and aims it at the lane point, and each time the AI reports reaching a
 * target ForwardWalking steps the point index one way or the other, hopping to a randomly linked
 * lane at either end. Info carries the lane, the point index and the direction flag that all these
 * methods read and write. UpdatePositions and UpdateInverseDirection re-steer the walker from its
 * real position, and IgnoreWalking suspends them and ForwardWalking.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(ImprovedAICharacterControl))]
public class WalkerController : MonoBehaviour
{
    [NonSerialized]
    [HideInInspector]
    public ImprovedAICharacterControl AI;
    [HideInInspector]
    public WalkerDirectionInfo Info;
    [NonSerialized]
    [HideInInspector]
    public bool IgnoreWalking;

    LaneController lc;

    [NonSerialized]
    [HideInInspector]
    public CharacterInfo Character;

    /// <summary>
    /// AI comes from CharacterInfo, so OnEnable relies on Awake having found that component with
    /// its AI already set.
    /// </summary>
    protected virtual void Awake()
    {
        Character = GetComponent<CharacterInfo>();
        AI = Character.AI;
    }

    protected virtual void OnEnable()
    {
        // Every target the AI reaches advances the walker by one lane point, which chains the
        // whole walk without polling.
        AI.WasReachedTarget += ForwardWalking;
    }

    protected virtual void OnDisable()
    {
        if(AI != null)
        {
            AI.WasReachedTarget -= ForwardWalking;
        }
    }

    /// <summary>
    /// This function set personage in activity state.
    /// </summary>
    public void Activate(WalkerDirectionInfo info)
    {
        Character.Character.Disable(true);
        Info = info;

        // Info is stored before this check, so a character without a GameObject still keeps its
        // lane data.
        if (Character.GO == null)
        {
            return;
        }
        
        Character.GO.SetActive(true);

        // The spawn spot lies between the lane point and its neighbour on the side given by the
        // incoming direction, and the destination is that same lane point; the direction is
        // randomized only afterwards and takes effect on the next ForwardWalking.
        Vector3 getPoint = BorderPoint();

        AI.SetPosition(getPoint);
        AI.SetDestination(info.lane.points[info.curPoint]);
        Info.inverseDirection = UnityEngine.Random.Range(0, 2) == 0;
        if (Character.NPC_AI != null)
        {
            Character.NPC_AI.StartCollerdIsCop();
        }
    }

    void detectNearestPlayer()
    {
        if (Player.CurrentObjectPlayerControl == null)
        {
            Info.inverseDirection = UnityEngine.Random.Range(0, 2) == 0;
        }
        else
        {
            Vector3 playerPosition = Player.CurrentObjectPlayerControl.position; 
            Vector3 walkerPosition = playerPosition - Character.TF.position;

            if (Info.curPoint >= 0 && Info.curPoint < Info.lane.points.Length)
            {
                
            }
        }
    }

    /// <summary>
    /// Returns a random point on the segment from the current point toward the next one in the
    /// walking direction. For example, points (0,0,0) and (10,0,0) with coef 0.3 give (3,0,0). At
    /// the start of a reversed walk or the end of a forward walk it returns that end point itself.
    /// </summary>
    public Vector3 BorderPoint()
    {
        lc = Info.lane;

        Vector3 point_1, point_2;
        int curPoint = Info.curPoint;

        if (Info.inverseDirection == true)
        {
           if (curPoint <= 0)
           {// if this point is the last and turn is reversed then we can returned this point
              return lc.points[0];
           }

            point_1 = lc.points[curPoint];
            point_2 = lc.points[curPoint - 1];
        }
        else
        {
            if (curPoint >= lc.CountPoints - 1)
            {// if this point is the last and turn is reversed then we can returned this point
                return lc.points[lc.CountPoints - 1];
            }

            point_1 = lc.points[curPoint];
            point_2 = lc.points[curPoint + 1];
        }

        float coef = UnityEngine.Random.Range(0.0f, 1.0f);

        point_1.x = point_1.x + coef * (point_2.x - point_1.x);
        point_1.y = point_1.y + coef * (point_2.y - point_1.y);
        point_1.z = point_1.z + coef * (point_2.z - point_1.z);
        return point_1;
    }

   // Определения растояния от входной точки к линии пути
   public Vector3 BorderPointForInput(Vector3 p)
   {
      // Projects p onto the same segment BorderPoint uses and returns the nearest point on it,
      // clamped to the segment ends. Unlike BorderPoint, the end checks here use equality, so
      // curPoint must already lie within the lane.
      lc = Info.lane;

      Vector3 v, w, point_1, point_2, point_n;
      int curPoint = Info.curPoint;

      if (Info.inverseDirection == true)
      {
         if (curPoint == 0)
         {// if this point is the last and turn is reversed then we can returned this point
            return lc.points[0];
         }

         point_1 = lc.points[curPoint];
         point_2 = lc.points[curPoint - 1];
      }
      else
      {
         if (curPoint == lc.CountPoints - 1)
         {// if this point is the last and turn is reversed then we can returned this point
            return lc.points[lc.CountPoints - 1];
         }

         point_1 = lc.points[curPoint];
         point_2 = lc.points[curPoint + 1];
      }

      // определения растояния
      v.x = point_2.x - point_1.x;
      v.y = point_2.y - point_1.y;
      v.z = point_2.z - point_1.z;

      w.x = point_1.x - p.x;
      w.y = point_1.y - p.y;
      w.z = point_1.z - p.z;

      float scalar_work = w.x * v.x + w.y * v.y + w.z * v.z; // скалярное произведение векторов
      float l = -1.0f / (v.x * v.x + v.y * v.y + v.z * v.z); // Квадрат длины отрезка
      // With point_1 (0,0,0), point_2 (10,0,0) and p (4,3,0), w·v is -40 and l is -1/100, so t is
      // 0.4 and the result is (4,0,0); t below 0 or above 1 snaps to point_1 or point_2.
      float t = scalar_work * l; // Пропорция растояния

      if (t < 0.0f)
      {
         point_n = point_1;
      }
      else if (t > 1.0f)
      {
         point_n = point_2;
      }
      else
      {
         point_n.x = point_1.x + t * v.x;
         point_n.y = point_1.y + t * v.y;
         point_n.z = point_1.z + t * v.z;
      }
      return point_n;
      
   }

   public void UpdatePositions()
   {
      if (IgnoreWalking)
      {
         return;
      }

      Vector3 nPos = AI.Character.TF.position;
      // Re-derives lane and point index from the character's actual position, writing the lane
      // straight into Info through the out parameter, then steers to the closest spot on that
      // segment instead of to a lane point.
      Info.curPoint = MetaLanesController.I.GetPointPosition(nPos, out Info.lane);

      AI.SetDestination(BorderPointForInput(nPos));
   }

   /// <summary>
   /// A positive dot product of (target - position) and (point - position) means the current lane
   /// point lies on the target's side of the walker; the direction is then flipped and
   /// ForwardWalking immediately picks the next point the other way.
   /// </summary>
   public void UpdateInverseDirection(Vector3 target)
    {
        if (IgnoreWalking)
        {
            return;
        }

        lc = Info.lane;
        Vector3 position = AI.Character.TF.position;

        Vector3 point = lc.points[Info.curPoint];

        float scalarValue = (target.x - position.x) * (point.x - position.x) +
                            (target.y - position.y) * (point.y - position.y) +
                            (target.z - position.z) * (point.z - position.z);

        if (scalarValue > 0.0f)
        {
            Info.inverseDirection = !Info.inverseDirection;
            ForwardWalking();
        }
    }

    /// <summary>
    /// Forgets the lane, so ForwardWalking stops until UpdatePositions finds one again.
    /// </summary>
    public void LostLine()
    {
        Info.lane = null;
    }

    /// <summary>
    /// Advances Info.curPoint by one in the current direction and makes that point the AI
    /// destination. At the lane start when reversed, or the lane end when forward, it jumps to a
    /// random linked lane at that link's target point; with no links it turns around and steps back
    /// one point.
    /// </summary>
    public void ForwardWalking()
    {
        if (IgnoreWalking)
        {
            return;
        }

        LaneController lane = Info.lane;

        if (lane == null)
        { // Если нет пути то функция прерывается
            return;
        }

        if (Info.inverseDirection)   //======================================================
        {
                if (Info.curPoint <= 0)
            {
                int count = lane.lanesFromStart.Length;
                if (count > 0)
                {
                    LaneController.LaneToLane getLine = lane.lanesFromStart[UnityEngine.Random.Range(0, count)];
                    lane = getLine.targetLane;
                    Info.curPoint = getLine.NumTargetPoint;
                    // Entering the new lane at its first point while still reversed would leave no
                    // point further back, so the walk turns forward.
                    if (Info.curPoint == 0)
                    {
                        Info.inverseDirection = false;
                    }
                }
                else
                {
                    Info.inverseDirection = false;
                    Info.curPoint = Info.curPoint + 1;
                }
            }
            else
            { // перемещение в обратном напрвлении вдоль линии
                Info.curPoint = Info.curPoint - 1;
            }
        }
        else   // =====================================================
        {
            if (Info.curPoint >= lane.CountPoints - 1)
            {
                int count = lane.lanesFromEnd.Length;
                if (count > 0)
                {
                    LaneController.LaneToLane getLine = lane.lanesFromEnd[UnityEngine.Random.Range(0, count)];
                    lane = getLine.targetLane;
                    Info.curPoint = getLine.NumTargetPoint;
                    // Likewise, arriving at the new lane's last point turns the walk backward.
                    if (Info.curPoint == lane.CountPoints - 1)
                    {
                        Info.inverseDirection = true;
                    }
                }
                else
                {
                    Info.inverseDirection = true;
                    Info.curPoint = Info.curPoint - 1;
                }
            }
            else
            { // перемещение вдоль линии
                Info.curPoint = Info.curPoint + 1;
            }
        }

        // The possibly switched lane is written back only here, so every index change above refers
        // to it.
        Info.lane = lane;

        AI.SetDestination(lane.points[Info.curPoint]);
   }
}
