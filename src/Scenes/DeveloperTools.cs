using UnityEngine;

/// <summary>
/// The makers' tools in the scenes: the debug console that Utility.Log writes into, and the title's
/// test console with the test switch and the data loader it reports to.
/// </summary>
public static class DeveloperTools
{
    /// <summary>
    /// The console panel, hidden until Ctrl+Shift+D shows it.
    /// </summary>
    public static void DebugPanel(GameObject uiRoot)
    {
        DebugPanel debug = ViewBuilder.Child<DebugPanel>(uiRoot, "DebugPanel");
        debug.panel = debug.gameObject.AddComponent<UIPanel>();
        debug.panel.enabled = false;
        ViewBuilder.Fill(debug);
    }

    /// <summary>
    /// The test console at the screen's right edge (x 330, slid in to x 200 by its toggle button),
    /// and the data loader under the UI camera, whose loading-ended message the switch sends.
    /// </summary>
    public static void TestConsole(SceneBasics s)
    {
        ViewBuilder.Fill(ViewBuilder.Child<DataLoaderComponent>(s.uiCamera.gameObject, "DataLoaderComponent"), 0);

        GameObject console = ViewBuilder.Child(s.panel, "TestConsole");
        console.transform.localPosition = new Vector3(330f, 0f, 0f);
        TestModeButton test = ViewBuilder.Child<TestModeButton>(console, "TestModeButton");
        test.gameObject.AddComponent<BoxCollider>();
        test.label = ViewBuilder.Child<UILabel>(test.gameObject, "label");
        TestModeToggleButton toggle = ViewBuilder.Child<TestModeToggleButton>(console, "TestModeToggleButton");
        toggle.gameObject.AddComponent<BoxCollider>();
        toggle.console = console;
    }
}
