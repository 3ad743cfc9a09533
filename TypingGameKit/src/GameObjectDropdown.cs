/*
 * At Start, fills a TextMeshPro dropdown with the names of the listed objects. When the choice
 * changes, it activates only the object at the chosen index. Option order matches list order, so
 * an option index is also a list index.
 */
using UnityEngine;
using TMPro;


public class GameObjectDropdown : MonoBehaviour {
    public TMP_Dropdown dropdown;
    public GameObjectList gameObjects;

    private void Start() {
        PopulateDropdown();
        AddDropdownListener();
    }

    private void PopulateDropdown() {
        dropdown.ClearOptions();

        foreach (GameObject obj in gameObjects.objects) {
            dropdown.options.Add(new TMP_Dropdown.OptionData(obj.name));
        }

        dropdown.RefreshShownValue();
    }

    private void AddDropdownListener() {
        dropdown.onValueChanged.AddListener(delegate {
            OnDropdownValueChanged(dropdown.value);
        });
    }

    /// <summary>
    /// An index outside the list matches no entry, so every object is deactivated.
    /// </summary>
    public void OnDropdownValueChanged(int index) {
        for (int i = 0; i < gameObjects.objects.Count; i++) {
            if (i == index) {
                gameObjects.objects[i].SetActive(true);
            } else {
                gameObjects.objects[i].SetActive(false);
            }
        }
    }
}
