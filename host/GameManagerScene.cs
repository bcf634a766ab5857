// The "GameManager" scene: the global managers, the player and camera rig (PlayerRig), the menus and the UI.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;
using static SceneBuilder;

/// <summary>
/// Builds the persistent GameManager hierarchy in code; Build is the only public entry, and every
/// other method here is a private helper called from it, directly or through another helper.
/// </summary>
public static class GameManagerScene
{
    /// <summary>
    /// The order matters: the managers are added first, then the player rig is built from the
    /// InputManager, and only then are the rig's parts handed back to GameManager, InputManager and
    /// the other managers that need them.
    /// </summary>
    public static void Build()
    {
        // ---- the managers on the GameManager object ----
        var root = Object("GameManager");
        // GameManager and InputManager are kept in locals because both receive references from the
        // player rig once it exists.
        var gameManager = Add<GameManager>(root);
        Add<GameState>(root);
        var input = Add<InputManager>(root);
        Add<SaveManager>(root);
        Add<CloudSaveManager>(root);
        Add<MessageSystem>(root);
        Add<TimeManager>(root);
        Add<SlowmoManager>(root);
        Add<GamePause>(root);
        Add<CursorManager>(root);
        Add<OptionManager>(root);
        Add<SceneTransitionManager>(root);
        Add<GameOverManager>(root);
        // One material instance is shared by BoostReloadManager, BoostPointVisual and the
        // BoostMeter image on the canvas, so all three work on the same material.
        var boostMat = Material("BoostMeter");
        var boostReload = Add<BoostReloadManager>(root);
        boostReload.boostMat = boostMat;
        boostReload.colorOff = Color.gray;
        boostReload.colorOn = Color.white;
        Add<BoostPointVisual>(root).boostMat = boostMat;

        // QualityManager gets a normal and a low post-processing profile for each of the two
        // worlds, plus the shared sand material and its high and low values; the Options
        // dropdown's index reaches it through ChangeQuality.
        var quality = Add<QualityManager>(root);
        quality.world01Pp = SharedProfile("World01Profile");
        quality.world01PpLow = SharedProfile("World01ProfileLow");
        quality.world02Pp = SharedProfile("World02Profile");
        quality.world02PpLow = SharedProfile("World02ProfileLow");
        quality.sandMat = SharedMaterial("Sand");
        quality.sandValueHigh = Material("SandHigh");
        quality.sandValueLow = Material("SandLow");
        // Both render textures are 1920x1080 with a 24-bit depth buffer, the same size the canvas
        // is given below.
        quality.rtMain = new RenderTexture(1920, 1080, 24);
        quality.rtAdd = new RenderTexture(1920, 1080, 24);

        // ---- the player and the camera ----
        var rig = PlayerRig.Build(input);
        // The rig is built before this point, so the camera, the two virtual cameras and the
        // player manager exist when they are assigned; the post-processing volume is read from the
        // main camera.
        gameManager.pM = rig.playerManager;
        gameManager.mainCamera = rig.mainCamera;
        gameManager.VcamPlane = rig.vcamPlane;
        gameManager.VcamBall = rig.vcamBall;
        gameManager.camVolume = rig.mainCamera.GetComponent<PostProcessVolume>();
        // The scene-root list and the FloatingOrigin lists below start empty rather than null.
        gameManager.sR = new List<SceneRoot>();
        gameManager.grassCullingMat = Material("GrassCulling");
        input.cam = rig.mainCamera;
        input.camManager = rig.cameraManager;
        input.playerMovManager = rig.planeMovement;

        // FloatingOrigin gets the player's transform, the plane virtual camera and the Cinemachine
        // brain from the rig.
        var origin = Add<FloatingOrigin>(root);
        origin.player = rig.player.transform;
        origin.Vcam = rig.vcamPlane;
        origin.brain = rig.brain;
        origin.othersToMove = new List<Transform>();
        origin.pss = new List<ParticleSystem>();

        var race = Add<RaceManager>(Object("RaceManager", root.transform));
        // The race manager holds the ball movement, not the plane movement.
        race.playerBall = rig.ballMovement;

        var wind = Add<GlobalWindManager>(Object("GlobalWind", root.transform));
        var windPs = Particles("WindParticles", wind.transform);
        var windMain = windPs.main;
        windMain.simulationSpace = ParticleSystemSimulationSpace.Custom; // in the scene root's space (PSSetCustomSpace)
        // PSSetCustomSpace gets the GameManager, and the wind particle object becomes
        // GlobalWindManager's psWind.
        Add<PSSetCustomSpace>(windPs.gameObject).gM = gameManager;
        wind.psWind = windPs.gameObject;
        Add<GameModifier>(root);

        BuildSound(root.transform);

        // ---- the UI ----
        var canvasGo = Ui("Canvas", root.transform);
        // The canvas is 1920x1080 and its position is (960,540,0), half of each size, so its
        // centre sits at that point and its lower-left corner at the world origin.
        Add<Canvas>(canvasGo);
        var canvasRect = (RectTransform)canvasGo.transform;
        canvasRect.sizeDelta = new Vector2(1920, 1080);
        canvasRect.position = new Vector3(960, 540, 0);
        var canvas = canvasGo.transform;

        var tutoManager = Add<TutorielDisplayManager>(Ui("Tutorial", canvas));
        // The top tutorial message is plain text and the bottom one is translated through
        // TextLangueCheck; FadingText gives both an alpha of 0, so they start hidden.
        tutoManager.topMessage = FadingText("TutoTop", tutoManager.transform, "", false);
        tutoManager.bottomMessage = FadingText("TutoBottom", tutoManager.transform, "", true);

        var location = Add<LocationCinematic>(Ui("Location", canvas));
        location.vcamBall = rig.vcamBall;
        location.vcamPlane = rig.vcamPlane;
        location.textLocation = FadingText("LocationName", location.transform, "", false);
        // The CanvasGroup read here is the one FadingText added to the location text's own object.
        location.cGText = location.textLocation.GetComponent<CanvasGroup>();

        var boostUi = Ui("BoostMeter", canvas);
        Add<Image>(boostUi).material = boostMat;

        var bandsGroup = Group("CinematicBands", canvas);
        var bands = Add<CinematicBandsManager>(bandsGroup.gameObject);
        bands.cG = bandsGroup;
        bands.rectTop = (RectTransform)Add<Image>(Ui("BandTop", bandsGroup.transform)).transform;
        bands.rectBot = (RectTransform)Add<Image>(Ui("BandBottom", bandsGroup.transform)).transform;
        // The bands sit at +540 and -540, half the 1080 canvas height, so their anchored positions
        // lie on the top and bottom edges.
        bands.rectTop.anchoredPosition = new Vector2(0, 540);
        bands.rectBot.anchoredPosition = new Vector2(0, -540);

        // The EventSystem is created before the menu because MainMenuManager is handed it.
        var es = Add<EventSystem>(Object("EventSystem", root.transform));
        var menu = BuildMenu(canvas, input, es);

        var tooltipGroup = Group("Tooltip", canvas, 0);
        ((RectTransform)tooltipGroup.transform).sizeDelta = new Vector2(400, 80);
        var tooltip = Add<UISimpleTooltip>(tooltipGroup.gameObject);
        tooltip.text = Text("TooltipText", tooltipGroup.transform, "");

        var dev = Add<DevInfo>(Ui("DevInfo", canvas));
        dev.holder = Ui("DevHolder", dev.transform);
        dev.textDev = Text("DevText", dev.holder.transform, "");
        dev.textDevAngle = Text("DevAngle", dev.holder.transform, "");
        dev.playerM = rig.playerManager;
        var preAlpha = Add<PreAlphaMessage>(Ui("PreAlpha", canvas));
        // The pre-alpha text is created, given to PreAlphaMessage and then deactivated, so it
        // starts hidden.
        preAlpha.messageGO = Text("PreAlphaText", preAlpha.transform, "Pre-alpha build").gameObject;
        preAlpha.messageGO.SetActive(false);

        var colorGroup = Group("ScreenColor", canvas, 0);
        var screenColor = Add<ScreenColor>(colorGroup.gameObject);
        screenColor.cGScreen = colorGroup;
        screenColor.imageScreen = Add<Image>(colorGroup.gameObject);
        ((RectTransform)colorGroup.transform).sizeDelta = new Vector2(1920, 1080);

        // The white start cover is the last child added to the canvas; Unity UI draws later
        // siblings on top, so this full-screen white image lies above every other canvas element.
        menu.whiteStart = Group("WhiteStart", canvas);
        Add<Image>(menu.whiteStart.gameObject).color = Color.white;
        ((RectTransform)menu.whiteStart.transform).sizeDelta = new Vector2(1920, 1080);
    }

