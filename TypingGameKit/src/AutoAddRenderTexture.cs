using UnityEngine;
using UnityEngine.SceneManagement;

public class AutoAddRenderTexture : MonoBehaviour
{
    public int sceneBuildIndexToCheck;  // Scene index to check against
    public Camera gameCamera;           // The Game camera to assign render texture to
    public Camera menuUICamera;         //Main Screen Camera
    public Camera resultsUICamera;      //Result Screen Camera
    public RenderTexture renderTextureToAssign; // The render texture to assign


    void Start()
    {
        // The texture is assigned in every scene except the one at sceneBuildIndexToCheck, where
        // the camera keeps rendering as configured.
        if (SceneManager.GetActiveScene().buildIndex != this.sceneBuildIndexToCheck)
        {
            // Check if all references are set
            if (gameCamera != null && renderTextureToAssign != null && menuUICamera != null && resultsUICamera != null)
            {
                gameCamera.targetTexture = renderTextureToAssign;
            }
            else
            {
                // Log a warning if references are missing
                Debug.LogWarning("Cameras or Render Texture is missing!");
            }
        }
    }

}
