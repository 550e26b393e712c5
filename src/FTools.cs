using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Helpers and extension methods shared by the scripts.
/// </summary>
public static class FTools
{
    /// <summary>
    /// The world rectangle that an orthographic camera sees.
    /// </summary>
    public static Bounds ScreenOrthoBounds(Camera camera)
    {
        float height = camera.orthographicSize * 2;
        return new Bounds(camera.transform.position, new Vector3(height * camera.aspect, height, 0));
    }

    /// <summary>
    /// Shows or hides every object of the list.
    /// </summary>
    public static void manageGameObjects(GameObject[] gameObjects, bool active)
    {
        foreach (GameObject go in gameObjects)
        {
            go.SetActive(active);
        }
    }

    /// <summary>
    /// Destroys every object of the list: at once when immediate, else at the end of the frame.
    /// </summary>
    public static void DestroyItemsIn(GameObject[] items, bool immediate)
    {
        foreach (GameObject item in items)
        {
            if (immediate)
            {
                Object.DestroyImmediate(item);
            }
            else
            {
                Object.Destroy(item);
            }
        }
    }

    /// <summary>
    /// Puts the list in a random order, each order as likely as any other.
    /// </summary>
    public static void Shuffle<T>(this List<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            T swap = list[i];
            list[i] = list[j];
            list[j] = swap;
        }
    }

    /// <summary>
    /// The index of the first entry equal to value, or -1.
    /// </summary>
    public static int IndexOf(this string[] array, string value)
    {
        return System.Array.IndexOf(array, value);
    }

    public static float Round(this float value, int digits)
    {
        return (float)System.Math.Round(value, digits);
    }
}
