using System.Collections;

/// <summary>
/// Game manager for the empty scene; StartGame finishes at once with nothing to run.
/// </summary>
public class EmptySceneGamaManager : GameManager {

    public override IEnumerator StartGame() {
        yield break;
    }
}
