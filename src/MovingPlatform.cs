/*
 * Same start-to-endPos shuttle as the interactable platform, but with no interaction hooks; other
 * code must call Move to start each leg.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MovingPlatform : MonoBehaviour
{
    private Vector3 startPos;
    public Vector3 endPos;

    public float moveDuration = 1f;

    private Coroutine moveCoroutine;
    private void Start()
    {
        startPos = transform.position;
    }

    public void Move()
    {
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

            // Smoothstep eases both ends: at half the duration t stays 0.5, at a quarter it
            // becomes 0.156, so motion starts and stops gently.
            transform.position = Vector3.Lerp(from, to, t);
            yield return null;
        }

        // Snapping to the exact target lets Move's end check match next time.
        transform.position = to;
        moveCoroutine = null;
    }
}
