using System.Collections;

/// <summary>
/// Game manager for the empty scene; StartGame shows the scene's intro.
/// </summary>
public class EmptySceneGamaManager : GameManager {

    public override IEnumerator StartGame() {
        yield return ((EmptySceneUIManager)uiManager).ShowIntroTexts();
    }
}
