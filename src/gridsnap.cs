/*
 * Snaps a horizontal GridLayoutGroup inside a ScrollRect to whole cells and enlarges the centred
 * child. Start widens the content to fit its children plus two extra cells. For example, 5
 * children with cells of 100 and spacing of 20 give 7*100 + 4*20 = 780. While the horizontal speed
 * stays above 800, touchUp keeps choosing a target. Once the speed drops below 800, Update eases
 * toward that target until it is within 0.001, and touchDown stops the easing. Each frame, the
 * child at the snapped position scales toward 1.5 and the others toward 1. The easing factor is
 * deltaTime*15, capped at 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class gridsnap : MonoBehaviour
{

    private GridLayoutGroup grid;
    private RectTransform rect;
    private ScrollRect scrollRect;
    private Vector2 targetPos;
    private bool done = false;
    private float t;

    private void Start()
    {
        grid = GetComponent<GridLayoutGroup>();
        rect = GetComponent<RectTransform>();
        scrollRect = GetComponentInParent<ScrollRect>();

        rect.sizeDelta = new Vector2((transform.childCount + 2) * grid.cellSize.x + (transform.childCount - 1) * grid.spacing.x, rect.sizeDelta.y);
    }

    public void Update()
    {
        t = Time.deltaTime * 15f;
        if (t > 1)
            t = 1f;

        if (Mathf.Abs(scrollRect.velocity.x) > 800 && !done) touchUp();


        if (!done && Mathf.Abs(scrollRect.velocity.x) < 800)
        {
            rect.localPosition = Vector2.Lerp(rect.localPosition, targetPos, t);
            if (Vector3.Distance(rect.localPosition, targetPos) < 0.001f)
            {
                rect.localPosition = targetPos;
                done = true;
            }
        }

        Vector2 target = new Vector2(Mathf.Round(rect.localPosition.x / (grid.cellSize.x + grid.spacing.x)) * (grid.cellSize.x + grid.spacing.x) * -1, 0f);

        for (int i = 0; i < transform.childCount; i++)
        {
            var child = transform.GetChild(i);
            if (child.localPosition.x == target.x)
            {
                child.localScale = Vector3.Lerp(child.localScale, new Vector3(1.5f, 1.5f, 1f), t);
            }
            else
            {
                child.localScale = Vector3.Lerp(child.localScale, new Vector3(1f, 1f, 1f), t);
            }
        }
    }

    public void touchDown()
    {
        done = true;
    }

    public void touchUp()
    {
        // Rounds to the nearest cell step. With cells of 100 and spacing of 20, an x of -250
        // becomes -2*120 = -240.
        float finalPos = Mathf.Round(rect.localPosition.x / (grid.cellSize.x + grid.spacing.x)) * (grid.cellSize.x + grid.spacing.x);

        // Keeps the target within half the difference between the content width and the viewport
        // width, on either side.
        finalPos = Mathf.Sign(finalPos) * Mathf.Min(Mathf.Abs(finalPos), (rect.rect.width - scrollRect.GetComponent<RectTransform>().rect.width) / 2);

        targetPos = new Vector2(finalPos, 0f);

        done = false;
    }
}
