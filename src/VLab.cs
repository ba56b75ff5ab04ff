/*
 * Stateless static helpers for finding a descendant by name, splitting delimited text, clearing
 * children, shuffling in place, clock-style time text, spawning prefabs with a set placement, and
 * picking at random. None of the helpers depends on another, and Destroy is reached through the
 * MonoBehaviour base.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using UniRx;

public class VLab : MonoBehaviour
{
    public static GameObject findChildObj(Transform trans, string name)
    {
        // Includes inactive objects and trans itself, and returns the first name match in
        // hierarchy order, or null when nothing matches.
        Transform obj = trans.GetComponentsInChildren<Transform>(true).FirstOrDefault(x => x.name == name);

        return obj ? obj.gameObject : null;
    }

    /// <summary>
    /// Splits on a single-character separator and drops each item's leading spaces: "a| b|c" gives
    /// a, b and c, and a trailing separator adds no empty item.
    /// </summary>
    public static List<string> parseString(string sourceText, string separator = "|")
    {
        List<string> list = new List<string>();
        string textItem = string.Empty;

        if (sourceText == string.Empty)
        {
            Debug.LogError("Источник, пустая строка");
            return list;
        }

        for (int i = 0; i < sourceText.Length; i++)
        {
            string charStr = sourceText[i].ToString();

            if (charStr == separator)
            {
                list.Add(textItem);
                textItem = string.Empty;
            }
            else
            {
                if (textItem == string.Empty && charStr == " ")
                    continue;

                textItem += charStr;

                // The last item has no separator after it, so it is added here.
                if (i == sourceText.Length - 1)
                {
                    list.Add(textItem);
                }
            }
        }

        return list;
    }

    public static void destroyAllChild(Transform trans, GameObject exceptObj = null)
    {
        List<GameObject> objList = new List<GameObject>();

        // Children are gathered first and destroyed in a second loop, so the destroy loop never
        // walks a changing hierarchy.
        for (int i = 0; i < trans.childCount; i++)
        {
            if (exceptObj && exceptObj == trans.GetChild(i).gameObject)
                continue;

            objList.Add(trans.GetChild(i).gameObject);
        }

        for (int i = 0; i < objList.Count; i++)
        {
            Destroy(objList[i]);
        }
    }

    public static void mixList(IList list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            // Range with int arguments excludes the upper bound, so newPos is always a valid
            // index.
            int newPos = UnityEngine.Random.Range(i, list.Count);
            var tmp = list[i];
            list[i] = list[newPos];
            list[newPos] = tmp;
        }
    }

    /// <summary>
    /// kol 0 gives whole seconds, 1 gives mm:ss, 2 gives mm:ss:hundredths, and any other value
    /// gives the plain float text; 125.37 with kol 2 gives 02:05:37.
    /// </summary>
    public static string timeString(float time, int kol = 1)
    {
        switch (kol)
        {
            case 0:
                return time.ToString("0");
            case 1:
                return Mathf.Floor(time / 60).ToString("00") + ":"
+ ((int)time % 60).ToString("00");
            case 2:
                return Mathf.Floor(time / 60).ToString("00") + ":"
+ ((int)time % 60).ToString("00") + ":" + (time % 1 * 100).ToString("00");
        }

        return time.ToString();
    }

    public static GameObject spawnObj(GameObject obj, Transform parent, Vector3 pos, Vector3 scale, bool isLocal)
    {
        GameObject clone = GameObject.Instantiate(obj, parent);

        clone.transform.localScale = scale;

        if (isLocal)
            clone.transform.localPosition = pos;
        else
            clone.transform.position = pos;

        return clone;
    }

    /// <summary>
    /// Places the clone at the parent's origin at unit scale.
    /// </summary>
    public static GameObject spawnObj(GameObject obj, Transform parent)
    {
        GameObject clone = GameObject.Instantiate(obj, parent);

        clone.transform.localScale = Vector3.one;
        clone.transform.localPosition = Vector3.zero;

        return clone;
    }

    public static T randomElement<T>(ICollection<T> list)
    {
        // An empty collection yields default(T).
        return list.Count >= 1 ? list.ElementAt(Random.Range(0, list.Count)) : default(T);
    }
}
