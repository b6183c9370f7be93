/*
 * Snaps a horizontal ScrollRect to evenly spaced pages. DragBegin records the page nearest the
 * start of a gesture. When the drag ends slowly, or OnScrolling finds the inertia speed below
 * scrollSpeed, EndScrolling picks a page, moving one page on a fast fling that stayed on the start
 * page, and Update lerps horizontalNormalizedPosition to it. Listeners get StartScrollingEvent
 * when a drag begins, ScrollingEvent with the nearest page each frame while scrolling, and
 * EndScrollingEvent once a snap lands.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ScrollRectSnap : MonoBehaviour
{
    //Function for switching the scroll cards (panels)

    private     int                 target;
    /// <summary>
    /// Tolerance for a finished snap; ten times it is the margin outside 0..1 within which
    /// EndScrolling still snaps.
    /// </summary>
    static  float               roundValue  = 0.001f;
    private float[] points;                    // holds Normalized positions of scroll cards ( 0 to 1 )

    [Tooltip("how many screens or pages are there within the content (steps)")]
    public  int                 screens     = 1;
    [Tooltip ("How quickly the GUI snaps to each panel")]
    public  float               snapSpeed;     // public variables
    public  float               inertiaCutoffMagnitude;
    public Action<int> StartScrollingEvent = _ => { };
    public Action<int> ScrollingEvent = _ => { };
    public Action<int> EndScrollingEvent = _ => { };


    private float               stepSize;                 // to hold the distance between the 'steps'
    private ScrollRect          scroll;                 // reference to ScrollRect component
    private bool                LerpH;                    // flag used to begin lerping 
    private float               targetH;
    [Tooltip ("Snap horizontally")]
    public  bool                snapInH     = true;
    /// <summary>
    /// Page nearest the position when the current gesture began, recorded only while dragInit is
    /// true.
    /// </summary>
    private int                 dragStartNearest;
    /// <summary>
    /// Set when a snap starts and cleared only by DragBegin; while set, OnScrolling and the Update
    /// fallback start no further snap.
    /// </summary>
    private bool                autoScrolling;
    private bool                dragInit = true;
    private bool                scrolling;
    private bool                scrollStarted;
    public float                scrollSpeed;
    private float               startNormalizedPosition;
    private float               startTime;
    private float               endTime;


    /// <summary>
    /// Page index of the last started snap or of SetSelectedID.
    /// </summary>
    public int Target
    {
        get
        {
            return target;
        }
    }
    private void Awake()
    {
        scroll          = gameObject.GetComponent<ScrollRect>();    // get the ScrollRect component
    }

    private void Start()
    {
        scroll.inertia  = true;
        InitPoints();
        // Snaps to the nearest page at startup, taking 0.1 seconds.
        EndScrolling(true);
    }

    /// <summary>
    /// Public so points can be rebuilt after screens changes.
    /// </summary>
    public void InitPoints()
    {
        if( screens > 0 )
        {
            points = new float[screens];                             // array of Normalized positions
            // Pages are spread evenly over 0..1: five screens give a step of 0.25 and points 0,
            // 0.25, 0.5, 0.75, 1; one screen gives the single point 0.
            stepSize = screens > 1 ? 1 / (float)(screens - 1) : 0;  // set the distance between the steps (above)
            for (int i = 0; i < screens; i++)
            {
                points[i] = i * stepSize;
            }
        }
        else
        {
            // Zero or negative screens still yield one page at 0, leaving stepSize as it was.
            points = new float[1];
            points[0] = 0;
        }
    }

    private void Update()
    {
        if(scrollStarted)
        {
            // Uses the plain nearest page, ignoring direction.
            int target = FindActualIndex(scroll.horizontalNormalizedPosition, points, (int)scroll.velocity.x);
            ScrollingEvent(target);
        }

        
        if(!scrolling && LerpH)
        {
            // Progress runs from 0 at startTime to 1 at endTime, clamped, so the position reaches
            // targetH after snapSpeed seconds.
            float progress = Mathf.InverseLerp(startTime, endTime, Time.time);
            scroll.horizontalNormalizedPosition =  Mathf.Lerp(startNormalizedPosition, targetH, progress);
            // Ending the snap replaces the velocity with a tiny one, clears the gesture and
            // reports the page stored in the target field.
            if(Mathf.Abs(scroll.horizontalNormalizedPosition - targetH) < roundValue)
            {
                scroll.velocity = new Vector2(1f, 1f);
                scrollStarted = LerpH = false;
                EndScrollingEvent( target );
            }
        }
        // Fallback: a started gesture with no drag, lerp or pending snap is finished as if the
        // drag had ended.
        if(!scrolling && !LerpH  && !autoScrolling && scrollStarted)
        {
            DragEnd();
        }
    }

    /// <summary>
    /// Jumps without animation; target must be a valid index into points, which exist only after
    /// InitPoints has run in Start.
    /// </summary>
    public void SetSelectedID(int target)
    {
        this.target = target;
        scroll.velocity = new Vector2(1f, 1f);
        scroll.horizontalNormalizedPosition = points[target];

    }
    
    /// <summary>
    /// After release and with no snap pending, the first call with horizontal speed below
    /// scrollSpeed starts a speed-based snap.
    /// </summary>
    public void OnScrolling()
    {
        if( !autoScrolling && !LerpH && !scrolling)
        {
            if(Mathf.Abs(scroll.velocity.x) < scrollSpeed && scrollStarted)
            {
                EndScrolling();
            }
        }
        
    }

    public void DragBegin()
    {
        // dragInit limits recording the start page to the first call since the last EndScrolling.
        if(dragInit)
        {
            dragStartNearest = FindNearest(scroll.horizontalNormalizedPosition, points, (int)scroll.velocity.x, true);
            dragInit = false;
        }
        
        StartScrollingEvent(target);
        autoScrolling = LerpH = false;
        scrollStarted = scrolling = true;
    }

    public void DragEnd()
    {
        // A slow release snaps at once with the drag-end rules; a faster one lets inertia run
        // until OnScrolling sees it slow down.
        if(Mathf.Abs(scroll.velocity.x) < scrollSpeed)
        {
            EndScrolling(true);
        }
        scrolling = false;
    }

    private void EndScrolling( bool dragEnd = false)
    {
        // Snap time scales with release speed as |vx| / 400 seconds, capped at 0.1: speed 20 gives
        // 0.05 s, speed 200 gives 0.1 s. The inspector value of snapSpeed is overwritten each
        // time.
        if( !dragEnd )
        {
            snapSpeed = (Mathf.Abs(scroll.velocity.x) / 400f);
        }
        else
        {
            snapSpeed   = 0.1f;
        }
        if(snapSpeed > 0.1f)
        {
            snapSpeed = 0.1f;
        }
        int target = FindNearest( scroll.horizontalNormalizedPosition, points, (int)scroll.velocity.x, dragEnd);

        // A fast fling still on the start page moves one page: negative x velocity goes to the
        // next page, x velocity above 1 to the previous one, and the clamp keeps the edge pages.
        // With four pages, starting on page 3 at velocity -500 over a cutoff of 100, target 4 is
        // clamped back to 3.
        if(target == dragStartNearest)
        {
            if(scroll.velocity.sqrMagnitude > inertiaCutoffMagnitude * inertiaCutoffMagnitude)
            {
                if(scroll.velocity.x < 0)
                {
                    target = dragStartNearest + 1;
                }
                else if(scroll.velocity.x > 1)
                {
                    target = dragStartNearest - 1;
                }
            
                target = Mathf.Clamp(target, 0, points.Length - 1);
            }
        }
        
        
        
        // Snapping happens only when horizontal scrolling and snapInH are on and the position lies
        // within 0.01 of the 0..1 range; dragInit is reset either way.
        if(scroll.horizontal && snapInH && scroll.horizontalNormalizedPosition > -roundValue * 10f && scroll.horizontalNormalizedPosition < 1f + roundValue * 10f)
        {
            targetH = points[target];                                                 // horizontal position to lerp to
            autoScrolling = LerpH = true;                                           // start the lerp in Update
            scroll.velocity = new Vector2(1f, 1f);
            startNormalizedPosition = scroll.horizontalNormalizedPosition; 
            this.target = target;
            startTime = Time.time;
            endTime = Time.time + snapSpeed;
        }
        
        dragInit = true;
    }

    

    /// <summary>
    /// Finds the closest page, but a page counts only if position minus page has the same sign as
    /// the truncated direction, lies within a quarter step, or the call is for a drag end; if none
    /// counts, 0 is returned. With pages 0, 0.25, 0.5 and direction -50, position 0.3 gives page 1
    /// (0.05 away, within 0.0625), while 0.32 gives page 2 because page 1 is 0.07 away and below
    /// the position.
    /// </summary>
    int FindNearest(float position, float[] points, int horizontalDirection, bool isDragEnd = false)
    {

        float distance = Mathf.Infinity;
        int nearest = 0;

        for (int i = 0; i < points.Length; i++)
        {
            if (Mathf.Abs(points[i] - position) < distance)
            {
                if(Negative(position - points[i]) == Negative(horizontalDirection) || isDragEnd || Mathf.Abs(points[i] - position) < stepSize/4f)
                {
                    distance = Mathf.Abs(points[i] - position);
                    nearest = i;
                }
            }
        }
        return nearest;
    }
    /// <summary>
    /// Plain nearest page; on a tie the lower index wins because the comparison is strict.
    /// </summary>
    int FindActualIndex(float position, float[] points, int horizontalDirection)
    {
        float distance = Mathf.Infinity;
        int nearest = 0;

        for (int i = 0; i < points.Length; i++)
        {
            if (Mathf.Abs(points[i] - position) < distance)
            {
                distance = (Mathf.Abs(points[i] - position));
                nearest = i;
            }
        }
        return nearest;
    }
    bool Negative(float n)
    {
        return n < 0;
    }
}
