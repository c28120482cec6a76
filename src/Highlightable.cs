/*
 * Tints a set of renderers halfway toward highlightColor and can restore their stored base colors.
 * isHighlighted acts as a guard, so repeated Highlight or Unhighlight calls do nothing. The base
 * colors are captured in Start, which must run before any other method here.
 */
using UnityEngine;

[System.Serializable]
public class Highlightable : MonoBehaviour {
    public Renderer[] highlightableRenderers;
    public Color highlightColor = Color.white;

    private Color[] originalColors;
    private bool isHighlighted = false;
    public virtual void Start() {
        // The arrays are matched by index, so originalColors[i] always belongs to
        // highlightableRenderers[i].
        originalColors = new Color[highlightableRenderers.Length];
        for (int i = 0; i < highlightableRenderers.Length; i++) {
            originalColors[i] = highlightableRenderers[i].material.color;
        }
    }

    public virtual void Update() {

    }

    public virtual void SetNewBaseColor(Color aColor) {
        for (int i = 0; i < originalColors.Length; i++) {
            originalColors[i] = aColor;
        }

        // Flipping the flag first gets past the guard in Highlight or Unhighlight, so the new base
        // color is applied at once while the current highlight state is kept.
        if (isHighlighted) {
            isHighlighted = false;
            Highlight();
        } else {
            isHighlighted = true;
            Unhighlight();
        }
    }

    public virtual void Highlight() {
        if (isHighlighted) {
            return;
        }
        int i = 0;
        foreach (var r in highlightableRenderers) {
            Color theOriginalColor = originalColors[i];
            // Averages each channel with the highlight color and keeps alpha: a base of (0.2, 0.4,
            // 0.6) with white gives (0.6, 0.7, 0.8).
            Color theModifiedColor = new Color(
                (theOriginalColor.r + highlightColor.r)/2,
                (theOriginalColor.g + highlightColor.g)/2,
                (theOriginalColor.b + highlightColor.b)/2,
                theOriginalColor.a);
            r.material.color = theModifiedColor;
            i++;
        }
        isHighlighted = true;
    }

    public virtual void Unhighlight() {
        if (!isHighlighted) {
            return;
        }
        for (int i = 0; i < originalColors.Length; i++) {
            highlightableRenderers[i].material.color = originalColors[i];
        }
        isHighlighted = false;
    }

}
