/*
 * Extension helpers that size a camera lens to fit a set of points: FitTargetsInView builds a
 * bounding box around the targets, then sets either an orthographic size or a field of view on the
 * virtual camera using the two calculators.
 */
using UnityEngine;
using Cinemachine;

public static class CameraExtensions
{
    public static float CalculateOrthographicSizeToFit(this Camera camera, Bounds bounds, float aspectRatio)
    {
        // Returns half of whichever extent needs more room: for a 16 by 4 box at aspect 16/9,
        // half-width 8 divided by 1.78 gives 4.5, which beats half-height 2.
        float targetHeight = bounds.size.y / 2;
        return Mathf.Max(bounds.size.x / 2 / aspectRatio, targetHeight);
    }
    
    public static float CalculateFOVForDistance(this Camera camera, float objectSize, float distance)
    {
        // Full angle that objectSize spans at this distance; a size of 10 at distance 5 gives
        // atan(1) = 45 degrees, doubled to 90.
        return Mathf.Atan(objectSize * 0.5f / distance) * 2f * Mathf.Rad2Deg;
    }
    
    public static void FitTargetsInView(this CinemachineVirtualCamera vcam, 
        Transform[] targets, 
        float padding = 1.5f,
        float minSize = 5f,
        float maxSize = 20f,
        bool isOrthographic = true)
    {
        if (targets == null || targets.Length == 0) return;
        
        // Calculate bounds containing all targets
        Bounds bounds = new Bounds(targets[0].position, Vector3.zero);
        foreach (var target in targets)
        {
            bounds.Encapsulate(target.position);
        }
        
        // Add padding
        bounds.Expand(padding);
        
        if (isOrthographic)
        {
            // Calculate required orthographic size
            float aspectRatio = (float)Screen.width / Screen.height;
            float requiredSize = Camera.main.CalculateOrthographicSizeToFit(bounds, aspectRatio);
            
            // Clamp between min and max sizes
            vcam.m_Lens.OrthographicSize = Mathf.Clamp(requiredSize, minSize, maxSize);
        }
        else
        {
            // Calculate required FOV for perspective camera
            float distance = Vector3.Distance(vcam.transform.position, bounds.center);
            float objectSize = Mathf.Max(bounds.size.x, bounds.size.y, bounds.size.z);
            float requiredFOV = Camera.main.CalculateFOVForDistance(objectSize, distance);
            
            // Clamp FOV (typical values between 30-90 degrees)
            vcam.m_Lens.FieldOfView = Mathf.Clamp(requiredFOV, 30f, 90f);
        }
    }
}
