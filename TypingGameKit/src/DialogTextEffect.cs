/*
 * Animates a TextMeshPro text each frame by moving the four vertices of every visible character: a
 * sine wave for Whisper, random jitter for Scream, and no change for None. Update regenerates the
 * mesh and hands each vertex to ApplyTextEffect, which writes the moved position into the mesh's
 * vertex array. Update then uploads the arrays to the meshes. A change to CurrentEffectType takes
 * effect on the next frame.
 */
using UnityEngine;
using TMPro;

public class DialogTextEffect : MonoBehaviour
{
    [SerializeField]
    private TMP_Text textComponent;

    [HeaderAttribute("Whisper Related Parameters")]
    [SerializeField]
    private float waveAmplitude = 1f;
    [SerializeField]
    private float waveFrequency = 5f;
    [SerializeField]
    private float waveLength = 0.01f;

    [HeaderAttribute("Scream Related Parameters")]
    [SerializeField]
    private float wobbleXMin = -1.5f;
    [SerializeField]
    private float wobbleXMax = 1.5f;
    [SerializeField]
    private float wobbleYMin = -1.5f;
    [SerializeField]
    private float wobbleYMax = 1.5f;

    [field: SerializeField]
    public TextType CurrentTextType { get; private set; }
    [field: SerializeField]
    public TextEffectType CurrentEffectType { get; set; }


    void Update()
    {
        // Rebuilds the mesh from the text so the vertices start from their unmodified positions;
        // without this, the offsets would add up frame after frame.
        textComponent.ForceMeshUpdate();

        var textInfo = textComponent.textInfo;

        for (int i = 0; i < textInfo.characterCount; i++)
        {
            var charInfo = textInfo.characterInfo[i];
            if (!charInfo.isVisible) continue;

            var verts = textInfo.meshInfo[charInfo.materialReferenceIndex].vertices;
            // Each character is a quad of four vertices, starting at vertexIndex in the mesh for
            // its material.
            for (int j = 0; j < 4; j++)
            {
                var orig = verts[charInfo.vertexIndex + j];
                ApplyTextEffect(charInfo, verts, j, orig);
            }
        }

        // Characters can use several materials, each with its own mesh, so every mesh gets its
        // edited vertices uploaded.
        for (int i = 0; i < textInfo.meshInfo.Length; i++)
        {
            var meshInfo = textInfo.meshInfo[i];
            meshInfo.mesh.vertices = meshInfo.vertices;
            textComponent.UpdateGeometry(meshInfo.mesh, i);
        }
    }

    private void ApplyTextEffect(TMP_CharacterInfo charInfo, Vector3[] verts, int j, Vector3 original)
    {
        switch (CurrentEffectType)
        {
            case TextEffectType.Whisper:
                // Adds a vertical sine offset whose phase depends on the vertex's x position,
                // which makes a travelling wave; with waveLength 0.01, a vertex 100 units further
                // right is one radian ahead.
                verts[charInfo.vertexIndex + j] = original + new Vector3(0, Mathf.Sin(Time.time * waveFrequency + original.x * waveLength) * waveAmplitude, 0);
                break;
            case TextEffectType.Scream:
                // Picks new random offsets every frame for each vertex separately, so the glyphs
                // distort as well as shake.
                verts[charInfo.vertexIndex + j] = original + new Vector3(Random.Range(wobbleXMin, wobbleXMax), Random.Range(wobbleYMax, wobbleYMin), 0);
                break;
            case TextEffectType.None:
                break;
        }
    }
}
