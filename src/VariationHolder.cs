/*
 * Lets other code instantiate one of twelve inspector-assigned objects by its paired name; System
 * and UnityEngine both define Object, so the alias picks Unity's. The soft methods return null
 * when no name matches; the GameObject methods throw instead, and also when the match isn't a
 * GameObject.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class VariationHolder : MonoBehaviour
{
    /// <summary>
    /// Each nameN pairs with objectN; only these twelve slots are searched.
    /// </summary>
    public string name0;
    public Object object0;
    public string name1;
    public Object object1;
    public string name2;
    public Object object2;
    public string name3;
    public Object object3;
    public string name4;
    public Object object4;
    public string name5;
    public Object object5;
    public string name6;
    public Object object6;
    public string name7;
    public Object object7;
    public string name8;
    public Object object8;
    public string name9;
    public Object object9;
    public string name10;
    public Object object10;
    public string name11;
    public Object object11;

    /// <summary>
    /// Checks slots in order 0 to 11 with case-sensitive equality, so the lowest matching slot wins
    /// when names repeat.
    /// </summary>
    public Object InstantiateVariationSoft(string name)
    {
        if (this.name0 == name)
        {
            return Instantiate(this.object0);
        }
        if (this.name1 == name)
        {
            return Instantiate(this.object1);
        }
        if (this.name2 == name)
        {
            return Instantiate(this.object2);
        }
        if (this.name3 == name)
        {
            return Instantiate(this.object3);
        }
        if (this.name4 == name)
        {
            return Instantiate(this.object4);
        }
        if (this.name5 == name)
        {
            return Instantiate(this.object5);
        }
        if (this.name6 == name)
        {
            return Instantiate(this.object6);
        }
        if (this.name7 == name)
        {
            return Instantiate(this.object7);
        }
        if (this.name8 == name)
        {
            return Instantiate(this.object8);
        }
        if (this.name9 == name)
        {
            return Instantiate(this.object9);
        }
        if (this.name10 == name)
        {
            return Instantiate(this.object10);
        }
        if (this.name11 == name)
        {
            return Instantiate(this.object11);
        }
        return null;
    }

    /// <summary>
    /// Same lookup as above, but the copy is placed at the given position and rotation.
    /// </summary>
    public Object InstantiateVariationSoft(string name, Vector3 pos, Quaternion rot)
    {
        if (this.name0 == name)
        {
            return Instantiate(this.object0, pos, rot);
        }
        if (this.name1 == name)
        {
            return Instantiate(this.object1, pos, rot);
        }
        if (this.name2 == name)
        {
            return Instantiate(this.object2, pos, rot);
        }
        if (this.name3 == name)
        {
            return Instantiate(this.object3, pos, rot);
        }
        if (this.name4 == name)
        {
            return Instantiate(this.object4, pos, rot);
        }
        if (this.name5 == name)
        {
            return Instantiate(this.object5, pos, rot);
        }
        if (this.name6 == name)
        {
            return Instantiate(this.object6, pos, rot);
        }
        if (this.name7 == name)
        {
            return Instantiate(this.object7, pos, rot);
        }
        if (this.name8 == name)
        {
            return Instantiate(this.object8, pos, rot);
        }
        if (this.name9 == name)
        {
            return Instantiate(this.object9, pos, rot);
        }
        if (this.name10 == name)
        {
            return Instantiate(this.object10, pos, rot);
        }
        if (this.name11 == name)
        {
            return Instantiate(this.object11, pos, rot);
        }
        return null;
    }

    public GameObject InstantiateGameObject(string name)
    {
        GameObject obj = this.InstantiateVariationSoft(name) as GameObject;
        // The as cast also yields null when the matched object is not a GameObject, so that case
        // throws too.
        if (obj == null)
        {
            throw new Exception("Couldn't instantiate game object named: " + name);
        }
        return obj;
    }

    public GameObject InstantiateGameObject(string name, Vector3 pos, Quaternion rot)
    {
        GameObject obj = this.InstantiateVariationSoft(name, pos, rot) as GameObject;
        if (obj == null)
        {
            throw new Exception("Couldn't instantiate game object named: " + name);
        }
        return obj;
    }
}
