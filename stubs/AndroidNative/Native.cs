// Stand-in for Stan's Assets Android Native share and gallery types and WP8 Native preview types (plug-ins absent here): shares recorded, bounds measured.
using System.Collections.Generic;
using UnityEngine;

public class GallerySaveResult
{
}

public class AndroidSocialGate
{
    public static readonly List<(string caption, string message, string packageNamePattern)> shares = new List<(string caption, string message, string packageNamePattern)>();

    public static void StartShareIntent(string caption, string message, string packageNamePattern = "")
    {
        // No share sheet opens here; Android Native starts an Android share intent, while this
        // stub only records the call and prints it.
        shares.Add((caption, message, packageNamePattern));
        System.Console.WriteLine("Share: " + caption + ": " + message);
    }
}

public class WPNFeaturePreview : MonoBehaviour
{
}

public static class PreviewScreenUtil
{
    public static Rect getObjectBounds(GameObject obj)
    {
        Renderer renderer = obj.GetComponent<Renderer>();
        Camera camera = Camera.main;
        if (renderer == null || camera == null)
        {
            return new Rect(0f, 0f, 0f, 0f);
        }
        Bounds bounds = renderer.bounds;
        Vector3 min = bounds.min;
        Vector3 max = bounds.max;
        float xMin = float.MaxValue, yMin = float.MaxValue, xMax = float.MinValue, yMax = float.MinValue;
        for (int i = 0; i < 8; i++)
        {
            Vector3 corner = new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z);
            Vector3 point = camera.WorldToScreenPoint(corner);
            xMin = System.Math.Min(xMin, point.x);
            yMin = System.Math.Min(yMin, point.y);
            xMax = System.Math.Max(xMax, point.x);
            yMax = System.Math.Max(yMax, point.y);
        }
        return new Rect(xMin, yMin, xMax - xMin, yMax - yMin);
    }
}