    /// <summary>The title and pause menu: its buttons, the options, the credits and the message menu.</summary>
    static MainMenuManager BuildMenu(Transform canvas, InputManager input, EventSystem es)
    {
        var menuGroup = Group("Menu", canvas);
        var menu = Add<MainMenuManager>(menuGroup.gameObject);
        menu.iM = input;
        menu.eS = es;
        menu.holder = Group("MenuHolder", menuGroup.transform);
        var holder = menu.holder.transform;
        menu.promo = Ui("Promo", holder);
        Add<Image>(menu.promo);

        menu.CGMainButtons = Group("MainButtons", holder);
        var row = menu.CGMainButtons.transform;
        menu.horizontalLayout = Add<HorizontalLayoutGroup>(menu.CGMainButtons.gameObject);
        // Each button gets a null caption text; its visible text is a translated child label named
        // "Text" added right after it.
        var play = Button("Play", row, null, menu.PlayGame);
        Label("Text", play.transform, "Play");
        var options = Button("Options", row, null, menu.Options);
        Label("Text", options.transform, "Options");
        // Credits takes an argument, so it is wrapped in a lambda passing true.
        menu.creditButton = Button("Credits", row, null, () => menu.Credits(true));
        Label("Text", menu.creditButton.transform, "Credits");
        menu.upgradeButton = Button("Upgrades", row, null, menu.ShowUpgradeMenu);
        Label("Text", menu.upgradeButton.transform, "Upgrades");
        // The Message button gets no handler here; its listener is added once the message menu
        // exists further down.
        menu.messageButton = Button("Message", row, null, null);
        Label("Text", menu.messageButton.transform, "Messages");
        menu.resetButton = Button("Reset", row, null, menu.ResetTheLevel);
        Label("Text", menu.resetButton.transform, "Reset Level");
        var quit = Button("Quit", row, null, menu.QuitGame);
        Label("Text", quit.transform, "Quit");
        // Play is the menu's first selectable, and the Options button is the one given for
        // selection after the options panel.
        menu.firstSelectable = play.gameObject;
        menu.firstSelectableOptionAfterOption = options.gameObject;

        var mkb = Label("HintMouse", holder, "Use Shift Key to Transform").gameObject;
        var pad = Label("HintPad", holder, "Press <sprite name=LeftButtonPress> to Transform").gameObject;
        // The mouse and keyboard hint starts visible and the pad hint hidden; ControllerToolTipGO
        // holds both objects.
        pad.SetActive(false);
        var hints = Add<ControllerToolTipGO>(Ui("Hints", holder));
        hints.mkbGO = mkb;
        hints.controllerGO = pad;

        // Options panel: quality and language, a tooltip on the quality label, a pad hint, Return.
        menu.CGOptions = Group("OptionsPanel", holder);
        var panel = menu.CGOptions.transform;
        Label("OptionsTitle", panel, "Options");
        var qualityLabel = Label("QualityLabel", panel, "Quality");
        var tip = Add<UISimpleTooltipTrigger>(qualityLabel.gameObject);
        tip.content = "Lower quality runs faster";
        // The dropdown index is passed straight to ChangeQuality: 0 is High, 1 Medium and 2 Low.
        var qualityDropdown = Dropdown("Quality", panel, new[] { "High", "Medium", "Low" },
            i => QualityManager.Instance.ChangeQuality(i));
        Label("LanguageLabel", panel, "Language");
        // The language index is the position in this array, so choosing Deutsch sets indexLangue
        // to 2; reordering the names changes which index each language gets.
        Dropdown("Language", panel, new[] { "English", "Français", "Deutsch", "Español", "Русский", "日本語", "简体中文" },
            i => GameManager.Instance.indexLangue = i);
        var padIcon = Ui("PadIcon", panel);
        Add<ControllerToolTip>(padIcon).img = Add<Image>(padIcon);
        // Return calls the same Options handler as the Options button.
        var back = Button("Return", panel, null, menu.Options);
        Label("Text", back.transform, "Return");
        menu.firstSelectableOption = qualityDropdown.gameObject;

        // Message menu: the player's own message (and the one it replaced), opened by Message.
        var messageGo = Ui("MessageMenu", canvas);
        // The message menu is a child of the canvas, not of the menu holder; it has two sets of
        // text, name and upvote fields.
        var messages = Add<MessageMenu>(messageGo);
        messages.holder = Ui("MessageHolder", messageGo.transform);
        var mh = messages.holder.transform;
        Label("MessageTitle", mh, "Messages");
        messages.messageText = Text("MessageText", mh, "");
        messages.messageName = Text("MessageName", mh, "");
        messages.messageUpvote = Text("MessageUpvote", mh, "");
        messages.messageText2 = Text("MessageText2", mh, "");
        messages.messageName2 = Text("MessageName2", mh, "");
        messages.messageUpvote2 = Text("MessageUpvote2", mh, "");
        var close = Button("Close", mh, null, messages.HideMessageMenu);
        Label("Text", close.transform, "Return");
        menu.messageM = messages;
        // The Message button's click is wired here, now that the message menu exists to open.
        menu.messageButton.onClick.AddListener(messages.ShowMessageMenu);

        // The credits panel is also a direct child of the canvas and starts inactive.
        menu.CGCredits = Group("CreditsPanel", canvas);
        Label("CreditsTitle", menu.CGCredits.transform, "Credits");
        Text("CreditsText", menu.CGCredits.transform, "Thanks for playing");
        menu.CGCredits.gameObject.SetActive(false);
        return menu;
    }

