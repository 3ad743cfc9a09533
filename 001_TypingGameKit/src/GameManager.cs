using System.Collections;
using UnityEngine;

public abstract class GameManager : MonoBehaviour
{
    public virtual IEnumerator StartGame() { yield break; }
}
