/*
 * Wires two dropdowns and a label into a hand-built DropdownSample, then checks the label after a
 * full selection and after a missing one.
 */
using TMPro;
using UnityEngine;
using Xunit;
using static SceneBuilder;

public class DropdownSampleTests
{
    [Fact]
    public void ButtonShowsBothValuesOrAsksForASelection()
    {
        World.Reset();
        GameObject root = Root("DropdownSample");
        TMP_Dropdown plain = Child(root, "Plain").AddComponent<TMP_Dropdown>();
        TMP_Dropdown withPlaceholder = Child(root, "WithPlaceholder").AddComponent<TMP_Dropdown>();
        TextMeshProUGUI text = Text(root, "Text", "");
        DropdownSample sample = Add<DropdownSample>(root, ("text", text), ("dropdownWithoutPlaceholder", plain), ("dropdownWithPlaceholder", withPlaceholder));
        Activate(root);

        plain.value = 2;
        withPlaceholder.value = 1;
        sample.OnButtonClick();
        Assert.Equal("Selected values:\n2 - 1", text.text);

        // With -1 on the placeholder dropdown, the handler writes the error message instead of the
        // two values.
        withPlaceholder.value = -1;
        sample.OnButtonClick();
        Assert.Equal("Error: Please make a selection", text.text);
    }
}
