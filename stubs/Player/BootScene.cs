// The host's part of the boot scene: blank placeholders carrying just what the code looks up by
// name, the ARCamera prefab that the AR SDK ships, and StartApp on the root. The Player and the
// tests that boot the app lay out the scene through this one method.
using UnityEngine;
using Vuforia;

public static class BootScene
{
    /// <summary>Clears the scene, lays out the boot objects and returns the "LoadHelper" root.</summary>
    public static GameObject Build()
    {
        FrameLoop.Reset();
        GameObject arCamera = Resources.NewPrefab("ARCamera");
        arCamera.AddComponent<VuforiaBehaviour>();
        Child(arCamera, "Camera").AddComponent<Camera>();

        GameObject root = new GameObject("LoadHelper");
        GameObject template = Child(root, "arTemplate");
        Child(template, "Cylinder").AddComponent<MeshRenderer>();
        Child(template, "Quad").AddComponent<MeshRenderer>();
        new GameObject("Canvas").AddComponent<RectTransform>();
        Child(new GameObject("UIModelCanvas"), "Camera").AddComponent<Camera>();
        root.AddComponent<StartApp>();
        return root;
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child;
    }
}
