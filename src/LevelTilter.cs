/*
 * Keeps a level pivot and its first child tilted together while the background, found by its
 * GooBackground tag, only moves vertically to follow the child. DoReset must run (Awake calls it)
 * before Tilt, since Tilt needs the cached background transform.
 */
using System;
using UnityEngine;

public class LevelTilter : MonoBehaviour
{
    private Transform m_Background;

    private void Awake()
    {
        DoReset();
    }

    public void DoReset()
    {
        // A scene without a GooBackground object stops here with an exception instead of failing
        // later in Tilt.
        GameObject background = GameObject.FindGameObjectWithTag("GooBackground");
        if (background == null)
        {
            throw new Exception("Level tilter background pivot can't be found. Needs to be tagged GooBackground");
        }
        m_Background = background.transform;
        m_Background.position = Vector3.zero;
        transform.position = Vector3.zero;
        transform.rotation = Quaternion.identity;
        // Assumes at least one child; GetChild(0) throws otherwise.
        transform.GetChild(0).rotation = Quaternion.identity;
        transform.GetChild(0).position = Vector3.zero;
    }

    public void Tilt(Vector3 position, Quaternion rotation)
    {
        bool useNewTilting = true;

        if (useNewTilting)
        {
            Tilter.Tilt(transform, position, rotation);

            Vector3 bodyPosition = transform.GetChild(0).position;

// Pos difference
            Vector3 offset = bodyPosition - position;

            // Reduces to Inverse(rotation) * offset + position: the child's offset from the pivot
            // is rotated back by the tilt and re-anchored at the pivot. With an identity rotation
            // the result is the child's own position.
            bodyPosition = Quaternion.Inverse(rotation) * offset + (bodyPosition - offset);

            // Only the height is kept, so the background never slides sideways.
            bodyPosition.x = 0;
            bodyPosition.z = 0;

            m_Background.position = bodyPosition;
        }
        else
        {
            Vector3 pos = transform.GetChild(0).position;
            transform.position = position;
            transform.GetChild(0).position = pos;
            m_Background.position = pos;
            transform.rotation = rotation;
        }
    }
}
