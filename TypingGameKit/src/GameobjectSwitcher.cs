/*
 * Cycles through a list of objects with two keys, keeping only the object at currentIndex active.
 * Index changes wrap around at both ends.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameobjectSwitcher : MonoBehaviour
{
    public List<GameObject> gameObjectsList = new List<GameObject>();
    /// <summary>
    /// Starts at 0, but nothing changes until the first key press, so the objects start with the
    /// active states set in the scene.
    /// </summary>
    private int currentIndex = 0;
    public KeyCode previousKey = KeyCode.Keypad4;
    public KeyCode nextKey = KeyCode.Keypad6;

    private void LateUpdate()
    {
        if (Input.GetKeyDown(previousKey))
        {
            DecreaseIndex();
            // DecreaseIndex and IncreaseIndex already call UpdateGameObjects, so the states are
            // applied twice per press with the same result.
            UpdateGameObjects();
        }
        else if(Input.GetKeyDown(nextKey))
        {
            IncreaseIndex();
            UpdateGameObjects();
        }
    }

    private void UpdateGameObjects()
    {
        for(int i = 0; i < gameObjectsList.Count; i++)
        {
            if(i == currentIndex)
            {
                gameObjectsList[i].SetActive(true);
            }
            else
            {
                gameObjectsList[i].SetActive(false);
            }
        }
    }

    private void IncreaseIndex()
    {
        currentIndex++;

        if(currentIndex >=  gameObjectsList.Count)
        {
            currentIndex = 0;
        }

        UpdateGameObjects();
    }

    private void DecreaseIndex()
    {
        currentIndex--;

        if(currentIndex < 0)
        {
            // Wraps to the last element: with 3 objects, stepping back from 0 gives 2. On an empty
            // list this gives -1, and the update loop does nothing.
            currentIndex = gameObjectsList.Count -1;
        }

        UpdateGameObjects();
    }
}
