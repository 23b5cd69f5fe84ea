/*
 * Moves a platform between its start position and endPos when interacted with; either interaction
 * kind sends it toward the opposite end over moveDuration seconds with smoothstep easing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class MovePlatform : Interactable
{

    private Vector3 startPos;
    public Vector3 endPos;

    public float moveDuration = 1f;

    private Coroutine moveCoroutine;
    private void Start()
    {
        startPos = transform.position;
    }

    public override void Interact()
    {
        Move();
    }
    public override void InteractAlternate()
    {
        Move();
    }
    
    public void Move()
    {
        // Mid-move the position matches neither end, so a second call sends it back toward
        // startPos, starting a fresh full-duration leg from where it is.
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