    static void BuildSound(Transform parent)
    {
        var go = Object("SoundManager", parent);
        var clips = Add<PlayerSoundClips>(go);
        // Each list gets count clips named by the base name plus an index, so BallJump yields
        // BallJump0 and BallJump1 at 0.4 s each.
        clips.ballJump = ClipList("BallJump", 0.4f, 2);
        clips.ballHit = ClipList("BallHit", 0.3f, 2);
        clips.ballRoll = ClipList("BallRoll", 1f, 1);
        clips.planeHit = ClipList("PlaneHit", 0.3f, 2);
        clips.transformationToPlane = ClipList("ToPlane", 0.5f, 1);
        clips.transformationToBall = ClipList("ToBall", 0.5f, 1);
        clips.mainBoost = ClipList("MainBoost", 0.8f, 1);
        clips.smallBoost = ClipList("SmallBoost", 0.5f, 1);
        var sound = Add<SoundManager>(go);
        sound.playerSC = clips;
        sound._MasterMixer = new AudioMixer { name = "Master" };
        // The music sources are created without clips; each main source starts at volume 0.4 and
        // its B partner at 0.
        sound.musicAssLow = Source("MusicLow", go.transform, null, 0.4f);
        sound.musicAssLowB = Source("MusicLowB", go.transform, null, 0f);
        sound.musicAssHigh = Source("MusicHigh", go.transform, null, 0.4f);
        sound.musicAssHighB = Source("MusicHighB", go.transform, null, 0f);
        sound.ambianceAss = Source("Ambiance", go.transform, null, 0.5f);
        sound.playerAss = Source("PlayerSfx", go.transform, null, 1f);
        // These four sources get clips, so Source makes them loop and play on awake, while they
        // start at volume 0.
        sound.lowWind = Source("LowWind", go.transform, Clip("LowWind", 10f), 0f);
        sound.highWind = Source("HighWind", go.transform, Clip("HighWind", 10f), 0f);
        sound.planeBelow = Source("PlaneBelow", go.transform, Clip("PlaneBelow", 5f), 0f);
        sound.ballRoll = Source("BallRollLoop", go.transform, Clip("BallRollLoop", 5f), 0f);
    }

