/*
 * Reports whether a SequenceController object exists. The properties search the loaded objects on
 * every read: isEditor is true when none is found, and isPlayer is true when one is.
 */
using UnityEngine;

public class MyApplication
{
    public static bool isEditor
    {
        get {
            return (Object.FindObjectOfType(typeof(SequenceController)) == null);
        }
    }

    public static bool isPlayer
    {
        get {
            return (Object.FindObjectOfType(typeof(SequenceController)) != null);
        }
    }

}
