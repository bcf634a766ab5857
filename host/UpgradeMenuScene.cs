// The "UpgradeMenu" scene: UpgradeManager and its screen (upgrades, plane selection, paper types).
using System.Collections.Generic;
using UISliderSelector;
using UnityEngine;
using static SceneBuilder;

/// <summary>
/// Builds the UpgradeMenu scene: an UpgradeManager, its screen of upgrade buttons, the plane
/// selector and the paper picker. The arrays are shared with PlayerRig, which relies on their
/// order.
/// </summary>
public static class UpgradeMenuScene
{
    // The plane shapes and paper types, in the order PlaneVisualTemplates on the player lists them.
    public static readonly string[] PlaneNames = { "Classic", "Dart", "Glider" };
    /// <summary>
    /// There is one Vector4 per plane name, matched by index. They are handed unchanged to
    /// PlaneSelectionManager.planeValues.
    /// </summary>
    public static readonly Vector4[] PlaneValues = { new Vector4(0.3f, 0.3f, 0.3f, 0), new Vector4(0.6f, 0.1f, 0.2f, 0), new Vector4(0.1f, 0.6f, 0.1f, 0) };
    public static readonly string[] PaperNames = { "PaperWhite", "PaperKraft", "PaperBlue" };

    public static void Build()
    {
        var root = Object("UpgradeMenu");
        var upgrade = Add<UpgradeManager>(root);

        var canvasGo = Ui("UpgradeCanvas", root.transform);
        // A sorting order of 10 draws this canvas over canvases with lower orders.
        Add<Canvas>(canvasGo).sortingOrder = 10;
        var canvasRect = (RectTransform)canvasGo.transform;
        canvasRect.sizeDelta = new Vector2(1920, 1080);
        // The canvas is centred at (960, 540), half its 1920 × 1080 size.
        canvasRect.position = new Vector3(960, 540, 0);

        upgrade.upgradeScreen = Group("UpgradeScreen", canvasGo.transform);
        var screen = upgrade.upgradeScreen.transform;
        Text("UpgradeTitle", screen, "Upgrades");
        // Each button sets one UpgradeValueBall field through its lambda. The speed button is kept
        // because it becomes firstSelectable.
        var speed = UpgradeButton("SpeedUpgrade", screen, "Speed +", b => b.planeSpeedUpgrade = 0.25f);
        UpgradeButton("DistanceUpgrade", screen, "Distance +", b => b.planeDistanceUpgrade = 0.25f);
        UpgradeButton("WeightUpgrade", screen, "Weight +", b => b.planeWeightUpgrade = 0.25f);
        UpgradeButton("BoostUpgrade", screen, "Boost +", b => b.boostStepUpgrade = 1);
        upgrade.firstSelectable = speed.gameObject;

        var selection = Add<PlaneSelectionManager>(Object("PlaneSelection", root.transform)); // awake at boot, beside UpgradeManager
        selection.planeNames = new List<Item>();
        selection.planeValues = new List<Vector4>(PlaneValues);
        selection.planeModels = new List<GameObject>();
        // One preview model is made per plane name, and only the first is active. This matches the
        // player's templates, where the first is also the active one.
        for (int i = 0; i < PlaneNames.Length; i++)
        {
            selection.planeNames.Add(new Item { text = PlaneNames[i] });
            var model = Object("Preview" + PlaneNames[i], screen);
            Add<MeshFilter>(model);
            Add<MeshRenderer>(model);
            model.SetActive(i == 0);
            selection.planeModels.Add(model);
        }
        Button("PreviousPlane", screen, "<", selection.PreviousPlane);
        Button("NextPlane", screen, ">", selection.NextPlane);

        var skin = Add<SkinManager>(Ui("Skins", screen));
        var paperPreview = Object("PaperPreview", skin.transform);
        Add<MeshFilter>(paperPreview);
        skin.paperMesh = Add<MeshRenderer>(paperPreview);
        skin.paperTypes = new List<Material>();
        for (int i = 0; i < PaperNames.Length; i++)
        {
            // The copy gives each lambda its own index. Capturing i would share the single loop
            // variable, and every button would call ChangePaperType(3).
            int index = i;
            skin.paperTypes.Add(SharedMaterial(PaperNames[i]));
            // Substring(5) removes the "Paper" prefix, so "PaperKraft" shows as "Kraft". Every
            // paper name therefore needs at least 5 characters.
            Button("Paper" + i, screen, PaperNames[i].Substring(5), () => skin.ChangePaperType(index));
        }
        Button("Back", screen, "Return", () => MainMenuManager.Instance.HideUpgradeMenu());
    }

    /// <summary>
    /// The button is built without a listener, an UpgradeValueBall is added on the same object, set
    /// configures it, and then ApplyUpgrade is attached as the click action.
    /// </summary>
    static UnityEngine.UI.Button UpgradeButton(string name, Transform parent, string label, System.Action<UpgradeValueBall> set)
    {
        var b = Button(name, parent, label, null);
        var value = Add<UpgradeValueBall>(b.gameObject);
        set(value);
        b.onClick.AddListener(value.ApplyUpgrade);
        return b;
    }
}
