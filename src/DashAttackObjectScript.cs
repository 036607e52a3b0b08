/*
 * Holds an ordered list of transforms that callers consume from the front. GetNext removes and
 * returns the first entry, and HasNext reports whether a first entry exists and is not destroyed.
 * Index lookups are bounds-checked.
 */
using System.Collections.Generic;
using UnityEngine;

public class DashAttackObjectScript : MonoBehaviour {

    public List<Transform> objectList;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public Transform GetNext()
    {
        if (objectList.Count > 0)
        {
            Transform next = objectList[0];
            objectList.RemoveAt(0);
            return next;
        }

        return null;
    }

    public bool HasNext()
    {
        if (objectList.Count > 0)
        {
            if(objectList[0] != null)
            {
                return true;
            }
        }

        return false;
    }

    public void DestroyObjectInList(int index)
    {
        if (index >= 0 && objectList.Count > index)
        {
            // Destroys the object but keeps the entry, which then compares as null; if it was
            // first, HasNext turns false.
            Destroy(objectList[index].gameObject);
        }
    }

    public Transform GetObjectInList(int index)
    {
        if (index >= 0 && objectList.Count > index)
        {
            return objectList[index];
        }

        return null;
    }

    public int ListSize()
    {
        return objectList.Count;
    }
}
