/*
 * Spawns a localized shout text under this object when the static ShowYell is called. Awake loads
 * the YellObject prefab and stores this transform in static fields, so ShowYell does nothing until
 * an instance has woken. Each call picks one of five localization keys for the given type.
 */
using UnityEngine;

/// <summary>
/// Yell manager used to pop up localized yell texts.
/// </summary>
public class YellManager : MonoBehaviour
{

    public enum Type
    {
        Neg,
        PosLow,
        PosMid,
        PosHi
    }

    private static YellObject yellObject;
    private static Transform trans;

    /// <summary>
    /// Holds the last spawned yell; IsYelling uses Unity's null check, so it reads false once that
    /// object has been destroyed.
    /// </summary>
    private static YellObject currentYellObject = null;
    public static bool IsYelling
    {
        get
        {
            return currentYellObject != null;
        }
    }

    void Awake()
    {
        yellObject = Resources.Load<YellObject>("YellObject");
        trans = transform;
    }

    public static void ShowYell(YellManager.Type yellType)
    {
        if (yellObject == null || trans == null)
            return;

        YellObject yellObj = Instantiate(yellObject);
        yellObj.transform.SetParent(trans);
        yellObj.transform.localScale = Vector3.one;
        yellObj.transform.localPosition = new Vector3(0, 150, 0);

        string key = string.Empty;
        switch (yellType)
        {
            case YellManager.Type.Neg:
                // Random.Range with ints excludes its upper bound, so the suffix runs from 01 to
                // 05, as in Yell-Neg-03.
                key = "Yell-Neg-" + "0" + UnityEngine.Random.Range(1, 6).ToString();
                break;
            case YellManager.Type.PosLow:
                key = "Yell-Pos-low-" + "0" + UnityEngine.Random.Range(1, 6).ToString();
                break;
            case YellManager.Type.PosMid:
                key = "Yell-Pos-mid-" + "0" + UnityEngine.Random.Range(1, 6).ToString();
                break;
            case YellManager.Type.PosHi:
                key = "Yell-Pos-high-" + "0" + UnityEngine.Random.Range(1, 6).ToString();
                break;
            default:
                break;
        }

        yellObj.text.text = I2.Loc.ScriptLocalization.Get(key);
        yellObj.StartAnimation(yellType);

        currentYellObject = yellObj;
    }

}
