using UnityEngine;

public class OnTriggerSub : MonoBehaviour
{
    public GameObject enterGameObject;
    public string subKey;
    public float subTime = 5f;

    public bool onlyOnce;
    bool entered;

    void OnTriggerEnter(Collider other)
    {
        // Shows the line for subTime on every entry of enterGameObject, or on the first only with onlyOnce.
        if (other.gameObject == enterGameObject && !(onlyOnce && entered))
        {
            SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", subKey), subTime);
            entered = true;
        }
    }
}
