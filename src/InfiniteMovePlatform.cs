/*
 * Shuttles a platform back and forth between its start position and endPos for as long as isMoving
 * is set; Update starts a new leg only once the previous one has finished in SmoothMove.
 */
using System.Collections;
using UnityEngine;

public class InfiniteMovePlatform : Interactable
{
    private bool isMoving = false;
    private Vector3 startPos;
    public Vector3 endPos;
    public bool stoppable = true;

    public float moveDuration = 1f;

    private Coroutine moveCoroutine;

    void Start()
    {
        startPos = transform.position;
    }

    public override void Interact()
    {
        // A stoppable platform toggles on each interaction; turning it off lets the current leg
        // finish and no new leg start.
        if (stoppable)
        {
            isMoving = !isMoving;
        }
        else
        {
            isMoving = true;
        }

    }
    
    void Update()
    {
        if (isMoving && moveCoroutine == null)
        {
            Move();
        }
    }

    public void Move()
    {
        // After a finished leg the platform sits exactly on one end, so this picks the other end.
        Vector3 targetPos = transform.position == startPos ? endPos : startPos;

        if (moveCoroutine != null)
            StopCoroutine(moveCoroutine);

        moveCoroutine = StartCoroutine(SmoothMove(transform.position, targetPos));
    }

    private IEnumerator SmoothMove(Vector3 from, Vector3 to)
    {
        float elapsed = 0f;

        while (elapsed < moveDuration)
        {
            elapsed += Time.deltaTime;
            float t = Mathf.Clamp01(elapsed / moveDuration);

            // Optional: smoother step easing
            t = t * t * (3f - 2f * t);

            transform.position = Vector3.Lerp(from, to, t);
            yield return null;
        }

        transform.position = to;
        moveCoroutine = null;
    }
}
