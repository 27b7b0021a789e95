using System.Collections.Generic;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's screen: the scene, the play time and the locale, then a line for each active object
/// with what can be seen of it.
/// </summary>
public static class ScreenView
{
    public static string Render()
    {
        var text = new StringBuilder();
        GameManager game = UnityEngine.Object.FindFirstObjectByType<GameManager>();
        // Invariant formatting keeps this line the same on any culture; play time shows 0 when no
        // active GameManager exists.
        text.AppendLine(System.FormattableString.Invariant(
            $"== {SceneManager.GetActiveScene().name} | play time {(game != null ? game.PlayTime : 0f):F2} | locale {LocalizationSettings.SelectedLocale.LocaleName}"));
        // Only roots start a walk; Describe reaches the children itself.
        foreach (GameObject go in World.Objects.Where(go => go.transform.parent == null))
            Describe(go, 0, text);
        return text.ToString();
    }

    private static void Describe(GameObject go, int depth, StringBuilder text)
    {
        // An inactive object ends the walk, which hides its children too.
        if (!go.activeInHierarchy)
            return;

        var parts = new List<string> { new string(' ', depth * 2) + go.name + " " + go.transform.position };
        SpriteRenderer render = go.GetComponent<SpriteRenderer>();
        if (render != null && render.enabled)
            parts.Add($"sprite {render.sprite?.name}{(render.flipX ? " flipX" : "")} alpha {render.color.a:0.##}");
        TextMeshProUGUI label = go.GetComponent<TextMeshProUGUI>();
        if (label != null && label.enabled)
            parts.Add($"text \"{label.text.Replace("\n", "\\n")}\"");
        Image image = go.GetComponent<Image>();
        // Images, sliders and buttons are listed even when disabled, unlike sprites and text.
        if (image != null)
            parts.Add($"image {image.sprite?.name} fill {image.fillAmount:0.##} alpha {image.color.a:0.##}");
        Slider slider = go.GetComponent<Slider>();
        if (slider != null)
            parts.Add($"slider {slider.value:0.##}");
        Button button = go.GetComponent<Button>();
        if (button != null)
            parts.Add(button.interactable ? "button" : "button locked");
        Light2D light = go.GetComponent<Light2D>();
        if (light != null)
            parts.Add($"light {light.color}");
        Animator animator = go.GetComponent<Animator>();
        // Only parameters that read true as bools are listed, so an animator with none set adds
        // nothing.
        if (animator != null && animator.parameters.Any(p => animator.GetBool(p.name)))
            parts.Add("anim " + string.Join(",", animator.parameters.Where(p => animator.GetBool(p.name)).Select(p => p.name)));

        text.AppendLine(string.Join(" | ", parts));
        for (int i = 0; i < go.transform.childCount; i++)
            Describe(go.transform.GetChild(i).gameObject, depth + 1, text);
    }
}