    /// <summary>
    /// Looping and play-on-awake both follow the clip: a null clip leaves the source idle, and a
    /// given clip makes it loop from the start.
    /// </summary>
    static AudioSource Source(string name, Transform parent, AudioClip clip, float volume)
    {
        var s = Add<AudioSource>(Object(name, parent));
        s.clip = clip;
        s.volume = volume;
        s.loop = clip != null;
        s.playOnAwake = clip != null;
        return s;
    }

    static List<AudioClip> ClipList(string name, float seconds, int count)
    {
        var list = new List<AudioClip>();
        // A count of 0 returns an empty list, not null.
        for (int i = 0; i < count; i++) list.Add(Clip(name + i, seconds));
        return list;
    }

    /// <summary>A label translated by TextLangueCheck from its starting text.</summary>
    static TextMeshProUGUI Label(string name, Transform parent, string text)
    {
        var t = Text(name, parent, text);
        // TextLangueCheck is given the very text component it sits on, so the label translates
        // from its starting text.
        Add<TextLangueCheck>(t.gameObject).TextToReplace = t;
        return t;
    }

    /// <summary>A text with its own CanvasGroup, as the tutorial and location texts fade by it.</summary>
    static TextMeshProUGUI FadingText(string name, Transform parent, string text, bool translated)
    {
        // The translated flag chooses between a translated Label and a plain Text; either way a
        // CanvasGroup at alpha 0 is added.
        var t = translated ? Label(name, parent, text) : Text(name, parent, text);
        Add<CanvasGroup>(t.gameObject).alpha = 0;
        return t;
    }

    static TMP_Dropdown Dropdown(string name, Transform parent, string[] options, UnityAction<int> onChange)
    {
        var go = Ui(name, parent);
        Add<Image>(go);
        var d = Add<TMP_Dropdown>(go);
        d.captionText = Text("Label", go.transform, "");
        // The options are added in array order, so the index the listener receives matches the
        // position in the array passed in.
        d.AddOptions(new List<string>(options));
        d.onValueChanged.AddListener(onChange);
        // TextLangueCheckDropdown is given the dropdown itself, after its options have been added.
        Add<TextLangueCheckDropdown>(go).TextToReplace = d;
        return d;
    }
}
